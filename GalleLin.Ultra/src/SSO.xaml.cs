using System;
using System.Web;
using System.Windows;
using DevExpress.Xpf.Core;
using Microsoft.Web.WebView2.Core;

namespace GalleLin.Ultra
{
    /// <summary>
    /// Single sign-on: shows the sign-in address the server returned (Operators.GetUrlSso) and
    /// closes with DialogResult true once the sign-in page sends the browser to an address carrying
    /// the token (query parameter "token"), which LoginForm then exchanges for a session
    /// (Operators.LoginSso). Closing the window ends the attempt.
    /// </summary>
    public partial class SSO : ThemedWindow
    {
        /// <summary>
        /// The sign-in address to open.
        /// </summary>
        public string Address { get; set; }

        /// <summary>
        /// The token the sign-in returned; null until then.
        /// </summary>
        public string Token { get; private set; }

        public SSO()
        {
            InitializeComponent();
        }

        private async void Window_Loaded(object sender, RoutedEventArgs e)
        {
            await browser.EnsureCoreWebView2Async();
            browser.CoreWebView2.NavigationStarting += CoreWebView2_NavigationStarting;
            browser.CoreWebView2.Navigate(Address);
        }

        private void CoreWebView2_NavigationStarting(object sender, CoreWebView2NavigationStartingEventArgs e)
        {
            if (!Uri.TryCreate(e.Uri, UriKind.Absolute, out Uri uri))
            {
                return;
            }

            string token = HttpUtility.ParseQueryString(uri.Query)["token"];
            if (string.IsNullOrEmpty(token))
            {
                return;
            }

            e.Cancel = true;
            Token = token;
            DialogResult = true;
        }
    }
}
