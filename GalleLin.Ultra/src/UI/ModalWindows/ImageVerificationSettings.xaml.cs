/*
 * Edits the image verification settings in a working copy (`data`) that is bound as the
 * DataContext, and writes them back to `globalData` only after the server accepts them. Once the
 * window is initialized, the door list is loaded asynchronously and given to two collection views.
 * A door shows in the assigned view when `data.Doors` has an entry with the same ID and
 * HardwareType, and in the available view otherwise. The available view is further narrowed by the
 * quick filter text and the chosen controller. The add and remove handlers change `data.Doors` and
 * then refresh both views, so each door moves from one list to the other. Closing with unsaved
 * edits asks whether to save, and a Yes answer goes through the same save path as OK.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Models;
using DevExpress.Xpf.Core;
using System.Windows.Data;
using System.ComponentModel;
using GalleLin.Ultra.Helpers;
using GalleLin.Ultra.Interfaces.ServerClient.EventMonitor;
using GalleLin.Ultra.Extentions;
using GalleLin.ClientCommon;

namespace GalleLin.Ultra.UI.ModalWindows
{
    /// <summary>
    /// Interaction logic for ImageVerificationSettings.xaml
    /// </summary>
    public partial class ImageVerificationSettings : ThemedWindow, ILongTask, ICacheConsumer
    {
        /// <summary>
        /// Key passed to `LongTask.Start` and `LongTask.Finish` to mark the save operation.
        /// </summary>
        enum LongTaskType
        {
            SaveSetings,
        };

        private readonly IOperatorCommandHelper commandHelper;
        private readonly Interfaces.ServerClient.EventMonitor.IImageVerification imageVerification;
        private readonly GlobalData globalData;
        /// <summary>
        /// Working copy that the edits go to; both door filters test membership against its `Doors`
        /// collection.
        /// </summary>
        private ClientCommon.WebServiceModels.ImageVerificationSettings data;

        #region ILongTask
        public LongTaskHelper LongTask { get; private set; }

        #endregion

        /// <summary>
        /// An ID of 0 means no controller filter, because `FreeDoorsFilter` only applies it when
        /// the ID is greater than 0.
        /// </summary>
        public BaseHardwareClass filterByController { get; set; }

        /// <summary>
        /// Gets the same door list as `AssignedDoorsListSource`; the two views differ only in their
        /// filter.
        /// </summary>
        public CollectionViewSource AllDoorsListSource { get; private set; }

        public CollectionViewSource AssignedDoorsListSource { get; private set; }

        public static readonly DependencyProperty QuickFilterValueProperty =
            DependencyProperty.Register(nameof(QuickFilterValue), typeof(string), typeof(ImageVerificationSettings),
                                        new PropertyMetadata(""));

        public string QuickFilterValue
        {
            get => (string)GetValue(QuickFilterValueProperty);
            set => SetValue(QuickFilterValueProperty, value);
        }

        /// <summary>
        /// Only the available view is refreshed here, since `AssignedDoorsFilter` ignores the quick
        /// filter. The null check covers changes raised before the constructor creates the source.
        /// </summary>
        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);

            if (e.Property == QuickFilterValueProperty && AllDoorsListSource != null 
                && AllDoorsListSource.View is ListCollectionView viewAll)
            {
                viewAll.Refresh();
            }
        }

        public System.Windows.FrameworkElement FrameworkElement { 
            get
            {
                return this;
            }
        }

        public ImageVerificationSettings(IOperatorCommandHelper commandHelper, Interfaces.ServerClient.EventMonitor.IImageVerification imageVerification, GlobalData globalData)
        {
            this.commandHelper = commandHelper;
            this.imageVerification = imageVerification;
            this.globalData = globalData;

            filterByController = new BaseHardwareClass { ID = 0, ObjectType = Common.ObjectType.HardwareType };
            AllDoorsListSource = new CollectionViewSource();
            AssignedDoorsListSource = new CollectionViewSource();
            LongTask = new LongTaskHelper();

            this.DataContext = data = new ClientCommon.WebServiceModels.ImageVerificationSettings();
            // Creates a new collection holding the global door items, so adding or removing doors
            // here leaves the global list as it is until a save. When there are no global settings
            // or no doors, the list starts empty.
            data.Doors = new ObservableCollection<ImageVerificationDoor>(globalData.ImageVerificationSettings?.Doors?.ToArray() ?? new ImageVerificationDoor[0]);

            InitializeComponent();

            if (globalData.MultiCustomerMode)
            {
                this.Title = globalData.Operator.CompanyName + " - " + this.Title;
            }

            // load data
            data.Enabled = globalData.ImageVerificationSettings?.Enabled ?? false;
            // When there are no global settings, the defaults are disabled, 60 seconds, 1 window
            // and pop-up on.
            data.SecondsToDisplay = globalData.ImageVerificationSettings?.SecondsToDisplay ?? 60;
            data.WindowsOnScreen = globalData.ImageVerificationSettings?.WindowsOnScreen ?? 1;
            data.ShowInPopUp = globalData.ImageVerificationSettings?.ShowInPopUp ?? true;
            // Cleared after loading so the window opens with no pending changes; the Closing
            // handler only prompts when this flag is true.
            data.HasChanges = false;
        }

        /// <summary>
        /// Cancel keeps the window open. No lets it close without saving. Yes cancels this close
        /// and queues the save.
        /// </summary>
        private void WindowControl_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (data.HasChanges)
            {
                var res = MessageBoxResult.No;
                res = ThemedMessageBox.Show(this.Title, "Do you want to save the changes you made to database?", MessageBoxButton.YesNoCancel,
                   MessageBoxResult.Yes, new ThemedMessageBoxParameters(MessageBoxImage.Question) { Owner = this, ShowActivated = true, AllowTextSelection = true, WindowStartupLocation = WindowStartupLocation.CenterOwner });

                if (res == MessageBoxResult.Cancel)
                {
                    e.Cancel = true;
                    return;
                }

                if (res == MessageBoxResult.Yes)
                {
                    e.Cancel = true;
                    // The save is posted through the dispatcher, so it runs after this Closing
                    // handler has returned. On success it clears HasChanges before calling Close,
                    // so the second close passes without another prompt.
                    this.Dispatcher.BeginInvoke(new Action(() => {
                        OKButton_Click(null, null);
                    }),null);
                }
            }
        }

        private async void WindowControl_Initialized(object sender, EventArgs e)
        {
            await LoadDoors();
        }

        /// <summary>
        /// Both views sort by name through `ByNameSorter`; each filter is set after the source,
        /// once its view exists.
        /// </summary>
        private async Task LoadDoors()
        {
            var allHardware = await commandHelper.Load_Doors(hardwareFilter: commandHelper.GetAllowedHardwareTypes(),
                                                             imageVerForm: this, progressBarControl: this,
                                                             monitorGroupHardware: new List<BaseHardwareClass>());
            AllDoorsListSource.Source = allHardware;
            AssignedDoorsListSource.Source = allHardware;

            if (AllDoorsListSource.View is ListCollectionView allDoorsViewList)
            {
                allDoorsViewList.CustomSort = new ByNameSorter();
                allDoorsViewList.Filter = new Predicate<object>(this.FreeDoorsFilter);
            }

            if (AssignedDoorsListSource.View is ListCollectionView assignedDoorsViewList)
            {
                assignedDoorsViewList.CustomSort = new ByNameSorter();
                assignedDoorsViewList.Filter = new Predicate<object>(this.AssignedDoorsFilter);
            }
        }

        /// <summary>
        /// A door passes only if it is not assigned, its name contains the quick filter text
        /// (ignoring case, so "fr" matches "Front Door"), and it matches the chosen controller when
        /// one is set.
        /// </summary>
        private bool FreeDoorsFilter(object obj)
        {
            if (!(obj is BaseHardwareClass cls))
            {
                return false;
            }

            bool ret = !data.Doors.Any(x => x.ObjectID == cls.ID && x.HardwareType == cls.HardwareType);
            if (ret == false)
            {
                return ret;
            }

            if (string.IsNullOrEmpty(QuickFilterValue) == false)
            {
                ret = cls.Name.IndexOf(QuickFilterValue, StringComparison.InvariantCultureIgnoreCase) >= 0;
            }

            if (ret == false)
            {
                return ret;
            }

            // Items that are not a `BaseHardwareOnControllerClass` pass even while a controller
            // filter is set.
            if (filterByController.ID > 0 && obj is BaseHardwareOnControllerClass)
            {
                var doorObj = obj as BaseHardwareOnControllerClass;
                return doorObj.ControllerID == filterByController.ID && doorObj.HardwareType == filterByController.HardwareType;
            }

            return true;
        }

        /// <summary>
        /// Matches the unassigned test in `FreeDoorsFilter` with the opposite result, and applies
        /// neither the text filter nor the controller filter.
        /// </summary>
        private bool AssignedDoorsFilter(object obj)
        {
            if (!(obj is BaseHardwareClass cls))
            {
                return false;
            }

            return data.Doors.Any(x => x.ObjectID == cls.ID && x.HardwareType == cls.HardwareType);
        }

        /// <summary>
        /// Both views are refreshed because adding or removing a door changes its membership in
        /// both of them.
        /// </summary>
        private void RefreshDoor()
        {
            if (AllDoorsListSource.View is ListCollectionView allDoorsViewList)
            {
                allDoorsViewList.Refresh();
            }

            if (AssignedDoorsListSource.View is ListCollectionView assignedDoorsViewList)
            {
                assignedDoorsViewList.Refresh();
            }
        }

        /// <summary>
        /// The controllers are loaded again on each click. Only the available view is refreshed,
        /// because the controller filter does not affect the assigned view.
        /// </summary>
        private async void FilterByController_Click(object sender, RoutedEventArgs e)
        {
            var controllers = await commandHelper.Load_Controllers(hardwareFilter: commandHelper.GetAllowedHardwareTypes(),
                                                                   imageVerForm: this, progressBarControl: this,
                                                                   monitorGroupHardware: new List<BaseHardwareClass>());

            var dialog = new GalleLin.Ultra.UI.Settings.FilterByController(filterByController, controllers);
            dialog.Icon = this.Icon;
            dialog.Owner = this;
            if (dialog.ShowDialog().GetValueOrDefault())
            {
                filterByController = dialog.SelectedController;
                (AllDoorsListSource.View as ListCollectionView)?.Refresh();
            }
        }

        private void AvailableDoors_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left)
            {
                AddButton_Click(null, null);
            }
        }

        /// <summary>
        /// Adds one entry per selected item and refreshes the views once, after the loop.
        /// </summary>
        private void AddButton_Click(object sender, RoutedEventArgs e)
        {
            if (AvailableDoors.SelectedItems.Count == 0)
            {
                return;
            }

            foreach (BaseHardwareClass item in AvailableDoors.SelectedItems)
            {
                data.Doors.Add(new ImageVerificationDoor{ObjectID = item.ID, HardwareType = item.HardwareType });
                data.HasChanges = true;
            }

            RefreshDoor();
        }

        private void RemoveButton_Click(object sender, RoutedEventArgs e)
        {
            if (ControlledDoors.SelectedItems.Count == 0)
            {
                return;
            }

            foreach (BaseHardwareClass item in ControlledDoors.SelectedItems)
            {
                // `First` finds a match because every item in this list passed
                // `AssignedDoorsFilter`; one entry is removed per selected item.
                data.Doors.Remove(data.Doors.First(x => x.ObjectID == item.ID && x.HardwareType == item.HardwareType));
                data.HasChanges = true;
            }

            RefreshDoor();
        }

        /// <summary>
        /// Adds every item in the available list, not only the selected ones.
        /// </summary>
        private void AddAllButton_Click(object sender, RoutedEventArgs e)
        {
            foreach (BaseHardwareClass item in AvailableDoors.Items)
            {
                data.Doors.Add(new ImageVerificationDoor{ObjectID = item.ID, HardwareType = item.HardwareType });
                data.HasChanges = true;
            }

            RefreshDoor();
        }

        private void RemoveAllButton_Click(object sender, RoutedEventArgs e)
        {
            foreach (BaseHardwareClass item in ControlledDoors.Items)
            {
                data.Doors.Remove(data.Doors.First(x => x.ObjectID == item.ID && x.HardwareType == item.HardwareType));
                data.HasChanges = true;
            }

            RefreshDoor();
        }

        private void ControlledDoors_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left)
            {
                RemoveButton_Click(null, null);
            }
        }

        /// <summary>
        /// If the update fails, the error is reported and the window stays open with HasChanges
        /// still set. If it succeeds, the values are copied into `globalData` and the window
        /// closes.
        /// </summary>
        private async void OKButton_Click(object sender, RoutedEventArgs e)
        {
            LongTask.Start(LongTaskType.SaveSetings);
            try
            {
                await imageVerification.Update(data);

            }
            catch (Exception ex)
            {
                LongTask.Finish(LongTaskType.SaveSetings);

                this.RequestErrorParce(ex);
                return;
            }

            if (globalData.ImageVerificationSettings == null)
            {
                // Created here when no global settings were loaded before.
                globalData.ImageVerificationSettings = new ClientCommon.WebServiceModels.ImageVerificationSettings();
            }

            globalData.ImageVerificationSettings.Enabled = data.Enabled;
            globalData.ImageVerificationSettings.SecondsToDisplay = data.SecondsToDisplay;
            globalData.ImageVerificationSettings.WindowsOnScreen = data.WindowsOnScreen;
            globalData.ImageVerificationSettings.ShowInPopUp = data.ShowInPopUp;
            // The existing global `Doors` collection is kept and its contents replaced with the
            // saved list.
            globalData.ImageVerificationSettings.Doors.Clear();

            foreach (var door in data.Doors)
            {
                globalData.ImageVerificationSettings.Doors.Add(door);
            }

            // Cleared before `Close` so the Closing handler does not ask to save again.
            data.HasChanges = false;

            // When image verification is turned off, the application-level
            // `ImageVerificationDisabled` command is run against the main window.
            if (globalData.ImageVerificationSettings.Enabled == false)
            {
                (Application.Current.FindResource("ImageVerificationDisabled") as RoutedUICommand)?.Execute(null,
                    Application.Current.MainWindow);
            }

            this.Close();
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
