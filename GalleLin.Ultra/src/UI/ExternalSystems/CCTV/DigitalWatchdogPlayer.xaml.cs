/*
 * Hosts an embedded Chromium browser that plays one camera's Digital Watchdog media stream, either
 * live or from an alarm time. On load it checks the host window and parent controls, fetches the
 * CCTV settings and decides between a warning text and a browser. For cloud-based servers it
 * resolves the address once and caches it in the shared GlobalData. A load counter, bumped by both
 * the load and unload handlers, stops a load that finished its awaits after the control was
 * unloaded or reloaded. The live button turns a historical stream into a live one and tells the
 * parent viewers.
 */
using CefSharp.Wpf;
using DevExpress.Xpf.Core;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using GalleLin.Common;
using GalleLin.ExTasks.DigitalWatchDogCommon;
using GalleLin.Ultra.Business.Interfaces.ExternalSystems;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Helpers;
using GalleLin.Ultra.Helpers.Chromium;
using GalleLin.Ultra.Interfaces;
using Microsoft.Extensions.DependencyInjection;
using GalleLin.Ultra.Models;
using Camera = GalleLin.ExTasks.DigitalWatchDogCommon.Camera;
using Window = System.Windows.Window;

namespace GalleLin.Ultra.UI.ExternalSystems.CCTV
{
    /// <summary>
    /// Interaction logic for DigitalWatchdogPlayer.xaml
    /// </summary>
    public partial class DigitalWatchdogPlayer : CctvPlayerBase
    {
        private readonly GlobalData globalData;
        private readonly ICctvSettings cctvSettingBusiness;
        private readonly Interfaces.ServerClient.ExternalSystems.ICctvSettings cctvSettingsClient;
        /// <summary>
        /// Load-generation counter: each load captures its own value, and the unload handler also
        /// increments it, so a mismatch after the awaits means this load is stale.
        /// </summary>
        private int loadVersion;
        public DigitalWatchdogPlayer(GlobalData globalData, ICctvSettings cctvSettingBusiness, Interfaces.ServerClient.ExternalSystems.ICctvSettings cctvSettingsClient)
        {
            this.globalData = globalData;
            this.cctvSettingBusiness = cctvSettingBusiness;
            this.cctvSettingsClient = cctvSettingsClient;
            InitializeComponent();
        }

        private async void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (DesignerProperties.GetIsInDesignMode(this)) return;
            // Taken before any await so the check before the browser is created can tell whether
            // another load or an unload happened in between.
            var currentLoad = ++loadVersion;

            // If CefSharp cannot be initialised for the main window, the control stays empty with
            // no message.
            if (!CefSharpHelper.InitializeCefSharp(Application.Current.MainWindow))
                return;
            LiveVideoButton.Visibility = Visibility.Collapsed;
            var camera = DataContext as Camera;

            if (Application.Current.MainWindow is not IMainWindow window)
            {
                MessageBoxText.Text = "Window host is not implement IMainWindow interface";
                MessageBoxText.Visibility = Visibility.Visible;
                return;
            }

            var longTask = this.FindParent<ILongTask>();
            if (longTask == null)
            {
                MessageBoxText.Text = "No parent controls implement ILongTask interface";
                MessageBoxText.Visibility = Visibility.Visible;
                return;
            }

            var cctvSettings = await cctvSettingBusiness.Get(window.Window, longTask, default);
            // Settings are fetched even when the DataContext is not a camera; in that case nothing
            // is shown.
            if (camera is null) return;
            
