/*
 * Every public call ends in SendRawAsync, which adds the authentication header and RequestOptions,
 * sends through a new factory client under its own per-call timeout, and turns that timeout into
 * TimeoutException. The typed methods go through SendAsync first. It builds the URI, wraps the
 * body and throws on a non-success status before the response is read as JSON, text, a stream or a
 * file. GetAsync and PutAsync skip that layer and return the raw response whatever its status.
 * ClientName, RequestOptions and AddTrailingSlash are read on every send, so changing them affects
 * all later calls on this instance.
 */
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using Newtonsoft.Json;
using GalleLin.Common.Interfaces;

namespace GalleLin.Common
{
    /// <summary>
    /// The IHttpClient: JSON calls through the IHttpClientFactory client named ClientName, with the
    /// Authorization header of IHttpAuthentication and RequestOptions passed to the client's message
    /// handlers as request options. A failed call throws ExecutionException with the server's answer
    /// (visible to the user for 400 and 401).
    /// The client and the services (ExTasks.MellaTor, Services.Scheduler, ExTasks.Tableau,
    /// ExTasks.DigitalWatchDogCCTV, ExTasks.Intercom2N) register it.
    /// </summary>
    public class HttpClientHelper : IHttpClient
    {
        /// <summary>
        /// A client is created from the factory on each send and never kept, so setting its Timeout
        /// each time does not touch a client that has already sent.
        /// </summary>
        private readonly IHttpClientFactory httpClientFactory;
        private readonly IHttpAuthentication authentication;

        public HttpClientHelper(IHttpClientFactory httpClientFactory, IHttpAuthentication authentication)
        {
            this.httpClientFactory = httpClientFactory;
            this.authentication = authentication;
        }

        /// <summary>
        /// Every entry is copied onto each request as a string request option under its key, so the
        /// message handlers of the named client can read it.
        /// </summary>
        public Dictionary<string, string> RequestOptions { get; } = new();

        public string ClientName { get; set; } = string.Empty;

        /// <summary>
        /// Adds a '/' only when the joined URI has no '?' and does not already end in '/'. Any
        /// query parameters come after that slash.
        /// </summary>
        public bool AddTrailingSlash { get; set; }

        /// <summary>
        /// timeout is in seconds, turned into a TimeSpan by SendRawAsync, so the default of 100
        /// allows 100 s per call.
        /// </summary>
        public async Task<T> Get<T>(string BaseAddress, string RequestEndPoint, IDictionary<string, string> UrlParams = null, CancellationToken cancellationToken = default, int timeout = 100)
        {
            // The using declaration disposes the response only after ReadAsync has read the body,
            // because the await comes first.
            using var response = await SendAsync(HttpMethod.Get, BaseAddress, RequestEndPoint, null, UrlParams, cancellationToken, timeout).ConfigureAwait(false);
            return await ReadAsync<T>(response).ConfigureAwait(false);
        }

        public async Task<T> Post<T>(string BaseAddress, string RequestEndPoint, object BodyParam = null, IDictionary<string, string> UrlParams = null, CancellationToken cancellationToken = default, int timeout = 100)
        {
            using var response = await SendAsync(HttpMethod.Post, BaseAddress, RequestEndPoint, BodyParam, UrlParams, cancellationToken, timeout).ConfigureAwait(false);
            return await ReadAsync<T>(response).ConfigureAwait(false);
        }

        /// <summary>
        /// The body of a successful answer is not read; the only result is the ExecutionException
        /// that SendAsync throws on a failure status.
        /// </summary>
        public async Task Post(string BaseAddress, string RequestEndPoint, object BodyParam, IDictionary<string, string> UrlParams = null, CancellationToken cancellationToken = default, int timeout = 100)
        {
            using var response = await SendAsync(HttpMethod.Post, BaseAddress, RequestEndPoint, BodyParam, UrlParams, cancellationToken, timeout).ConfigureAwait(false);
        }

        public async Task PostReadAsFileAsync(string BaseAddress, string RequestEndPoint, object BodyParam, string filename, IDictionary<string, string> UrlParams = null, bool overwrite = true, bool fileIsTemporary = false, CancellationToken cancellationToken = default, int timeout = 100)
        {
            using var response = await SendAsync(HttpMethod.Post, BaseAddress, RequestEndPoint, BodyParam, UrlParams, cancellationToken, timeout).ConfigureAwait(false);
            // With overwrite false the file is opened with CreateNew, which throws if the file
            // already exists. If writing fails, the attribute step below is never reached.
            await WriteFileAsync(response, filename, overwrite, cancellationToken).ConfigureAwait(false);
            if (fileIsTemporary)
            {
                // The Temporary flag is ORed into the attributes the file already has, so the
                // others stay set.
                File.SetAttributes(filename, File.GetAttributes(filename) | FileAttributes.Temporary);
            }
        }

        public async Task GetReadAsFileAsync(string BaseAddress, string RequestEndPoint, string filename, IDictionary<string, string> UrlParams = null, bool overwrite = true, CancellationToken cancellationToken = default, int timeout = 100)
        {
            using var response = await SendAsync(HttpMethod.Get, BaseAddress, RequestEndPoint, null, UrlParams, cancellationToken, timeout).ConfigureAwait(false);
            await WriteFileAsync(response, filename, overwrite, cancellationToken).ConfigureAwait(false);
        }

