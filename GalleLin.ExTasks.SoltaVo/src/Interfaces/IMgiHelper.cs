/*
 * Declares the client contract for a camera video service: listing servers and channels, checking
 * camera availability, fetching live stream URLs, and listing, creating and deleting clips,
 * records and events. Every call is asynchronous and takes a nullable cancellation token that
 * defaults to null, and many also take an optional server URL that defaults to null.
 * IServerAddress supplies one base URL per API version, and the helper exposes it as a settable
 * property.
 */
using GalleLin.ExTasks.SoltaVo.Models;
using System.Threading;

namespace GalleLin.ExTasks.SoltaVo.Interfaces;

public interface IMgiHelper
{
    /// <summary>
    /// Settable, so a caller can replace the set of versioned base URLs, for example with an
    /// MgiServerAddress instance.
    /// </summary>
    IServerAddress ServerAddress { get; set; }
    void Stop();
    /// <summary>
    /// The key differs by call: channel and server listings take an LKey, per-camera calls take a
    /// WatchToken, and clip, record and V5 channel calls take a Token.
    /// </summary>
    Task<IEnumerable<Channel>> GetChannelsAsync(string LKey, string ServerUrl = null, CancellationToken? cancellationToken = default);
    Task<bool> IsCameraAvailableAsync(string WatchToken, string ServerUrl = null, CancellationToken? cancellationToken = default);
    Task<string> GetLiveVideoUrlAsync(string WatchToken, CancellationToken? cancellationToken = default);
    Task<string> GetLiveVideorRtspUrlAsync(string WatchToken, CancellationToken? cancellationToken = default);
    Task<IEnumerable<Record>> GetArchiveVideoAsync(string WatchToken, DateTime from, DateTime to, CancellationToken? cancellationToken = default);
    Task<IEnumerable<ChannelV5>> GetChannelsV5Async(string Token, CancellationToken? cancellationToken = default);
    Task<ChannelInfo> GetChannelInfoAsync(string WatchToken, string ServerUrl = null, CancellationToken? cancellationToken = default);
    Task<Clip> CreateClip(string Token, CreateClip clip, string ServerUrl = null, CancellationToken? cancellationToken = default);
    Task<IEnumerable<Server>> GetServersAsync(string LKey, CancellationToken? cancellationToken = default);
    Task<IEnumerable<Clip>> GetClips(string Token, string ServerUrl = null, CancellationToken? cancellationToken = default);
    Task<Clip> GetClip(string Token, int ID, string ServerUrl = null, CancellationToken? cancellationToken = default);
    Task DeleteClip(string Token, long ID, string ServerUrl = null, CancellationToken? cancellationToken = default);
    Task<IEnumerable<Record>> GetRecords(string Token, string ServerUrl = null, DateTime? from = null, DateTime? to = null, int offset = 0, CancellationToken? cancellationToken = default);
    Task DeleteRecord(string Token, long ID, string ServerUrl = null, CancellationToken? cancellationToken = default);
    /// <summary>
    /// Takes a callback instead of a token string, leaving it to the implementation whether and
    /// when to obtain the grouped token and which cancellation token to pass it; the result carries
    /// the proxy flag, a server address and an all token.
    /// </summary>
    Task<ProxyCameraInfo> IsProxyCameraAsync(CameraData camera, Func<CancellationToken, Task<string>> GetGroupedToken, CancellationToken? cancellationToken = default);
    Task<IEnumerable<Event>> GetCameraEventsAsync(string WatchToken, DateTime start, CancellationToken? cancellationToken = default);
    Task<IEnumerable<EventType>> GetCameraEventTypesAsync(string WatchToken, int CameraID, CancellationToken? cancellationToken = default);
}

/// <summary>
/// Supplies one base URL for each API version from V2 through V6; MgiServerAddress implements it.
/// </summary>
public interface IServerAddress
{
    string BaseUrlV2 { get; }
    string BaseUrlV3 { get; }
    string BaseUrlV4 { get; }
    string BaseUrlV5 { get; }
    string BaseUrlV6 { get; }
}
