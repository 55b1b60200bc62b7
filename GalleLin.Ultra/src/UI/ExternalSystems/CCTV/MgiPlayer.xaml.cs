/*
 * Hosts an MGI camera view in a WebView2 browser inside a WPF user control. On the first Loaded
 * event it needs a Camera data context, a main window implementing IMainWindow and a parent
 * ILongTask; it reads the CCTV settings and either shows an error text or starts LoadVideo on a
 * background task. LoadVideo checks the camera, builds a page address on the server from the
 * camera token and optional alarm time, and navigates the browser on the UI thread. When a clip ID
 * is set, it resolves the clip, passes a clip page address to ProcessStart and closes the hosting
 * dock panel. Unloaded blanks the page, and a later Loaded navigates back to the stored VideoUrl.
 */
using System;
using System.Linq;
using System.Net.NetworkInformation;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using GalleLin.Ultra.Business.Interfaces.ExternalSystems;
using System.Runtime.InteropServices;
using GalleLin.ExTasks.SoltaVo;
using System.ComponentModel;
using System.Drawing;
using Microsoft.Extensions.DependencyInjection;
using DevExpress.Xpf.Core;
using GalleLin.Ultra.Controls;
using GalleLin.Ultra.Extentions;
using Serilog;
using System.Net.Http;
using GalleLin.ClientCommon.WebServiceModels.ExternalSystems;
using System.Net.Http.Json;
using System.Windows.Threading;
using GalleLin.ExTasks.SoltaVo.Interfaces;
using GalleLin.ExTasks.SoltaVo.Models;
using CameraData = GalleLin.ExTasks.SoltaVo.Models.CameraData;
using GalleLin.Ultra.Models;
using GalleLin.Ultra.Helpers;
using DevExpress.Xpf.Docking;
using GalleLin.Ultra.Interfaces;
using System.Web;


namespace GalleLin.Ultra.UI.ExternalSystems.CCTV
{
    /// <summary>
    /// Interaction logic for MgiPlayer.xaml
    /// </summary>

    public partial class MgiPlayer : CctvPlayerBase
    {
        /// <summary>
        /// Defaults to about:blank and is set by LoadVideo to the page it opens, so a repeated
        /// Loaded event can navigate back to it.
        /// </summary>
        public static readonly DependencyProperty VideoUrlProperty
            = DependencyProperty.Register(nameof(VideoUrl), typeof(string), typeof(MgiPlayer), new PropertyMetadata("about:blank"));

        private readonly ICctvSettings cctvSettings;
        private readonly ICctvCameras cctvCameras;
        private readonly IMgiHelper mgiHelper;
        private readonly GlobalData globalData;

        /// <summary>
        /// Filled from the MGI settings during the first Loaded and returned by the callback passed
        /// to IsProxyCameraAsync; it is empty when the settings are invalid.
        /// </summary>
        private string GroupedToken;
        /// <summary>
        /// Set on the first Loaded, so later Loaded events only re-navigate and never repeat the
        /// settings check or LoadVideo.
        /// </summary>
        private bool controlWasLoaded;

        public string VideoUrl
        {
            get => (string)GetValue(VideoUrlProperty);
            set => SetValue(VideoUrlProperty, value);
        }

        /// <summary>
        /// A value above zero sends LoadVideo down the clip path instead of embedding the camera
        /// page; zero or less means the camera page.
        /// </summary>
        public int MgiClipID { get; set; }

        public MgiPlayer(ICctvSettings cctvSettings, ICctvCameras cctvCameras, IMgiHelper mgiHelper, GlobalData globalData)
        {
            this.cctvSettings = cctvSettings;
            this.cctvCameras = cctvCameras;
            this.mgiHelper = mgiHelper;
            this.globalData = globalData;
            // Starts empty so the proxy callback in LoadVideo has a non-null token even if
            // settings are never read.
            GroupedToken = string.Empty;

            InitializeComponent();

            browser.DefaultBackgroundColor = System.Drawing.Color.Transparent;
        }

        private async void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // In the designer nothing is loaded.
            if (DesignerProperties.GetIsInDesignMode(this))
                return;

