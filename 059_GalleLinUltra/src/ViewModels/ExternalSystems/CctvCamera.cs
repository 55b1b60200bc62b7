using System.Collections.ObjectModel;

namespace GalleLin.Ultra.ViewModels.ExternalSystems;

/// <summary>
/// Client camera model that adds observable clip and record lists to the shared web service camera
/// type.
/// </summary>
public class CctvCamera : GalleLin.ClientCommon.WebServiceModels.ExternalSystems.CctvCamera
{
    public ObservableCollection<DornemexClip> Clips { get; set; }
    public ObservableCollection<DornemexRecord> Records { get; set; }
}
