// Stand-in for CefSharp.Wpf.ChromiumWebBrowser (package CefSharp.Wpf): a browser control showing Address,
// built on the WebView2 control. Authentication challenges go to RequestHandler.GetAuthCredentials and the
// context menu goes through MenuHandler.OnBeforeContextMenu, as in CefSharp.
using System;
using System.Collections.Generic;
using System.Windows;
using Microsoft.Web.WebView2.Core;
using Microsoft.Web.WebView2.Wpf;

namespace CefSharp.Wpf
{
    public class ChromiumWebBrowser : WebView2, IWebBrowser
    {
        public static readonly DependencyProperty AddressProperty =
            DependencyProperty.Register(nameof(Address), typeof(string), typeof(ChromiumWebBrowser),
                new PropertyMetadata(null, (d, e) => ((ChromiumWebBrowser)d).Source = string.IsNullOrEmpty((string)e.NewValue) ? null : new Uri((string)e.NewValue)));

        public ChromiumWebBrowser()
        {
            if (!string.IsNullOrEmpty(Cef.Settings?.CachePath))
            {
                CreationProperties = new CoreWebView2CreationProperties { UserDataFolder = Cef.Settings.CachePath };
            }
            CoreWebView2InitializationCompleted += OnCoreWebView2InitializationCompleted;
        }

        public string Address
        {
            get => (string)GetValue(AddressProperty);
            set => SetValue(AddressProperty, value);
        }

        public IRequestHandler RequestHandler { get; set; }

        public IContextMenuHandler MenuHandler { get; set; }

        private void OnCoreWebView2InitializationCompleted(object sender, CoreWebView2InitializationCompletedEventArgs e)
        {
            if (!e.IsSuccess)
            {
                return;
            }

            CoreWebView2.BasicAuthenticationRequested += (s, args) =>
            {
                if (RequestHandler == null)
                {
                    return;
                }
                // Unlike CefSharp, which passes the browser object and lets the handler call
                // Continue later, this stub passes a null browser and isProxy false and takes no
                // deferral, so only credentials given before GetAuthCredentials returns reach the
                // response.
                var uri = new Uri(args.Uri);
                var callback = new AuthCallback(args.Response);
                // A handler that does not take the challenge (returns false) cancels it, as in CefSharp.
                args.Cancel = !RequestHandler.GetAuthCredentials(this, null, uri.GetLeftPart(UriPartial.Authority), false, uri.Host, uri.Port, args.Challenge, uri.Scheme, callback);
            };
            CoreWebView2.ContextMenuRequested += (s, args) =>
            {
                if (MenuHandler == null)
                {
                    return;
                }
                var model = new MenuModel(args.MenuItems);
                // Browser, frame and parameters come as null here, where CefSharp passes real
                // objects.
                MenuHandler.OnBeforeContextMenu(this, null, null, null, model);
                // An emptied model shows no menu at all.
                args.Handled = args.MenuItems.Count == 0;
            };
        }

        private sealed class AuthCallback : IAuthCallback
        {
            private readonly CoreWebView2BasicAuthenticationResponse response;

            public AuthCallback(CoreWebView2BasicAuthenticationResponse response)
            {
                this.response = response;
            }

            public void Continue(string username, string password)
            {
                response.UserName = username;
                response.Password = password;
            }
        }

        private sealed class MenuModel : IMenuModel
        {
            private readonly IList<CoreWebView2ContextMenuItem> items;

            public MenuModel(IList<CoreWebView2ContextMenuItem> items)
            {
                this.items = items;
            }

            public bool Clear()
            {
                items.Clear();
                return true;
            }
        }
    }
}
