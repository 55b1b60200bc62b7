using GalleLin.DataProvider.Interfaces;
using GalleLin.DataProvider.Interfaces.MillenniumNet;

namespace GalleLin.DataProvider
{
    public partial class MillenniumNetContext : IMillenniumNet
    {
    }
}
