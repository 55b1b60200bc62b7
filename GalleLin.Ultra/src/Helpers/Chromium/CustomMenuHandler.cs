/*
 * Suppresses the embedded browser's right-click menu by emptying the menu model before it is
 * shown; the other handlers keep the default behaviour.
 */
using CefSharp;
using System.Security.Cryptography.X509Certificates;

namespace GalleLin.Ultra.Helpers.Chromium
{
    public class CustomMenuHandler : IContextMenuHandler
    {
        public void OnBeforeContextMenu(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IContextMenuParams parameters, IMenuModel model)
        {
            // With every item removed from the model, CefSharp shows no context menu at all.
            model.Clear();
        }

        public bool OnContextMenuCommand(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IContextMenuParams parameters, CefMenuCommand commandId, CefEventFlags eventFlags)
        {
            return false;
        }

        public void OnContextMenuDismissed(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame)
        {

        }

        public bool RunContextMenu(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IContextMenuParams parameters, IMenuModel model, IRunContextMenuCallback callback)
        {
            // False leaves menu display to the default path, which now has an empty model.
            return false;
        }
    }
}
