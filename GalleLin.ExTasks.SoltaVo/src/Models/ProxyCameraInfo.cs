using Newtonsoft.Json;
using System.Text.Json.Serialization;

namespace GalleLin.ExTasks.SoltaVo.Models;

public class ProxyCameraInfo
{
    ///<Summary>Indicates if the camera is a proxy camera</Summary>
    public bool IsProxyCamera { get; set; }
    /// <summary>
    /// Both strings default to empty and never null, so a non-proxy result can leave them unset.
    /// </summary>
    public string ServerAddress { get; set; } = string.Empty;
    public string AllToken { get; set; } = string.Empty;
}
