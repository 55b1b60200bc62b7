/*
 * A WPF user control that edits which hardware objects belong to a Group by moving items between
 * an available list and an assigned list. Both lists are CollectionViewSource views filtered by
 * AvailableListFilter and AssignedListFilter, and RefreshFilter re-runs these filters after each
 * add, remove, tenant change or cancel. On load the control finds its parent tree form, sizes the
 * list area to the form's scrollable content holder and keeps it sized through SizeChanged, and
 * subscribes to the group's PropertyChanged; unloading undoes this. Validate pushes the group name
 * binding to its source and reports whether that binding has an error.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

using DevExpress.Xpf.Editors;

using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.ClientCommon.WebServiceModels.Interfaces;
using GalleLin.ClientCommon.WebServiceModels.SystemAdministration;
using GalleLin.Common;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Models;

using UIInterface = GalleLin.Common.UIInterface;

namespace GalleLin.Ultra.UI.SystemAdministration
{
    /// <summary>
    /// Interaction logic for Groups.xaml
    /// </summary>
    public partial class Groups : UserControl, IValidateForm, ICancelForm, IUIType, IGroupContol
    {
        #region Variables
        public CollectionViewSource TenantListSource { get; private set; }
        public CollectionViewSource AvailableListSource { get; private set; }
        public CollectionViewSource AssignedListSource { get; private set; }

        /// <summary>
        /// Visible only when the license holds an enabled multi-tenant optional feature; otherwise
        /// Collapsed.
        /// </summary>
        public Visibility TenantVisibility
        {
            get
            {
                if (globalData.License.OptionalFeatures.Any(x => x.IsEnabled && x.Feature == OptionalFeatures.Mutli_Tenant_Mode))
                {
                    return Visibility.Visible;
                }
                else
                {
                    return Visibility.Collapsed;
                }
            }
        }

        private ITreeForm parentWindow;
        private BaseHardwareClassComparer comparer;
        private readonly GlobalData globalData;

        /// <summary>
        /// Records whether Groups_PropertyChanged is attached to the current Group, so Loaded and
        /// DataContextChanged do not attach it twice; Unloaded also checks it before detaching the
        /// SizeChanged handler.
        /// </summary>
        private bool PropertyChangedSubscribed = false;
        /// <summary>
        /// ListHolder's top-left corner in the content holder's coordinates, measured on load;
        /// ResizeGrid subtracts its Y from the holder height.
        /// </summary>
        private Point ZiroPoint;
      #endregion

      #region Constructor
        public Groups(GlobalData globalData)
        {
            comparer = new BaseHardwareClassComparer();
            TenantListSource = new CollectionViewSource();
            AvailableListSource = new CollectionViewSource();
            AssignedListSource = new CollectionViewSource();
            ZiroPoint = new Point(0, 0);

            this.globalData = globalData;
            InitializeComponent();
        }

        public UIInterface UIType
        {
            get
            {
                return UIInterface.SystemAdministration_Group;
            }
        }
      #endregion

      #region Event Handlers
        /// <summary>
        /// A reload with the group already subscribed only re-filters the lists; otherwise the
        /// handler is attached to the group and the flag is set.
        /// </summary>
        private void Control_Loaded(object sender, RoutedEventArgs e)
        {
            if (parentWindow == null)
            {
                parentWindow = this.FindParent<ITreeForm>();
            }

            parentWindow.ContentHolder.SizeChanged += ParentWindow_SizeChanged;
            parentWindow.ContentHolder.VerticalScrollBarVisibility = ScrollBarVisibility.Visible;

            if (PropertyChangedSubscribed && DataContext is Group)
            {
                this.RefreshFilter();
            }
            else if (!PropertyChangedSubscribed && DataContext is Group grp)
            {
                grp.PropertyChanged += Groups_PropertyChanged;
                PropertyChangedSubscribed = true;
            }

            // The offset must be measured before ResizeGrid runs because ResizeGrid uses it to
            // compute the list height.
            ZiroPoint = ListHolder.TranslatePoint(new Point(0, 0), parentWindow.ContentHolder);
            ResizeGrid(parentWindow.ContentHolder.ActualHeight);
        }

        /// <summary>
        /// Restores the holder's Auto scroll bar. The SizeChanged handler is detached only while
        /// the PropertyChanged flag is set, and the parent is cleared so later size events are
        /// ignored.
        /// </summary>
        private void Control_Unloaded(object sender, RoutedEventArgs e)
        {
            if (parentWindow != null)
            {
                parentWindow.ContentHolder.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
                if (PropertyChangedSubscribed)
                {
                    parentWindow.ContentHolder.SizeChanged -= ParentWindow_SizeChanged;
                }
            }
            parentWindow = null;

            if (PropertyChangedSubscribed && DataContext is Group grp)
            {
                grp.PropertyChanged -= Groups_PropertyChanged;
                PropertyChangedSubscribed = false;
            }
        }

        private void ParentWindow_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (parentWindow == null) return;
            ResizeGrid(e.NewSize.Height);
        }

        /// <summary>
        /// Fills the remaining height below the list. For example, a height of 600 with ZiroPoint.Y
        /// at 150 gives 450, and ScrollHeight is subtracted when a horizontal scroll bar shows. A
        /// zero height, or fewer than 70 units below the offset, leaves the height unchanged.
        /// </summary>
        private void ResizeGrid(double Height)
        {
            if (Height == 0)
            {
                return;
            }

            if (Height - ZiroPoint.Y - 70 < 0)
            {
                return;
            }
            ListHolder.Height = Height - ZiroPoint.Y;

            if (parentWindow.ContentHolder.ComputedHorizontalScrollBarVisibility == Visibility.Visible)
            {
                double newHeight = ListHolder.Height - SystemParameters.ScrollHeight;
                if (newHeight < 0)
                {
                    return;
                }
                ListHolder.Height = newHeight;
            }
        }

        /// <summary>
        /// An item is available only when it is not already in the group, as judged by the
        /// comparer, and the selected tree item holds a GroupsCache. It must also match the group's
        /// tenant by one of the rules below.
        /// </summary>
        public bool AvailableListFilter(object Item)
        {
            if (DataContext is not Group grp || Item is not BaseHardwareClass AvailableObject)
            {
                return false;
            }

            if (grp.Objects.Contains(AvailableObject, comparer))
            {
                return false;
            }

            if (parentWindow?.RootTreeSelectedItem?.Cache is not GroupsCache gcache)
            {
                return false;
            }

            // Items carrying their own TenantID are shown only for the group's tenant.
            if (Item is IGroupFilter)
            {
                return ((IGroupFilter)Item).TenantID == grp.TenantID;
            }
            else if (Item is BaseHardwareOnControllerClass baseItem)
            {
                if (baseItem.ID > 0)
                {
                    var target = gcache.ControllersCache;
                    if (target == null)
                    {
                        return false;
                    }
                    return target.Any(x => x.ID == baseItem.ControllerID && x.HardwareType == AvailableObject.HardwareType && x.TenantID == grp.TenantID);
                }

                return false;
            }

            return true;
        }

        /// <summary>
        /// The assigned list shows exactly the items the comparer finds in grp.Objects, so it is
        /// the complement of the available list's first check.
        /// </summary>
        public bool AssignedListFilter(object Item)
        {
            if (DataContext is not Group grp || Item is not BaseHardwareClass baseObject)
            {
                return false;
            }

            return grp.Objects.Contains(baseObject, comparer);
        }

        /// <summary>
        /// The new group is subscribed before the old one is unsubscribed, and the flag ends true
        /// only when a new group is present.
        /// </summary>
        private void Control_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue != null)
            {
                ((Group)e.NewValue).PropertyChanged += Groups_PropertyChanged;
                PropertyChangedSubscribed = true;
                RefreshFilter();
            }

            if (e.OldValue != null)
            {
                ((Group)e.OldValue).PropertyChanged -= Groups_PropertyChanged;
                PropertyChangedSubscribed = e.NewValue != null;
            }
        }

        /// <summary>
        /// A tenant change empties the group so no objects from the previous tenant stay assigned,
        /// then both lists are re-filtered for the new tenant.
        /// </summary>
        private void Groups_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(Group.TenantID))
            {
                var group = ((Group)DataContext);
                group.Objects.Clear();
                RefreshFilter();
            }
        }

        /// <summary>
        /// Both filters depend on grp.Objects, so refreshing both views is what moves items between
        /// the lists after a change.
        /// </summary>
        private void RefreshFilter()
        {
            if (AvailableListSource.View is ListCollectionView availableView)
            {
                availableView.Refresh();
            }

            if(AssignedListSource.View is ListCollectionView assignedView)
            {
                assignedView.Refresh();
            }
        }

        private void AvailableList_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left)
            {
                this.AddSelected_Click(null, null);
            }
        }

        /// <summary>
        /// Adds each selected item to the group; the refresh then drops it from the available list
        /// and shows it in the assigned one.
        /// </summary>
        private void AddSelected_Click(object sender, RoutedEventArgs e)
        {
            if (DataContext is not Group grp || AvailableList.SelectedItems.Count == 0)
            {
                return;
            }

            foreach (BaseHardwareClass item in AvailableList.SelectedItems)
            {
                grp.Objects.Add(item);
            }

            RefreshFilter();
        }

        /// <summary>
        /// Items enumerates the filtered view, so only items currently shown as available are
        /// added.
        /// </summary>
        private void AddAll_Clicked(object sender, RoutedEventArgs e)
        {
            Group group = (Group)DataContext;

            foreach (BaseHardwareClass item in AvailableList.Items)
            {
                group.Objects.Add(item);
            }

            RefreshFilter();
        }

        /// <summary>
        /// Removal looks up the group's own entry by ID and HardwareType, since the list item need
        /// not be the same instance as the one in grp.Objects.
        /// </summary>
        private void RemoveSelected_Click(object sender, RoutedEventArgs e)
        {
            Group group = (Group)DataContext;

            if (AssignedList.SelectedItems.Count == 0)
            {
                return;
            }

            foreach (BaseHardwareClass item in AssignedList.SelectedItems)
            {
                group.Objects.Remove(group.Objects.First(x => x.ID == item.ID && x.HardwareType == item.HardwareType));
            }

            RefreshFilter();
        }

        /// <summary>
        /// Same lookup as RemoveSelected_Click, applied to every item the assigned view currently
        /// shows.
        /// </summary>
        private void RemoveAll_Clicked(object sender, RoutedEventArgs e)
        {
            Group group = (Group)DataContext;

            foreach (BaseHardwareClass item in AssignedList.Items)
            {
                group.Objects.Remove(group.Objects.First(x => x.ID == item.ID && x.HardwareType == item.HardwareType));
            }

            RefreshFilter();
        }

        private void AssignedList_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left)
            {
                this.RemoveSelected_Click(null, null);
            }
        }

        /// <summary>
        /// Cancelling only re-runs the filters so both lists match the group's current objects.
        /// </summary>
        public void Cancel()
        {
            RefreshFilter();
        }

        /// <summary>
        /// UpdateSource writes the current name text to the binding source so its validation runs
        /// now; any binding error makes the form invalid.
        /// </summary>
        public bool Validate()
        {
            bool valid = true;
            var bindingExpression = GroupNameBox.GetBindingExpression(TextEditBase.TextProperty);
            bindingExpression.UpdateSource();

            if (bindingExpression.HasError)
            {
                valid = false;
            }

            return valid;
        }
      #endregion
    }
}
