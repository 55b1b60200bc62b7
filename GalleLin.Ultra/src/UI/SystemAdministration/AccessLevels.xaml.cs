/*
 * Edits the AccessLevel held in DataContext. The screen has three parts: an available list of
 * doors, floors or door/floor groups, a time-period list, and an assigned list of
 * AccessLevelObject entries. Available items come from the AccessLevelsCache on the parent
 * ITreeForm's selected root tree item, or from the global group cache. They are narrowed by
 * tenant, controller, quick-filter text and what is already assigned. Adding items loads group
 * contents through IGroups where needed. When a door or floor is already assigned under another
 * time period, a modal dialog asks before the new entry is added. Loaded and Unloaded add and
 * remove a "Doors in group" button in the parent form and size the lists to the parent's content
 * area.
 */
using DevExpress.Xpf.Editors;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using GalleLin.Ultra;
using GalleLin.ClientCommon;
using GalleLin.ClientCommon.WebServiceModels;
using System.Collections.ObjectModel;
using Microsoft.Extensions.DependencyInjection;
using System.Collections.Generic;
using GalleLin.Common;
using GalleLin.Common.AssaAbloy;
using GalleLin.ClientCommon.WebServiceModels.SystemAdministration;
using GalleLin.ClientCommon.WebServiceModels.Interfaces;
using System.Threading.Tasks;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Interfaces.ServerClient.SystemAdministration;
using GalleLin.Ultra.Models;

namespace GalleLin.Ultra.UI.SystemAdministration
{
    public partial class AccessLevels : UserControl, IValidateForm, IUIType, ICancelForm
    {
        public UIInterface UIType => UIInterface.AccessLevel;
        /// <summary>
        /// The assigned entry currently selected; each change re-evaluates whether the doors button
        /// is enabled.
        /// </summary>
        public static readonly DependencyProperty SelectedAccessLevelObjectProperty = DependencyProperty.Register("SelectedAccessLevelObject", typeof(AccessLevelObject), typeof(AccessLevels), new PropertyMetadata(null));
        public AccessLevelObject SelectedAccessLevelObject { get { return (AccessLevelObject)GetValue(SelectedAccessLevelObjectProperty); } set { SetValue(SelectedAccessLevelObjectProperty, value); } }

        /// <summary>
        /// Chooses what the available list shows, defaulting to Door; each change rebinds the
        /// available list and shows or hides the controller filter.
        /// </summary>
        public static readonly DependencyProperty CurrentModeProperty = DependencyProperty.Register("CurrentMode", typeof(CurrentSelectMode), typeof(AccessLevels), new PropertyMetadata(CurrentSelectMode.Door));
        public CurrentSelectMode CurrentMode { get { return (CurrentSelectMode)GetValue(CurrentModeProperty); } set { SetValue(CurrentModeProperty, value); } }

        /// <summary>
        /// Keys passed to form.LongTask.Start and Finish, so each long operation's start is paired
        /// with a finish of the same key.
        /// </summary>
        enum LongTaskType
        {
            LoadGroupContent,
            LoadGroupInfo,
        }

        /// <summary>
        /// Origin passed to TranslatePoint to find where ListHolder sits inside the parent content
        /// area, which gives the vertical shift used by ResizeGrid.
        /// </summary>
        private Point ZiroPoint = new Point(0, 0);
        /// <summary>
        /// Resolved in Control_Loaded and cleared in Control_Unloaded; ResizeGrid,
        /// ParentWindow_SizeChanged and Validate read its ContentHolder.
        /// </summary>
        protected ITreeForm parentWindow = null;

        /// <summary>
        /// Visible only when the license has the MultiTenants optional feature enabled.
        /// </summary>
        public Visibility TenantVisibility
        {
            get
            {
                if (globalData.License.OptionalFeatures.Any(x => x.IsEnabled && x.Feature == OptionalFeatures.MultiTenants))
                    return Visibility.Visible;
                else
                    return Visibility.Collapsed;
            }
        }

