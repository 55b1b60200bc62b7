/*
 * Shows a web page in a WebView2 browser and, after a public-dashboards page loads, removes two
 * elements from it. Setting PageUrl runs OnSourceChanged, which waits for WebView2 to initialize
 * and then navigates. The NavigationCompleted handler checks the loaded URL and injects the
 * removal script.
 */
using Microsoft.Web.WebView2.Wpf;
using System;
using System.Windows;
using System.Windows.Controls;

namespace GalleLin.Ultra.UI.SystemAdministration.Dashboard
{
    public partial class ChartView : UserControl
    {
        public static readonly DependencyProperty PageUrlProperty =
            DependencyProperty.Register("PageUrl", typeof(Uri), typeof(ChartView), new PropertyMetadata(default(Uri), OnSourceChanged));

        public Uri PageUrl
        {
            get { return (Uri)GetValue(PageUrlProperty); }
            set { SetValue(PageUrlProperty, value); }
        }

        /// <summary>
        /// Runs on every PageUrl change. A null new value, or a Browser that does not exist yet,
        /// leaves navigation unchanged, so a value set before InitializeComponent is not applied
        /// here.
        /// </summary>
        private static async void OnSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = (ChartView)d;
            if (control.Browser != null && e.NewValue != null)
            {
                await control.Browser.EnsureCoreWebView2Async();
                control.Browser.Source = (Uri)e.NewValue;
            }
        }

        public ChartView()
        {
            InitializeComponent();
        }

        private async void Browser_NavigationCompleted(object sender, Microsoft.Web.WebView2.Core.CoreWebView2NavigationCompletedEventArgs e)
        {
            if (e.IsSuccess &&  Browser.Source.AbsoluteUri.Contains(".dashhost.example/public-dashboards/", StringComparison.InvariantCultureIgnoreCase))
            {
                // Each injected function polls every 50 ms until its element exists. The icon
                // function also keeps waiting while the matched icon has an aria-label attribute.
                await Browser.CoreWebView2.ExecuteScriptAsync(
@"
window.RemoveLogo = function()
{
    const domElement = document.querySelector('img[src^=""public/img/grafana""]');
    if (!domElement)
    {
        setTimeout(window.RemoveLogo, 50);
        return;
    }
    domElement.closest('div').remove();
}
window.RemoveLogo2 = function()
{
    const icon = document.querySelector('svg[class$=""-Icon""]');
    if (!icon || icon.getAttributeNames().includes('aria-label'))
    {
        setTimeout(window.RemoveLogo2, 50);
        return;
    }
    icon.remove();
}
window.RemoveLogo();
window.RemoveLogo2();"
                );
            }
        }
    }
}
