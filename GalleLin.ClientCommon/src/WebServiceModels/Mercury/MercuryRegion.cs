/*
 * Describes a Mercury region: its readers, each marked in or out, an access policy, and its create
 * and update times. The readers appear twice, as an observable collection set through Set and as a
 * plain list.
 */
using GalleLin.Common;
using System.Collections.ObjectModel;

namespace GalleLin.ClientCommon.WebServiceModels.Mercury;

/// <summary>
/// A Mercury region: its readers, each with the side (in or out).
/// </summary>
public class MercuryRegion : BaseHardwareClass
{
    /// <summary>
    /// Starts empty, so a new region lists no readers rather than null.
    /// </summary>
    private ObservableCollection<MercuryRegionReader> readers = new();
    public ObservableCollection<MercuryRegionReader> Readers
    {
        get { return readers; }
        set { Set(ref readers, value); }
    }

    public GalleLin.Common.Mercury.RegionAccessPolicy AccessPolicy { get; set; }
    public GalleLin.Common.Mercury.RegionAccessPolicy Policy { get; set; }
    public object BaseCommand { get; set; }
    public object Command { get; set; }
    public bool IsChecked { get; set; }
    public List<MercuryRegionReader> MercuryRegionReaders { get; set; }
    public DateTime? CreateTime { get; set; }
    public DateTime? UpdateTime { get; set; }

}
