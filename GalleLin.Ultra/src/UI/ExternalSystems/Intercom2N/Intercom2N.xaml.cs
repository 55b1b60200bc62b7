using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using GalleLin.Common;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Models;
using GalleLin.Ultra.Helpers;
using GalleLin.Ultra.Extentions;

namespace GalleLin.Ultra.UI.ExternalSystems.Intercom2N;

public partial class Intercom2N : UserControl, IValidateForm, IUIType
{
    private readonly GlobalData globalData;
    public UIInterface UIType => UIInterface.Intercom2N;
    public List<UniversalItem<bool>> ProtocolSource { get; private set; }
    public CollectionViewSource TenantsListSource { get; private set; }
    /// <summary>
    /// No change notification is raised, so the license is read when the binding evaluates. Hidden
    /// keeps the tenant row's space. In the designer the row is always visible.
    /// </summary>
    public Visibility TenantVisibility { get { if (!DesignerProperties.GetIsInDesignMode(this)) { if (!this.globalData.License.OptionalFeatures.Any(x => x.IsEnabled && x.Feature == GalleLin.Common.OptionalFeatures.MultiTenancy)) return Visibility.Hidden; return Visibility.Visible; } return Visibility.Visible; } }

    public static readonly DependencyProperty LiveVideoOnProperty = DependencyProperty.Register("LiveVideoOn", typeof(bool), typeof(Intercom2N), new PropertyMetadata(false));
    public bool LiveVideoOn { get { return (bool)GetValue(LiveVideoOnProperty); } set { SetValue(LiveVideoOnProperty, value); } }

    /// <summary>
    /// Both sources are assigned before InitializeComponent because neither raises change
    /// notification, so XAML bindings must find them already set.
    /// </summary>
    public Intercom2N(GlobalData globalData)
    {
        this.globalData = globalData;
        this.ProtocolSource = [new UniversalItem<bool>(true, "https://"), new UniversalItem<bool>(false, "http://")];
        this.TenantsListSource = new();
        this.InitializeComponent();
    }

    private void StopLiveVideo_Click(object sender, RoutedEventArgs e)
    {
        // With nothing shown there is nothing to dispose, so only the flag is reset.
        if (this.BrowserHolder.Children.Count == default(int))
        {
            this.LiveVideoOn = false;
            return;
        }
        // RemoveAt happens before Dispose so the browser is out of the visual tree when it is torn
        // down. The index steps back after each removal because removal shifts later indexes, and
        // every ChromiumWebBrowser found is disposed.
        for (int i = 0; i < this.BrowserHolder.Children.Count; i++)
        {
            var child = this.BrowserHolder.Children[i];
            if (child is CefSharp.Wpf.ChromiumWebBrowser browser)
            {
                this.BrowserHolder.Children.RemoveAt(i);
                browser.Dispose();
                i--;
            }
        }
        // Clear empties the holder of any remaining children without disposing them.
        this.BrowserHolder.Children.Clear();
        this.LiveVideoOn = false;
    }

