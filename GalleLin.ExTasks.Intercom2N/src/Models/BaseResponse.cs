using System.Net;
using Newtonsoft.Json;

namespace GalleLin.ExTasks.Intercom2N.Models;

/// <summary>
/// All 2N responses derive from this base that includes a common field(s). "Success" is 
/// always included. If the "Success" field would be "false" then returned JSON object will 
/// include a new object included in the new "Error" object.
/// </summary>
public class _2NResponse
{
    [JsonProperty("success")]
    public bool Success { get; set; }
}

/// <summary>
/// Error starts as an empty ErrorCode, so it is not null unless the reply sets it to null.
/// </summary>
public class ErrorResponse : _2NResponse
{
    [JsonProperty("error")]
    public ErrorCode Error { get; set; } = new();
}

public class ErrorCode
{
    [JsonProperty("code")]
    public int Code { get; set; }

    [JsonProperty("description")]
    public string Description { get; set; } = string.Empty;
}

/// <summary>
/// Holds a device reply as raw text with its status code and media type, without JSON parsing.
/// </summary>
public class ProxyResponse
{
    public HttpStatusCode ResponseStatusCode { get; set; }
    public string Response { get; set; } = string.Empty;
    public string MediaType { get; set; } = string.Empty;
}
