using GalleLin.Common;
using GalleLin.Ultra.ViewModels.Mercury;
using System.Collections.ObjectModel;

namespace GalleLin.ClientCommon.WebServiceModels.Mercury;

/// <summary>
/// A Mercury region: its readers, each with the side (in or out).
/// </summary>
public class MercuryRegion : BaseHardwareClass
{
    private ObservableCollection<MercuryRegionReader> readers = new();
    public ObservableCollection<MercuryRegionReader> Readers
    {
        get { return readers; }
        set { Set(ref readers, value); }
    }

}
