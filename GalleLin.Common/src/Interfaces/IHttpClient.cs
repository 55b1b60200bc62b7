using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.Generic;

namespace GalleLin.Common.Interfaces
{
    /// <summary>
    /// Every request method takes a per-call timeout that defaults to 100 seconds, plus an optional
    /// cancellation token. UrlParams defaults to null, which means no query parameters.
    /// </summary>
    public interface IHttpClient
    {
        /// <summary>
        /// Gets the parameters exchanges with the server in the request.
        /// </summary>
        Dictionary<string, string> RequestOptions { get; }

        /// <summary>
        /// GET an object from and endpoint of the server and request path
        /// </summary>
        /// <typeparam name="T">The type of the object to be returned</typeparam>
        /// <param name="BaseAddress">The base address of the site we are going to connect to</param>
        /// <param name="RequestEndPoint">The endpoint path segments from the connection base end point to get to, starting with a '/'</param>
        Task<T> Get<T>(string BaseAddress, string RequestEndPoint, IDictionary<string, string> UrlParams = null, CancellationToken cancellationToken = default, int timeout = 100);
        /// <summary>
        /// The body object is serialized by the implementation, and the response is read back as T.
        /// </summary>
        Task<T> Post<T>(string BaseAddress, string RequestEndPoint, object BodyParam = null, IDictionary<string, string> UrlParams = null, CancellationToken cancellationToken = default, int timeout = 100);
        /// <summary>
        /// Same as Post&lt;T&gt;, but without reading a result.
        /// </summary>
        Task Post(string BaseAddress, string RequestEndPoint, object BodyParam, IDictionary<string, string> UrlParams = null, CancellationToken cancellationToken = default, int timeout = 100);
        /// <summary>
        /// The response body is written to filename. When overwrite is true, which is the default,
        /// an existing file at that path is replaced.
        /// </summary>
        Task PostReadAsFileAsync(string BaseAddress, string RequestEndPoint, object BodyParam, string filename, IDictionary<string, string> UrlParams = null, bool overwrite = true, bool fileIsTemporary = false, CancellationToken cancellationToken = default, int timeout = 100);
        /// <summary>
        /// This is the GET counterpart of PostReadAsFileAsync, with the same overwrite default.
        /// </summary>
        Task GetReadAsFileAsync(string BaseAddress, string RequestEndPoint, string filename, IDictionary<string, string> UrlParams = null, bool overwrite = true, CancellationToken cancellationToken = default, int timeout = 100);
        /// <summary>
        /// The name is expected to line up with the name passed to
        /// IHttpAuthentication.GetAuthenticationHeader.
        /// </summary>
        string ClientName { get; set; }
        /// <summary>
        /// This changes how request paths are built, so it affects every call made through this
        /// instance.
        /// </summary>
        bool AddTrailingSlash { get; set; }
        /// <summary>
        /// Sends the contents of the file at FileName as the request body.
        /// </summary>
        Task PostFile(string BaseAddress, string RequestEndPoint, string FileName, IDictionary<string, string> UrlParams = null, CancellationToken cancellationToken = default, int timeout = 100);
        Task<T> PostFile<T>(string BaseAddress, string RequestEndPoint, string FileName, IDictionary<string, string> UrlParams = null, CancellationToken cancellationToken = default, int timeout = 100);
        /// <summary>
        /// The caller receives the stream and is responsible for disposing it.
        /// </summary>
        Task<Stream> GetReadAsStreamAsync(string BaseAddress, string RequestEndPoint, IDictionary<string, string> UrlParams = null, CancellationToken cancellationToken = default, int timeout = 100);
        
        /// <summary>
        /// Puts an updated object on a server
        /// </summary>
        /// <typeparam name="T">The type of the object to be returned</typeparam>
        /// <param name="BaseAddress">The base address of the site we are going to connect to</param>
        /// <param name="RequestEndPoint">The endpoint path segments from the connection base end point to get to, starting with a '/'</param>
        /// <param name="BodyParam">The body to send</param>
        Task<T> Put<T>(string BaseAddress, string RequestEndPoint, object BodyParam, IDictionary<string, string> UrlParams = null, CancellationToken cancellationToken = default, int timeout = 100);
        /// <summary>
        /// Same as Put&lt;T&gt;, but without reading a result.
        /// </summary>
        Task Put(string BaseAddress, string RequestEndPoint, object BodyParam, IDictionary<string, string> UrlParams = null, CancellationToken cancellationToken = default, int timeout = 100);
        
        /// <summary>
        /// Sends a DELETE request to the given end point on a server
        /// </summary>
        /// <param name="BaseAddress">The base address of the site we are going to connect to</param>
        /// <param name="RequestEndPoint">The endpoint path segments from the connection base end point to get to, starting with a '/'</param>
        Task Delete(string BaseAddress, string RequestEndPoint, IDictionary<string, string> UrlParams = null, CancellationToken cancellationToken = default, int timeout = 100);

        /// <summary>
        /// Sends a DELETE request to the given end point on a server, deletes an object and returns the object deleted
        /// </summary>
        /// <typeparam name="T">The type of the object to be returned</typeparam>
        /// <param name="BaseAddress">The base address of the site we are going to connect to</param>
        /// <param name="RequestEndPoint">The endpoint path segments from the connection base end point to get to, starting with a '/'</param>
        Task<T> Delete<T>(string BaseAddress, string RequestEndPoint, IDictionary<string, string> UrlParams = null, CancellationToken cancellationToken = default, int timeout = 100);
        
        /// <summary>
        /// Low level get request sending a timeout time and returning a http response message
        /// </summary>
        Task<HttpResponseMessage> GetAsync(string requestUri, CancellationToken cancellationToken, int timeout = 100);
        /// <summary>
        /// This is a low-level PUT that returns the raw response, so the caller must check the
        /// status and dispose the message.
        /// </summary>
        Task<HttpResponseMessage> PutAsync(string requestUri, HttpContent content, CancellationToken cancellationToken, int timeout = 100);
        
    }
}
