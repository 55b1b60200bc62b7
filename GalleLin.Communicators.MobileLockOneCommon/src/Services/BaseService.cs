/*
 * Holds the absolute base URI and an HttpClient for service classes, turning a RequestBuilder into
 * a GET or a POST and deserializing the JSON reply into the requested type. Each service instance
 * owns its own HttpClient.
 */
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace GalleLin.Communicators.MobileLockOneCommon.API.Services
{
    internal class BaseService
    {
        private readonly HttpClient _HttpClient;
        private Uri _BaseUri;

        public BaseService(string url)
        {
            _BaseUri = new Uri(url, UriKind.Absolute);
            _HttpClient = new HttpClient();
        }

        protected async Task<T> _GetRequest<T>(RequestBuilder builder, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            var uri = builder.GetUri(_BaseUri);
            var response = await _HttpClient.GetAsync(uri, cancellationToken).ConfigureAwait(false);
            // Any non-2xx status throws ArgumentException naming the status, and the response body
            // is not read.
            if(response.IsSuccessStatusCode == false)
            {
                throw new ArgumentException("Request returns the following status code: " + response.StatusCode.ToString());
            }

            // Newtonsoft.Json maps the body onto T; a status check passing does not imply the body
            // holds a successful API result.
            return Newtonsoft.Json.JsonConvert.DeserializeObject<T>(await response.Content.ReadAsStringAsync().ConfigureAwait(false));
        }

        /// <summary>
        /// Sends a POST with an empty form-encoded body, so every argument must already be in the
        /// builder's query string.
        /// </summary>
        protected async Task<T> _DoRequest<T>(RequestBuilder builder, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            var uri = builder.GetUri(_BaseUri);
            var content = new StringContent(string.Empty, Encoding.UTF8, "application/x-www-form-urlencoded");
            var response = await _HttpClient.PostAsync(uri, content, cancellationToken).ConfigureAwait(false);
            if (response.IsSuccessStatusCode == false)
            {
                throw new ArgumentException("Request returns the following status code: " + response.StatusCode.ToString());
            }

            return Newtonsoft.Json.JsonConvert.DeserializeObject<T>(await response.Content.ReadAsStringAsync().ConfigureAwait(false));
        }
    }
}
