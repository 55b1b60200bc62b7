/*
 * Wraps a remote video API behind IMgiHelper. Each public method builds an endpoint path and often
 * a query, picks a base address from ServerAddress or from a ServerUrl argument, and puts an
 * authentication schema and value into the shared client's RequestOptions. It then makes one or
 * more requests and clears those options again. List readers follow meta.next from each response
 * page until it is empty and gather every page's objects into one list. Most failures are logged
 * and turned into empty or fallback results, while the channel readers rethrow and the delete
 * methods rethrow everything but cancellation.
 */
using System.Net.Http.Headers;
using System.Web;

using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.ExTasks.SoltaVo.Interfaces;
using GalleLin.ExTasks.SoltaVo.Models;

namespace GalleLin.ExTasks.SoltaVo
{
    /// <summary>
    /// One instance keeps one client and one cancellation source for all of its calls.
    /// RequestOptions on that client is shared state, so each method sets the schema and value just
    /// before its request and clears them just after.
    /// </summary>
    public class MgiHelper : IMgiHelper
    {
        public const string NamePrefix = "MgiClient";

        /// <summary>
        /// Fallback token for every call made without a caller token. A cancelled source cannot be
        /// reset, so after Stop every later such call on this instance is cancelled at once and
        /// returns that method's cancellation result.
        /// </summary>
        private readonly CancellationTokenSource cancelTokenSource;
        private readonly ILoggerAdapter<MgiHelper> logger;
        private readonly IHttpClient httpClient;

        /// <summary>
        /// Configures the injected client once. Nothing else in the class changes ClientName or
        /// AddTrailingSlash, so both settings hold for every request this helper makes.
        /// </summary>
        public MgiHelper(ILoggerAdapter<MgiHelper> logger, IHttpClient httpClient)
        {
            cancelTokenSource = new CancellationTokenSource();
            this.logger = logger;
            this.httpClient = httpClient;

            this.httpClient.ClientName = NamePrefix;
            this.httpClient.AddTrailingSlash = true;
        }

        /// <summary>
        /// Read on every call, and each method picks one of BaseUrlV2 to BaseUrlV6 from it. It must
        /// be set before calling methods that have no ServerUrl argument. While it is null, the
        /// address handed to the client is null.
        /// </summary>
        public IServerAddress? ServerAddress { get; set; }

        /// <summary>
        /// Stop all running tasks in helper
        /// </summary>
        public void Stop()
        {
            // Affects only calls that got no token of their own. A caller's token replaces this
            // source rather than being linked to it, so Stop does not reach those calls.
            cancelTokenSource.Cancel();
        }

        /// <summary>
        /// Returns a factory rather than a header: each call of the delegate builds a new
        /// AuthenticationHeaderValue from the captured scheme and value.
        /// </summary>
        private Func<AuthenticationHeaderValue> GetAuth(string scheme, string value)
        {
            return () => new AuthenticationHeaderValue(scheme, value);
        }

        /// <summary>
        /// Get list video archives record by time range.
        /// </summary>
        /// <param name="WatchToken">Watch token of camera</param>
        /// <param name="from">Get after this time, don't null</param>
        /// <param name="to">Get before this time, don't null</param>
        /// <param name="cancellationToken">Nullable, default null</param>
        /// <returns>An enumerable of records, not null.</returns>
        public async Task<IEnumerable<Record>> GetArchiveVideoAsync(string WatchToken, DateTime from, DateTime to, CancellationToken? cancellationToken = default)
        {
            // The list is filled page by page. A cancelled or failed request returns the pages
            // gathered so far, because neither catch clears it.
            List<Record> cameras = new();
            var endpoint = "/storage/records/";
            try
            {
                while (true)
                {
                    // The same start and end query is rebuilt and sent with every page path. The
                    // format has no zone or fraction, so the DateTime Kind and any sub-second part
                    // are not sent.
                    var query = new Dictionary<string, string>(){
                        {"start", from.ToString("yyyy-MM-ddTHH:mm:ss") },
                        {"end", to.ToString("yyyy-MM-ddTHH:mm:ss") },
                    };

                    // Set again on every round, because the options are cleared after each
                    // response.
                    httpClient.RequestOptions["AuthenticationSchema"] = "Acc";
                    httpClient.RequestOptions["AuthenticationValue"] = WatchToken;

                    var channels = await httpClient.Get<Records>(ServerAddress?.BaseUrlV4, endpoint, query, cancellationToken ?? cancelTokenSource.Token).ConfigureAwait(false);
                    httpClient.RequestOptions.Clear();

                    // A page with null objects adds nothing, but paging still goes on through
                    // meta.next.
                    cameras.AddRange(channels.objects ?? Array.Empty<Record>());

                    endpoint = channels.meta?.next;

                    if (string.IsNullOrEmpty(endpoint))
                        break;

                    endpoint = endpoint.Replace(ServerAddress?.BaseUrlV4?.Replace(new Uri(ServerAddress?.BaseUrlV4 ?? string.Empty).GetLeftPart(UriPartial.Authority), "") ?? string.Empty, "");
                }
            }
            catch (OperationCanceledException)
            {
                return cameras;
            }
            catch (Exception ex)
            {
                // Logs the endpoint that failed, which after the first page is the rewritten next
                // path.
                logger.LogError(ex, "Read video archive from " + endpoint);
            }
            return cameras;
        }

