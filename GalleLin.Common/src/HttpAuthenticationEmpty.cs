/*
 * Implements IHttpAuthentication by supplying no authentication header at all.
 */
using System.Net.Http.Headers;
using GalleLin.Common.Interfaces;

namespace GalleLin.Common
{
    public class HttpAuthenticationEmpty : IHttpAuthentication
    {
		public AuthenticationHeaderValue GetAuthenticationHeader(string httpClientName)
		{
			// Returned for every client name, null or empty included.
			return null;
		}
    }
}