        public Visibility CardholdersCountEnabled
        {
            get
            {
                if (globalData.License.OptionalFeatures.Any(x => x.Feature == OptionalFeatures.Cardholders_Count && x.IsEnabled))
                    return Visibility.Visible;
                else
                    return Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Uses Hidden rather than Collapsed when tenants are off, so the filter box stays
        /// invisible but keeps its place in the layout.
        /// </summary>
        public Visibility TenantFilterVisibility
        {
            get
            {
                if (TenantVisibility != Visibility.Visible)
                    return Visibility.Hidden;
                else
                    return Visibility.Visible;
            }
        }

        public Visibility AssaAbloyEnabled => globalData.License.IsHardwareEnabled(LicenseFeature.AssaAbloy_Intergration) ? Visibility.Visible : Visibility.Collapsed;

        /// <summary>
        /// Filled once in the constructor with every AccessLevelType except None, each paired with
        /// its description attribute text.
        /// </summary>
        public ObservableCollection<UniversalItem<AccessLevelType>> AssaAbloyAccessLevelTypeSource { get; private set; }
        public CollectionViewSource TenantListSource { get; private set; }
        public CollectionViewSource TimePeriodsListSource { get; private set; }
        public CollectionViewSource AvailableListSource { get; private set; }
        public CollectionViewSource AssignedListSource { get; private set; }
        public CollectionViewSource ControllersListSource { get; private set; }
        public CollectionViewSource TenantFilterSource { get; private set; }

        /// <summary>
        /// Case-insensitive substring matched against available item names in AvailableFilter; each
        /// change refreshes the available view.
        /// </summary>
        public static readonly DependencyProperty QuickFilterProperty = DependencyProperty.Register("QuickFilter", typeof(string), typeof(AccessLevels), new PropertyMetadata(""));
        public string QuickFilter { get { return (string)GetValue(QuickFilterProperty); } set { SetValue(QuickFilterProperty, value); } }

        /// <summary>
        /// Same substring match as QuickFilter, applied to time period names in TimePeriodFilter.
        /// </summary>
        public static readonly DependencyProperty QuickFilterTimePeriodProperty = DependencyProperty.Register("QuickFilterTimePeriod", typeof(string), typeof(AccessLevels), new PropertyMetadata(""));
        public string QuickFilterTimePeriod { get { return (string)GetValue(QuickFilterTimePeriodProperty); } set { SetValue(QuickFilterTimePeriodProperty, value); } }


        private readonly GlobalData globalData;
        private readonly IOperatorCommandHelper operatorCommandHelper;
        /// <summary>
        /// Starts with one entry of ID -1. TimePeriodFilter skips its tenant check for any ID of -1
        /// or below, and TenantFilterBoxFilter keeps every ID below 1.
        /// </summary>
        public ObservableCollection<BaseHardwareClass> AllTenants { get; set; } = new ObservableCollection<BaseHardwareClass> { new BaseHardwareClass { ID = -1, Name = "All Tenants" } };

        /// <summary>
        /// Read once in the constructor and passed to Load_Doors or Load_Floors when group content
        /// is shown.
        /// </summary>
        private List<HardwareType> AllowedHardwarwareType;

        public AccessLevels(GlobalData globalData, IOperatorCommandHelper operatorCommandHelper)
        {
            this.globalData = globalData;
            this.operatorCommandHelper = operatorCommandHelper;

            AssignedListSource = new CollectionViewSource();
            TenantListSource = new CollectionViewSource();
            TimePeriodsListSource = new CollectionViewSource();
            AvailableListSource = new CollectionViewSource();
            ControllersListSource = new CollectionViewSource();
            TenantFilterSource = new CollectionViewSource();

            AssaAbloyAccessLevelTypeSource = new ObservableCollection<UniversalItem<AccessLevelType>>();

            foreach (AccessLevelType t in Enum.GetValues<AccessLevelType>())
            {
                if (t == AccessLevelType.None)
                    continue;

                AssaAbloyAccessLevelTypeSource.Add(new UniversalItem<AccessLevelType>(t, AttributeHelper.GetDescriptionAttribute(t)));
            }

            // Fetched before InitializeComponent, so it is ready before any XAML event handler can
            // run.
            AllowedHardwarwareType = operatorCommandHelper.GetAllowedHardwareTypes();
            

            InitializeComponent();
            // Must follow InitializeComponent because TenantFilter is created there;
            // TimePeriodFilter rejects every period while TenantFilter has no selection.
            TenantFilter.SelectedIndex = 0;
        }



        /// <summary>
        /// Reacts to this control's own dependency properties before passing the change to the base
        /// class.
        /// </summary>
        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            if (e.Property == CurrentModeProperty)
            {
                RebindList();
                // The controller filter is shown only for Door and Floor modes, because groups are
                // not tied to one controller.
                ControllerFilter.Visibility = (CurrentMode != CurrentSelectMode.DoorGroup && CurrentMode != CurrentSelectMode.FloorGroup) ? Visibility.Visible : Visibility.Hidden;
            }
            else if (e.Property == QuickFilterProperty)
            {
                (AvailableListSource.View as ListCollectionView)?.Refresh();
            }
            else if (e.Property == QuickFilterTimePeriodProperty)
            {
                (TimePeriodsListSource.View as ListCollectionView)?.Refresh();
            }
            else if (e.Property == SelectedAccessLevelObjectProperty)
            {
                GroupButtonEnableDisable();
            }
            base.OnPropertyChanged(e);
        }

        /// <summary>
        /// Keeps controller entries with ID below 1, plus those whose TenantID is the level's
        /// tenant or 0. Example: level TenantID 3; a controller with ID 7 and TenantID 5 is
        /// dropped; one with TenantID 0 is kept.
        /// </summary>
        internal bool ControllersFilter(object obj)
        {
            if (!(DataContext is AccessLevel) || !(obj is IGroupFilter))
                return false;

            AccessLevel level = DataContext as AccessLevel;
            IGroupFilter item = obj as IGroupFilter;
            // ID below 1 marks the entry that shows all controllers for the tenant.
            if (item.ID < 1) //Show all controllers for tenant
                return true;
            else
                return (level.TenantID == item.TenantID || item.TenantID == 0);
        }


        /// <summary>
        /// Created in Control_Loaded, inserted at the front of the parent's bottom button panel,
        /// and removed and nulled in Control_Unloaded.
        /// </summary>
        Button doorsButton = null;
        /// <summary>
        /// Records whether AccessLevels_PropertyChanged is attached to the current AccessLevel, so
        /// Control_Loaded does not attach it a second time.
        /// </summary>
        private bool PropertyChangedSubscribed;

        /// <summary>
        /// Enables the doors button for an unsaved level (ID below 1), or when the selected
        /// assigned entry is a Group whose GroupType is Door or Floor. Every other case, including
        /// a null selection or a non-AccessLevel DataContext, disables it.
        /// </summary>
        private void GroupButtonEnableDisable()
        {
            if (doorsButton == null)
                return;

            if (DataContext is AccessLevel)
            {
                if (((AccessLevel)DataContext).ID < 1)
                    doorsButton.IsEnabled = true;
                else
                {
                    if (SelectedAccessLevelObject?.AccessLevelObjectType == AccessLevelObjectType.Group)
                    {
                        if (SelectedAccessLevelObject?.GroupType == GlobalHardwareType.Door || SelectedAccessLevelObject?.GroupType == GlobalHardwareType.Floor)
                            doorsButton.IsEnabled = true;
                        else
                            doorsButton.IsEnabled = false;
                    }
                    else
                        doorsButton.IsEnabled = false;
                }
            }
            else
                doorsButton.IsEnabled = false;
        }


        private void RebindList()
        {
            ITreeForm form = this.FindParent<ITreeForm>();
            if (form == null)
                return;
            // Without an AccessLevelsCache on the selected tree item there is nothing to bind, so
            // the lists keep their previous sources.
            if (!(form.RootTreeSelectedItem?.Cache is AccessLevelsCache))
                return;
            AccessLevelsCache cache = (AccessLevelsCache)form.RootTreeSelectedItem?.Cache;

            switch (CurrentMode)
            {
                case CurrentSelectMode.Door:
                    AvailableListSource.Source = cache.DoorsCache;
                    break;
                case CurrentSelectMode.Floor:
                    AvailableListSource.Source = cache.FloorsCache;
                    break;
                case CurrentSelectMode.DoorGroup:
                case CurrentSelectMode.FloorGroup:
                    // Groups come from the global cache rather than the AccessLevelsCache;
                    // AvailableFilter narrows them to the level's tenant and the current mode's
                    // group type.
                    AvailableListSource.Source = globalData.Cache.Get<GalleLin.ClientCommon.WebServiceModels.SystemAdministration.Group>();
                    break;
            }

            // Changing Source gives the CollectionViewSource a new view, so sort and filter are
            // set again here; the null check avoids replacing an existing filter.
            if (AvailableListSource.View is ListCollectionView AvailableView)
            {
                AvailableView.CustomSort = new ByNameSorter();
                if (AvailableView.Filter == null)
                    AvailableView.Filter = new Predicate<object>(AvailableFilter);
            }

            if (AssignedListSource.View is ListCollectionView AssignedView)
            {
                // Assigned entries use their own sorter, separate from the by-name order of the
                // available list.
                AssignedView.CustomSort = new AccessLevelObjectSorter();
            }

            // Refreshing re-runs the time period and controller filters against the level and
            // tenant now in DataContext.
            ListCollectionView TimePeriodsView = (ListCollectionView)TimePeriodsListSource.View;
            TimePeriodsView.Refresh();

            ListCollectionView ControllersView = (ListCollectionView)ControllersListSource.View;
            ControllersView.Refresh();

            // Keeps a controller entry selected, because AvailableFilter applies its controller
            // rules only when an IGroupFilter is selected.
            if (ControllerFilter.SelectedItem == null)
                ControllerFilter.SelectedIndex = 0;

            ListCollectionView TenantFilterView = (ListCollectionView)TenantFilterSource.View;
            TenantFilterView.Refresh();
        }

        /// <summary>
        /// Decides whether an item appears in the available list. It returns false until the
        /// control is inside an ITreeForm with an AccessLevelsCache and DataContext is an
        /// AccessLevel.
        /// </summary>
        public bool AvailableFilter(object Item)
        {
            ITreeForm form = this.FindParent<ITreeForm>();
            if (form == null)
                return false;
            if (!(form.RootTreeSelectedItem?.Cache is AccessLevelsCache))
                return false;
            AccessLevelsCache cache = (AccessLevelsCache)form.RootTreeSelectedItem?.Cache;
            AccessLevel level = DataContext as AccessLevel;
            if (cache == null || level == null)
                return false;

            // Applies QuickFilter to any BaseHardwareClass, including groups, before the
            // type-specific rules.
            if (Item is BaseHardwareClass)
                if (QuickFilter.Length > 0 && ((BaseHardwareClass)Item).Name.ToLower().IndexOf(QuickFilter.ToLower()) < 0)
                    return false;

            // A group is shown only if it has the level's tenant, matches the mode (door groups in
            // DoorGroup, floor groups in FloorGroup) and is not already assigned as a Group entry.
            if (Item is GalleLin.ClientCommon.WebServiceModels.SystemAdministration.Group grp)
            {
                if (grp.TenantID == level.TenantID)
                {
                    if ((CurrentMode == CurrentSelectMode.DoorGroup && grp.GroupType == GlobalHardwareType.Door) ||
                         (CurrentMode == CurrentSelectMode.FloorGroup && grp.GroupType == GlobalHardwareType.Floor))
                        return level.AccessLevelObjects.Any(x => x.ObjectID == grp.ID && x.AccessLevelObjectType == AccessLevelObjectType.Group) ? false : true;
                }
                return false;
            }
            else if (Item is BaseHardwareOnControllerClass obj)
            {


                // The assignment type an existing entry for this object would have, used in the
                // duplicate check at the end.
                AccessLevelObjectType accType = obj.ObjectType.ObjectType2GlobalHardwareType() == GlobalHardwareType.Door ? AccessLevelObjectType.DoorInLevel : AccessLevelObjectType.FloorInLevel;

                // With a selected controller entry: ID above 0 keeps only objects on that
                // controller with the same hardware type. ID 0 hides objects whose controller
                // appears in the controller list with the level's tenant. Negative IDs pass both
                // checks.
                if (ControllerFilter.SelectedItem is IGroupFilter item)
                {
                    if (item.ID > 0)
                    {
                        if (obj.ControllerID != item.ID || obj.ObjectType.ObjectType2HardwareType() != item.HardwareType)
                            return false;
                    }
                    if (item.ID == 0 && ((ObservableCollection<IGroupFilter>)ControllersListSource.Source).Any(x => x.ID == obj.ControllerID && x.TenantID == level.TenantID))
                        return false;
                }

                // An object is dropped when two conditions hold. No cached controller matches its
                // ControllerID and hardware type with tenant 0 or the level's tenant. Its
                // AltTenantID (-1 when it is not an ObjectForAccessLevel) is neither the level's
                // tenant nor 0. Example: level tenant 3, no matching controller, AltTenantID 3, so
                // the object is kept.
                if (!(cache.ControllersCache?.Any(x => (x.ID == obj.ControllerID && (x.TenantID == 0 || x.TenantID == level.TenantID) && x.HardwareType == obj.ObjectType.ObjectType2HardwareType())) ?? false) && (((obj as ObjectForAccessLevel)?.AltTenantID ?? -1) != level.TenantID && ((obj as ObjectForAccessLevel)?.AltTenantID ?? -1) != 0))
                    return false;

                // Hides objects already assigned with the same ID, assignment type and hardware
                // type.
                return level.AccessLevelObjects.Any(x => x.ObjectID == obj.ID && x.AccessLevelObjectType == accType && x.HardwareType == obj.ObjectType.ObjectType2HardwareType()) ? false : true;

            }
            // Items of other types pass unfiltered.
            return true;
        }

        /// <summary>
        /// In design mode, or when no ITreeForm parent is found, the control skips sizing and
        /// button setup.
        /// </summary>
        private void Control_Loaded(object sender, RoutedEventArgs e)
        {
            if (DesignerProperties.GetIsInDesignMode(this))
                return;

            if (parentWindow == null)
                parentWindow = this.FindParent<ITreeForm>();

            if (parentWindow == null)
                return;

            parentWindow.ContentHolder.SizeChanged += ParentWindow_SizeChanged;

            // ListHolder's vertical offset inside the content area becomes the shift subtracted
            // from the available height.
            var loc = ListHolder.TranslatePoint(ZiroPoint, parentWindow.ContentHolder);

            ResizeGrid(parentWindow.ContentHolder.ActualHeight, loc.Y);

            if (doorsButton == null)
            {
                doorsButton = new Button();
                doorsButton.HorizontalAlignment = HorizontalAlignment.Right;
                doorsButton.VerticalAlignment = VerticalAlignment.Bottom;
                doorsButton.MinWidth = 80;
                doorsButton.Margin = new Thickness(0, 0, 5, 0);
                doorsButton.Content = "Doors in group";
                doorsButton.Click += DoorsButton_Click;
                // Index 0 places the doors button ahead of the form's other bottom buttons.
                parentWindow?.BottomButtonsStackPanel?.Children?.Insert(0, doorsButton);
            }
            if (!PropertyChangedSubscribed)
            {
                // Subscribes here when DataContext was set before loading or after an Unloaded
                // detached the handler.
                if (this.DataContext is AccessLevel access)
                {
                    access.PropertyChanged += AccessLevels_PropertyChanged;
                    PropertyChangedSubscribed = true;
                }
            }

            // Runs after ResizeGrid so the assigned list width is computed from the current
            // layout.
            ResizeAssignedList();
        }

        /// <summary>
        /// Reverses Control_Loaded: detaches the size handler, removes the doors button so the next
        /// Loaded creates a fresh one, and detaches the level handler.
        /// </summary>
        private void Control_Unloaded(object sender, RoutedEventArgs e)
        {
            if (parentWindow != null)
            {
                parentWindow.ContentHolder.SizeChanged -= ParentWindow_SizeChanged;
                if (doorsButton != null)
                    doorsButton.Click -= DoorsButton_Click;
                parentWindow.BottomButtonsStackPanel.Children.Remove(doorsButton);
                doorsButton = null;
            }
            parentWindow = null;

            if (PropertyChangedSubscribed)
            {
                if (this.DataContext is AccessLevel access)
                {
                    access.PropertyChanged -= AccessLevels_PropertyChanged;
                    PropertyChangedSubscribed = false;
                }
            }
        }

        /// <summary>
        /// Moves the PropertyChanged subscription from the old AccessLevel to the new one and
        /// points the assigned list at the new level's objects. The flag ends up false only when
        /// the new value is null.
        /// </summary>
        private void Control_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue != null)
            {
                ((AccessLevel)e.NewValue).PropertyChanged += AccessLevels_PropertyChanged;
                PropertyChangedSubscribed = true;
                AssignedListSource.Source = ((AccessLevel)e.NewValue).AccessLevelObjects;
                GroupButtonEnableDisable();

            }
            else
            {
                // With no level there is nothing to filter against, so the available list is
                // emptied and the doors button disabled.
                AvailableListSource.Source = null;
                if (doorsButton != null)
                    doorsButton.IsEnabled = false;
            }
            if (e.OldValue != null)
            {
                ((AccessLevel)e.OldValue).PropertyChanged -= AccessLevels_PropertyChanged;
                PropertyChangedSubscribed = e.NewValue != null;
            }
            // Rebinding applies the new level's tenant and assignments to the available, time
            // period and controller views.
            RebindList();
        }

