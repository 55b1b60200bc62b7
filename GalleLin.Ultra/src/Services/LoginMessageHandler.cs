/*
 * HTTP pipeline handler that adds an Accept-Language header of en-US to any request carrying a
 * non-empty string under the LoginMessage property, then passes the request on.
 */
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace GalleLin.Ultra.Services
{
    public class LoginMessageHandler : DelegatingHandler
    {
        public const string LoginMessageKeyName = "LoginMessage";
        public static readonly HttpRequestOptionsKey<string> LoginMessageOptionKey = new HttpRequestOptionsKey<string>(LoginMessageKeyName);
        protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            // The request is read by the same key name the option key uses; a missing or
            // non-string value adds no header.
            request.Properties.TryGetValue(LoginMessageKeyName, out var loginmessage);
            if (!string.IsNullOrEmpty(loginmessage as string))
            {
                request.Headers.Add("Accept-Language", "en-US,en;q=0.7");
            }
            return base.SendAsync(request, cancellationToken);
        }
    }
}