    private async void ViewLiveVideo_Click(object sender, RoutedEventArgs e)
    {
        // A ChromiumWebBrowser is only created once CefSharp has initialised; if it fails, the
        // click does nothing.
        if (!CefSharpHelper.InitializeCefSharp(Application.Current.MainWindow)) return;
        // Get the control context data
        var data = (GalleLin.ClientCommon.WebServiceModels.ExternalSystems.Intercom2N)this.DataContext;
        string address = (data.HttpsProtocol ? "https://" : "http://") + data.Address;
        // Set url address
        try { address = new Uri(address).ToString(); }
        catch { _ = DevExpress.Xpf.Core.ThemedMessageBox.Show("Intercom address verification...", "Wrong intercom address", MessageBoxButton.OK, MessageBoxResult.OK, new(MessageBoxImage.Error, false) { ShowActivated = true, AllowTextSelection = true, Owner = Window.GetWindow(this), WindowStartupLocation = WindowStartupLocation.CenterOwner }); return; }
        // A missing tree form or an Intercom2NCache of another type ends the click silently, with
        // no message. Exceptions from the web calls go to HttpExceptionParcer.
        try
        {
            // Get the Tree Control on the Active Ribbon Page, we need to access the Cloud to get control information for validation
            var treecontrol = this.FindParent<ITreeForm>(); if (treecontrol == null) return;
            // Get the Intecom2N System Cache to access the control Web API
            if (treecontrol.RootTreeSelectedItem.Cache is not Intercom2NCache Intercom2N) return;
            // Test the credential to make sure we can communicate with the intercom
            if (!await Intercom2N.VerifyCredential(treecontrol, address, data.Login, data.Password))
            {
                // A failed credential check returns before any browser is created, so LiveVideoOn
                // stays false.
                _ = DevExpress.Xpf.Core.ThemedMessageBox.Show("Intercom credential verification...", "Intercom credential verification failed.", MessageBoxButton.OK, MessageBoxResult.OK, new(MessageBoxImage.Error, false) { ShowActivated = true, AllowTextSelection = true, Owner = Window.GetWindow(this), WindowStartupLocation = WindowStartupLocation.CenterOwner });
                return;
            }
            // Get the supported jpg resolution of the source camera
            var Resolution = await Intercom2N.CameraResolution(treecontrol, address, data.Login, data.Password);
            // Unloaded may have run during the requests; a browser added after it stays undisposed.
            if (!this.IsLoaded) return;
            // This frame rate goes into the query string. For a 640x480 camera the URL ends
            // "api/camera/snapshot?width=640&height=480&fps=5".
            const int Fps = 5;
            var browser = new CefSharp.Wpf.ChromiumWebBrowser();
            // The handler holds the intercom login and password so the browser's requests to the
            // intercom use the same credentials that were just verified, and no other host gets them.
            browser.RequestHandler = new GalleLin.Ultra.Helpers.Chromium.CustomRequestHandler(data.Login, data.Password, address);
            browser.MenuHandler = new GalleLin.Ultra.Helpers.Chromium.CustomMenuHandler();
            // Size to match the camera properties
            browser.Width = Resolution.Width;
            // The browser is sized to the camera resolution, and the surrounding ScrollViewer
            // scrolls when the picture is larger than the panel.
            browser.Height = Resolution.Height;
            // Add the browser to the user control
            this.BrowserHolder.Children.Add(browser);
            // Set the url address of the controller we are accessing.
            browser.Address = $"{address}api/camera/snapshot?width={Resolution.Width}&height={Resolution.Height}&fps={Fps}";
            // Set the video window frame on.
            this.LiveVideoOn = true;
        }
        catch (Exception ex) { HttpExceptionParcer.RequestErrorParce(this, ex); }
    }

