using CefSharp;
using System;
using System.Security.Cryptography.X509Certificates;

namespace GalleLin.Ultra.Helpers.Chromium
{
    /// <summary>
    /// Browser request handler that answers authentication challenges from the host of one address
    /// with one fixed user name and password. Its other members keep the browser's default
    /// behaviour.
    /// </summary>
    public class CustomRequestHandler : IRequestHandler
    {
        private readonly String UserName;
        private readonly String Password;
        private readonly String Host;
        public CustomRequestHandler(String UserName, String Password, String Address)
        {
            this.UserName = UserName;
            this.Password = Password;
            this.Host = Uri.TryCreate(Address, UriKind.Absolute, out var uri) ? uri.Host : null;
        }
        /// <summary>
        /// The credentials go only to the host of the address they belong to; a proxy or any other
        /// host gets false, which cancels its request. Returning true makes the request wait for
        /// the callback.
        /// </summary>
        public bool GetAuthCredentials(IWebBrowser chromiumWebBrowser, IBrowser browser, String originUrl, bool isProxy, String host, int port, String realm, String scheme, IAuthCallback callback)
        {
            if (isProxy || !String.Equals(host, Host, StringComparison.OrdinalIgnoreCase)) return false;
            callback.Continue(UserName, Password);
            return true;
        }
        public IResourceRequestHandler GetResourceRequestHandler(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IRequest request, bool isNavigation, bool isDownload, String requestInitiator, ref bool disableDefaultHandling)
        {
            // Returning null leaves resource loading to the browser's default handling.
            return null;
        }

        public bool OnBeforeBrowse(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IRequest request, bool userGesture, bool isRedirect)
        {
            return false;
        }

        /// <summary>
        /// Disposing the callback and returning false cancels the request rather than continuing
        /// past the certificate error.
        /// </summary>
        public bool OnCertificateError(IWebBrowser chromiumWebBrowser, IBrowser browser, CefErrorCode errorCode, string requestUrl, ISslInfo sslInfo, IRequestCallback callback)
        {
            callback.Dispose();
            return false;
        }

        public void OnDocumentAvailableInMainFrame(IWebBrowser chromiumWebBrowser, IBrowser browser)
        {

        }

        public bool OnOpenUrlFromTab(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, string targetUrl, WindowOpenDisposition targetDisposition, bool userGesture)
        {
            return false;
        }

        public bool OnQuotaRequest(IWebBrowser chromiumWebBrowser, IBrowser browser, string originUrl, long newSize, IRequestCallback callback)
        {
            // Same pattern as above: the quota request is refused at once.
            callback.Dispose();
            return false;
        }

        public void OnRenderProcessTerminated(IWebBrowser chromiumWebBrowser, IBrowser browser, CefTerminationStatus status, int errorCode, string errorMessage)
        {

        }

        public void OnRenderViewReady(IWebBrowser chromiumWebBrowser, IBrowser browser)
        {

        }

        public bool OnSelectClientCertificate(IWebBrowser chromiumWebBrowser, IBrowser browser, bool isProxy, string host, int port, X509Certificate2Collection certificates, ISelectClientCertificateCallback callback)
        {
            return false;
        }
    }
}