            // Событие Loaded может вызываться при временном скрытии плеера (например, в случае перемещения панели в плавающее окно)
            // Это может привести к ошибкам в работе плеера и невозможности его корректного закрытия
            if (controlWasLoaded)
            {
                // Unloaded navigated the browser to about:blank, so this restores the stored page;
                // the core is awaited because it may not yet exist.
                await browser.EnsureCoreWebView2Async();
                browser.CoreWebView2.Settings.AreDefaultContextMenusEnabled = false;
                browser.CoreWebView2.Navigate(VideoUrl);
                return;
            }
            controlWasLoaded = true;

            // Without a Camera nothing loads, yet controlWasLoaded is already true, so later
            // Loaded events only navigate to VideoUrl, which stays about:blank.
            var camera = DataContext as Camera;
            if (camera == null)
                return;

            var window = Application.Current.MainWindow as IMainWindow;
            if (window == null)
            {
                ThemedMessageBox.Show(Application.Current.MainWindow.Title, $"Window host is not implement {nameof(IMainWindow)} interface", MessageBoxButton.OK, MessageBoxResult.OK, new ThemedMessageBoxParameters(MessageBoxImage.Error) { Owner = Application.Current.MainWindow, ShowActivated = true, AllowTextSelection = true, WindowStartupLocation = WindowStartupLocation.CenterOwner });
                return;
            }

            // The nearest parent implementing ILongTask supplies the LongTask helper used to mark
            // the loading phase.
            var longTask = this.FindParent<ILongTask>();
            if (longTask == null)
            {
                ThemedMessageBox.Show(window.Window.Title, $"No parent controls implement {nameof(ILongTask)} interface", MessageBoxButton.OK, MessageBoxResult.OK, new ThemedMessageBoxParameters(MessageBoxImage.Error) { Owner = window.Window, ShowActivated = true, AllowTextSelection = true, WindowStartupLocation = WindowStartupLocation.CenterOwner });
                return;
            }

            try
            {
                var settings = await cctvSettings.Get(window.Window, longTask);
                string errorMessage = string.Empty;

                // Null settings, a missing Mgi section or an empty grouped token all count as
                // unconfigured; clearing settings skips the offline check and leaves GroupedToken
                // empty.
                if (settings is null || settings.Mgi is null || string.IsNullOrEmpty(settings.Mgi.GroupedToken))
                {
                    settings = null;
                    errorMessage = "MGI Settings is empty or invalid. Please configure MELLATOR Settings before using.";
                }

                // Only valid settings reach this check, so this message never replaces the
                // configuration message.
                if (settings != null && !settings.Mgi.IsOnline)
                    errorMessage = "MGI server is offline.";

                GroupedToken = settings?.Mgi.GroupedToken ?? string.Empty;
                if (!string.IsNullOrEmpty(errorMessage))
                {
                    MessageBoxText.Text = errorMessage;
                    MessageBoxText.Visibility = Visibility.Visible;
                    return;
                }
            }
            catch (Exception ex)
            {
                // Failures while reading settings go to the window's error handler and loading
                // stops.
                window.Window.RequestErrorParce(ex);
                return;
            }

            longTask.LongTask.Start(LongTaskType.ReadCameraInfo);

            Dispatcher.BeginInvoke(new Action(() =>
            {
            }), DispatcherPriority.Render);
            // LoadVideo runs on a thread-pool thread; on failure the long task is finished and the
            // error is reported through the Dispatcher on the UI thread.
            Task.Run(async () =>
            {
                try
                {
                    await LoadVideo(camera, longTask);
                }
                catch (Exception ex)
                {
                    longTask.LongTask.Finish(LongTaskType.ReadCameraInfo);
                    Dispatcher.BeginInvoke(new Action(() => window.Window.RequestErrorParce(ex)));
                }
            });
        }