    private async void VerifyCredential_Click(object sender, RoutedEventArgs e)
    {
        // Get the control context data
        var data = (GalleLin.ClientCommon.WebServiceModels.ExternalSystems.Intercom2N)this.DataContext;
        string address = (data.HttpsProtocol ? "https://" : "http://") + data.Address;
        // Set url address
        try { address = new Uri(address).ToString(); }
        catch { _ = DevExpress.Xpf.Core.ThemedMessageBox.Show("Intercom address verification...", "Wrong intercom address", MessageBoxButton.OK, MessageBoxResult.OK, new(MessageBoxImage.Error, false) { ShowActivated = true, AllowTextSelection = true, Owner = Window.GetWindow(this), WindowStartupLocation = WindowStartupLocation.CenterOwner }); return; }
        try
        {
            // Get the Tree Control on the Active Ribbon Page, we need to access the Cloud to get control information for validation
            var treecontrol = this.FindParent<ITreeForm>(); if (treecontrol == null) return;
            // Get the Intecom2N System Cache to access the control Web API
            if (treecontrol.RootTreeSelectedItem.Cache is not Intercom2NCache Intercom2N) return;
            // Test the credential to make sure we can communicate with the Intercom
            if (await Intercom2N.VerifyCredential(treecontrol, address, data.Login, data.Password)) _ = DevExpress.Xpf.Core.ThemedMessageBox.Show("Intercom credential verification...", "Intercom credential successfully passed.", MessageBoxButton.OK, MessageBoxResult.OK, new(MessageBoxImage.Information, false) { ShowActivated = true, AllowTextSelection = true, Owner = Window.GetWindow(this), WindowStartupLocation = WindowStartupLocation.CenterOwner });
            else _ = DevExpress.Xpf.Core.ThemedMessageBox.Show("Intercom credential verification...", "Intercom credential verification failed.", MessageBoxButton.OK, MessageBoxResult.OK, new(MessageBoxImage.Error, false) { ShowActivated = true, AllowTextSelection = true, Owner = Window.GetWindow(this), WindowStartupLocation = WindowStartupLocation.CenterOwner });
        }
        catch (Exception ex) { HttpExceptionParcer.RequestErrorParce(this, ex); }
    }
    private async void VerifyAddress_Click(object sender, RoutedEventArgs e)
    {
        // Get the control context data
        var data = (GalleLin.ClientCommon.WebServiceModels.ExternalSystems.Intercom2N)this.DataContext;
        string address = (data.HttpsProtocol ? "https://" : "http://") + data.Address;
        // Set url address
        try { address = new Uri(address).ToString(); }
        catch { _ = DevExpress.Xpf.Core.ThemedMessageBox.Show("Intercom address verification...", "Wrong intercom address", MessageBoxButton.OK, MessageBoxResult.OK, new(MessageBoxImage.Error, false) { ShowActivated = true, AllowTextSelection = true, Owner = Window.GetWindow(this), WindowStartupLocation = WindowStartupLocation.CenterOwner }); return; }
        try
        {
            // Get the Tree Control on the Active Ribbon Page, we need to access the Cloud to get control information for validation
            var treecontrol = this.FindParent<ITreeForm>(); if (treecontrol == null) return;
            // Get the Intecom2N System Cache to access the control Web API
            if (treecontrol.RootTreeSelectedItem.Cache is not Intercom2NCache Intercom2N) return;
            // Test the address to make sure we can reach the Intercom
            if (await Intercom2N.VerifyAddress(treecontrol, address)) _ = DevExpress.Xpf.Core.ThemedMessageBox.Show("Intercom address verification...", "Intercom successfully found.", MessageBoxButton.OK, MessageBoxResult.OK, new(MessageBoxImage.Information, false) { ShowActivated = true, AllowTextSelection = true, Owner = Window.GetWindow(this), WindowStartupLocation = WindowStartupLocation.CenterOwner });
            else _ = DevExpress.Xpf.Core.ThemedMessageBox.Show("Intercom address verification...", "Intercom not found.", MessageBoxButton.OK, MessageBoxResult.OK, new(MessageBoxImage.Error, false) { ShowActivated = true, AllowTextSelection = true, Owner = Window.GetWindow(this), WindowStartupLocation = WindowStartupLocation.CenterOwner });
        }
        catch (Exception ex) { HttpExceptionParcer.RequestErrorParce(this, ex); }
    }

    /// <summary>
    /// UpdateSource forces each binding to validate even if the field was never edited. All four
    /// checks always run, so every invalid field shows its error. Description is not checked.
    /// </summary>
    public bool Validate()
    {
        bool valid = true;
        var nameError = this.NameBox.GetBindingExpression(DevExpress.Xpf.Editors.TextEditBase.TextProperty); nameError.UpdateSource(); if (nameError.HasError) valid = false;
        var addressError = this.AddressBox.GetBindingExpression(DevExpress.Xpf.Editors.TextEditBase.TextProperty); addressError.UpdateSource(); if (addressError.HasError) valid = false;
        var loginError = this.LoginBox.GetBindingExpression(DevExpress.Xpf.Editors.TextEditBase.TextProperty); loginError.UpdateSource(); if (loginError.HasError) valid = false;
        var passwordError = this.PasswordBox.GetBindingExpression(DevExpress.Xpf.Editors.TextEditBase.TextProperty); passwordError.UpdateSource(); if (passwordError.HasError) valid = false;
        return valid;
    }

    /// <summary>
    /// Closing the panel goes through the stop logic so the browser is disposed and stops
    /// requesting frames.
    /// </summary>
    private void ControlWindow_Unloaded(object sender, RoutedEventArgs e) { this.StopLiveVideo_Click(sender, e); }

    /// <summary>
    /// Switching to another item also stops the video, so one intercom's picture never stays under
    /// another's settings. A new RoutedEventArgs fills the handler's signature.
    /// </summary>
    private void ControlWindow_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e) { this.StopLiveVideo_Click(sender, new()); }
}