        /// <summary>
        /// Read channel data from api
        /// </summary>
        /// <param name="LKey">LKey of workspace</param>
        /// <param name="ServerUrl">Server url (optional)</param>
        /// <param name="cancellationToken">Nullable cancellation, default null</param>
        /// <returns></returns>
        public async Task<IEnumerable<Channel>> GetChannelsAsync(string LKey, string? ServerUrl = null, CancellationToken? cancellationToken = default)
        {
            List<Channel> cameras = new List<Channel>();

            string endpointclear = "/channels/";
            string endpoint = endpointclear + "?meta_not=isstorage";
            try
            {

                // ServerUrl wins over ServerAddress whenever it is non-empty.
                var address = ServerAddress?.BaseUrlV3;
                if (!string.IsNullOrEmpty(ServerUrl))
                {
                    address = ServerUrl + "api/v3";
                }

                do
                {
                    // Only the query part of the current endpoint is kept. The path is always
                    // reset to /channels/, and meta_not is forced back to isstorage. For example,
                    // a next of /x/channels/?limit=50&offset=50 becomes
                    // /channels/?limit=50&offset=50&meta_not=isstorage. The index [1] expects a
                    // '?' in the text; if there is none, the throw is logged and rethrown below.
                    var qs = HttpUtility.ParseQueryString(endpoint.Split('?')[1]);
                    qs["meta_not"] = "isstorage";

                    endpoint = endpointclear + "?" + qs.ToString();
                    // Clearing first drops any options still set, for example by an earlier call
                    // whose request threw before reaching its own Clear.
                    httpClient.RequestOptions.Clear();
                    httpClient.RequestOptions["AuthenticationSchema"] = "LKey";
                    httpClient.RequestOptions["AuthenticationValue"] = LKey;

                    // No query dictionary is passed: the paging and filter values travel only
                    // inside endpoint.
                    var channels = await httpClient.Get<Channels>(address, endpoint, cancellationToken: cancellationToken ?? cancelTokenSource.Token).ConfigureAwait(false);

                    httpClient.RequestOptions.Clear();

                    cameras.AddRange(channels.objects ?? Array.Empty<Channel>());

                    // A null meta or next ends the loop after this page.
                    endpoint = channels.meta?.next ?? string.Empty;
                }
                while (!string.IsNullOrEmpty(endpoint));
            }
            // A failed or cancelled read is thrown, not returned as the channels read so far: the
            // camera sync would delete every camera missing from a short list.
            catch (OperationCanceledException)
            {
                throw;
            }
            catch (Exception ex)
            {
                // Logs the endpoint being read when the error happened, then rethrows.
                logger.LogError(ex, "Read channels from " + endpoint);
                throw;
            }
            return cameras;
        }

