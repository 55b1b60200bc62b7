// Stand-in for the CefSharp handler interfaces and the types in their signatures (package CefSharp.Common):
// IRequestHandler, IContextMenuHandler and what they pass. Enums and interfaces the code only names carry no
// members.
using System.Security.Cryptography.X509Certificates;

namespace CefSharp
{
    /// <summary>
    /// Empty here, while CefSharp's IWebBrowser declares navigation, loading and script members.
    /// </summary>
    public interface IWebBrowser
    {
    }

    public interface IBrowser
    {
    }

    public interface IFrame
    {
    }

    public interface IRequest
    {
    }

    public interface ISslInfo
    {
    }

    public interface IContextMenuParams
    {
    }

    public interface IResourceRequestHandler
    {
    }

    public interface IRunContextMenuCallback
    {
    }

    public interface ISelectClientCertificateCallback
    {
    }

    public interface IRequestCallback : System.IDisposable
    {
    }

    /// <summary>
    /// CefSharp's IAuthCallback also declares Cancel and is disposable; only Continue exists here.
    /// </summary>
    public interface IAuthCallback
    {
        /// <summary>Answers the authentication challenge with these credentials.</summary>
        void Continue(string username, string password);
    }

    /// <summary>
    /// CefSharp's IMenuModel also adds, removes and inspects items; only Clear exists here.
    /// </summary>
    public interface IMenuModel
    {
        /// <summary>Removes every item from the menu.</summary>
        bool Clear();
    }

    /// <summary>
    /// This and the enums below have no values here, unlike CefSharp's, which name each value.
    /// </summary>
    public enum CefMenuCommand
    {
    }

    public enum CefEventFlags
    {
    }

    public enum CefErrorCode
    {
    }

    public enum WindowOpenDisposition
    {
    }

    public enum CefTerminationStatus
    {
    }

    public interface IContextMenuHandler
    {
        void OnBeforeContextMenu(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IContextMenuParams parameters, IMenuModel model);

        bool OnContextMenuCommand(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IContextMenuParams parameters, CefMenuCommand commandId, CefEventFlags eventFlags);

        void OnContextMenuDismissed(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame);

        bool RunContextMenu(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IContextMenuParams parameters, IMenuModel model, IRunContextMenuCallback callback);
    }

    public interface IRequestHandler
    {
        bool GetAuthCredentials(IWebBrowser chromiumWebBrowser, IBrowser browser, string originUrl, bool isProxy, string host, int port, string realm, string scheme, IAuthCallback callback);

        IResourceRequestHandler GetResourceRequestHandler(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IRequest request, bool isNavigation, bool isDownload, string requestInitiator, ref bool disableDefaultHandling);

        bool OnBeforeBrowse(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IRequest request, bool userGesture, bool isRedirect);

        bool OnCertificateError(IWebBrowser chromiumWebBrowser, IBrowser browser, CefErrorCode errorCode, string requestUrl, ISslInfo sslInfo, IRequestCallback callback);

        void OnDocumentAvailableInMainFrame(IWebBrowser chromiumWebBrowser, IBrowser browser);

        bool OnOpenUrlFromTab(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, string targetUrl, WindowOpenDisposition targetDisposition, bool userGesture);

        bool OnQuotaRequest(IWebBrowser chromiumWebBrowser, IBrowser browser, string originUrl, long newSize, IRequestCallback callback);

        void OnRenderProcessTerminated(IWebBrowser chromiumWebBrowser, IBrowser browser, CefTerminationStatus status, int errorCode, string errorMessage);

        void OnRenderViewReady(IWebBrowser chromiumWebBrowser, IBrowser browser);

        bool OnSelectClientCertificate(IWebBrowser chromiumWebBrowser, IBrowser browser, bool isProxy, string host, int port, X509Certificate2Collection certificates, ISelectClientCertificateCallback callback);
    }
}