            // Settings count as empty when the settings object or its Digital Watchdog part is
            // missing, or when Address or Login is null or empty; Password is not checked.
            var cctvSettingsIsEmpty = cctvSettings == null || cctvSettings.DigitalWatchdog == null ||
                                        string.IsNullOrEmpty(cctvSettings.DigitalWatchdog.Address) ||
                                        string.IsNullOrEmpty(cctvSettings.DigitalWatchdog.Login);
            var cctvSettingsIsOffline = false;
            if (!cctvSettingsIsEmpty)
                cctvSettingsIsOffline = !cctvSettings!.DigitalWatchdog!.IsOnline;
            if (cctvSettingsIsEmpty || cctvSettingsIsOffline)
            {
                // A parent that keeps a shared set of shown CCTV types lets only the first player
                // under it show the warning; later players with the same problem return with a
                // blank area. Without such a parent every player shows its own warning.
                var isMessageShown = this.FindParent<IIsMessageShown>();
                if (isMessageShown != null)
                {
                    if (isMessageShown.IsMessageShown.Contains(CCTVType.DigitalWatchDog))
                        return;
                    isMessageShown.IsMessageShown.Add(CCTVType.DigitalWatchDog);
                }

                if (cctvSettingsIsEmpty)
                {
                    MessageBoxText.Text = "Digital Watchdog CCTV Settings is empty or invalid. Please configure Digital Watchdog CCTV Settings before using.";
                    MessageBoxText.Visibility = Visibility.Visible;
                }
                else
                {
                    MessageBoxText.Text = "Digital Watchdog CCTV Settings is offline.";
                    MessageBoxText.Visibility = Visibility.Visible;
                }

                return;
            }
            var serverAddress = cctvSettings!.DigitalWatchdog!.Address;
            // For cloud-based servers the configured Address is only a fallback. The first player
            // asks the server client for the cloud address and caches it in GlobalData, and later
            // loads reuse the cache. An empty answer or an exception leaves the configured Address
            // in use, with the error passed to RequestErrorParce.
            if (cctvSettings.DigitalWatchdog!.IsCloudBased)
            {
                if (string.IsNullOrEmpty(globalData.DigitalWatchdogCloudBasedAddress))
                {
                    try
                    {
                        var cloudAddress = await cctvSettingsClient.DigitalWatchdogCloudId();
                        if (!string.IsNullOrEmpty(cloudAddress))
                            serverAddress = globalData.DigitalWatchdogCloudBasedAddress = cloudAddress;
                    }
                    catch (Exception ex)
                    {
                        this.RequestErrorParce(ex);
                    }
                }
                else
                    serverAddress = globalData.DigitalWatchdogCloudBasedAddress;
            }

            // Stops here if the control was unloaded or reloaded during the awaits, so a stale
            // load never adds a second browser to Root.
            if (currentLoad != loadVersion || !IsLoaded)
                return;
            // Login and Password are handed to the request handler, not put into the URL; only the
            // server address's host gets them.
            var browser = new ChromiumWebBrowser
            {
                RequestHandler = new CustomRequestHandler(cctvSettings.DigitalWatchdog.Login, cctvSettings.DigitalWatchdog.Password, serverAddress),
                MenuHandler = new CustomMenuHandler()
            };
            // The browser takes the control's own Width and Height rather than stretching to Root.
            browser.Width = Width;
            browser.Height = Height;
            Root.Children.Add(browser);

            var timeParameter = string.Empty;
            // An alarm time switches to playback from that moment and shows the button for
            // returning to live video.
            if (AlarmTime != null)
            {
                // TimeZoneOffset is added as milliseconds, so an offset of 3600000 moves the
                // position one hour later; the formatted time has no zone suffix.
                timeParameter = "?pos=" + AlarmTime!.Value.AddMilliseconds(camera.TimeZoneOffset).ToString("yyyy-MM-ddTHH:mm:ss.fff");
                LiveVideoButton.Visibility = Visibility.Visible;
            }
            // For camera Id 5 this gives "{server}/media/5.webm", plus "?pos=..." when an alarm
            // time was set.
            var address = $@"{serverAddress}/media/{camera.Id}.webm{timeParameter}";
            browser.Address = address;
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            // Invalidates any load still awaiting, so it returns before creating a browser.
            loadVersion++;
            try
            {
                // Only the first child is disposed. Exceptions are swallowed so the children are
                // still cleared and the button hidden.
                if (Root.Children.Count > 0)
                    (Root.Children[0] as ChromiumWebBrowser)?.Dispose();
            }
            catch { }
            Root.Children.Clear();
            LiveVideoButton.Visibility = Visibility.Collapsed;
        }

        private void LiveVideoButton_Click(object sender, RoutedEventArgs e)
        {
            if (Root.Children[0] is not ChromiumWebBrowser browser)
                return;
            // Dropping everything from the query onward removes the pos parameter, so the same
            // media URL plays live.
            var addressSuffixIndex = browser.Address.IndexOf('?');
            if (addressSuffixIndex > 0)
            {
                browser.Address = browser.Address.Substring(0, addressSuffixIndex);
                LiveVideoButton.Visibility = Visibility.Collapsed;
            }

            // Both a HistoricalVideoView window and a VideoViewer ancestor are told the view is
            // now live, if present.
            if (Window.GetWindow(this) is HistoricalVideoView historicalVideoView)
                historicalVideoView.IsLiveVideo = true;

            var historicalVideo = this.FindParent<VideoViewer>();
            if (historicalVideo != null)
                historicalVideo.IsLiveVideo = true;
        }
    }
}
