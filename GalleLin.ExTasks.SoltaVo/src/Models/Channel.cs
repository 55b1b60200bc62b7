/*
 * Models channel data in the shapes the service returns: ChannelInfo for a single channel's state,
 * Channel and ChannelV5 for list items of two API generations, and the nested token, preview,
 * event, tag and streaming-source types. List responses wrap an objects array together with a Meta
 * block of paging fields. Property names are lowercase with underscores, matching the JSON keys by
 * name without any attributes.
 */
namespace GalleLin.ExTasks.SoltaVo.Models;

using Newtonsoft.Json;
using System.Text.Json.Serialization;
using System.Xml.Serialization;

public class ChannelInfo
{
    /// <summary>
    /// Every field is a string or a nullable bool, so a response that omits a key leaves null
    /// instead of false.
    /// </summary>
    public string status { get; set; } //"active",
    public string name { get; set; } //"channel 0001",
    public bool? recording { get; set; } //false,
    public bool? streaming { get; set; } //false,
    public string timezone { get; set; } //"+02:00"
    public string rec_mode { get; set; }
}

public class Channels
{
    public Meta meta { get; set; }
    public Channel[] objects { get; set; }
}

public class ChannelsV5
{
    public Meta meta { get; set; }
    public ChannelV5[] objects { get; set; }
}

/// <summary>
/// Paging block shared by the list wrappers in these models; next and previous are strings that can
/// be null, as the sample values show.
/// </summary>
public class Meta
{
    public int limit { get; set; } //100
    public string next { get; set; } //null
    public int offset { get; set; } //100
    public string previous { get; set; } //null
    public int total_count { get; set; } //1
}

public class Channel
{
    public Access_Tokens access_tokens { get; set; }
    public DateTime created { get; set; } //"2005-10-02T03:07:31.672000+00:00",
    public DateTime? delete_at { get; set; } //null,
    public int id { get; set; } //1,
    public string name { get; set; } //"channel 0001",
    /// <summary>
    /// Typed as the RecMode enum, while ChannelInfo keeps rec_mode as a plain string.
    /// </summary>
    public RecMode rec_mode { get; set; }
    public Source source { get; set; }
    public bool streaming { get; set; } //false,
    public string timezone { get; set; } //"0"
}

public class ChannelV5
{
    public int id { get; set; }
    public string token { get; set; }
    public string name { get; set; }
    /// <summary>
    /// The image_expire type keeps time and expire as raw strings, so they are not parsed into
    /// dates.
    /// </summary>
    public image_expire preview { get; set; }
    public channel_events_info events_info { get; set; }
    public channel_meta_bundle meta { get; set; }
    /// <summary>
    /// Nullable because active is member 0: a non-nullable field would read an absent status as
    /// active, whereas null keeps the two cases apart.
    /// </summary>
    public ChannelV5Status? status { get; set; }
    public bool recording { get; set; }
}

public enum ChannelV5Status
{
    active,
    inactive
}


public class image_expire
{
    public string url { get; set; }
    public int width { get; set; }
    public int height { get; set; }
    public int size { get; set; }
    public string time { get; set; }
    public string expire { get; set; }
}

public class channel_events_info
{
    public string description { get; set; }
    public string latest_event_time { get; set; }
}

public class channel_meta_bundle
{
    public string tag1 { get; set; }
    public string tag2 { get; set; }
    public string tag3 { get; set; }
}

/// <summary>
/// The all and watch tokens correspond to the AllToken and WatchToken held by Camera.
/// </summary>
public class Access_Tokens
{
    public string all { get; set; }
    public string watch { get; set; }
}


public class Source
{
    public object dewarping_model { get; set; } //null,
    public string rtmp { get; set; }
    public string type { get; set; } //"rtmp",
    public Webrtc webrtc { get; set; }
}

/// <summary>
/// WatchUrlResponse declares its own nested Webrtc with the same fields; that is a separate type
/// from this one.
/// </summary>
public class Webrtc
{
    public string connection_url { get; set; }
    public Ice_Servers[] ice_servers { get; set; }
    public Scripts scripts { get; set; }
    public string version { get; set; } //"3.5"
}

public class Scripts
{
    public string helpers { get; set; }
    public string player { get; set; }
}

public class Ice_Servers
{
    public string[] urls { get; set; }
    public string credential { get; set; } //"pass",
    public string username { get; set; } //"user"
}