        /// <summary>
        /// The ILongTask parameter is the parent host found in Loaded; the MGI helper's server
        /// address is reset before any request.
        /// </summary>
        private async Task LoadVideo(Camera camera, ILongTask window)
        {
            mgiHelper.ServerAddress = new MgiServerAddress();
            window.LongTask.Start(LongTaskType.ReadCameraInfo);

            // With an AlarmTime the availability check is skipped. The offline text is shown only
            // if DataContext is still the same camera, so a camera switched in the meantime gets
            // no stale message.
            if (!AlarmTime.HasValue && !await mgiHelper.IsCameraAvailableAsync(camera.AllToken, null))
            {
                window.LongTask.Finish(LongTaskType.ReadCameraInfo);
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    var currentCamera = DataContext as Camera;
                    if (camera == currentCamera)
                    {
                        MessageBoxText.Text = $"Camera \"{camera.Name}\" is offline.";
                        MessageBoxText.Visibility = Visibility.Visible;
                    }
                }), DispatcherPriority.ContextIdle);
                return;
            }

            var appSettings = ((App)Application.Current).serviceProvider.GetRequiredService<AppSettings>();

            var address = appSettings.ServerUrl.TrimEnd('/') + $"/MGI/index.html?token={HttpUtility.UrlEncode(camera.AllToken)}";

            // AlarmTime is read as UTC through a zero offset; 1970-01-01 00:00:01 becomes
            // time=1000.
            if (AlarmTime != null)
                address += $"&time={new DateTimeOffset(AlarmTime.Value, TimeSpan.Zero).ToUnixTimeMilliseconds()}";

            if (this.MgiClipID > 0)
            {
                string? ServerUrl = null;

                // The token callback ignores its argument and always returns GroupedToken.
                var proxyCameraInfo = await mgiHelper.IsProxyCameraAsync(new CameraData()
                {
                    AllToken = camera.AllToken ?? string.Empty,
                    Name = camera.Name ?? string.Empty
                }, async _ => GroupedToken);

                // The proxy's server address is used only for a proxy camera with a non-empty
                // token; otherwise GetClip receives null.
                if (proxyCameraInfo.IsProxyCamera
                    && !string.IsNullOrEmpty(proxyCameraInfo.AllToken))
                {
                    ServerUrl = proxyCameraInfo.ServerAddress;
                }

                Clip? clip = null;
                try
                {
                    // Any failure leaves clip null, which leads to the error clip page below.
                    clip = await mgiHelper.GetClip(camera.AllToken, this.MgiClipID, ServerUrl);
                }
                catch (Exception) { }

                // The clip page is built from the operator's ServerUrl rather than
                // AppSettings.ServerUrl.
                if (clip != null)
                    address = globalData.Operator.ServerUrl.TrimEnd('/') + $"/MGI/clip.html?src={HttpUtility.UrlEncode(clip.url)}";
                else
                    address = globalData.Operator.ServerUrl.TrimEnd('/') + $"/MGI/clip.html?err={HttpUtility.UrlEncode("The clip does not exist")}";

                this.ProcessStart(address);
                // After the clip address is handed off, the dock panel whose content is this
                // player's parent VideoViewer is closed; if no such panel or main window exists,
                // nothing is closed.
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    var window = Application.Current.MainWindow as IMainWindow;
                    if (window == null)
                        return;

                    var layoutPanel = window.DockManager.GetItems().OfType<LayoutPanel>().FirstOrDefault(x => x.Content == (this.FindParent<VideoViewer>()));

                    if (layoutPanel == null)
                        return;

                    // закрытие плеера в текущей панели
                    window.DockManager.DockController.Close(layoutPanel);
                }));
                return;
            }

            // On the UI thread VideoUrl is stored before navigating, so a later Loaded can restore
            // this page; the long task is finished only after Navigate is called.
            Dispatcher.BeginInvoke(new Func<Task>(async () =>
            {
                VideoUrl = address;

                await browser.EnsureCoreWebView2Async();
                browser.CoreWebView2.Settings.AreDefaultContextMenusEnabled = false;
                browser.CoreWebView2.Navigate(address);

                window.LongTask.Finish(LongTaskType.ReadCameraInfo);
            }));
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Blanks the page while the control is hidden; exceptions such as CoreWebView2 not
                // yet being created are ignored.
                browser.CoreWebView2.Navigate("about:blank");
            }
            catch { }
        }

        class HiddenLongTask : ILongTask
        {
            public LongTaskHelper LongTask => longTask;

            LongTaskHelper longTask = new();
        }



        /// <summary>
        /// Identifies the camera-info loading phase passed to Start and Finish on the LongTask
        /// helper.
        /// </summary>
        enum LongTaskType
        {
            ReadCameraInfo,
        }
    }
}