        /// <summary>
        /// Read live hls url from api
        /// </summary>
        /// <param name="WatchToken">Watch token of camera</param>
        /// <param name="cancellationToken">Nullable cancellation, default null</param>
        /// <returns></returns>
        public async Task<string> GetLiveVideoUrlAsync(string WatchToken, CancellationToken? cancellationToken = default)
        {
            List<Channel> cameras = new List<Channel>();
            var endpoint = "/live/watch/";
            try
            {
                httpClient.RequestOptions.Clear();
                httpClient.RequestOptions["AuthenticationSchema"] = "Acc";
                httpClient.RequestOptions["AuthenticationValue"] = WatchToken;

                // A single request with no query. The hls field is returned as is.
                var url = await httpClient.Get<WatchUrlResponse>(ServerAddress?.BaseUrlV4, endpoint, default, cancellationToken ?? cancelTokenSource.Token).ConfigureAwait(false);
                httpClient.RequestOptions.Clear();
                // A null hls gives an empty string, just as cancellation and errors do, so an
                // empty result does not tell these cases apart.
                return url.hls ?? string.Empty;
            }
            catch (OperationCanceledException)
            {
                return string.Empty;
            }
            catch (Exception ex)
            {
                logger.LogError(ex, "Reading live video Url from " + endpoint);
            }
            return string.Empty;
        }

        /// <summary>
        /// Read live rtsp url from api
        /// </summary>
        /// <param name="WatchToken">Watch token of camera</param>
        /// <param name="cancellationToken">Nullable cancellation, default null</param>
        /// <returns></returns>
        public async Task<string> GetLiveVideorRtspUrlAsync(string WatchToken, CancellationToken? cancellationToken = default)
        {
            List<Channel> cameras = new List<Channel>();
            var endpoint = "/live/watch/";
            try
            {
                httpClient.RequestOptions["AuthenticationSchema"] = "Acc";
                httpClient.RequestOptions["AuthenticationValue"] = WatchToken;

                // The same request as GetLiveVideoUrlAsync but reading the rtsp field, so asking
                // for both URLs costs two requests.
                var url = await httpClient.Get<WatchUrlResponse>(ServerAddress?.BaseUrlV4, endpoint, default, cancellationToken ?? cancelTokenSource.Token).ConfigureAwait(false);
                httpClient.RequestOptions.Clear();
                return url.rtsp ?? string.Empty;
            }
            catch (OperationCanceledException)
            {
                return string.Empty;
            }
            catch (Exception ex)
            {
                logger.LogError(ex, "Reading live video Url from " + endpoint);
            }
            return string.Empty;
        }

        /// <summary>
        /// Read channel info status
        /// </summary>
        /// <param name="WatchToken">Watch token of camera</param>
        /// <param name="ServerUrl">Server url (optional)</param>
        /// <param name="cancellationToken">Nullable cancellation, default null</param>
        /// <returns>Camera status (active is true)</returns>
        public async Task<bool> IsCameraAvailableAsync(string WatchToken, string? ServerUrl = null, CancellationToken? cancellationToken = default)
        {
            List<Channel> cameras = new List<Channel>();
            var endpoint = "/channel/";
            try
            {
                var address = ServerAddress?.BaseUrlV4;
                if (!string.IsNullOrEmpty(ServerUrl))
                {
                    // Joined by plain concatenation, as in GetChannelsAsync, so ServerUrl needs
                    // its trailing slash.
                    address = ServerUrl + "api/v4";
                }
                httpClient.RequestOptions["AuthenticationSchema"] = "Acc";
                httpClient.RequestOptions["AuthenticationValue"] = WatchToken;

                var info = await httpClient.Get<ChannelInfo>(address, endpoint, cancellationToken: cancellationToken ?? cancelTokenSource.Token).ConfigureAwait(false);
                httpClient.RequestOptions.Clear();
                // Compared without regard to case, so Active and ACTIVE both count. A null status
                // gives false. False is also returned on cancellation and errors, so it means
                // inactive or not readable.
                return "active".Equals(info.status, StringComparison.InvariantCultureIgnoreCase);
            }
            catch (OperationCanceledException)
            {
                return false;
            }
            catch (Exception ex)
            {
                logger.LogError(ex, "Read camera info from " + endpoint);
            }
            return false;
        }

