/*
 * Models the event types a camera supports and their capability flags, plus the AcceptedEventTypes
 * enum that Event.EventType maps names onto.
 */
using GalleLin.Common;
using Newtonsoft.Json;
using System.Text.Json.Serialization;
using System.ComponentModel;
namespace GalleLin.ExTasks.SoltaVo.Models;

public class EventTypes
{
    public Meta meta { get; set; }
    public EventType[]? objects { get; set; }
}

public class EventType
{
    public Caps caps { get; set; }
    public bool generate_images { get; set; }
    public bool notify { get; set; }
    public string name { get; set; } = string.Empty;
    /// <summary>
    /// Stays -1 when the response omits period, because deserializers leave initialized defaults
    /// untouched.
    /// </summary>
    public int period { get; set; } = -1;
    public bool receive { get; set; }
    public bool snapshot { get; set; }
}

public class Caps
{
    public bool can_be_triggered { get; set; }
    public bool can_record { get; set; }
    public bool can_snapshot { get; set; }
    public bool is_periodic { get; set; }
}

public enum AcceptedEventTypes
{
    /// <summary>
    /// Undefined is member 0, so it is also the enum's default value.
    /// </summary>
    Undefined,
    [Description("Network")]
    network,
    [Description("Motion")]
    motion,
    [Description("Object and scene detection")]
    object_and_scene_detection
}
