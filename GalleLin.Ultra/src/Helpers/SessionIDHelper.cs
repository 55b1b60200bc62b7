using System.Net.Http.Headers;
using GalleLin.Common.Interfaces;
using GalleLin.Ultra.Models;

namespace GalleLin.Ultra.Helpers
{
    /// <summary>
    /// The client's IHttpAuthentication: every call to the web server carries the operator's session ID
    /// (none before sign-in).
    /// </summary>
    public class SessionIDHelper : IHttpAuthentication
    {
        private readonly GlobalData globalData;

        public SessionIDHelper(GlobalData globalData)
        {
            this.globalData = globalData;
        }

        public AuthenticationHeaderValue GetAuthenticationHeader(string httpClientName)
        {
            string sessionID = globalData.Operator?.SessionID;
            return string.IsNullOrEmpty(sessionID) ? null : new AuthenticationHeaderValue("SessionID", sessionID);
        }
    }
}
