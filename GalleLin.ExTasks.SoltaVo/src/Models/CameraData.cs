/*
 * Carries a camera's all token and name, both defaulting to empty strings instead of null.
 */
namespace GalleLin.ExTasks.SoltaVo.Models;

public class CameraData
{
    public string AllToken { get; set; } = string.Empty;
    public string Name { get; set; } = string.Empty;
}
