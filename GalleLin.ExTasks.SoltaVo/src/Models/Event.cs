/*
 * Models camera events and their paged list wrapper; EventType maps the raw event name onto
 * AcceptedEventTypes.
 */
using GalleLin.Common;
using Newtonsoft.Json;
using System.Text.Json.Serialization;

namespace GalleLin.ExTasks.SoltaVo.Models;

public class Event
{
    public long camid { get; set; }
    public long id { get; set; }
    public string name { get; set; } = string.Empty;
    public Thumb thumb { get; set; }
    public DateTime time { get; set; }
    public bool? online { get; set; }

    /// <summary>
    /// Recomputed from name through Converter.ToEnum on every read, and no converted value is
    /// stored.
    /// </summary>
    public AcceptedEventTypes EventType => Converter.ToEnum<AcceptedEventTypes>(name);
}

public class Events
{
    public Meta meta { get; set; }
    public Event[] objects { get; set; }
}
