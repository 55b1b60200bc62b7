/*
 * Provides an editor panel for a single LanlatoLock bound as DataContext, wiring it into a parent
 * ITreeForm, validating its name, filtering tenant choices, sending hardware commands, and polling
 * device status into a DoorStatusWindow. Unlock and full-download menu items and the status button
 * all go through SendDoorCommand, which builds a CommandMessage on the UI thread and sends it on
 * the thread pool. GetStatus_Click starts a one-shot timer and opens or reuses the status window.
 * TimerRaised fetches statuses on the UI dispatcher and re-arms the timer. The timer, status
 * window and commandSendTime are shared state, reset together by _StatusWindow_Closed on a
 * DataContext change or when the window closes.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.Common;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Models;
using GalleLin.ClientCommon.WebServiceModels.Lanlato;
using System.Threading;
using GalleLin.Ultra.UI.HardwareConfiguration.DCD.Door;
using Microsoft.Extensions.DependencyInjection;

namespace GalleLin.Ultra.UI.HardwareConfiguration.Lanlato
{
    /// <summary>
    /// Interaction logic for Locks.xaml
    /// </summary>
    public partial class Locks : UserControl, IUIType, IValidateForm
    {
        /// <summary>
        /// Set only in Loaded by searching the visual parents; stays null when no ITreeForm
        /// encloses the control, and then Loaded, Unloaded and GetStatus_Click return early.
        /// </summary>
        private ITreeForm _Form;
        private readonly GlobalData _GlobalData;
        /// <summary>
        /// One-shot System.Threading.Timer whose callback runs off the UI thread; created lazily in
        /// GetStatus_Click and disposed and nulled whenever polling stops.
        /// </summary>
        private Timer timer;
        private DoorStatusWindow statusWindow;
        public CollectionViewSource TenantListSource { get; private set; }

        /// <summary>
        /// Recomputed on every read from the license's optional features: Visible only if an
        /// enabled Tenant feature exists.
        /// </summary>
        public Visibility TenantVisibility
        {
            get
            {
                if (_GlobalData.License.OptionalFeatures.Any(x => x.IsEnabled && x.Feature == OptionalFeatures.Tenant))
                {
                    return Visibility.Visible;
                }
                else
                {
                    return Visibility.Collapsed;
                }
            }
        }
        public UIInterface UIType => UIInterface.LanlatoLocks;

        /// <summary>
        /// Holds a single placeholder tenant with ID -1 and an empty name.
        /// </summary>
        public ObservableCollection<Tenant> EmptyTenantSrc { get; private set; } = new ObservableCollection<Tenant>()
        {
            new Tenant()
            {
                ID = -1,
                Name = String.Empty
            }
        };

        /// <summary>
        /// DateTime.MaxValue marks no outstanding command; GetStatus_Click sets it to the current
        /// time, and every stop path resets it.
        /// </summary>
        private DateTime commandSendTime = DateTime.MaxValue;
        public Locks(GlobalData globalData)
        {
            _GlobalData = globalData;
            TenantListSource = new CollectionViewSource();
            InitializeComponent();
        }
        private void ConfigurationControl_Loaded(object sender, RoutedEventArgs e)
        {
            _Form = this.FindParent<ITreeForm>();

            if (_Form == null)
            {
                return;
            }

            // Unloaded sets New and Cancel back to Visible unconditionally, not to whatever state
            // they had before Loaded.
            _Form.ShowHideButtons(this);
            _Form.NewButtonControl.Visibility = Visibility.Collapsed;
            _Form.CancelButtonControl.Visibility = Visibility.Collapsed;
        }

        private void ConfigurationControl_Unloaded(object sender, RoutedEventArgs e)
        {
            if (_Form == null)
            {
                return;
            }

            _Form.NewButtonControl.Visibility = Visibility.Visible;
            _Form.CancelButtonControl.Visibility = Visibility.Visible;
        }

        public bool Validate()
        {
            //This is so all of the boxes updates the source
            //This fixes a bug that when you tab through the UI, 
            //the required validation does not occur when it needs to
            bool ReturnValue = true;
            // Pushing the text into the source forces the binding's validation to run; only
            // NameBox's binding decides the result.
            var nameError = NameBox.GetBindingExpression(DevExpress.Xpf.Editors.TextEdit.TextProperty);
            nameError.UpdateSource();
            if (nameError.HasError)
                ReturnValue = false;

            return ReturnValue;
        }
        /// <summary>
        /// Rejects the tenant already assigned to the lock. For example, with TenantID 5, an item
        /// with ID 5 returns false and ID 7 returns true; non-hardware items, or a DataContext that
        /// is not a LanlatoLock, also return false.
        /// </summary>
        public bool TenantFilter(object Item)
        {
            var sub = Item as BaseHardwareClass;
            var ParentID = base.DataContext as LanlatoLock;

            if (sub == null || ParentID == null)
            {
                return false;
            }

            return sub.ID != ParentID.TenantID;
        }
        public CollectionViewSource AltTenantListSource { get; private set; } = new CollectionViewSource();

        private void ExecuteBtn_Click(object sender, RoutedEventArgs e)
        {
            // Anchors the command menu to this control before opening it, so it appears next to
            // the panel.
            ExecuteBtnContextMenu.PlacementTarget = this;
            ExecuteBtnContextMenu.IsOpen = true;
        }

        private void RemoteUnlockMenuItem_Click(object sender, RoutedEventArgs e)
        {
            SendDoorCommand(HardwareCommands.Unlock);
        }

        private void DoorFullDownloadMenuItem_Click(object sender, RoutedEventArgs e)
        {
            SendDoorCommand(HardwareCommands.FullDownload);
        }

        private void SendDoorCommand(HardwareCommands command)
        {

            // DataContext must be an LanlatoLock here or the cast throws. It is read on the UI
            // thread before the send moves to the pool.
            var UnlockMessage = new CommandMessage()
            {
                CommandID = command,
                ObjectID = ((LanlatoLock)DataContext).ID,
                HardwareType = HardwareType.LanlatoECLock,
                ObjectType = ObjectType.LanlatoLock
            };

            // The send task is not awaited, so the click handler returns at once while the command
            // goes out on the pool.
            Task.Run(() => this.SendCommandAsync(UnlockMessage));
        }
        private void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Closing the window and stopping the timer here keeps statuses of the previous lock
            // from being polled or shown for the new one.
            _StatusWindow_Closed(true);
            // Refreshing the second collection of the composite list rebuilds that view against
            // the new DataContext.
            if (TenantListCompositeCollection.Count > 1)
            {
                ((ListCollectionView)((CollectionContainer)TenantListCompositeCollection[1]).Collection).Refresh();
            }
            if (e.NewValue is BaseHardwareClass)
            {
                // Deferred to ContextIdle so bindings settle first; it reads DataContext when it
                // runs, which may already differ from e.NewValue.
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    ((BaseHardwareClass)DataContext)?.CancelEdit();
                }), System.Windows.Threading.DispatcherPriority.ContextIdle);
            }
        }

        private void GetStatus_Click(object sender, RoutedEventArgs e)
        {
            if (_Form == null)
            {
                return;
            }
            //Set command send time that we will check in timer
            commandSendTime = DateTime.Now;
            SendDoorCommand(HardwareCommands.GetDevicesStatus);
            if (timer == null)
            {
                timer = new Timer(TimerRaised);
            }
            // Period Timeout.Infinite makes this a single fire after 1000 ms; TimerRaised re-arms
            // it after each poll, and repeated clicks just restart the countdown.
            timer.Change((int)TimeSpan.FromSeconds(1).TotalMilliseconds, Timeout.Infinite);

            // The window is created and shown only once per polling session; later clicks reuse it
            // until it is closed.
            if (statusWindow == null)
            {
                statusWindow = ((App)Application.Current).serviceProvider.GetService<DoorStatusWindow>();
                statusWindow.Owner = Window.GetWindow(this);
                statusWindow.Icon = statusWindow.Owner.Icon;
                statusWindow.Closed += StatusWindow_Closed;
                statusWindow.Show();
            }
            // Shows the waiting state until the next poll's finally block clears it.
            statusWindow.DeviceStatusControl.IsWaitingInformation = true;
        }

        private void StatusWindow_Closed(object sender, EventArgs e)
        {
            _StatusWindow_Closed(false);
        }

        /// <summary>
        /// The close flag is true for a DataContext change, where the window must be closed here.
        /// It is false when the window itself raised Closed.
        /// </summary>
        private void _StatusWindow_Closed(bool close)
        {
            commandSendTime = DateTime.MaxValue;

            timer?.Dispose();
            timer = null;

            if (close)
            {
                statusWindow?.Close();
            }
            statusWindow = null;
        }
        private void TimerRaised(object state)
        {
            // Marshals onto the UI thread because DataContext and the window's status collections
            // are UI objects.
            Dispatcher.BeginInvoke(new Func<Task>(async () =>
            {
                try
                {//Try to get this class for controller
                    var lockClass = DataContext as LanlatoLock;
                    // Polling stops for good when there is no lock, its ID is int.MaxValue, or the
                    // window is gone.
                    if (lockClass == null || lockClass.ID == int.MaxValue || statusWindow == null)
                    {
                        commandSendTime = DateTime.MaxValue;
                        timer?.Dispose();
                        timer = null;
                        return;
                    }
                    try
                    {
                        statusWindow.DeviceStatuses.Clear();
                        statusWindow.ComplexStatus = null;
                        // Each fetched status is sorted: complex ones replace ComplexStatus, so
                        // the last one wins, and all others are appended to the list.
                        foreach (var status in await ((App)Application.Current).serviceProvider.GetService<Interfaces.ServerClient.Maps.IDeviceMaps>().Status_Get(lockClass))
                        {
                            if (!Maps.MapsHelpers.IsComplexStatus(status))
                            {
                                statusWindow.DeviceStatuses.Add(status);
                            }
                            else
                            {
                                statusWindow.ComplexStatus = status;
                            }
                        }
                    }
                    catch { }
                    finally
                    {
                        // Runs even when the fetch throws, so the waiting indicator never stays
                        // on.
                        statusWindow.DeviceStatusControl.IsWaitingInformation = false;
                    }
                }
                catch
                {
                }
                // stop timer if complex status found
                if (statusWindow?.ComplexStatus == null)
                {
                    // Until a complex status arrives, the next poll is scheduled 1 s later. If the
                    // timer was disposed, timer is null and nothing is scheduled.
                    timer?.Change((int)TimeSpan.FromSeconds(1).TotalMilliseconds, Timeout.Infinite);
                }
                else
                {
                    // Once a complex status is present, polling continues at a slower 10 s
                    // interval instead of stopping.
                    timer?.Change((int)TimeSpan.FromSeconds(10).TotalMilliseconds, Timeout.Infinite);
                }
            }), System.Windows.Threading.DispatcherPriority.ContextIdle);
        }
    }
}