        /// <summary>
        /// Same paging and query rebuilding as GetChannelsAsync, but against BaseUrlV5 with the SI
        /// schema and no ServerUrl override. Like GetChannelsAsync, it rethrows on failure instead
        /// of returning a partial list.
        /// </summary>
        public async Task<IEnumerable<ChannelV5>> GetChannelsV5Async(string Token, CancellationToken? cancellationToken = default)
        {
            List<ChannelV5> cameras = new();

            string endpointclear = "/channels/";
            string endpoint = endpointclear + "?meta_not=isstorage";
            try
            {
                do
                {
                    var qs = HttpUtility.ParseQueryString(endpoint.Split('?')[1]);
                    qs["meta_not"] = "isstorage";

                    endpoint = endpointclear + "?" + qs.ToString();

                    // Unlike GetChannelsAsync, options are not cleared before being set here, so
                    // any left over from an earlier call are overwritten key by key.
                    httpClient.RequestOptions["AuthenticationSchema"] = "SI";
                    httpClient.RequestOptions["AuthenticationValue"] = Token;

                    var channels = await httpClient.Get<ChannelsV5>(ServerAddress?.BaseUrlV5, endpoint, cancellationToken: cancellationToken ?? cancelTokenSource.Token).ConfigureAwait(false);

                    httpClient.RequestOptions.Clear();

                    cameras.AddRange(channels.objects ?? Array.Empty<ChannelV5>());

                    endpoint = channels.meta?.next ?? string.Empty;
                }
                while (!string.IsNullOrEmpty(endpoint));
            }
            // A failed or cancelled read is thrown, not returned as the channels read so far: the
            // camera sync would delete every camera missing from a short list.
            catch (OperationCanceledException)
            {
                throw;
            }
            catch (Exception ex)
            {
                logger.LogError(ex, "Read channels from " + endpoint);
                throw;
            }
            return cameras;
        }

        /// <summary>
        /// Read channel info status
        /// </summary>
        /// <param name="WatchToken">Watch token of camera</param>
        /// <param name="ServerUrl">Server url (optional)</param>
        /// <param name="cancellationToken">Nullable cancellation, default null</param>
        /// <returns>Channel info result</returns>
        public async Task<ChannelInfo> GetChannelInfoAsync(string WatchToken, string? ServerUrl = null, CancellationToken? cancellationToken = default)
        {
            List<Channel> cameras = new List<Channel>();
            var endpoint = "/channel/";
            try
            {
                var address = ServerAddress?.BaseUrlV4;
                if (!string.IsNullOrEmpty(ServerUrl))
                {
                    address = ServerUrl + "api/v4";
                }
                httpClient.RequestOptions["AuthenticationSchema"] = "Acc";
                httpClient.RequestOptions["AuthenticationValue"] = WatchToken;

                var info = await httpClient.Get<ChannelInfo>(address, endpoint, cancellationToken: cancellationToken ?? cancelTokenSource.Token).ConfigureAwait(false);
                httpClient.RequestOptions.Clear();
                // The response is returned as read, with no check of its fields.
                return info;
            }
            catch (OperationCanceledException)
            {
            }
            catch (Exception ex)
            {
                logger.LogError(ex, "Read camera info from " + endpoint);
            }
            // Cancellation and errors both end in this fixed inactive info with recording false.
            // CreateClip and IsProxyCameraAsync read that recording flag, so a failed read there
            // looks like a camera that does not record.
            return new ChannelInfo()
            {
                name = string.Empty,
                recording = false,
                status = "inactive",
                rec_mode = "off",
                streaming = false,
                timezone = "America/New_York"
            };
        }

        /// <summary>
        /// Create clip
        /// </summary>
        /// <param name="Token">Access token of camera</param>
        /// <param name="clip">Clip to create</param>
        /// <param name="ServerUrl">Server url (optional)</param>
        /// <param name="cancellationToken">Nullable cancellation, default null</param>
        /// <returns>The created clip or a clip with error status</returns>
        public async Task<Clip> CreateClip(string Token, CreateClip clip, string? ServerUrl = null, CancellationToken? cancellationToken = default)
        {
            var endpoint = "/clips/";
            try
            {
                // The same address rule as the other ServerUrl methods: a non-empty ServerUrl plus
                // api/v4 replaces BaseUrlV4.
                var address = ServerAddress?.BaseUrlV4;
                if (!string.IsNullOrEmpty(ServerUrl))
                {
                    address = ServerUrl + "api/v4";
                }

                // The caller's nullable token is passed on unchanged, so the info read falls back
                // to the helper's source in the same way. GetChannelInfoAsync turns cancellation
                // and errors into recording false, so those cases end at the next check as
                // camera_recording_disabled, not as pending or intenal.
                var cinfo = await GetChannelInfoAsync(Token,ServerUrl,  cancellationToken).ConfigureAwait(false);

                // Any value but true stops here, before any options are set for the post.
                if (cinfo.recording != true)
                    return new Clip() { status = ClipStatus.error, error_code = ClipError.camera_recording_disabled };

                // Set after the info read, because that read clears the options when it succeeds.
                httpClient.RequestOptions["AuthenticationSchema"] = "Acc";
                httpClient.RequestOptions["AuthenticationValue"] = Token;

                // The clip is posted as the request body, and the response is returned as the
                // created clip.
                var info = await httpClient.Post<Clip>(address, endpoint, clip, cancellationToken: cancellationToken ?? cancelTokenSource.Token).ConfigureAwait(false);
                httpClient.RequestOptions.Clear();
                return info;
            }
            catch (OperationCanceledException)
            {
                // Only cancellation during the post lands here, and it is reported as pending
                // rather than as an error.
                return new Clip() { status = ClipStatus.pending };
            }
            catch (Exception ex)
            {
                logger.LogError(ex, "Create clip " + endpoint + ", " + clip.ToJson());
                // Any other error is logged with the clip serialized to JSON and returned as an
                // error clip with the intenal code.
                return new Clip() { error_code = ClipError.intenal, status = ClipStatus.error };
            }
        }

