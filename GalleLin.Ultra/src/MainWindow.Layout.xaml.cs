/*
 * Runs the main window's lifecycle and restores its docking, ribbon and camera-window layout
 * across sessions. On initialization it applies the saved size, position and ribbon state from
 * AppSettings. OnClosing writes the dock layout to XML, closes the layout panels, stores quick
 * access toolbar commands, window geometry and live CCTV window positions, then logs the operator
 * off. OnClosed closes all other windows, stops background loaders and, after a logout, starts a
 * new process and shuts down. When a saved dock layout is deserialized, OnEndDockerDeserializing
 * rebuilds each panel's content from the window type in its name, and RestoreQuickAccessToolbar
 * and RestoreCCTVWindows read back what OnClosing stored.
 */
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Core.Serialization;
using DevExpress.Xpf.Docking;
using DevExpress.Xpf.Printing;
using DevExpress.Xpf.Ribbon;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.Ultra.Business;
using GalleLin.Ultra.Business.Interfaces.Cardholders;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Models;
using GalleLin.Ultra.UI;
using GalleLin.Ultra.UI.Cardholders;
using GalleLin.Ultra.UI.ExternalSystems.CCTV;
using GalleLin.Ultra.UI.Settings;
using GalleLin.Ultra.ViewModels;

namespace GalleLin.Ultra
{


    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : ThemedWindow, GalleLin.Ultra.Interfaces.IMainWindow
    {
        /// <summary>
        /// Reopens one HistoricalVideoView per entry that OnClosing recorded, rebuilding the camera
        /// from its stored JSON. The inner try skips a bad entry so the remaining windows still
        /// open, while the outer try covers failures in reading the saved list itself.
        /// </summary>
        public void RestoreCCTVWindows()
        {
            try
            {
                foreach (WindowPositionData position in savedWinPosition.SavedPosition.CctvCameras)
                {
                    GalleLin.Ultra.ViewModels.ExternalSystems.CctvCamera cam;
                    try
                    {
                        cam = JsonConvert.DeserializeObject<GalleLin.Ultra.ViewModels.ExternalSystems.CctvCamera>(position.CameraInfo);
                        // A JSON value that deserializes to null, such as the literal null, yields
                        // no camera, so the entry is skipped.
                        if (cam == null) continue;

                        HistoricalVideoView historicalVideo = new GalleLin.Ultra.UI.ExternalSystems.CCTV.HistoricalVideoView(cam)
                        {
                            Icon = Icon,
                        };
                        // OnClosing stores only the flag for maximized windows, so geometry is
                        // applied just for normal windows; a maximized entry has zeroed size and
                        // position fields.
                        if (position.Maximized)
                            historicalVideo.WindowState = WindowState.Maximized;
                        else
                        {
                            historicalVideo.Width = position.Width;
                            historicalVideo.Height = position.Height;
                            historicalVideo.Left = position.Left;
                            historicalVideo.Top = position.Top;
                        }
                        historicalVideo.Show();
                    }
                    catch { };
                }
            }
            catch { };
        }

        /// <summary>
        /// Keeps the bound command enabled in every state.
        /// </summary>
        private void Always_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        private void ExecutedCloseCommand(object sender, ExecutedRoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Shows an optional message, then sets logout so that OnClosed relaunches the application
        /// instead of only exiting.
        /// </summary>
        private void Logout_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // The parameter is read with as, so a non-string parameter becomes null and no message
            // box appears.
            if (!string.IsNullOrEmpty(e.Parameter as string))
            {
                ThemedMessageBox.Show("Millennium Ultra", e.Parameter as string, MessageBoxButton.OK, MessageBoxResult.OK,
                    new ThemedMessageBoxParameters(MessageBoxImage.Information) { Owner = this, ShowActivated = true, AllowTextSelection = true, WindowStartupLocation = WindowStartupLocation.CenterScreen });
            }

            this.logout = true;
            this.Close();
        }

        /// <summary>
        /// Clearing Tag on both failure and normal end leaves it null whenever playback has
        /// stopped.
        /// </summary>
        private void PlaySoundElement_MediaFailed(object sender, ExceptionRoutedEventArgs e)
        {
            PlaySoundElement.Tag = null;
            // Only an exception whose message is exactly this text produces the format dialog; any
            // other media failure is dropped without notice.
            if (e.ErrorException.Message == "3001 AG_E_INVALID_FILE_FORMAT")
            {
                ThemedMessageBox.Show("Millennium Ultra", "Invalid sound file format." + Environment.NewLine + "Required mp3 file format", MessageBoxButton.OK, MessageBoxResult.OK,
                    new ThemedMessageBoxParameters(MessageBoxImage.Stop) { Owner = this, ShowActivated = true, AllowTextSelection = true, WindowStartupLocation = WindowStartupLocation.CenterScreen });
            }
        }

        private void PlaySoundElement_MediaEnded(object sender, RoutedEventArgs e)
        {
            PlaySoundElement.Tag = null;
        }

        protected override void OnClosed(EventArgs e)
        {
            // Iterates backwards because closing a window removes it from Application.Windows, so
            // a forward index would skip the window after each closed one.
            for (int i = App.Current.Windows.Count - 1; i >= 0; i--)
            {
                if (!ReferenceEquals(App.Current.Windows[i], this))
                    App.Current.Windows[i].Close();
            }

            EventReaderHelper.StopLoad();
            currentThreatLevel.Stop();
            globalData.Logoff(globalData.Operator.SessionID);

            if (this.logout)
            {
                // Swaps the extension so the executable beside the assembly is started as a new
                // instance before this one shuts down.
                System.Diagnostics.Process.Start(Application.ResourceAssembly.Location.Replace(".dll", ".exe"));
                Application.Current.Shutdown();
            }
            base.OnClosed(e);
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            // With no dock manager, nothing below runs: no layout, settings, camera positions or
            // logoff.
            if (this.DockLayoutManager == null) return;

            IFilesHelper filesHelper = serviceProvider.GetRequiredService<IFilesHelper>();
            // Deletes the previous layout first so that, when no document panels are open, no
            // stale file is left to be restored on the next start.
            filesHelper.DeleteFile(this.layoutFileName, false);

            // Writes the layout only if it was not already saved and at least one DocumentPanel is
            // open; this must precede the loop below so the file records the panels that were
            // open.
            if (!this.layoutSaved && this.DockLayoutManager.GetItems().OfType<DocumentPanel>().Any())
                this.DockLayoutManager.SaveLayoutToXml(this.layoutFileName);

            // ToArray takes a snapshot because closing panels changes the manager's item
            // collection during the loop.
            foreach (BaseLayoutItem item in this.DockLayoutManager.GetItems().ToArray())
            {
                if (item is LayoutPanel panel)
                {
                    this.DockLayoutManager.DockController.Close(panel);
                }
            }

            currentThreatLevel.Stop();
            EventReaderHelper.StopLoad();
            LongTaskMonitorHelper.StopLongTaskMonitor();
            QuickAccessToolbarButtonInfo[]? quickAccessToolbarButtonInfos = null;
            // The toolbar control is found in the ribbon's visual tree; if it is not there,
            // quickAccessToolbarButtonInfos stays null and the stored toolbar setting is left
            // unchanged.
            RibbonQuickAccessToolbarControl? qat = DevExpress.Mvvm.UI.LayoutTreeHelper.GetVisualChildren(this.RibbonControl).OfType<RibbonQuickAccessToolbarControl>().FirstOrDefault();
            // Each link is stored as its item's Tag text plus CommandParameter text, skipping
            // items whose KeyTip is "S"; a null Tag becomes an empty string, which GetRibbonButton
            // later rejects, so such entries are dropped on restore.
            if (qat != null)
                quickAccessToolbarButtonInfos = ((System.Windows.Controls.ItemsControl)qat).Items.OfType<BarItemLinkInfo>().Where(x => x.Item.KeyTip != "S").Select(x => new QuickAccessToolbarButtonInfo()
                {
                    Command = x.Item.Tag?.ToString() ?? string.Empty,
                    Parameter = x.Item.CommandParameter?.ToString()
                }).ToArray();

            AppSettings appSettings = ((App)Application.Current).serviceProvider.GetRequiredService<AppSettings>();

            // OnInitialized treats a stored size of 0 by 0 as nothing saved, so this pair is what
            // enables restoring geometry next time.
            appSettings.WindowSize = new Size(this.Width, this.Height);
            appSettings.WindowLocation = new Point(this.Left, this.Top);

            appSettings.RibbonIsMinimized = this.RibbonMenu.IsMinimized;
            appSettings.DevExpressShowQuickAccessToolbarOnTop = this.RibbonMenu.ToolbarShowMode;

            if (quickAccessToolbarButtonInfos != null)
                appSettings.DevExpressRibbonQuickAccessToolbar = JsonConvert.SerializeObject(quickAccessToolbarButtonInfos);

            appSettings.DisableAlarmSound = this.globalData.DisableAlarmSound;
            // A failed save is swallowed so closing continues and the camera positions and logoff
            // below still run.
            try
            {
                appSettings.Save();
            }
            catch { }
            // The camera list is rebuilt from the windows open now; only live-video windows with a
            // camera are recorded.
            savedWinPosition.SavedPosition.CctvCameras.Clear();
            
            foreach (HistoricalVideoView window in Application.Current.Windows.OfType<HistoricalVideoView>())
            {
                if (window.IsLiveVideo && window.Camera != null)
                {
                    WindowPositionData position;
                    // Maximized windows record only the flag, matching how RestoreCCTVWindows
                    // reads them back.
                    if (window.WindowState == WindowState.Maximized)
                        position = new WindowPositionData() { Maximized = true };
                    else
                        position = new WindowPositionData() { Top = window.Top, Left = window.Left, Height = window.Height, Width = window.Width, Maximized = false };

                    position.CameraInfo = JsonConvert.SerializeObject(window.Camera);

                    savedWinPosition.SavedPosition.CctvCameras.Add(position);
                }
            }

            this.globalData.Logoff(this.globalData.Operator.SessionID);
            base.OnClosing(e);
        }

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);

