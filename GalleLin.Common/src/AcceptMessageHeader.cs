/*
 * Copies a value stored under the "Accept" request property into the Accept header, then passes
 * the request to the next handler in the pipeline.
 */
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace GalleLin.Common
{
    public class AcceptMessageHeader : DelegatingHandler
    {
        public const string AcceptKeyName = "Accept";
        protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, System.Threading.CancellationToken cancellationToken)
        {
            request.Properties.TryGetValue(AcceptKeyName, out var acceptHeader);
            // A missing, blank or non-string property is skipped, so only a non-empty string adds
            // a header.
            if (!string.IsNullOrWhiteSpace(acceptHeader as string))
            {
                request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue((string)acceptHeader));
            }
            return base.SendAsync(request, cancellationToken);
        }
    }
}