        /// <summary>
        /// Get server list with associated channels 
        /// </summary>
        /// <param name="LKey">LKey of workspace</param>
        /// <param name="cancellationToken">Nullable cancellation, default null</param>
        /// <returns></returns>
        public async Task<IEnumerable<Server>> GetServersAsync(string LKey, CancellationToken? cancellationToken = default)
        {
            // Collects servers from every page. Like the other list readers, it returns what it
            // has on cancellation or error.
            List<Server> cameras = new List<Server>();
            string endpoint = "/servers/";

            try
            {
                do
                {
                    httpClient.RequestOptions["AuthenticationSchema"] = "LKey";
                    httpClient.RequestOptions["AuthenticationValue"] = LKey;

                    // Uses BaseUrlV6 with the LKey schema. Each next value is sent as the endpoint
                    // unchanged.
                    var channels = await httpClient.Get<ServerResponse>(ServerAddress?.BaseUrlV6, endpoint, cancellationToken: cancellationToken ?? cancelTokenSource.Token).ConfigureAwait(false);
                    httpClient.RequestOptions.Clear();

                    cameras.AddRange(channels.objects ?? Array.Empty<Server>());

                    endpoint = channels.meta?.next;
                }
                while (!string.IsNullOrEmpty(endpoint));
            }
            catch (OperationCanceledException)
            {
                return cameras;
            }
            catch (Exception ex)
            {
                logger.LogError(ex, "Read servers from " + endpoint);
            }
            return cameras;
        }


        /// <summary>
        /// Get clips info
        /// </summary>
        /// <param name="Token">Access token of camera</param>
        /// <param name="ServerUrl">Server url (optional)</param>
        /// <param name="cancellationToken">Nullable cancellation, default null</param>
        /// <returns></returns>
        public async Task<IEnumerable<Clip>> GetClips(string Token, string? ServerUrl = null, CancellationToken? cancellationToken = default)
        {
            // Collects clips page by page and returns the partial list on cancellation or error.
            List<Clip> cameras = new List<Clip>();
            var endpoint = "/clips/";
            try
            {
                var address = ServerAddress?.BaseUrlV4;
                if (!string.IsNullOrEmpty(ServerUrl))
                {
                    address = ServerUrl + "api/v4";
                }
                // Each next value is sent as the endpoint unchanged, relative to the same address
                // as the first page.
                do
                {
                    httpClient.RequestOptions["AuthenticationSchema"] = "Acc";
                    httpClient.RequestOptions["AuthenticationValue"] = Token;

                    var info = await httpClient.Get<Clips>(address, endpoint, cancellationToken: cancellationToken ?? cancelTokenSource.Token).ConfigureAwait(false);
                    httpClient.RequestOptions.Clear();
                    cameras.AddRange(info.objects ?? Array.Empty<Clip>());

                    endpoint = info.meta?.next;
                }
                while (!string.IsNullOrEmpty(endpoint));
            }
            catch (OperationCanceledException)
            {
                return cameras;
            }
            catch (Exception ex)
            {
                logger.LogError(ex, "Read clips from " + endpoint);
            }
            return cameras;
        }

