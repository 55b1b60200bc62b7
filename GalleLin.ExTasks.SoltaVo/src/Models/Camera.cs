/*
 * Describes a camera by id, name and timezone, together with its watch and all tokens.
 */
using Newtonsoft.Json;
using System.Text.Json.Serialization;

namespace GalleLin.ExTasks.SoltaVo.Models;

public class Camera
{
    public int Id { get; set; }
    public string Name { get; set; }
    /// <summary>
    /// Both attributes are fully qualified because each imported serializer namespace defines
    /// JsonIgnore; together they keep DBId out of JSON whichever library is used.
    /// </summary>
    [System.Text.Json.Serialization.JsonIgnore] [Newtonsoft.Json.JsonIgnore] public int DBId { get; set; }
    public string Timezone { get; set; }
    public string WatchToken { get; set; }
    public string AllToken { get; set; }
}