        public async Task PostFile(string BaseAddress, string RequestEndPoint, string FileName, IDictionary<string, string> UrlParams = null, CancellationToken cancellationToken = default, int timeout = 100)
        {
            // The multipart content is passed to SendAsync as the body, and since it is
            // HttpContent it is sent as it is rather than as JSON. Both usings dispose the
            // response before the content, and the content also closes the file stream.
            using var content = FileContent(FileName);
            using var response = await SendAsync(HttpMethod.Post, BaseAddress, RequestEndPoint, content, UrlParams, cancellationToken, timeout).ConfigureAwait(false);
        }

        public async Task<T> PostFile<T>(string BaseAddress, string RequestEndPoint, string FileName, IDictionary<string, string> UrlParams = null, CancellationToken cancellationToken = default, int timeout = 100)
        {
            using var content = FileContent(FileName);
            using var response = await SendAsync(HttpMethod.Post, BaseAddress, RequestEndPoint, content, UrlParams, cancellationToken, timeout).ConfigureAwait(false);
            return await ReadAsync<T>(response).ConfigureAwait(false);
        }

        public async Task<Stream> GetReadAsStreamAsync(string BaseAddress, string RequestEndPoint, IDictionary<string, string> UrlParams = null, CancellationToken cancellationToken = default, int timeout = 100)
        {
            // The response is not disposed at once, because its body must first be copied into
            // memory. The caller owns the returned MemoryStream and must dispose it.
            var response = await SendAsync(HttpMethod.Get, BaseAddress, RequestEndPoint, null, UrlParams, cancellationToken, timeout).ConfigureAwait(false);
            var stream = new MemoryStream();
            using (response)
            {
                await response.Content.CopyToAsync(stream, cancellationToken).ConfigureAwait(false);
            }
            // Rewinds the stream after the copy; without this the caller would read from the end
            // and get nothing.
            stream.Position = 0;
            return stream;
        }

        public async Task<T> Put<T>(string BaseAddress, string RequestEndPoint, object BodyParam, IDictionary<string, string> UrlParams = null, CancellationToken cancellationToken = default, int timeout = 100)
        {
            using var response = await SendAsync(HttpMethod.Put, BaseAddress, RequestEndPoint, BodyParam, UrlParams, cancellationToken, timeout).ConfigureAwait(false);
            return await ReadAsync<T>(response).ConfigureAwait(false);
        }

        public async Task Put(string BaseAddress, string RequestEndPoint, object BodyParam, IDictionary<string, string> UrlParams = null, CancellationToken cancellationToken = default, int timeout = 100)
        {
            using var response = await SendAsync(HttpMethod.Put, BaseAddress, RequestEndPoint, BodyParam, UrlParams, cancellationToken, timeout).ConfigureAwait(false);
        }

        public async Task Delete(string BaseAddress, string RequestEndPoint, IDictionary<string, string> UrlParams = null, CancellationToken cancellationToken = default, int timeout = 100)
        {
            using var response = await SendAsync(HttpMethod.Delete, BaseAddress, RequestEndPoint, null, UrlParams, cancellationToken, timeout).ConfigureAwait(false);
        }

        public async Task<T> Delete<T>(string BaseAddress, string RequestEndPoint, IDictionary<string, string> UrlParams = null, CancellationToken cancellationToken = default, int timeout = 100)
        {
            using var response = await SendAsync(HttpMethod.Delete, BaseAddress, RequestEndPoint, null, UrlParams, cancellationToken, timeout).ConfigureAwait(false);
            return await ReadAsync<T>(response).ConfigureAwait(false);
        }

        public Task<HttpResponseMessage> GetAsync(string requestUri, CancellationToken cancellationToken, int timeout = 100)
        {
            // No status check is made, so a 404 comes back as a response; the caller must check it
            // and dispose it.
            return SendRawAsync(new HttpRequestMessage(HttpMethod.Get, requestUri), cancellationToken, timeout);
        }

        public Task<HttpResponseMessage> PutAsync(string requestUri, HttpContent content, CancellationToken cancellationToken, int timeout = 100)
        {
            return SendRawAsync(new HttpRequestMessage(HttpMethod.Put, requestUri) { Content = content }, cancellationToken, timeout);
        }

        /// <summary>
        /// BaseAddress and RequestEndPoint joined by one '/', with the URL parameters as query string.
        /// </summary>
        private string BuildUri(string BaseAddress, string RequestEndPoint, IDictionary<string, string> UrlParams)
        {
            string uri = (BaseAddress ?? string.Empty).TrimEnd('/') + "/" + (RequestEndPoint ?? string.Empty).TrimStart('/');
            // A '?' already in RequestEndPoint stops the trailing slash, so the slash is never put
            // inside a query.
            if (AddTrailingSlash && !uri.EndsWith("/") && !uri.Contains('?'))
            {
                uri += "/";
            }
            if (UrlParams != null && UrlParams.Count > 0)
            {
                // Keys and values are URL-encoded one by one, and WebUtility.UrlEncode turns a
                // space into '+'. For example, {name: "a b"} becomes "name=a+b".
                string query = string.Join("&", UrlParams.Select(x => WebUtility.UrlEncode(x.Key) + "=" + WebUtility.UrlEncode(x.Value)));
                // If RequestEndPoint already carried a query, the new pairs are joined to it with
                // '&' instead of starting a second '?'.
                uri += (uri.Contains('?') ? "&" : "?") + query;
            }
            return uri;
        }

