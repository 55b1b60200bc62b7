using Microsoft.Extensions.DependencyInjection;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.ClientCommon.WebServiceModels.MobileLockOne;
using GalleLin.Common;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Interfaces.ServerClient.Maps;
using GalleLin.Ultra.Models;
using GalleLin.Ultra.UI.HardwareConfiguration.DCD.Door;
using GalleLin.Ultra.UI.Maps;

namespace GalleLin.Ultra.UI.HardwareConfiguration.MobileLockOne
{
    /// <summary>
    /// Interaction logic for Locks.xaml
    /// </summary>
    public partial class Locks : UserControl, IUIType, IValidateForm
    {
        private ITreeForm _Form;
        private readonly GlobalData _GlobalData;

        public CollectionViewSource TenantListSource { get; private set; }

        public Visibility TenantVisibility
        {
            get
            {
                if (_GlobalData.License.OptionalFeatures.Any(x => x.IsEnabled && x.Feature == OptionalFeatures.MultiTenancy))
                    return Visibility.Visible;
                else
                    return Visibility.Collapsed;
            }
        }

        /// <summary>
        /// This is a blank entry with ID -1 that the alternate-tenant list always shows first,
        /// ahead of the filtered tenants.
        /// </summary>
        public ObservableCollection<Tenant> EmptyTenantSrc { get; private set; } = new()
        {
            new Tenant{ ID = -1, Name = string.Empty}
        };

        public CollectionViewSource AltTenantListSource { get; private set; } = new CollectionViewSource();
        public Locks(GlobalData globalData)
        {
            _GlobalData = globalData;
            TenantListSource = new CollectionViewSource();
            InitializeComponent();
        }

        private void ConfigurationControl_Loaded(object sender, RoutedEventArgs e)
        {
            _Form = this.FindParent<ITreeForm>();

            // Without a parent form the buttons are left alone, and Unloaded skips restoring them.
            if (_Form == null)
            {
                return;
            }

            _Form.ShowHideButtons(this);

            // New and Cancel stay hidden while this page is shown and are restored on unload.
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

        public UIInterface UIType => UIInterface.MobileLockLock;

        public bool Validate()
        {
            var valid = true;

            // Pushes the current text to the source so data-error validation runs now. Only the
            // name is checked.
            var be = NameBox.GetBindingExpression(DevExpress.Xpf.Editors.TextEdit.TextProperty);
            be.UpdateSource();

            if (be.HasError)
            {
                valid = false;
            }

            return valid;
        }

        public bool TenantFilter(object Item)
        {
            var tenant = Item as BaseHardwareClass;
            var device = DataContext as MobileLockOneLock;

            if (tenant == null || device == null)
                return false;

            // Keeps every tenant except the lock's own tenant. Items that are not
            // BaseHardwareClass, or a missing lock, are filtered out.
            return tenant.ID != device.TenantID;
        }

        private void ExecuteBtn_Click(object sender, RoutedEventArgs e)
        {
            ExecuteBtnContextMenu.PlacementTarget = this;
            ExecuteBtnContextMenu.IsOpen = true;
        }

        private void RemoteUnlockMenuItem_Click(object sender, RoutedEventArgs e)
        {
            SendDoorCommand(HardwareCommands.RemoteUnlock);
        }

        private void DoorFullDownloadMenuItem_Click(object sender, RoutedEventArgs e)
        {
            SendDoorCommand(HardwareCommands.MobileLockOne_FullDownload);
        }

        private void SendDoorCommand(HardwareCommands command)
        {
            var message = new CommandMessage() 
            { 
                CommandID = command, ObjectID = ((MobileLockOneLock)DataContext).ID, 
                HardwareType = HardwareType.MobileLockOne_Lock, 
                ObjectType = ObjectType.MobileLockOneLock 
            };

            // The click handler returns without waiting for the command result.
            Task.Run(() => this.SendCommandAsync(message));
        }

        private void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // A new lock closes any open status window and stops the timer, so polling never
            // carries on for the previous lock.
            _StatusWindow_Closed(true);

            //We need to update the combo box source in the previous view to remove the lock that should no longer be there
            if (TenantListCompositeCollection.Count > 1)
                //We have an multiple tenant situaltion where the last item in the composite collection is not the default item 
                ((ListCollectionView)((CollectionContainer)TenantListCompositeCollection[1]).Collection).Refresh();

            if (e.NewValue is BaseHardwareClass)
            {
                //Dispatch this code since it needs to run after the combo box has been updated itself.
                Dispatcher.BeginInvoke(() =>
                {
                    ((DataContext as BaseHardwareClass))?.CancelEdit();
                }, System.Windows.Threading.DispatcherPriority.ContextIdle);
            }
        }

