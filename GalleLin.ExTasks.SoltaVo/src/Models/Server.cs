/*
 * Models the servers listed for an LKey, the RecMode enum used by Channel, and IMgiServerAddress,
 * a narrower interface with three versioned base URLs.
 */
using Newtonsoft.Json;
using System.Text.Json.Serialization;

namespace GalleLin.ExTasks.SoltaVo.Models;

public enum RecMode
{
    on,
    by_event,
    server_by_event,
    off
}



public class ServerResponse
{
    public Meta meta { get; set; }
    public Server[] objects { get; set; }
}

public class Server
{
    public string api_endpoint { get; set; }
    public string endpoint { get; set; }
    public DateTime? expires { get; set; }
    public int id { get; set; }
    public string l_key { get; set; }
    public string name { get; set; }
    public bool online { get; set; }
    public string token { get; set; }
    public string uuid { get; set; }
    public string version { get; set; }
}

/// <summary>
/// MgiServerAddress does not implement this interface; it implements IServerAddress instead.
/// </summary>
public interface IMgiServerAddress
{
    string BaseUrlV3 { get; }
    string BaseUrlV4 { get; }
    string BaseUrlV5 { get; }
}
