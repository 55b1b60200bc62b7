/*
 * Extends the shared CCTV camera model with observable collections of clips and records, so bound
 * views see items added and removed.
 */
using System.Collections.ObjectModel;
using DornemexClip = GalleLin.ExTasks.SoltaVo.Models.Clip;
using DornemexRecord = GalleLin.Ultra.ViewModels.ExternalSystems.MgiRecord;

namespace GalleLin.Ultra.ViewModels.ExternalSystems;

public class CctvCamera : GalleLin.ClientCommon.WebServiceModels.ExternalSystems.CctvCamera
{
    public ObservableCollection<DornemexClip> Clips { get; set; }
    public ObservableCollection<DornemexRecord> Records { get; set; }
}