            AppSettings appSettings = serviceProvider.GetRequiredService<AppSettings>();
            // A default Size of 0 by 0 means no window size was stored, so the XAML defaults
            // remain and the ribbon and alarm-sound settings are not applied either.
            if (appSettings.WindowSize != new Size(0, 0))
            {
                this.Width = appSettings.WindowSize.Width;
                this.Height = appSettings.WindowSize.Height;
                this.Left = appSettings.WindowLocation.X;
                this.Top = appSettings.WindowLocation.Y;

                // A maximized window would display full screen regardless of the values just set,
                // so it is switched to Normal for them to take effect.
                if (this.WindowState == WindowState.Maximized)
                    this.WindowState = WindowState.Normal;

                this.RibbonMenu.IsMinimized = appSettings.RibbonIsMinimized;
                this.RibbonMenu.ToolbarShowMode = appSettings.DevExpressShowQuickAccessToolbarOnTop;
                this.globalData.DisableAlarmSound = appSettings.DisableAlarmSound;
            }
        }

        /// <summary>
        /// Replaces the toolbar links only when the stored JSON yields a non-null array; entries
        /// with no matching ribbon item are dropped, and any exception ends the restore silently,
        /// possibly after the existing links were cleared.
        /// </summary>
        private void RestoreQuickAccessToolbar()
        {
            try
            {
                AppSettings appSettings = ((App)Application.Current).serviceProvider.GetRequiredService<AppSettings>();
                if (!string.IsNullOrEmpty(appSettings.DevExpressRibbonQuickAccessToolbar))
                {
                    QuickAccessToolbarButtonInfo[]? devExpressButtons = JsonConvert.DeserializeObject<QuickAccessToolbarButtonInfo[]>(appSettings.DevExpressRibbonQuickAccessToolbar);
                    if (devExpressButtons != null)
                    {
                        this.RibbonMenu.ToolbarItemLinks.Clear();
                        foreach (QuickAccessToolbarButtonInfo qaButton in devExpressButtons)
                        {
                            BarItemLink? button = GetRibbonButton(qaButton);
                            if (button != null)
                                this.RibbonMenu.ToolbarItemLinks.Add(button);
                        }
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// The stored key must name an ICommand in application resources, otherwise null is
        /// returned, even for items matched by Tag. Pages, groups and items are walked in ribbon
        /// order and the first match creates a new link. For example, an entry with key X and no
        /// parameter matches the first item bound to resource X whatever its CommandParameter.
        /// </summary>
        private BarItemLink? GetRibbonButton(QuickAccessToolbarButtonInfo qaButton)
        {
            if (string.IsNullOrEmpty(qaButton.Command)) return null;

            if (!(App.Current.Resources[qaButton.Command] is ICommand command))
                return null;

            foreach (IRibbonItem item in this.RibbonMenu.Items)
            {
                if (item is RibbonPage page)
                    foreach (RibbonPageGroup group in page.Groups)
                    {
                        if (group != null)
                            foreach (IBarItem item1 in group.Items)
                            {
                                if (item1 is BarItem bi)
                                {
                                    // Matches items saved with their Tag as key; string Equals is
                                    // true only when Tag is a string equal to the key.
                                    if (bi.Command == null && qaButton.Command.Equals(bi.Tag))
                                    {
                                        return bi.CreateLink();
                                    }

                                    if (bi.Command == command)
                                    {
                                        // A stored parameter matches only when CommandParameter is
                                        // a string with the same text, because string Equals is
                                        // used.
                                        if (string.IsNullOrEmpty(qaButton.Parameter))
                                            return bi.CreateLink();
                                        else if (qaButton.Parameter.Equals(bi.CommandParameter))
                                            return bi.CreateLink();
                                    }
                                }
                            }
                    }
            }

            return null;
        }

        /// <summary>
        /// Every ribbon item is cast to RibbonPage. The break leaves only the inner item loop, so
        /// scanning continues across groups and pages and the last matching group is returned.
        /// </summary>
        private RibbonPageGroup? GetRibbonGroup(ICommand command, IBarItem? control = null)
        {
            RibbonPageGroup? res = null;
            foreach (IRibbonItem page in this.RibbonMenu.Items)
            {
                foreach (RibbonPageGroup group in ((RibbonPage)page).Groups)
                {
                    foreach (IBarItem item in group.Items)
                    {
                        if (item is BarButtonItem button && button.Command == command)
                        {
                            if (control == null || control == button || control == this)
                            {
                                res = group;
                                break;
                            }
                        }
                    }
                }
            }

            return res;
        }

        /// <summary>
        /// The parameter is cast directly to ThreatLevel. Choosing the current level only replays
        /// the property-changed handling to refresh the display, with no call to SetCurrent.
        /// </summary>
        private async void ChangeThreatLevelExecued(object sender, ExecutedRoutedEventArgs e)
        {
            ThreatLevel current = globalData.CurrentThreatLevel;
            ThreatLevel selected = (ThreatLevel)e.Parameter;
            if (selected== current) 
            {
                GlobalData_PropertyChanged(null, new PropertyChangedEventArgs("CurrentThreatLevel"));
                return;
            }
           

            try
            {
                // The global value is set before the asynchronous call; an exception from either
                // step goes to RequestErrorParce.
                globalData.CurrentThreatLevel = selected;
                await currentThreatLevel.SetCurrent(selected);
            }
            catch (Exception ex)
            {
                this.RequestErrorParce(ex);
            }
                
        }

		/// <summary>
		/// Dumps each open window's public instance properties, read by reflection, to a text file
		/// the user picks; ITreeForm windows also get their own property list. Cancelling the
		/// dialog writes nothing and write errors are swallowed.
		/// </summary>
		private void LogAllWindowandProperties(object sender, ExecutedRoutedEventArgs e)
		{
			StringBuilder sb = new StringBuilder();
			string splitter = new string('=', 50);
			string splitter1 = new string('-', 20);

			foreach (var item in Application.Current.Windows)
			{
				sb.AppendLine("Window with title: " + ((Window)item).Title);
				sb.AppendLine(splitter);
				// prop.ToString() yields the PropertyInfo text, which includes the property type
				// before the name.
				foreach (var prop in ((Window)item).GetType().GetProperties(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public).Select(prop => new { Name = prop.ToString(), Value = prop.GetValue(((Window)item), null) }).ToArray())
				{
					sb.Append(prop.Name).Append(" = ").Append(prop.Value).AppendLine();
				}
				sb.Append("OpenedWindowType").Append(" = ").Append(GalleLin.Ultra.Extentions.WindowExtention.OpenedWindowType((Window)item)).AppendLine();
				sb.AppendLine(splitter);

				if (item is ITreeForm)
				{
					sb.AppendLine(splitter1);
					var tree = (ITreeForm)item;
					sb.AppendLine($"Loaded control {tree.ContentHolder}. Control properties:");
					foreach (var prop in tree.GetType().GetProperties(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public).Select(prop => new { Name = prop.ToString(), Value = prop.GetValue(tree, null) }).ToArray())
					{
						sb.Append(prop.Name).Append(" = ").Append(prop.Value).AppendLine();
					}
					sb.AppendLine(splitter);
				}
				sb.AppendLine();
			}

			Microsoft.Win32.SaveFileDialog saveFileDialog = new Microsoft.Win32.SaveFileDialog();
			saveFileDialog.Title = "Save to file";
			saveFileDialog.DefaultExt = ".txt";
			saveFileDialog.Filter = "Text file|*.txt|All files (*.*)|*.*";
			var dialogResponse = saveFileDialog.ShowDialog();
			if (dialogResponse == false)
			{
				return;
			}

			var filename = saveFileDialog.FileName;
			try
			{
				StreamWriter sw = new StreamWriter(filename);
				sw.WriteLine(sb.ToString());
				sw.Close();
			}
			catch { }
		}

		/// <summary>
		/// Finds the group through GetRibbonGroup, then the first BarButtonItem in that group bound
		/// to the same command; null when either lookup fails.
		/// </summary>
		private BarButtonItem? FindRibbonButton(ICommand Command)
        {
            RibbonPageGroup? group = this.GetRibbonGroup(Command);
            if (group == null) return null;

            CommonBarItemCollection? items = group.Items;
            if (items == null) return null;
            return items.OfType<BarButtonItem>().FirstOrDefault(x => x.Command == Command);
        }

        private void CloseActiveLayout(object sender, ExecutedRoutedEventArgs e)
        {
            if (DockLayoutManager.ActiveDockItem != null)
                DockLayoutManager.DockController.Close(DockLayoutManager.ActiveDockItem);
        }

        /// <summary>
        /// Rebuilds content for each restored LayoutPanel from its name, which holds either a
        /// window type alone or a type and a window ID joined by "__".
        /// </summary>
        private async void OnEndDockerDeserializing(object sender, EndDeserializingEventArgs e)
        {
            foreach (LayoutPanel panel in this.DockLayoutManager.GetItems().OfType<LayoutPanel>().ToArray())
            {
                int winID = 0;

                OpenedWindowTypes type = panel.Name.ToEnum<OpenedWindowTypes>();

                // When the full name yields None and contains "__", it is split: a name like
                // Reports__12 gives type Reports and winID 12.
                if (type == OpenedWindowTypes.None && panel.Name.Contains("__"))
                {
                    string[] tmp = panel.Name.Split("__");
                    type = tmp[0].ToEnum<OpenedWindowTypes>();
                    winID = GalleLin.Common.Converter.ToInt32(tmp[1]);
                }

                RoutedCommand? command = type.GetRoutedCommand();
                // Panels with no routed command, type None, the image verification panel or any of
                // the three dashboard types are closed rather than restored.
                if (command == null || type == OpenedWindowTypes.None || type == OpenedWindowTypes.ImageVerificationPanel || type == OpenedWindowTypes.DashboardControllers || type == OpenedWindowTypes.DashboardDoors || type == OpenedWindowTypes.DashboardElevators)
                {
                    this.DockLayoutManager.DockController.Close(panel);
                }
                else
                {
                    try
                    {
                        object? obj = GetContent(type, command, panel);

                        if (type == OpenedWindowTypes.Reports)
                        {
                            // An empty report list from GetContent is retried through
                            // GetReportContent, which reads the panel directly.
                            if (obj is List<TreeFormElement> reps && reps.Count == 0)
                            {
                                obj = GetReportContent(panel);
                            }
                        }

                        if (obj == null)
                        {
                            this.DockLayoutManager.DockController.Close(panel);
                            continue;
                        }

                        // A single element becomes a tree form with the element's image; a
                        // non-empty list uses its first element's image and passes winID; help
                        // content takes the ribbon button glyph; settings get the packaged icon;
                        // other objects are used as returned.
                        if (obj is TreeFormElement tree)
                        {
                            panel.CaptionImage = tree.Image;
                            panel.CaptionImageStyle = Application.Current.Resources["CaptionImage"] as Style;

                            obj = WindowExtention.GetTreeForm(this, tree, type);
                        }
                        else
                        {
                            if (obj is List<TreeFormElement> trees && trees.Count > 0)
                            {
                                panel.CaptionImage = trees[0].Image;
                                panel.CaptionImageStyle = Application.Current.Resources["CaptionImage"] as Style;

                                obj = WindowExtention.GetTreeForm(this, trees, type, winID);
                            }
                            else
                            {
                                if (obj is UltraHelp help)
                                {
                                    BarButtonItem? btn = FindRibbonButton(command);
                                    panel.CaptionImage = btn?.Glyph;
                                    panel.CaptionImageStyle = Application.Current.Resources["CaptionImage"] as Style;
                                }
                                else
                                {
                                    if (obj is ApplicationSettings settings)
                                    {
                                        BitmapImage TopIcon = new BitmapImage();
                                        TopIcon.BeginInit();
                                        TopIcon.UriSource = new Uri("pack://application:,,,/Images/settings-32.png");
                                        TopIcon.EndInit();

                                        panel.CaptionImage = TopIcon;
                                        panel.CaptionImageStyle = Application.Current.Resources["CaptionImage"] as Style;
                                    }
                                    else
                                    if (obj is Cardholders ctrl)
                                    {
                                        // Car data is loaded only when the licence enables the
                                        // Cars feature; the await finishes before the panel
                                        // content is assigned below.
                                        if (globalData.License.IsFeatureEnabled(OptionalFeatures.Cars))
                                        {
                                            ICars cars = serviceProvider.GetRequiredService<ICars>();
                                            await DataReceiverHelper.GetServerData(this, ctrl, globalData, () => cars.GetList(ctrl, ctrl));
                                        }
                                    }
                                }
                            }
                        }
                        panel.Content = obj;
                    }
                    catch (Exception ex)
                    {
                        // Any failure is logged with command, type and panel name, and only that
                        // panel is closed so the others still restore.
                        logger.LogError(ex, "Docker restore. Command:{command}, Type:{type}, Panel name:{name}", command, type, panel.Name);
                        this.DockLayoutManager.DockController.Close(panel);
                    }
                }
            }
        }

        private async void DockLayoutManager_DockItemClosing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            if (e.Item is not LayoutPanel panel) return;

            // Tree-form content is asked through OnClousing whether to keep the panel; a true
            // result sets Cancel.
            if (panel.Content is ITreeForm window && await window.OnClousing())
                e.Cancel = true;
        }

        /// <summary>
        /// Releases what the closed panel's content holds: close-event subscriptions, the image
        /// verification source when the panel's name matches that type, and the cache registration
        /// of ICacheConsumer content.
        /// </summary>
        private void DockLayoutManager_DockItemClosed(object sender, DevExpress.Xpf.Docking.Base.DockItemClosedEventArgs e)
        {
            if (e.Item is not LayoutPanel panel) return;

            if (panel.Content is IRemoveOnCloseEvent remove)
                remove.RemoveOnCloseEvent();

            if (panel.Name == OpenedWindowTypes.ImageVerificationPanel.ToString())
                ImageVerificationSource.Clear();

            if (panel.Content is not ICacheConsumer consumer) return;

            ((App)Application.Current).serviceProvider.GetRequiredService<GlobalData>().Cache.WindowClosed(consumer);
        }

        private void DockLayoutManager_DockItemHiding(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {

        }

        private async void AIAssistant_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // A non-null result from ShowLayoutDocument for this type ends the handler, so this
            // handler does not create a second assistant panel.
            if (await this.ShowLayoutDocument(OpenedWindowTypes.AIAssistant) != null) return;

            // The ribbon button supplies the caption glyph; without it, or without
            // FrameworkElement content, nothing is shown.
            BarButtonItem? btn = this.FindRibbonButton(e.Command);
            if (btn == null) return;

            if (this.GetContent(OpenedWindowTypes.AIAssistant, e.Command) is not FrameworkElement c) return;

            await this.ShowLayoutDocument(c, OpenedWindowTypes.AIAssistant, btn.Glyph);
        }
    }
}
