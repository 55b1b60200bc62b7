/*
 * Models 2N event log replies: EventsResponse wraps the Event records read from a log, and
 * LogSubscribeResponse wraps the numeric ID a log subscription returns, both alongside the
 * inherited success flag.
 */
using Newtonsoft.Json;

namespace GalleLin.ExTasks.Intercom2N.Models;

public class EventsResponse : _2NResponse
{
    [JsonProperty("result")]
    public Events Result { get; set; } = new();
}

public class Events
{
    [JsonProperty("events")]
    public Event[] AllEvents { get; set; } = new Event[0];
}

public class Event
{
    [JsonProperty("id")]
    public uint ID { get; set; }

    [JsonProperty("utcTime")]
    public uint UtcTime { get; set; }

    [JsonProperty("upTime")]
    public uint UpTime { get; set; }

    [JsonProperty("tzShift")]
    public int TzShift { get; set; }

    [JsonProperty("event")]
    public string EventText { get; set; } = string.Empty;

    /// <summary>
    /// When the JSON has no params key, the empty default dictionary is kept.
    /// </summary>
    [JsonProperty("params")]
    public Dictionary<string, string> Params { get; set; } = new();
}

public class LogSubscribeResponse : _2NResponse
{
    [JsonProperty("result")]
    public LogID Result { get; set; } = new();
}

public class LogID
{
    [JsonProperty("id")]
    public uint ID { get; set; }
}