        private async Task<HttpResponseMessage> SendAsync(HttpMethod method, string BaseAddress, string RequestEndPoint, object BodyParam, IDictionary<string, string> UrlParams, CancellationToken cancellationToken, int timeout)
        {
            var request = new HttpRequestMessage(method, BuildUri(BaseAddress, RequestEndPoint, UrlParams));
            // HttpContent passes through untouched, so files and forms are not serialized. Any
            // other non-null body becomes UTF-8 JSON through Newtonsoft, and a null body sends no
            // content.
            if (BodyParam is HttpContent content)
            {
                request.Content = content;
            }
            else if (BodyParam != null)
            {
                request.Content = new StringContent(JsonConvert.SerializeObject(BodyParam), Encoding.UTF8, "application/json");
            }
            var response = await SendRawAsync(request, cancellationToken, timeout).ConfigureAwait(false);
            if (!response.IsSuccessStatusCode)
            {
                string message;
                // The error body is read before the response is disposed, because it cannot be
                // read afterwards.
                using (response)
                {
                    message = await response.Content.ReadAsStringAsync(cancellationToken).ConfigureAwait(false);
                }
                bool visible = response.StatusCode == HttpStatusCode.BadRequest || response.StatusCode == HttpStatusCode.Unauthorized;
                // An empty body falls back to the reason phrase and then to the status name, so a
                // 404 with no body gives "Not Found". Only 400 and 401 are marked visible to the
                // user.
                throw new ExecutionException(string.IsNullOrWhiteSpace(message) ? response.ReasonPhrase ?? response.StatusCode.ToString() : message, visible);
            }
            return response;
        }

        private async Task<HttpResponseMessage> SendRawAsync(HttpRequestMessage request, CancellationToken cancellationToken, int timeout)
        {
            // The header is asked for on every send under ClientName, so a changed or renewed
            // header is used from the next call on. A null header leaves the request without
            // Authorization.
            var header = authentication.GetAuthenticationHeader(ClientName);
            if (header != null)
            {
                request.Headers.Authorization = header;
            }
            foreach (var option in RequestOptions)
            {
                request.Options.Set(new HttpRequestOptionsKey<string>(option.Key), option.Value);
            }
            var client = httpClientFactory.CreateClient(ClientName);
            // The client's own timeout is switched off, so only the linked token below decides
            // when a call gives up.
            client.Timeout = Timeout.InfiniteTimeSpan;
            // The linked source is cancelled either by the caller's token or by the timer, and it
            // is disposed when the send ends.
            using var timeoutSource = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
            timeoutSource.CancelAfter(TimeSpan.FromSeconds(timeout));
            try
            {
                // ResponseContentRead buffers the whole body before returning, so the timeout
                // covers the download as well as the headers.
                return await client.SendAsync(request, HttpCompletionOption.ResponseContentRead, timeoutSource.Token).ConfigureAwait(false);
            }
            catch (OperationCanceledException) when (!cancellationToken.IsCancellationRequested)
            {
                throw new TimeoutException($"No answer from {request.RequestUri} within {timeout} s");
            }
        }

        private static async Task<T> ReadAsync<T>(HttpResponseMessage response)
        {
            // An empty body gives default(T): null for a class, 0 for an int.
            string text = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
            if (string.IsNullOrEmpty(text))
            {
                return default;
            }
            // For a string result, a body that is not JSON-quoted is returned as raw text, so ok
            // gives "ok". A body in quotes is deserialized, which removes the quotes.
            if (typeof(T) == typeof(string) && !text.TrimStart().StartsWith("\""))
            {
                return (T)(object)text;
            }
            return JsonConvert.DeserializeObject<T>(text);
        }

        private static async Task WriteFileAsync(HttpResponseMessage response, string filename, bool overwrite, CancellationToken cancellationToken)
        {
            // FileMode.Create truncates an existing file; CreateNew throws if the file exists. The
            // stream is closed when the copy ends.
            using var file = new FileStream(filename, overwrite ? FileMode.Create : FileMode.CreateNew, FileAccess.Write);
            await response.Content.CopyToAsync(file, cancellationToken).ConfigureAwait(false);
        }

        private static MultipartFormDataContent FileContent(string FileName)
        {
            var content = new MultipartFormDataContent();
            // The file goes in the form field "file" under its name without the directory. The
            // stream opened here is owned by the returned content and closed when it is disposed.
            content.Add(new StreamContent(File.OpenRead(FileName)), "file", Path.GetFileName(FileName));
            return content;
        }
    }
}
