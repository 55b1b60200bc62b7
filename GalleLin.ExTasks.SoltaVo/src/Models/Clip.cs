/*
 * Models clip export. CreateClip is the request body with a time range and options, Clip is the
 * returned clip with an id, status, error code, sizes, thumbnail and access levels added, and
 * Clips wraps a paged list. CreateClip's dates go through custom converters in both JSON
 * libraries, while Clip's dates use each library's default handling.
 */
using Newtonsoft.Json;
using System.Text.Json.Serialization;

namespace GalleLin.ExTasks.SoltaVo.Models;

public class Clips
{
    public Meta meta { get; set; }
    public Clip[] objects { get; set; }
}

public class CreateClip
{
    /// <summary>
    /// Each date has a converter attribute for both Newtonsoft.Json and System.Text.Json, so
    /// whichever serializer writes the request uses its custom converter instead of its default
    /// DateTime handling.
    /// </summary>
    [Newtonsoft.Json.JsonConverter(typeof(CustomDateTimeConverterNewton))]
    [System.Text.Json.Serialization.JsonConverter(typeof(CustomDateTimeConverterSystem))]
    public DateTime start { get; set; }
    [Newtonsoft.Json.JsonConverter(typeof(CustomDateTimeConverterNewton))]
    [System.Text.Json.Serialization.JsonConverter(typeof(CustomDateTimeConverterSystem))]
    public DateTime end { get; set; }
    /// <summary>
    /// Defaults to true, so a request built without setting it sends true.
    /// </summary>
    public bool wait_for_data { get; set; } = true;
    [Newtonsoft.Json.JsonConverter(typeof(CustomDateTimeConverterNewton))]
    [System.Text.Json.Serialization.JsonConverter(typeof(CustomDateTimeConverterSystem))]
    public DateTime? delete_at { get; set; }
    [Newtonsoft.Json.JsonConverter(typeof(CustomDateTimeConverterNewton))]
    [System.Text.Json.Serialization.JsonConverter(typeof(CustomDateTimeConverterSystem))]
    public DateTime? event_time { get; set; }
    public string group { get; set; }
    public string title { get; set; }
}

/// <summary>
/// Counterpart of CreateClip: the same request fields plus an id, result fields and expiry; size
/// and duration are nullable, next to estimated_size and estimated_duration.
/// </summary>
public class Clip
{
    public DateTime start { get; set; }
    public DateTime end { get; set; }
    public bool wait_for_data { get; set; }
    public DateTime? delete_at { get; set; }
    public DateTime? event_time { get; set; }
    public string group { get; set; }
    public string title { get; set; }
    public long id { get; set; }
    public DateTime created { get; set; }
    public string url { get; set; }
    public int? size { get; set; }
    public int? duration { get; set; }
    public ClipStatus status { get; set; }
    /// <summary>
    /// Not nullable: when no error code is set, it holds member 0, intenal.
    /// </summary>
    public ClipError error_code { get; set; }
    public int? estimated_size { get; set; }
    public int? estimated_duration { get; set; }
    public Thumb thumb { get; set; }
    public ClipAccess[] access { get; set; }
    public DateTime? expire { get; set; }
}

public class Thumb
{
    public string url { get; set; }
    public int width { get; set; }
    public int height { get; set; }
    public int size { get; set; }
    public DateTime? time { get; set; }
}

public enum ClipStatus
{
    pending,
    done,
    error
}

/// <summary>
/// The Description attributes hold readable messages for each code, and the member names are
/// lowercase with underscores.
/// </summary>
public enum ClipError
{
    [System.ComponentModel.Description("Server error occurred")]
    intenal,
    [System.ComponentModel.Description("Selected interval contains no data for export")]
    no_data,
    [System.ComponentModel.Description("Clip size is larger than remaining storage size")]
    no_free_space,
    [System.ComponentModel.Description("Resulting clip file is larger that 4GB")]
    too_large,
    [System.ComponentModel.Description("Camera recording disabled")]
    camera_recording_disabled
}

/// <summary>
/// Access levels listed in a clip's access array.
/// </summary>
public enum ClipAccess
{
    all,
    list,
    play
}
