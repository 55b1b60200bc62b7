/*
 * Polls an event-monitor service for new events and alarms, mirrors them into two observable
 * collections shown by the UI, and reacts to new alarms with sounds, pop-up detail windows and
 * camera video. Start and stop requests are chained onto one task, MonitorCommands, so they run in
 * the order they were issued. Start moves to the UI dispatcher, creates a fresh cancellation
 * source and launches the LoadEvents loop; Stop ends that loop by cancelling the source. Polling
 * follows a client count and a ribbon toggle button, and every change to Events and Alarms is
 * posted to the dispatcher.
 */
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Docking;
using Microsoft.Extensions.DependencyInjection;
using System.Collections.ObjectModel;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using GalleLin.ClientCommon.WebServiceModels.EventMonitor;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Interfaces.ServerClient.EventMonitor;
using GalleLin.Ultra.Interfaces.ServerClient.ExternalSystems;
using GalleLin.Ultra.Models;
using GalleLin.Ultra.UI.ExternalSystems.CCTV;
using GalleLin.Ultra.UI.ModalWindows;
using GalleLin.Ultra.ViewModels.ExternalSystems;
using System.Windows;
using IImageVerification = GalleLin.Ultra.Interfaces.IImageVerification;

namespace GalleLin.Ultra.Services;

public class AlarmEventReceiver : IDisposable, IEventReaderHelper
{
    /// <summary>
    /// Filled by LoadEvents through the dispatcher at Background priority and trimmed by
    /// ReduceEvents so it stays below MaxVisibleEventsCount.
    /// </summary>
    public ObservableCollection<EventMessage> Events { get; }
    /// <summary>
    /// LoadEvents adds an alarm here only while its state is below Verified. Entries are matched by
    /// AlarmID, then either updated in place or removed.
    /// </summary>
    public ObservableCollection<AlarmMessage> Alarms { get; }

    bool isDisposed;
    readonly ILoggerAdapter<AlarmEventReceiver> logger;
    readonly IEventMonitor eventMonitor;
    readonly GlobalData globalData;
    readonly IImageVerification imageVerification;
    readonly IServiceProvider serviceProvider;
    /// <summary>
    /// Guarded by lock(this). It is true from Start until Stop, which stops a second polling loop
    /// from being launched.
    /// </summary>
    bool isReadStarted;
    /// <summary>
    /// Replaced on every Start after the previous instance is disposed. Stop only cancels it, and
    /// Dispose cancels it, disposes it and sets it to null.
    /// </summary>
    CancellationTokenSource cancellationTokenSource;
    /// <summary>
    /// Highest event ID seen so far, sent as the first ID of the next request. Unlike LastAlarmID,
    /// LoadEvents never resets it, so a restarted loop does not fetch old events again.
    /// </summary>
    int LastEventID = 0;
    /// <summary>
    /// Highest alarm ID seen. LoadEvents resets it to 0 and clears Alarms on entry, so each restart
    /// reloads the current alarms.
    /// </summary>
    int LastAlarmID = 0;
    /// <summary>
    /// Matches each run of digits, so a caption such as "Alarms (3)" with a count of 5 becomes
    /// "Alarms (5)". Every digit run in the text is replaced, not only the count.
    /// </summary>
    readonly static Regex rxButton = new Regex("\\d+", RegexOptions.Compiled);
    /// <summary>
    /// The error dialog appears only once the consecutive failure count exceeds this limit, so with
    /// 10 it shows on the 11th failure in a row.
    /// </summary>
    const int MaxErrorCountForEventRead = 10;
    /// <summary>
    /// Reset by every successful read and by the "No" answer when no receive-events button exists.
    /// </summary>
    int CurrentErrorCountForEventRead = 0;

    /// <summary>
    /// Number of connected clients, guarded by lock(this). LoadEvents_Enabled does nothing while it
    /// is zero.
    /// </summary>
    int ClientsCount = 0;

    /// <summary>
    /// Keeps only one error dialog pending at a time. The dialog callback clears it after the user
    /// answers.
    /// </summary>
    bool MessageBoxShown = false;

