/*
 * Declares one method returning an authentication header for a named HTTP client.
 */
using System.Net.Http.Headers;

namespace GalleLin.Common.Interfaces
{
    public interface IHttpAuthentication
    {
        AuthenticationHeaderValue GetAuthenticationHeader(string httpClientName);
    }
}