        public async Task<Clip> GetClip(string Token, int ID, string? ServerUrl = null, CancellationToken? cancellationToken = default)
        {
            // Starts as a new Clip, so cancellation or an error returns an empty Clip instead of
            // null. The assignment below replaces it only after a successful request.
            var clip = new Clip();
            var endpoint = $"/clips/{ID}/";
            try
            {
                var address = ServerAddress?.BaseUrlV4;
                if (!string.IsNullOrEmpty(ServerUrl))
                {
                    address = ServerUrl + "api/v4";
                }

                httpClient.RequestOptions["AuthenticationSchema"] = "Acc";
                httpClient.RequestOptions["AuthenticationValue"] = Token;

                clip = await httpClient.Get<Clip>(address, endpoint, cancellationToken: cancellationToken ?? cancelTokenSource.Token).ConfigureAwait(false);
                httpClient.RequestOptions.Clear();
            }
            catch (OperationCanceledException)
            {
                return clip;
            }
            catch (Exception ex)
            {
                logger.LogError(ex, "Read clips from " + endpoint);
            }
            return clip;
        }

        /// <summary>
        /// Cancellation is swallowed, so the task completes normally. Any other error is logged and
        /// rethrown, and callers must handle it.
        /// </summary>
        public async Task DeleteClip(string Token, long ID, string? ServerUrl = null, CancellationToken? cancellationToken = default)
        {
            var endpoint = $"/clips/{ID}/";
            try
            {
                var address = ServerAddress?.BaseUrlV4;
                if (!string.IsNullOrEmpty(ServerUrl))
                {
                    address = ServerUrl + "api/v4";
                }

                httpClient.RequestOptions["AuthenticationSchema"] = "Acc";
                httpClient.RequestOptions["AuthenticationValue"] = Token;

                await httpClient.Delete(address, endpoint, cancellationToken: cancellationToken ?? cancelTokenSource.Token).ConfigureAwait(false);

                httpClient.RequestOptions.Clear();
            }
            catch (OperationCanceledException)
            {
            }
            catch (Exception ex)
            {
                logger.LogError(ex, "Delete clip from " + endpoint);
                throw;
            }
        }

        /// <summary>
        /// Get records info
        /// </summary>
        /// <param name="Token">Access token of camera</param>
        /// <param name="ServerUrl">Server url (optional)</param>
        /// <param name="from">Start time, default today</param>
        /// <param name="to">End time, default end of today</param>
        /// <param name="offset">Offset of the first record</param>
        /// <param name="cancellationToken">Nullable cancellation, default null</param>
        public async Task<IEnumerable<Record>> GetRecords(string Token, string? ServerUrl = null, DateTime? from = null, DateTime? to = null, int offset = 0, CancellationToken? cancellationToken = default)
        {
            List<Record> cameras = new List<Record>();
            var endpoint = "/records/";
            try
            {
                var address = ServerAddress?.BaseUrlV4;
                if (!string.IsNullOrEmpty(ServerUrl))
                {
                    address = ServerUrl + "api/v4";
                }

                // Reads a single page: meta.next is not followed, and the offset argument lets the
                // caller step through pages. With both times null, the range is today from
                // 00:00:00 to 23:59:59, the last second before midnight.
                var query = new Dictionary<string, string>()
                {
                            { "start", (from ?? DateTime.Today).ToString("yyyy-MM-ddTHH:mm:ss") },
                            { "end", (to ?? DateTime.Today.AddDays(1).AddSeconds(-1)).ToString("yyyy-MM-ddTHH:mm:ss") },
                            { "offset", offset.ToString() },
                        };

                httpClient.RequestOptions["AuthenticationSchema"] = "Acc";
                httpClient.RequestOptions["AuthenticationValue"] = Token;

                var info = await httpClient.Get<Records>(address, endpoint, query, cancellationToken: cancellationToken ?? cancelTokenSource.Token).ConfigureAwait(false);
                httpClient.RequestOptions.Clear();
                cameras.AddRange(info.objects ?? Array.Empty<Record>());
            }
            catch (OperationCanceledException)
            {
                return cameras;
            }
            catch (Exception ex)
            {
                logger.LogError(ex, "Read records from " + endpoint);
            }
            return cameras;
        }