    public AlarmEventReceiver(ILoggerAdapter<AlarmEventReceiver> logger, IEventMonitor eventMonitor, GlobalData globalData, IImageVerification imageVerification, IServiceProvider serviceProvider, AppSettings settings)
    {
        this.logger = logger;
        this.eventMonitor = eventMonitor;
        this.globalData = globalData;
        this.imageVerification = imageVerification;
        this.serviceProvider = serviceProvider;
        Events = new ObservableCollection<EventMessage>();
        Alarms = new ObservableCollection<AlarmMessage>();
        // Starts as a completed task so the first queued Start or Stop runs at once.
        MonitorCommands = Task.CompletedTask;
        MaxVisibleEventsCount = settings.MaxVisibleEventsCount;        
    }

    /// <summary>
    /// Explicit implementation, so the image verification service is reachable only through
    /// IEventReaderHelper.
    /// </summary>
    IImageVerification IEventReaderHelper.ImageVerification => imageVerification;
    /// <summary>
    /// Tail of the chain of start and stop continuations. Each ContinueWith runs after the previous
    /// step whatever its outcome, which keeps the commands in order.
    /// </summary>
    private Task MonitorCommands { get; set; }

    public int MaxVisibleEventsCount { get; set; }

    /// <summary>
    /// The early check only saves queueing work. Start checks isReadStarted again because the state
    /// can change before the continuation runs.
    /// </summary>
    public void StartLoad()
    {
        lock (this)
        {
            if (isReadStarted)
                return;
            MonitorCommands = MonitorCommands.ContinueWith(t => Start());
        }
    }

    private Task Start()
    {
        // Continuations run on the thread pool, so Start posts itself to the dispatcher at
        // ContextIdle and returns. The real work then happens on the UI thread, where LoadEvents
        // reads Application.Current.Windows.
        if (!Application.Current.Dispatcher.CheckAccess())
        {
            Application.Current.Dispatcher.InvokeAsync(() => Start(), DispatcherPriority.ContextIdle);
            return Task.CompletedTask;
        }
        lock (this)
        {
            if (isReadStarted)
                return Task.CompletedTask;
            isReadStarted = true;
            // The old source is disposed here rather than in Stop, because the previous loop may
            // still be reading its token when Stop cancels it.
            cancellationTokenSource?.Dispose();
            cancellationTokenSource = new CancellationTokenSource();
        }
        // Fire-and-forget: the loop keeps running until its token is cancelled or the session
        // ends.
        _ = LoadEvents();
        return Task.CompletedTask;
    }

    public void StopLoad()
    {
        lock (this)
        {
            MonitorCommands = MonitorCommands.ContinueWith(t => Stop());
        }
    }