        private void GetStatus_Click(object sender, RoutedEventArgs e)
        {
            //If we do not have a parent control we can not get the data. In other words this code was executed after we moved the object to the maintanence or deleted object tree
            if (_Form == null)
            {
                return;
            }

            commandSendTime = DateTime.Now;

            SendDoorCommand(HardwareCommands.GetFullStatus);

            if (timer == null)
            {
                timer = new System.Threading.Timer(TimerRaised);
            }

            // This is a single shot after one second. Clicking again restarts the delay and reuses
            // the open window instead of opening another.
            timer.Change(1000, Timeout.Infinite);

            if (statusWindow == null)
            {
                statusWindow = (Application.Current as App).serviceProvider.GetService<DoorStatusWindow>();
                statusWindow.Owner = Window.GetWindow(this);
                statusWindow.Icon = statusWindow.Owner.Icon;
                statusWindow.Closed += StatusWindow_Closed;

                statusWindow.Show();
            }

            statusWindow.DeviceStatusControl.IsWaitingInformation = true;
        }

        private DateTime commandSendTime = DateTime.MaxValue;//indicates no command has been set (keeps command from responding to something from earlier) and the max time helps that
        DoorStatusWindow statusWindow = null;
        private void StatusWindow_Closed(object? sender, EventArgs e)
        {
            _StatusWindow_Closed(false);
        }

        /// <summary>
        /// close is false when the window's own Closed event calls this, because the window is
        /// already closing. It is true when this control has to close the window itself.
        /// </summary>
        private void _StatusWindow_Closed(bool close)
        {
            //This event can be called after the object has changed by the dat context changing
            //Since this object may have changed during the get status code and we do not want that code to start again we need to
            //be prepared for this not to be the object we started operating on initially

            commandSendTime = DateTime.MaxValue;

            timer?.Dispose();
            timer = null;

            if (close)
            {
                statusWindow?.Close();
            }

            statusWindow = null;
        }

        System.Threading.Timer? timer = null;
        private void TimerRaised(object? state)
        {
            // Timer callbacks run on a thread-pool thread. The work is sent to the dispatcher
            // because it reads DataContext and updates the window's collections.
            Dispatcher.BeginInvoke(new Func<Task>(async () =>
            {
                await Task.CompletedTask;

                try
                {
                    // Polling stops when the data context is no longer a lock, when the lock ID is
                    // int.MaxValue, or when the status window has been closed. The timer is
                    // disposed, so nothing re-arms it.
                    if (DataContext is not MobileLockOneLock controller || controller.ID == int.MaxValue || statusWindow == null)
                    {
                        commandSendTime = DateTime.MaxValue;

                        timer?.Dispose();
                        timer = null;
                        return;
                    }

                    try
                    {
                        // Both are cleared before the fetch, so a failed fetch leaves
                        // ComplexStatus null and keeps the one-second retry rate.
                        statusWindow.DeviceStatuses.Clear();
                        statusWindow.ComplexStatus = null;

                        var statuses = await (Application.Current as App).serviceProvider.GetService<IDeviceMaps>().Status_Get(controller);
                        foreach (var status in statuses)
                        {
                            if (!status.IsComplexStatus())
                            {
                                statusWindow.DeviceStatuses.Add(status);
                            }
                            else
                            {
                                statusWindow.ComplexStatus = status;
                            }
                        }
                        
                    }
                    catch
                    {

                    }
                    finally
                    {
                        // The waiting indicator is cleared even when the fetch throws.
                        statusWindow.DeviceStatusControl.IsWaitingInformation = false;
                    }
                }
                catch
                {

                }

                // The timer only fires once per Change call, so it is re-armed after each fetch
                // finishes and ticks never overlap. It checks every second until a complex status
                // arrives, then every ten seconds. If the window closed during the await, timer is
                // null and polling ends.
                if (statusWindow?.ComplexStatus == null)
                {
                    //status not found - Check again later
                    timer?.Change(1000, Timeout.Infinite);
                }
                else
                {
                    //status found - Check again later
                    timer?.Change(10000, Timeout.Infinite);
                }
            }), System.Windows.Threading.DispatcherPriority.ContextIdle);
        }
    }
}
