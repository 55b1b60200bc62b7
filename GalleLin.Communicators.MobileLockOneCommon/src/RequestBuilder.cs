/*
 * Collects a relative path and query parameters, then resolves them into an absolute request URI
 * against a service's base address.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net;

namespace GalleLin.Communicators.MobileLockOneCommon.API
{
    public class RequestBuilder
    {
        private string _Path;
        public string ContentType { get; set; } = "application/x-www-form-urlencoded";

        private Dictionary<string, string> _UrlParams = new Dictionary<string, string>();

        public RequestBuilder (string path)
        {
            _Path = path;
        }

        internal System.Uri GetUri(System.Uri baseUri)
        {
            var builder = new System.UriBuilder(new System.Uri(baseUri, _Path));
            // Replaces any query on the base URI; keys and values are URL-encoded, and a null
            // value becomes "key=".
            builder.Query = this.ToQueryString(_UrlParams);
            return builder.Uri;
        }

        private string ToQueryString(Dictionary<string, string> nvc)
        {
            var data = nvc.Keys.Select(key => string.Format("{0}={1}", WebUtility.UrlEncode(key), WebUtility.UrlEncode(nvc[key]))).ToArray();
            return string.Join("&", data);
        }

        internal void AddUrlParam(string key, string value)
        {
            // Dictionary.Add throws ArgumentException if the same key is added twice on one
            // builder.
            _UrlParams.Add(key, value);
        }

        internal void AddUrlParam(string key, int value)
        {
            _UrlParams.Add(key, value.ToString());
        }

        internal void AddUrlParam(string key, long value)
        {
            _UrlParams.Add(key, value.ToString());
        }
    }
}
