/*
 * Declares one asynchronous read into a tree form, flagged by whether the search button started
 * it.
 */
using System.Threading.Tasks;

namespace GalleLin.Ultra.Business.Interfaces.HardwareConfiguration.DCD
{
    public interface ISiteConfiguration
    {
        Task ReadItems(GalleLin.Ultra.Interfaces.ITreeForm form, bool searchButton);
    }
}