        private void AccessLevels_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "TenantID")
                ((AccessLevel)DataContext).AccessLevelObjects.Clear(); //if change tenant - clear assigned objects list
        }

        /// <summary>
        /// Clearing and reassigning each Filter makes the view re-evaluate every item for the new
        /// tenant. The controller and tenant-filter views are refreshed, and a selection is kept in
        /// both combo boxes.
        /// </summary>
        private void Tenant_Changed(object sender, SelectionChangedEventArgs e)
        {
            if (TimePeriodsListSource.View is ListCollectionView TimePeriodView)
            {
                TimePeriodView.Filter = null;
                TimePeriodView.Filter = new Predicate<object>(TimePeriodFilter);
            }

            if (AvailableListSource.View is ListCollectionView AvailableView)
            {
                AvailableView.Filter = null;
                AvailableView.Filter = new Predicate<object>(AvailableFilter);
            }

            if (ControllersListSource.View is ListCollectionView ControllerView)
            {
                ControllerView?.Refresh();
                if (ControllerFilter.SelectedItem == null)
                    ControllerFilter.SelectedIndex = 0;
            }

            if (TenantFilterSource.View is ListCollectionView TenantFilterView)
            {
                TenantFilterView.Refresh();
            }
            if (TenantFilter.SelectedItem == null)
                TenantFilter.SelectedIndex = 0;

        }

        /// <summary>
        /// Shows a time period only when a tenant-filter entry is selected, the tenant filter
        /// either is an all-tenants entry (ID -1 or below) or lists the period's tenant, the name
        /// matches QuickFilterTimePeriod, and the period belongs to the level's tenant, to tenant
        /// 0, or has ID below 1.
        /// </summary>
        public bool TimePeriodFilter(object Item)
        {
            AccessLevel level = DataContext as AccessLevel;
            TimePeriod period = Item as TimePeriod;

            if (level == null || period == null)
                return false;

            BaseHardwareClass TenantFilterItem = TenantFilter.SelectedItem as BaseHardwareClass;

            if (TenantFilterItem == null)
                return false;

            if(TenantFilterItem.ID > -1 && !period.InTenantArray.Contains(TenantFilterItem.ID))
                    return false;

            if (QuickFilterTimePeriod.Length > 0 && ((BaseHardwareClass)Item).Name.ToLower().IndexOf(QuickFilterTimePeriod.ToLower()) < 0)
                return false;

            // Period ID -1 is hidden for operators whose DisableAlways flag is set.
            if (period.ID == -1 && globalData.Operator.DisableAlways)
                return false;

            // Example: level tenant 3 and a period with InTenantArray [0] passes; InTenantArray
            // [5] with ID 8 fails.
            return period.InTenantArray.Contains(level.TenantID) || period.InTenantArray.Contains(0) || period.ID < 1;
        }

        /// <summary>
        /// Keeps tenant-filter entries whose ID is the level's tenant, plus every entry with ID
        /// below 1, such as the all-tenants entry.
        /// </summary>
        internal bool TenantFilterBoxFilter(object obj)
        {
            if (!(obj is BaseHardwareClass) || !(DataContext is AccessLevel))
                return false;

            AccessLevel AccessLevel = (AccessLevel)DataContext;
            if (AccessLevel == null)
                return false;

            BaseHardwareClass TenantFilterItem = (BaseHardwareClass)obj;
            return ((AccessLevel.TenantID == TenantFilterItem.ID) || (TenantFilterItem.ID < 1));
        }


        /// <summary>
        /// A new controller choice changes which objects AvailableFilter lets through.
        /// </summary>
        private void ControllerFilter_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            (AvailableListSource.View as ListCollectionView)?.Refresh();
        }

        /// <summary>
        /// Refreshes the time period list whenever the available selection changes.
        /// </summary>
        private void AvailableList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            (TimePeriodsListSource.View as ListCollectionView).Refresh();
        }

        /// <summary>
        /// TimePeriodFilter reads TenantFilter.SelectedItem, so the time period list is refreshed
        /// on each tenant-filter change.
        /// </summary>
        private void TenantFilter_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            (TimePeriodsListSource.View as ListCollectionView)?.Refresh();
        }

        /// <summary>
        /// Builds one AccessLevelObject per selected available item, using the selected time
        /// period. Before adding an item it checks whether the same door or floor is already
        /// assigned, directly or through a group, under another time period, and asks the user in a
        /// modal dialog.
        /// </summary>
        private async void AddSelected_Click(object sender, RoutedEventArgs e)
        {
            var form = this.FindParent<ITreeForm>();
            if (form == null)
                return;

            if (!(this.DataContext is AccessLevel level))
                return;

            // Nothing is added until a time period is selected.
            if (!(TimePeriodList.SelectedItem is BaseHardwareClass))
                return;

            for (int i = 0; i < AvailableList.SelectedItems.Count; i++)
            {
                BaseHardwareClass cls = (BaseHardwareClass)AvailableList.SelectedItems[i];
                AccessLevelObject ao = new AccessLevelObject()
                {
                    Name = cls.Name,
                    ObjectID = cls.ID,
                    AccessLevelObjectType = GetCurrentObjectType(),
                    TimePeriodID = ((BaseHardwareClass)TimePeriodList.SelectedItem).ID,
                    TimePeriodName = ((BaseHardwareClass)TimePeriodList.SelectedItem).Name,
                    HardwareType = cls.ObjectType.ObjectType2HardwareType()
                };
                // For a group, the member type (DoorInLevel or FloorInLevel) is what existing
                // direct assignments are compared against; searhGroupType selects which assigned
                // groups to expand.
                AccessLevelObjectType searhObjectType = ao.AccessLevelObjectType;
                GlobalHardwareType searhGroupType;
                if (cls is GalleLin.ClientCommon.WebServiceModels.SystemAdministration.Group)
                {
                    searhGroupType = ao.GroupType = ((GalleLin.ClientCommon.WebServiceModels.SystemAdministration.Group)cls).GroupType;
                    if (ao.GroupType == GlobalHardwareType.Door)
                        searhObjectType = AccessLevelObjectType.DoorInLevel;
                    else
                        searhObjectType = AccessLevelObjectType.FloorInLevel;
                }
                else if (ao.AccessLevelObjectType == AccessLevelObjectType.DoorInLevel)
                    searhGroupType = GlobalHardwareType.Door;
                else
                    searhGroupType = GlobalHardwareType.Floor;

                // Direct assignments of the compared type as (ObjectID, TimePeriodID,
                // HardwareType); requiring GroupType None excludes group entries.
                List<Tuple<int, int, HardwareType>> assignedObjects = new List<Tuple<int, int, HardwareType>>();
                assignedObjects.AddRange(level.AccessLevelObjects
                    .Where(a => a.AccessLevelObjectType == searhObjectType && a.GroupType == GlobalHardwareType.None)
                    .Select(a => new Tuple<int, int, HardwareType>(a.ObjectID, a.TimePeriodID, a.HardwareType)));

                // Assigned groups of the same type whose contents have not been loaded yet
                // (IsFullObject false), so their members can be compared.
                Group[] gr = level.AccessLevelObjects.Join(globalData.Cache.Get<GalleLin.ClientCommon.WebServiceModels.SystemAdministration.Group>(),
                    a => a.ObjectID, g => g.ID, (a, g) => new { a, g })
                    .Where(a => a.a.GroupType == searhGroupType && a.a.AccessLevelObjectType == AccessLevelObjectType.Group && !a.g.IsFullObject)
                    .Select(a => a.g).ToArray();

                // The group being added is also loaded when its cached copy is not full.
                if (cls is Group)
                    if (globalData.Cache.Get<GalleLin.ClientCommon.WebServiceModels.SystemAdministration.Group>().FirstOrDefault(x => x.ID == cls.ID)?.IsFullObject == false)
                        gr = gr.Union(new Group[] { (Group)cls }).ToArray();

                if (gr.Length != 0)
                {
                    form.LongTask.Start(LongTaskType.LoadGroupInfo);
                    try
                    {
                        IGroups groups = App.Current.serviceProvider.GetService<IGroups>();
                        foreach (var group in gr)
                        {
                            // HasChanges is captured before Update so that loading content does
                            // not leave an unedited group marked as changed; EndEdit clears the
                            // edit flag.
                            bool isChanged = group.HasChanges;
                            GalleLin.ClientCommon.WebServiceModels.SystemAdministration.Group fullObject = await groups.Get(group.ID);
                            group.Update(fullObject);
                            group.IsFullObject = true;
                            if (!isChanged)
                                group.EndEdit(); //Clean edit flag if not changed, required for GetChanges
                        }
                        // Finish is called on both the success path and the error path, so the
                        // LoadGroupInfo task is always closed.
                        form.LongTask.Finish(LongTaskType.LoadGroupInfo);
                    }
                    catch (Exception ex)
                    {
                        form.LongTask.Finish(LongTaskType.LoadGroupInfo);
                        HttpExceptionParcer.RequestErrorParce(form.ContentHolder, ex);
                    }
                }

                //if any object assgned with another timeperiod - alert will drow

                foreach (var item in level.AccessLevelObjects.Join(globalData.Cache.Get<GalleLin.ClientCommon.WebServiceModels.SystemAdministration.Group>(),
                    a => a.ObjectID, g => g.ID, (a, g) => new { a, g })
                    .Where(a => a.a.GroupType == searhGroupType && a.a.AccessLevelObjectType == AccessLevelObjectType.Group)
                    .Select(a => new Tuple<ObservableCollection<BaseHardwareClass>, int>(a.g.Objects, a.a.TimePeriodID)))
                {
                    // Each assigned group of the same type contributes its members with the
                    // group's time period. Example: a door group assigned under period 2
                    // containing door 5 adds (5, 2, its hardware type).
                    assignedObjects.AddRange(item.Item1.Select(c => new Tuple<int, int, HardwareType>(c.ID, item.Item2, c.HardwareType)));
                }

                // Without the AccessLevelsCache the method stops here; items already added in
                // earlier iterations stay added.
                AccessLevelsCache cache = form.RootTreeSelectedItem?.Cache as AccessLevelsCache;
                if (cache == null)
                    return;

                // Each branch builds (object label, other period name) pairs for conflicts. A
                // false dialog result skips this item; true or null lets it through to the Add
                // below.
                if (ao.AccessLevelObjectType == AccessLevelObjectType.Group)
                {
                    GalleLin.ClientCommon.WebServiceModels.SystemAdministration.Group grp = globalData.Cache.Get<GalleLin.ClientCommon.WebServiceModels.SystemAdministration.Group>().First(x => x.ID == ao.ObjectID);

                    string labelTop = $"Group {grp.Name}";

                    // Group members are matched to existing assignments by (ID, HardwareType),
                    // keeping the assigned time period of each match.
                    List<Tuple<int, int, HardwareType>> sdd = grp.Objects.Join(assignedObjects, g => new Tuple<int, HardwareType>(g.ID, g.HardwareType), a => new Tuple<int, HardwareType>(a.Item1, a.Item3),
                        (g, a) => new Tuple<int, int, HardwareType>(a.Item1, a.Item2, a.Item3)).ToList();
                    if (ao.GroupType == GlobalHardwareType.Door)
                    {
                        if (sdd.Count > 0)
                        {
                            // Door names come from DoorsCache and period names from the global
                            // TimePeriod cache; matches under the same period as the new entry are
                            // dropped.
                            List<Tuple<string, string>> info = sdd.Join(cache.DoorsCache, di => new { di.Item1, di.Item3 }, dc => new { Item1 = dc.ID, Item3 = dc.HardwareType }, (di, dc) => new { di, dc })
                                .Join(globalData.Cache.Get<GalleLin.ClientCommon.WebServiceModels.SystemAdministration.TimePeriod>(), a => a.di.Item2, t => t.ID, (a, t) => new { a, t })
                                .Where(a => a.t.ID != ao.TimePeriodID).Select(a => new
                                Tuple<string, string>("Door: " + a.a.dc.Name, a.t.Name)).ToList();
                            if (info.Count > 0)
                            {
                                AccessLevelItemDuplicates duplicates = App.Current.serviceProvider.GetService<AccessLevelItemDuplicates>();
                                // string.Format inserts labelTop into the dialog's label texts; a
                                // fresh dialog is taken from the service provider each time.
                                duplicates.LabelTop.Text = string.Format(duplicates.LabelTop.Text, labelTop);
                                duplicates.LabelBottom.Text = string.Format(duplicates.LabelBottom.Text, labelTop);
                                duplicates.DataContext = info;
                                if (!Window.GetWindow(this).ShowChildModal(duplicates) ?? false)
                                    continue;
                            }
                        }
                    }
                    else if (sdd.Count > 0)
                    {
                        List<Tuple<string, string>> info = sdd.Join(cache.FloorsCache, di => new { di.Item1, di.Item3 }, dc => new { Item1 = dc.ID, Item3 = dc.HardwareType }, (di, dc) => new { di, dc })
                            .Join(globalData.Cache.Get<GalleLin.ClientCommon.WebServiceModels.SystemAdministration.TimePeriod>(), a => a.di.Item2, t => t.ID, (a, t) => new { a, t })
                            .Where(a => a.t.ID != ao.TimePeriodID).Select(a => new
                            Tuple<string, string>("Floor: " + a.a.dc.Name, a.t.Name)).ToList();
                        if (info.Count > 0)
                        {
                            AccessLevelItemDuplicates duplicates = App.Current.serviceProvider.GetService<AccessLevelItemDuplicates>();
                            duplicates.LabelTop.Text = string.Format(duplicates.LabelTop.Text, labelTop);
                            duplicates.LabelBottom.Text = string.Format(duplicates.LabelBottom.Text, labelTop);
                            duplicates.DataContext = info;
                            if (!Window.GetWindow(this).ShowChildModal(duplicates) ?? false)
                                continue;
                        }
                    }
                }
                else if (ao.AccessLevelObjectType == AccessLevelObjectType.DoorInLevel)
                {
                    string labelTop = $"Door {ao.Name}";
                    // For a direct door, a conflict is the same object and hardware type assigned
                    // under a different time period. Example: door 5 held under period 2 through a
                    // group; adding door 5 with period 4 yields (5, 2, hw).
                    List<Tuple<int, int, HardwareType>> sdd = assignedObjects.Where(x => x.Item1 == ao.ObjectID && x.Item2 != ao.TimePeriodID && x.Item3 == ao.HardwareType).ToList();
                    if (sdd.Count > 0)
                    {
                        List<Tuple<string, string>> info = sdd.Join(cache.DoorsCache, di => new { di.Item1, di.Item3 }, dc => new { Item1 = dc.ID, Item3 = dc.HardwareType }, (di, dc) => new { di, dc })
                            .Join(globalData.Cache.Get<GalleLin.ClientCommon.WebServiceModels.SystemAdministration.TimePeriod>(), a => a.di.Item2, t => t.ID, (a, t) => new { a, t })
                            .Where(a => a.t.ID != ao.TimePeriodID).Select(a => new
                            Tuple<string, string>("Door: " + a.a.dc.Name, a.t.Name)).ToList();
                        if (info.Count > 0)
                        {
                            AccessLevelItemDuplicates duplicates = App.Current.serviceProvider.GetService<AccessLevelItemDuplicates>();
                            duplicates.LabelTop.Text = string.Format(duplicates.LabelTop.Text, labelTop);
                            duplicates.LabelBottom.Text = string.Format(duplicates.LabelBottom.Text, labelTop);
                            duplicates.DataContext = info;
                            if (!Window.GetWindow(this).ShowChildModal(duplicates) ?? false)
                                continue;
                        }
                    }
                }
                else if (ao.AccessLevelObjectType == AccessLevelObjectType.FloorInLevel)
                {
                    string labelTop = $"Floor {ao.Name}";
                    // Same conflict rule as the door branch, looked up against FloorsCache for
                    // names.
                    List<Tuple<int, int, HardwareType>> sdd = assignedObjects.Where(x => x.Item1 == ao.ObjectID && x.Item2 != ao.TimePeriodID && x.Item3 == ao.HardwareType).ToList();
                    if (sdd.Count > 0)
                    {
                        List<Tuple<string, string>> info = sdd.Join(cache.FloorsCache, di => new { di.Item1, di.Item3 }, dc => new { Item1 = dc.ID, Item3 = dc.HardwareType }, (di, dc) => new { di, dc })
                            .Join(globalData.Cache.Get<GalleLin.ClientCommon.WebServiceModels.SystemAdministration.TimePeriod>(), a => a.di.Item2, t => t.ID, (a, t) => new { a, t })
                            .Where(a => a.t.ID != ao.TimePeriodID).Select(a => new
                            Tuple<string, string>("Floor: " + a.a.dc.Name, a.t.Name)).ToList();
                        if (info.Count > 0)
                        {
                            AccessLevelItemDuplicates duplicates = App.Current.serviceProvider.GetService<AccessLevelItemDuplicates>();
                            duplicates.LabelTop.Text = string.Format(duplicates.LabelTop.Text, labelTop);
                            duplicates.LabelBottom.Text = string.Format(duplicates.LabelBottom.Text, labelTop);
                            duplicates.DataContext = info;
                            if (!Window.GetWindow(this).ShowChildModal(duplicates) ?? false)
                                continue;
                        }
                    }
                }
                else
                    continue;
                // Reached only when there was no conflict or the dialog did not return false.
                level.AccessLevelObjects.Add(ao);
            }
            // Reassigning CustomSort refreshes the available view, so newly assigned objects
            // disappear from it.
            if (AvailableListSource.View is ListCollectionView View)
            {
                View.CustomSort = new ByNameSorter();
            }
        }

        /// <summary>
        /// Maps the view mode to the assignment type: Floor gives FloorInLevel, either group mode
        /// gives Group, and Door or any other mode gives DoorInLevel.
        /// </summary>
        private GalleLin.Common.AccessLevelObjectType GetCurrentObjectType()
        {
            switch (this.CurrentMode)
            {
                case CurrentSelectMode.Floor:
                    return AccessLevelObjectType.FloorInLevel;
                case CurrentSelectMode.DoorGroup:
                case CurrentSelectMode.FloorGroup:
                    return AccessLevelObjectType.Group;
                default:
                    return AccessLevelObjectType.DoorInLevel;
            }
        }

        /// <summary>
        /// Uses level.ID with Door type for an unsaved level. Otherwise it uses the selected
        /// assigned entry's ObjectID and GroupType, and does nothing when the type is None.
        /// </summary>
        private async void DoorsButton_Click(object sender, RoutedEventArgs e)
        {
            int groupID = 0;
            GlobalHardwareType groupType = GlobalHardwareType.None;
            if (!(this.DataContext is AccessLevel level))
                return;

            if (level.ID < 1)//User wants to edit Doors for new unsaved group
            {
                groupID = level.ID;
                groupType = GlobalHardwareType.Door;
            }
            else if (SelectedAccessLevelObject != null)
            {
                groupID = SelectedAccessLevelObject.ObjectID;
                groupType = SelectedAccessLevelObject.GroupType;
            }
            if (groupType == GlobalHardwareType.None)
                return;

            await ShowObjectsInGroup(groupID, groupType);

        }

        /// <summary>
        /// Loads every door or floor to get display names and fetches the group through IGroups.
        /// Each group member is renamed with NameWithParent when an object with the same ID and
        /// ObjectType is found, and the list is then shown in a modal AccessLevelGroupContent
        /// window.
        /// </summary>
        private async Task ShowObjectsInGroup(int groupID, GlobalHardwareType groupType)
        {
            var form = this.FindParent<ITreeForm>();
            if (form == null)
                return;
            // The LoadGroupContent task covers both loads and is finished before the dialog opens
            // or on error.
            form.LongTask.Start(LongTaskType.LoadGroupContent);

            List<BaseHardwareClass> selectedObjects = new List<BaseHardwareClass>();
            ObservableCollection<BaseHardwareClass> objects;
            if (groupType == GlobalHardwareType.Door)
                objects = await operatorCommandHelper.Load_Doors(AllowedHardwarwareType, form, form, selectedObjects);
            else
                objects = await operatorCommandHelper.Load_Floors(AllowedHardwarwareType, form, form, selectedObjects);

            GalleLin.ClientCommon.WebServiceModels.SystemAdministration.Group group;
            try
            {
                group = await App.Current.serviceProvider.GetService<IGroups>().Get(groupID);
            }
            catch (Exception ex)
            {
                // On a failed group fetch the task is finished and the error reported against the
                // form's content holder before returning.
                form.LongTask.Finish(LongTaskType.LoadGroupContent);
                HttpExceptionParcer.RequestErrorParce(form.ContentHolder, ex);
                return;
            }
            foreach (var com in group.Objects)
            {
                var obj = objects.FirstOrDefault(x => x.ID == com.ID && x.ObjectType == com.ObjectType);
                if (obj != null)
                    com.Name = obj.NameWithParent;
            }
            form.LongTask.Finish(LongTaskType.LoadGroupContent);
            AccessLevelGroupContent acLG = App.Current.serviceProvider.GetService<AccessLevelGroupContent>();
            acLG.SetContentList(group.Objects);

            if (groupType == GlobalHardwareType.Door)
                acLG.Title = $"Doors in group \"{group.Name}\"";
            else
                acLG.Title = $"Floors in group \"{group.Name}\"";

            Window.GetWindow(form.ContentHolder).ShowChildModal(acLG);
        }

        /// <summary>
        /// Recomputes ListHolder's offset on each resize, since the parent's layout may have moved
        /// it.
        /// </summary>
        private void ParentWindow_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            Point loc = ListHolder.TranslatePoint(ZiroPoint, parentWindow.ContentHolder);

            ResizeGrid(e.NewSize.Height, loc.Y);
            ResizeAssignedList();

        }

        /// <summary>
        /// Collapses AssignedList first so it stops holding GridHolder's width open. After a 100 ms
        /// delay at ApplicationIdle priority it runs again to set the width. Example: GridHolder
        /// 900 wide, RemoveSelected 40 wide gives 900 - 40 - 20 = 840.
        /// </summary>
        private void ResizeAssignedList()
        {
            if (AssignedList.Visibility == Visibility.Visible)
            {
                AssignedList.Visibility = Visibility.Collapsed;
                this.Dispatcher.InvokeAsync(async () =>
                {
                    await Task.Delay(100);
                    // Only continues if nothing has made the list visible in the meantime, which
                    // stops a second pass from stacking up.
                    if (AssignedList.Visibility == Visibility.Collapsed)
                        ResizeAssignedList();
                }, System.Windows.Threading.DispatcherPriority.ApplicationIdle);
                return;
            }
            double w = GridHolder.ActualWidth - (RemoveSelected.ActualWidth) - 20; //20 magick number for space between the two places
            if (w > 0)
                AssignedList.Width = w;
            AssignedList.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Fills the parent height below ListHolder's offset. Example: height 600, shift 150 gives
        /// 450. When a horizontal scroll bar shows, the scroll bar height is also subtracted unless
        /// that would go negative.
        /// </summary>
        private void ResizeGrid(double Height, double shift)
        {
            ListHolder.Height = Height - shift;
            if (parentWindow.ContentHolder.ComputedHorizontalScrollBarVisibility == Visibility.Visible)
            {
                double h = ListHolder.Height - SystemParameters.ScrollHeight;
                if (h < 0)
                    return;
                ListHolder.Height = h;
            }
        }


        /// <summary>
        /// Re-runs RebindList so the lists reflect the level's current state after a cancel.
        /// </summary>
        public void Cancel()
        {
            RebindList();
        }

        /// <summary>
        /// Pushes the name text and threat level selection into their bindings so their validation
        /// runs. Both checks always run, and either error makes the result false. A threat level
        /// error also shows a message box owned by the parent window.
        /// </summary>
        public bool Validate()
        {
            bool isValid = true;
            var be = AccessLevelNameBox.GetBindingExpression(DevExpress.Xpf.Editors.TextEditBase.TextProperty);
            be.UpdateSource();
            if (be.HasError)
                isValid = false;

            var tl = ThreatLevelList.GetBindingExpression(DevExpress.Xpf.Editors.BaseEdit.EditValueProperty);
            tl.UpdateSource();
            if (tl.HasError)
            {
                isValid = false;
                DevExpress.Xpf.Core.ThemedMessageBox.Show("Data validation", "At least one threat level should be selected."
                    , MessageBoxButton.OK, MessageBoxResult.OK, new DevExpress.Xpf.Core.ThemedMessageBoxParameters(MessageBoxImage.Error, false)
                    {
                        Owner = Window.GetWindow(this.parentWindow.ContentHolder),
                        ShowActivated = true,
                        AllowTextSelection = true,
                        WindowStartupLocation = WindowStartupLocation.CenterOwner
                    });

            }
            return isValid;
        }

        private void RemoveSelected_Clicked(object sender, RoutedEventArgs e)
        {
            RemoveSelectedItem();
        }

        /// <summary>
        /// The same removal handler, wired to a mouse button event.
        /// </summary>
        private void RemoveSelected_Clicked(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            RemoveSelectedItem();
        }

        /// <summary>
        /// Removes every selected assigned entry from the level.
        /// </summary>
        private void RemoveSelectedItem()
        {
            AccessLevel level = ((AccessLevel)this.DataContext);

            // ToArray copies the selection first, because removing entries changes SelectedItems
            // while it is being read.
            foreach (AccessLevelObject ObjectInLevel in AssignedList.SelectedItems.Cast<AccessLevelObject>().ToArray())
                level.AccessLevelObjects.Remove(ObjectInLevel);

            AssignedList.UnselectAll();

            // Reassigning CustomSort refreshes the available view, so removed objects pass
            // AvailableFilter again and reappear.
            if (AvailableListSource.View is ListCollectionView AvailableView)
            {
                AvailableView.CustomSort = new ByNameSorter();
                if (AvailableView.Filter == null)
                    AvailableView.Filter = new Predicate<object>(AvailableFilter);
            }
        }
    }

}