        /// <summary>
        /// Same pattern as DeleteClip against /records/{ID}/. Cancellation completes quietly, and
        /// other errors are logged and rethrown.
        /// </summary>
        public async Task DeleteRecord(string Token, long ID, string? ServerUrl = null, CancellationToken? cancellationToken = default)
        {
            var endpoint = $"/records/{ID}/";
            try
            {
                var address = ServerAddress?.BaseUrlV4;
                if (!string.IsNullOrEmpty(ServerUrl))
                {
                    address = ServerUrl + "api/v4";
                }


                httpClient.RequestOptions["AuthenticationSchema"] = "Acc";
                httpClient.RequestOptions["AuthenticationValue"] = Token;

                await httpClient.Delete(address, endpoint, cancellationToken: cancellationToken ?? cancelTokenSource.Token).ConfigureAwait(false);
                httpClient.RequestOptions.Clear();
            }
            catch (OperationCanceledException)
            {
            }
            catch (Exception ex)
            {
                logger.LogError(ex, "Delete record from " + endpoint);
                throw;
            }
        }

        /// <summary>
        /// Check whether it is a proxy camera and get information from original camera if so
        /// </summary>
        /// <param name="camera">Camera to be checked</param>
        /// <param name="GetGroupedToken">Provides the token used to read the server list</param>
        /// <param name="cancellationToken">Nullable cancellation, default null</param>
        /// <returns></returns>
        public async Task<ProxyCameraInfo> IsProxyCameraAsync(CameraData camera, Func<CancellationToken, Task<string>> GetGroupedToken, CancellationToken? cancellationToken = default)
        {
            // Every early return hands back this object as far as it is filled. IsProxyCamera
            // stays false before the name check and is true after it.
            var result = new ProxyCameraInfo();

            // Reads with the camera's AllToken against ServerAddress. A failed read yields
            // recording false, so the checks below still run.
            var info4 = await GetChannelInfoAsync(camera.AllToken, null, cancellationToken);

            // check whether it is a live camera
            if (info4.recording == true)
                return result;

            // check whether it is a proxy camera
            if (!camera.Name.StartsWith("Prox", StringComparison.InvariantCultureIgnoreCase))
                return result;

            // Set before the name is parsed, so a name with too few parts still reports a proxy
            // camera, with no server or token.
            result.IsProxyCamera = true;
            // "Proxy_<server>_<camera>"
            var parts = camera.Name.Split('_') ?? Array.Empty<string>();

            // A name such as Proxy_North_Gate splits into Proxy, North and Gate: parts[1] names
            // the server and parts[2] the channel. Extra underscores only add parts that are
            // ignored, so Proxy_North_Gate_2 still looks up Gate.
            if (parts.Length < 3)
                return result;



            // get real camera token and server address
            var ltoken = await GetGroupedToken(cancellationToken ?? cancelTokenSource.Token);
            // A grouped token of 33 or more characters ends the lookup here, with no server
            // address or token filled in.
            if (ltoken.Length >= 33)
                return result;

            // GetServersAsync does not throw for request errors. On failure it returns whatever it
            // has read, possibly nothing, and the name lookup below then finds no match.
            var servers = await GetServersAsync(ltoken, cancellationToken);
            if (servers == null)
                return result;

            // Matched by name without regard to case. When names repeat, the first server in the
            // list wins.
            var server = servers.FirstOrDefault(x => x.name?.Equals(parts[1], StringComparison.InvariantCultureIgnoreCase) == true);
            if (server == null)
                return result;

            // Set before the channel read, so a later failure still returns the server's address.
            result.ServerAddress = server.api_endpoint ?? string.Empty;

            IEnumerable<Channel> cameras;
            try
            {
                // GetChannelsAsync appends api/v3 to this address and authenticates with the
                // server's l_key. Unlike most readers here it throws on failure, which is why this
                // call alone is wrapped.
                cameras = await GetChannelsAsync(server.l_key ?? string.Empty, result.ServerAddress, cancellationToken);
            }
            catch (Exception)
            {
                // A failed read leaves the token empty, as a list without the camera does.
                return result;
            }

            // Matched by channel name without regard to case. The first match wins, and no match
            // leaves AllToken empty.
            var ncamera = cameras.FirstOrDefault(x => x.name?.Equals(parts[2], StringComparison.InvariantCultureIgnoreCase) == true);

            result.AllToken = ncamera?.access_tokens?.all ?? string.Empty;

            return result;
        }