    /// <summary>
    /// Cancelling makes the loop end at its next condition check. A cancellation thrown by
    /// GetMessages lands in the generic handler, which waits 500 ms and continues, and the while
    /// condition then exits.
    /// </summary>
    private Task Stop()
    {
        lock (this)
        {
            if (!isReadStarted)
                return Task.CompletedTask;
            isReadStarted = false;
            cancellationTokenSource.Cancel();
        }
        return Task.CompletedTask;
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Only the disposing path touches the cancellation source; a call from the finalizer just sets
    /// the flag.
    /// </summary>
    protected void Dispose(bool disposing)
    {
        if (!isDisposed)
        {
            if (disposing)
            {
                cancellationTokenSource?.Cancel();
                cancellationTokenSource?.Dispose();
                cancellationTokenSource = null;
            }
        }
        isDisposed = true;
    }

    ~AlarmEventReceiver()
    {
        Dispose(false);
    }

    /// <summary>
    /// Raised on the UI thread after ReduceEvents, and only for polls that returned at least one
    /// event.
    /// </summary>
    public event EventHandler EventReceived;

    /// <summary>
    /// Main polling loop. Each pass asks the service for events and alarms newer than the last IDs
    /// seen, posts the results to the dispatcher, and triggers the alarm reactions. Failures are
    /// retried every 500 ms.
    /// </summary>
    private async Task LoadEvents()
    {
        if (!Application.Current.Dispatcher.CheckAccess())
        {
            // The InvokeAsync result is not awaited, so this call returns at once and the loop
            // starts later on the UI thread.
            Application.Current.Dispatcher.InvokeAsync(() => LoadEvents());
            return;
        }
        Alarms.Clear();

        // Throws when no main window is found. Because Start discards this task, the exception
        // stays inside that task.
        IMainWindow wind = Application.Current.Windows.OfType<IMainWindow>().FirstOrDefault()?.Window as IMainWindow ?? throw new Exception("Root window not found");
        LastAlarmID = 0;
        CurrentErrorCountForEventRead = 0;
        var token = cancellationTokenSource.Token;
        while (!token.IsCancellationRequested)
        {
            try
            {
                EventMonitorMessage message;
                try
                {
                    // Asks for everything above the last seen IDs, with int.MaxValue as the upper
                    // bound.
                    var param = new GetMessagesParam()
                    {
                        EventFistID = LastEventID,
                        EventTopID = int.MaxValue,
                        AlarmFirstID = LastAlarmID,
                        AlarmTopID = int.MaxValue,
                        EnableDelay = true
                    };
                    // ConfigureAwait(false) lets the rest of each pass run on a pool thread. That
                    // is why every change to a collection or control below goes through the
                    // dispatcher.
                    message = await eventMonitor.GetMessages(param, token).ConfigureAwait(false);
                    CurrentErrorCountForEventRead = 0;

                    // A successful read clears the restart flag under the window's writer lock; a
                    // timeout of -1 waits without limit.
                    wind.ServicesRestartCommandSentLock.AcquireWriterLock(-1);
                    wind.ServicesRestartCommandSent = false;
                    wind.ServicesRestartCommandSentLock.ReleaseWriterLock();
                }
                catch (UnauthorizedAccessException)
                {
                    // An expired session runs the application's Logout routed command with the
                    // message and leaves the loop.
                    var routedCmd = Application.Current.Resources["Logout"] as RoutedCommand;
                    Application.Current.Dispatcher.BeginInvoke(() => routedCmd?.Execute("Your session has expired.", Application.Current.MainWindow));
                    break;
                }
                catch (Exception e)
                {
                    // An ExecutionException that is visible to the user and carries exactly this
                    // message is handled the same way as UnauthorizedAccessException.
                    if (e is ExecutionException execEx && execEx.IsVisibleToUser && "Your session has expired.".Equals(execEx.Message))
                    {
                        var routedCmd = Application.Current.Resources["Logout"] as RoutedCommand;
                        Application.Current.Dispatcher.BeginInvoke(() => routedCmd?.Execute("Your session has expired.", Application.Current.MainWindow));
                        break;
                    }

                    // While a service restart command is pending, failures are not counted; the
                    // loop just retries every 500 ms.
                    wind.ServicesRestartCommandSentLock.AcquireReaderLock(-1);
                    if (wind.ServicesRestartCommandSent)
                    {
                        wind.ServicesRestartCommandSentLock.ReleaseReaderLock();
                        await Task.Delay(500);
                        continue;
                    }
                    else
                        wind.ServicesRestartCommandSentLock.ReleaseReaderLock();

                    var errorMessage = e.Message;
                    this.CurrentErrorCountForEventRead++;
                    // Once the count passes the limit, every further failure could raise the
                    // dialog, but MessageBoxShown lets only one wait at a time.
                    if (CurrentErrorCountForEventRead > MaxErrorCountForEventRead)
                    {
                        if (!MessageBoxShown)
                        {
                            MessageBoxShown = true;
                            Application.Current.Dispatcher.BeginInvoke(() =>
                            {
                                var dialogResult = ThemedMessageBox.Show("Events loading...", errorMessage + Environment.NewLine + "Continue load new alarm/events?",
                                    MessageBoxButton.YesNo, MessageBoxResult.Yes, new ThemedMessageBoxParameters(MessageBoxImage.Error, false)
                                    {
                                        Owner = wind.Window,
                                        ShowActivated = true,
                                        AllowTextSelection = true,
                                        WindowStartupLocation = WindowStartupLocation.CenterOwner
                                    });

                                // Answering No unchecks the receive-events button and calls
                                // LoadEvents_Enabled, which then queues Stop. Without that button
                                // the counter is reset, so the dialog returns only after 11 more
                                // failures in a row.
                                if (dialogResult != MessageBoxResult.Yes)
                                {
                                    if (wind.EnableDisableReceiveEventsButton != null)
                                    {
                                        wind.EnableDisableReceiveEventsButton.IsChecked = false;
                                        this.LoadEvents_Enabled();
                                    }
                                    else
                                        CurrentErrorCountForEventRead = 0;
                                }
                                MessageBoxShown = false;
                            }, DispatcherPriority.ContextIdle);
                        }
                    }
                    // The delay does not take the token, so a cancellation is noticed only after
                    // it ends.
                    await Task.Delay(500);
                    continue;
                }
                CurrentErrorCountForEventRead = 0;

                // With no events returned, LastEventID jumps to the server's MaxEventID so later
                // requests skip the gap; for example, 100 with MaxEventID 140 becomes 140.
                if (message.Events.Count == 0)
                {
                    if (LastEventID < message.MaxEventID)
                        LastEventID = message.MaxEventID;
                }
                else
                {
                    foreach (var item in message.Events)
                    {
                        if (LastEventID < item.ID)
                            LastEventID = item.ID;

                        item.EventDate = item.EventDate.ToLocalTime();
                        // Not awaited. Adds posted at the same priority run in the order they were
                        // posted, so the events keep the server's order.
                        Application.Current.Dispatcher.BeginInvoke(() => Events.Add(item), DispatcherPriority.Background);

                        if (globalData.ImageVerificationSettings?.Enabled == true)
                        {
                            // Image verification is awaited for one event at a time, and only when
                            // it is enabled in globalData.
                            await imageVerification.ImageVerificationCheck(item);
                        }
                    }
                }

                // Alarms use the same rule for advancing LastAlarmID when the list is empty.
                if (message.Alarms.Count == 0)
                {
                    if (LastAlarmID < message.MaxAlarmID)
                        LastAlarmID = message.MaxAlarmID;
                }
                else
                    foreach (var item in message.Alarms)
                    {
                        if (LastAlarmID < item.ID)
                            LastAlarmID = item.ID;
                        item.EventDate = item.EventDate.ToLocalTime();
                        // The synchronous Invoke at Background priority runs after the adds
                        // already queued at that priority, so an alarm posted earlier in this pass
                        // is found.
                        var msg = Application.Current.Dispatcher.Invoke(() => Alarms.FirstOrDefault(x => x.AlarmID == item.AlarmID), DispatcherPriority.Background);
                        if (msg == null)
                        {
                            // An alarm already at Verified or a later state is ignored when it
                            // first arrives. The DefinitionID decides whether to play a sound,
                            // show a pop-up window or show live video.
                            if (item.AlarmState < AlarmState.Verified)
                            {
                                Application.Current.Dispatcher.BeginInvoke(() => Alarms.Add(item), DispatcherPriority.Background);
                                if (globalData.SoundAlarms.TryGetValue(item.DefinitionID, out var id))
                                    PlaySound(wind, id);
                                if (globalData.PopUpAlarms.Contains(item.DefinitionID))
                                    await ShowAlarmInfo(Visibility.Visible, item, true);
                                if (globalData.PopupLiveVideo.Contains(item.DefinitionID))
                                    await ShowLiveVideo(item.CameraID);
                            }
                        }
                        else
                        {
                            // An existing entry is removed once its state reaches Verified or
                            // later, except Closed. Otherwise it is updated only when the incoming
                            // message ID is newer, so an older message never overwrites a newer
                            // one.
                            if (item.AlarmState >= AlarmState.Verified && item.AlarmState != AlarmState.Closed)
                            {
                                Application.Current.Dispatcher.BeginInvoke(() => Alarms.Remove(msg), DispatcherPriority.Background);
                            }
                            else if (msg.ID < item.ID)
                            {
                                Application.Current.Dispatcher.BeginInvoke(() =>
                                {
                                    msg.ID = item.ID;
                                    msg.AlarmState = item.AlarmState;
                                    msg.AckCount = item.AckCount;
                                    msg.Comment = item.Comment;
                                    msg.EventDate = item.EventDate;
                                    msg.AlarmState = item.AlarmState;
                                }, DispatcherPriority.Background);
                            }
                        }
                    }
                // Posted after all the adds of this pass, so trimming and counts include them; on
                // the UI thread this runs after those adds.
                Application.Current.Dispatcher.BeginInvoke(() =>
                {
                    try
                    {
                        ReduceEvents();
                        if (message.Events.Count > 0)
                            EventReceived?.Invoke(this, new EventArgs());
                        ChangeRadioButtonText(Application.Current.Dispatcher, wind.EventViewButton, Events.Count);
                        ChangeRadioButtonText(Application.Current.Dispatcher, wind.AlarmViewButton, Alarms.Count);
                    }
                    catch (OperationCanceledException) { }
                    catch { throw; }
                }, DispatcherPriority.Background);
            }
            catch (OperationCanceledException) { }
            catch (Exception ex)
            {
                // Other failures are reported through HttpExceptionParcer, and the loop retries at
                // once with no delay.
                HttpExceptionParcer.RequestErrorParce(Application.Current.MainWindow, ex);
            }
        }
    }

    /// <summary>
    /// Removes the entry with the earliest EventDate until the count is below the limit, sorting on
    /// each pass. With a limit of 500 and 502 entries, it removes three. It changes a bound
    /// collection, so it runs on the UI thread.
    /// </summary>
    public void ReduceEvents()
    {
        while (Events.Count >= MaxVisibleEventsCount)
        {
            var obj = Events.OrderBy(x => x.EventDate).FirstOrDefault();
            if (obj != null)
                Events.Remove(obj);
        }
    }

    /// <summary>
    /// Applies the receive-events toggle. It does nothing while no client is connected, and it
    /// moves to the UI thread first.
    /// </summary>
    public void LoadEvents_Enabled()
    {
        lock (this)
        {
            if (ClientsCount == 0)
            {
                return;
            }
        }
        if (!Application.Current.Dispatcher.CheckAccess())
        {
            Application.Current.Dispatcher.BeginInvoke(LoadEvents_Enabled);
            return;
        }
        BarCheckItem button = (Application.Current.Windows.OfType<IMainWindow>().FirstOrDefault()?.Window as IMainWindow
            ?? throw new Exception("Root window not found")).EnableDisableReceiveEventsButton;
        var resource = serviceProvider.GetService<IResourceHelper>();
        if (button != null)
        {
            // Only a checked button shows the "Enabled" look and queues Start. An unchecked
            // button, or no button at all, falls through to queue Stop.
            if (button.IsChecked == true)
            {
                button.LargeGlyph = resource.GetImageFromResource("large/LoadEvents.png");
                button.Glyph = resource.GetImageFromResource("small/LoadEvents.png");
                button.Content = "Enabled";
                lock (this)
                {
                    MonitorCommands = MonitorCommands.ContinueWith(t => Start());
                }
                return;
            }
        }
        if (button != null)
        {
            button.LargeGlyph = resource.GetImageFromResource("large/EventsStop.png");
            button.Glyph = resource.GetImageFromResource("small/EventsStop.png");
            button.Content = "Paused";
        }
        lock (this)
        {
            MonitorCommands = MonitorCommands.ContinueWith(t => Stop());
        }
    }

    /// <summary>
    /// A null button is skipped. Content that is not a string is treated as empty, so its caption
    /// becomes empty.
    /// </summary>
    private static void ChangeRadioButtonText(Dispatcher dispatcher, BarCheckItem button, int Qty)
    {
        if (button is null)
            return;
        dispatcher.BeginInvoke(() =>
        {
            button.Content = rxButton.Replace(button.Content as string ?? String.Empty, Qty.ToString());
            button.ToolTip = rxButton.Replace(button.ToolTip?.ToString() ?? String.Empty, Qty.ToString());
        });
    }

    /// <summary>
    /// Does nothing while sound is muted. Otherwise it runs on the UI thread and plays the sound
    /// file for the given ID on the main window's shared media element.
    /// </summary>
    private void PlaySound(IMainWindow window, int id)
    {
        if (globalData.DisableAlarmSound)
            return;

        if (!Application.Current.Dispatcher.CheckAccess())
        {
            Application.Current.Dispatcher.BeginInvoke(() => PlaySound(window, id), null);
            return;
        }
        // Locking the shared element keeps one stop-and-replace sequence from overlapping another.
        lock (window.SoundElement)
        {
            try
            {
                // Tag is set only after a sound has been started, so Stop is called only when
                // something may be playing. Errors from Stop are ignored.
                if (window.SoundElement.Tag != null)
                    window.SoundElement.Stop();
            }
            catch { }

            ISoundFileOperation sound = serviceProvider.GetRequiredService<ISoundFileOperation>();
            try
            {
                // The sound file address is built from the sound ID, the application folder and
                // the App's alarm sound folder.
                window.SoundElement.Source = sound.GetAlarmSoundUrl(id, AppDomain.CurrentDomain.BaseDirectory, ((App)Application.Current).AlarmSoundFolder);
                window.SoundElement.Tag = 1;
                window.SoundElement.Play();
            }
            catch (UnauthorizedAccessException)
            {
                var routedCmd = Application.Current.Resources["Logout"] as RoutedCommand;
                Application.Current.Dispatcher.BeginInvoke(() => routedCmd?.Execute("Your session has expired.", Application.Current.MainWindow));
                return;
            }
            catch (Exception ex)
            {
                logger.LogError(ex, GalleLin.Common.Helpers.GetFullName(this, nameof(PlaySound)));
                return;
            }
        }
    }

    /// <summary>
    /// When createNewWindow is false, one AlarmInfo child window is reused and given the new alarm.
    /// When it is true, a new owned window opens each time, which is the path LoadEvents uses for
    /// pop-up alarms.
    /// </summary>
    public async Task ShowAlarmInfo(Visibility AcknowldgeVisible, AlarmMessage alarm, bool createNewWindow = false)
    {
        if (!Application.Current.Dispatcher.CheckAccess())
        {
            await Application.Current.Dispatcher.BeginInvoke(async () => await ShowAlarmInfo(AcknowldgeVisible, alarm, createNewWindow), null);
            return;
        }
        if (alarm == null) return;
        if (!createNewWindow)
        {
            if ((await Application.Current.MainWindow.ShowChildIfExists(OpenedWindowTypes.AlarmInfo)) is AlarmDetail alarmInfo)
            {
                alarmInfo.DataContext = alarm;
                alarmInfo.AcknowledgeBlockVisible = AcknowldgeVisible;
                alarmInfo.Activate();
            }
            else
            {
                alarmInfo = serviceProvider.GetRequiredService<AlarmDetail>();
                alarmInfo.DataContext = alarm;
                alarmInfo.AcknowledgeBlockVisible = AcknowldgeVisible;
                Application.Current.MainWindow.ShowChild(alarmInfo, OpenedWindowTypes.AlarmInfo);
            }
        }
        else
        {
            var child = serviceProvider.GetRequiredService<AlarmDetail>();
            child.DataContext = alarm;
            child.AcknowledgeBlockVisible = AcknowldgeVisible;
            child.Icon = Application.Current.MainWindow.Icon;
            child.Owner = Application.Current.MainWindow;
            child.Show();
        }
    }

    /// <summary>
    /// Passing AlarmID 0 and no time sends ShowHistoricalVideo down its live-view path, where the
    /// window name is based on the camera ID.
    /// </summary>
    async Task ShowLiveVideo(int cameraID)
    {
        await ShowHistoricalVideo(0, cameraID, null, 0);
    }

    /// <summary>
    /// Playback starts 20 seconds before the alarm time, so 12:00:30 becomes 12:00:10. A null time
    /// leaves the start empty.
    /// </summary>
    public async Task ShowHistoricalVideo(int AlarmID, int CameraID, DateTime? AlarmTime, int MgiClipID)
    {
        if (!Application.Current.Dispatcher.CheckAccess())
        {
            Application.Current.Dispatcher.BeginInvoke(async () =>
            {
                await ShowHistoricalVideo(AlarmID, CameraID, AlarmTime, MgiClipID);
            }, DispatcherPriority.ContextIdle);
            return;
        }
        IMainWindow window = Application.Current.Windows.OfType<IMainWindow>().FirstOrDefault()?.Window as IMainWindow
            ?? throw new Exception("Root window not found");
        DateTime? start = AlarmTime?.AddSeconds(-20);

        CctvCamera camera = null;
        // When the camera cache is filled but does not contain this ID, the service is not asked
        // and "Camera not found" is shown.
        var cachedCameras = globalData.Cache.Get<CctvCamera>();
        if (cachedCameras != null)
        {
            camera = cachedCameras.FirstOrDefault(x => x.ID == CameraID);
        }
        else
        {
            var cameras = serviceProvider.GetRequiredService<ICctvCameras>();
            try
            {
                camera = await cameras.Get(CameraID);
            }
            catch (Exception ex)
            {
                HttpExceptionParcer.RequestErrorParce(window.Window, ex);
            }
        }

        if (camera == null)
        {
            ThemedMessageBox.Show(window.Window.Title, "Camera not found", MessageBoxButton.OK, MessageBoxResult.OK, new ThemedMessageBoxParameters(MessageBoxImage.Error, false)
            {
                Owner = window.Window,
                ShowActivated = true,
                AllowTextSelection = true,
                WindowStartupLocation = WindowStartupLocation.CenterOwner
            });
            return;
        }

        // For this camera type with a real alarm, the clip ID is looked up when clip creation is
        // on. That setting is fetched once and then kept in globalData.
        if (camera.CCTVType == Common.CCTVType.FacewareServer_NcrVision && AlarmID > 0)
        {
            if (MgiClipID == 0)
            {
                if (!globalData.CreateClipOnAlarm.HasValue)
                {
                    try
                    {
                        var settings = await serviceProvider.GetRequiredService<ICctvSettings>().Get();
                        globalData.CreateClipOnAlarm = settings?.Mgi?.CreateClipOnAlarm ?? false;
                    }
                    catch (Exception ex)
                    {
                        ThemedMessageBox.Show("Historical Video", ex.Message, MessageBoxButton.OK, MessageBoxResult.OK, new ThemedMessageBoxParameters(MessageBoxImage.Error, false)
                        {
                            Owner = window.Window,
                            ShowActivated = true,
                            AllowTextSelection = true,
                            WindowStartupLocation = WindowStartupLocation.CenterOwner
                        });
                        return;
                    }
                }

                if (globalData.CreateClipOnAlarm == true)
                {
                    try
                    {
                        MgiClipID = await serviceProvider.GetRequiredService<IMgiAlarmClips>().Get(AlarmID);
                    }
                    catch (Exception ex)
                    {
                        ThemedMessageBox.Show("Historical Video", ex.Message, MessageBoxButton.OK, MessageBoxResult.OK, new ThemedMessageBoxParameters(MessageBoxImage.Error, false)
                        {
                            Owner = window.Window,
                            ShowActivated = true,
                            AllowTextSelection = true,
                            WindowStartupLocation = WindowStartupLocation.CenterOwner
                        });
                        return;
                    }
                }
            }

            // A found clip plays through IMellaTorClipView and ends the method. A non-empty result
            // string is shown as an error.
            if (MgiClipID > 0)
            {
                string result = await serviceProvider.GetRequiredService<IMellaTorClipView>().PlayClip(camera, MgiClipID);
                if (!string.IsNullOrEmpty(result))
                {
                    ThemedMessageBox.Show("Historical Video", result, MessageBoxButton.OK, MessageBoxResult.OK, new ThemedMessageBoxParameters(MessageBoxImage.Error, false)
                    {
                        Owner = window.Window,
                        ShowActivated = true,
                        AllowTextSelection = true,
                        WindowStartupLocation = WindowStartupLocation.CenterOwner
                    });
                }
                return;
            }
        }

        var title = "Historical Video. Camera: " + camera.Name;

        var child = new VideoViewer(camera, start, MgiClipID);
        var name = "HistoricalVideo_" + Guid.NewGuid().ToString("N");
        // Live views get fixed names, one per camera ID or per alarm ID. Any other request gets a
        // unique GUID name.
        if (AlarmID == 0 && AlarmTime == null)
        {
            title = "Live video. Camera: " + camera.Name;
            name = $"HistoricalVideo_{CameraID}";
        }
        else if (AlarmID > 0)
        {
            title = "Live video. Camera: " + camera.Name;
            name = $"HistoricalVideo_Alarm_{AlarmID}";
        }
        await window.ShowAnchorableFloatDocument(title, child, name, new BitmapImage(new Uri("pack://application:,,,/" + Assembly.GetExecutingAssembly().GetName().Name + ";component/Images/small/CctvCamera.png")));
    }

    /// <summary>
    /// Looks for the button in the sender, then the Source, then the OriginalSource. If none is a
    /// BarCheckItem, it takes the first one in the alarms ribbon group.
    /// </summary>
    public void DisableAlarmSound(object sender, ExecutedRoutedEventArgs e)
    {
        IMainWindow window = Application.Current.Windows.OfType<IMainWindow>().FirstOrDefault()?.Window as IMainWindow
            ?? throw new Exception("Root window not found");
        bool toogle = false;
        BarCheckItem button = null;
        if (sender is BarCheckItem buttonSender)
        {
            button = buttonSender;
        }
        else if (e.Source is BarCheckItem sourceButton)
        {
            button = sourceButton;
        }
        else if (e.OriginalSource is BarCheckItem oSourceButton)
        {
            button = oSourceButton;
        }
        else
        {
            foreach (var btnItem in window.AlarmsRibbonGroup.Items)
            {
                if (btnItem is BarCheckItem btn)
                {
                    button = btn;
                    toogle = true;
                    break;
                }
            }
        }
        if (button == null)
            return;
        // In the fallback case the global flag is flipped and the button is made to match.
        // Otherwise the flag takes the button's checked state, with null counted as false.
        if (toogle)
            button.IsChecked = globalData.DisableAlarmSound = !globalData.DisableAlarmSound;
        else
            globalData.DisableAlarmSound = button.IsChecked.GetValueOrDefault();
        var resource = serviceProvider.GetService<IResourceHelper>();
        if (globalData.DisableAlarmSound)
        {
            button.LargeGlyph = resource.GetImageFromResource("small/DisabledSound.png");
            button.Glyph = resource.GetImageFromResource("large/DisabledSound.png");
        }
        else
        {
            button.LargeGlyph = resource.GetImageFromResource("small/Sound.png");
            button.Glyph = resource.GetImageFromResource("large/Sound.png");
        }
    }

    public Task ClearResolvedAlarms()
    {
        // Sends ID 0 to the same server delete call.
        return ClearAlarm(0);
    }

    public async Task ClearAlarm(int AlarmID)
    {
        // Negative IDs are ignored, and server errors are reported rather than thrown.
        if (AlarmID < 0)
            return;
        try
        {
            await eventMonitor.DeleteAlarm(AlarmID);
        }
        catch (Exception ex)
        {
            HttpExceptionParcer.RequestErrorParce(Application.Current.MainWindow, ex);
        }
    }

    /// <summary>
    /// Posted to the dispatcher, so the clear and the caption update to zero run later on the UI
    /// thread.
    /// </summary>
    public void ClearEvents()
    {
        Application.Current.Dispatcher.BeginInvoke(() =>
        {
            IMainWindow window = Application.Current.Windows.OfType<IMainWindow>().FirstOrDefault()?.Window as IMainWindow
                ?? throw new Exception("Root window not found");
            Events.Clear();
            ChangeRadioButtonText(Application.Current.Dispatcher, window.EventViewButton, Events.Count);
        });
    }

    /// <summary>
    /// Allows only one message window; an existing one is brought up instead of opening another.
    /// </summary>
    public async Task NewEventMessage()
    {
        var currentNewMessageWindow = await Application.Current.MainWindow.ShowChildIfExists(OpenedWindowTypes.NewEventMessage);
        if (currentNewMessageWindow != null) return;//Do nothing if target window already exist, because it already in the focus
        var message = ((App)Application.Current).serviceProvider.GetRequiredService<OperatorLogMessage>();
        Application.Current.MainWindow.ShowChild(message, OpenedWindowTypes.NewEventMessage);
    }

    public void EventLogGrid_MouseDoubleClick(object DataObject)
    {
        if (DataObject == null)
            return;
        // An open EventDetail window is reused and given the clicked item. Otherwise a new one is
        // resolved and shown.
        if (Application.Current.MainWindow.FindWindow(OpenedWindowTypes.EventDetail) is EventDetail eventDetail)
        {
            eventDetail.DataContext = DataObject;
            eventDetail.Activate();
        }
        else
        {
            eventDetail = ((App)Application.Current).serviceProvider.GetService<EventDetail>();
            eventDetail.DataContext = DataObject;
            Application.Current.MainWindow.ShowChild(eventDetail, OpenedWindowTypes.EventDetail);
        }
    }

    /// <summary>
    /// Only the change from 0 to 1 starts polling. StartLoad takes the same lock again, which
    /// Monitor allows on the same thread.
    /// </summary>
    public void ClientConnected()
    {
        lock (this)
        {
            ClientsCount++;
            if (ClientsCount == 1)
                this.StartLoad();
        }
    }

    /// <summary>
    /// Only the change from 1 to 0 queues Stop.
    /// </summary>
    public void ClientDisconnected()
    {
        lock (this)
        {
            ClientsCount--;
            if (ClientsCount == 0)
                this.StopLoad();
        }
    }
}