        /// <summary>
        /// Get the events of camera since the given time
        /// </summary>
        /// <param name="WatchToken">Watch token of camera</param>
        /// <param name="start">Get events after this time</param>
        /// <param name="cancellationToken">Nullable cancellation, default null</param>
        /// <returns></returns>
        public async Task<IEnumerable<Event>> GetCameraEventsAsync(string WatchToken, DateTime start, CancellationToken? cancellationToken = default)
        {
            List<Event> cameras = new List<Event>();
            var endpoint = $"/storage/events/";
            try
            {

                // Events are read from BaseUrlV2, with no ServerUrl override.
                var address = ServerAddress?.BaseUrlV2;

                do
                {
                    // Rebuilt for every page, so each next path is sent with the same start, event
                    // filter, order and limit of 1000. The start time keeps seven fractional
                    // digits, so events are not lost to rounding to whole seconds.
                    var query = new Dictionary<string, string>()
                    {
                            { "start", start.ToString("yyyy-MM-ddTHH:mm:ss.fffffff") },
                            { "events", AcceptedEventsString },
                            { "order_by", "time" },
                            { "limit", "1000" },
                        };

                    httpClient.RequestOptions["AuthenticationSchema"] = "Acc";
                    httpClient.RequestOptions["AuthenticationValue"] = WatchToken;

                    var res = await httpClient.Get<Events>(address, endpoint, query, cancellationToken: cancellationToken ?? cancelTokenSource.Token).ConfigureAwait(false);
                    httpClient.RequestOptions.Clear();
                    cameras.AddRange(res.objects ?? Array.Empty<Event>());

                    // Each next value is sent as the endpoint unchanged; the loop ends when it is
                    // null or empty.
                    endpoint = res.meta?.next;
                }
                while (!string.IsNullOrEmpty(endpoint));
            }
            catch (OperationCanceledException)
            {
                return cameras;
            }
            catch (Exception ex)
            {
                // Logs the endpoint being read when the error happened. The events gathered so far
                // are still returned.
                logger.LogError(ex, "Read events from " + endpoint);
            }
            return cameras;
        }


        /// <summary>
        /// Get the event types processed for camera
        /// </summary>
        /// <param name="WatchToken">Watch token of camera</param>
        /// <param name="CameraID">ID of camera</param>
        /// <param name="cancellationToken">Nullable cancellation, default null</param>
        /// <returns></returns>
        public async Task<IEnumerable<EventType>> GetCameraEventTypesAsync(string WatchToken, int CameraID, CancellationToken? cancellationToken = default)
        {
            List<EventType> cameras = new List<EventType>();
            // The camera ID goes into the path itself. For an ID of 5 the path is
            // /5/event_processing/events/.
            var endpoint = $"/{CameraID}/event_processing/events/";
            var next = string.Empty;
            try
            {
                var address = ServerAddress?.BaseUrlV2;

                do
                {
                    var query = new Dictionary<string, string>()
                    {
                            { "limit", "1000" },
                        };

                    httpClient.RequestOptions["AuthenticationSchema"] = "Acc";
                    httpClient.RequestOptions["AuthenticationValue"] = WatchToken;

                    // next is appended to the base path rather than used in its place. If next is
                    // ?offset=1000, the request goes to /5/event_processing/events/?offset=1000
                    // for camera 5. The first round has an empty next and uses the base path
                    // alone.
                    var res = await httpClient.Get<EventTypes>(address, $"{endpoint}{next}", query, cancellationToken: cancellationToken ?? cancelTokenSource.Token).ConfigureAwait(false);
                    httpClient.RequestOptions.Clear();
                    cameras.AddRange(res.objects ?? Array.Empty<EventType>());

                    next = res.meta?.next ?? string.Empty;
                }
                while (!string.IsNullOrEmpty(next));
            }
            catch (OperationCanceledException)
            {
                return cameras;
            }
            catch (Exception ex)
            {
                // Logs the base path, not the page being read.
                logger.LogError(ex, "Read event types from " + endpoint);
            }
            return cameras;
        }

        /// <summary>
        /// Built once when the type is first used. It holds the names of all AcceptedEventTypes
        /// values except Undefined, joined by commas: an enum of Motion, Sound and Undefined would
        /// give Motion,Sound. GetCameraEventsAsync sends it as the events filter on every page.
        /// </summary>
        private static string AcceptedEventsString = String.Join(",", Enum.GetValues<AcceptedEventTypes>().Where(x => x != AcceptedEventTypes.Undefined).Select(x => x.ToString())) ?? string.Empty;
    }
}
