/*
 * Sorts the access objects into an available list and an assigned list by whether
 * FENRIVEXDoorsLists.Doors holds an entry with the same ID and object type, and narrows each list
 * by its own controller picker. Add and Remove change only Doors and set HasChanges. The two
 * filter methods decide what each list shows, and RefreshFilters re-applies them to both views.
 * That refresh runs after every add or remove, every controller change, every new data context and
 * every cancel, so the lists always follow the current Doors.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.ClientCommon.WebServiceModels.Cardholders;
using GalleLin.ClientCommon.WebServiceModels.SystemAdministration;
using GalleLin.Common;
using GalleLin.Ultra.Interfaces;

namespace GalleLin.Ultra.UI.Cardholders
{
    /// <summary>
    /// The doors the FENRIVEX app may open: the access objects not in FENRIVEXDoorsLists.Doors
    /// (available) and those in it (assigned), each list narrowed by its controller picker (ID -1:
    /// all). FENRIVEXCache fills the sources and saves FENRIVEXDoorsLists.
    /// </summary>
    public partial class FENRIVEXAvailableDoors : UserControl, IUIType, IGetDataContext, ICancelForm
    {
        public UIInterface UIType => UIInterface.FENRIVEXDoors;

        public FENRIVEXDoors FENRIVEXDoorsLists { get; set; }

        public CollectionViewSource AvailableListSource { get; set; } = new();
        public CollectionViewSource AssignedListSource { get; set; } = new();
        public CollectionViewSource AvailableControllersListSource { get; set; } = new();
        public CollectionViewSource AssignedControllersListSource { get; set; } = new();

        public FENRIVEXAvailableDoors()
        {
            InitializeComponent();
        }

        /// <summary>
        /// A match needs both the ID and the ObjectType, so two objects of different types that
        /// share an ID stay apart. A null FENRIVEXDoorsLists or Doors counts as not assigned, so
        /// every object then shows as available.
        /// </summary>
        private bool IsAssigned(ObjectForAccessLevel item) =>
            FENRIVEXDoorsLists?.Doors?.Any(x => x.ID == item.ID && x.ObjectType == item.ObjectType) == true;

        /// <summary>
        /// An empty selection, or a selected item that is not a BaseHardwareClass, lets every item
        /// through. A picker set to ID 5 keeps only items whose ControllerID is 5.
        /// </summary>
        private static bool OnController(ObjectForAccessLevel item, ComboBox controllers) =>
            controllers.SelectedItem is not BaseHardwareClass controller || controller.ID == -1 || item.ControllerID == controller.ID;

        public bool AvailableFilter(object item) => item is ObjectForAccessLevel o && !IsAssigned(o) && OnController(o, AvailableControllers);

        public bool AssignedFilter(object item) => item is ObjectForAccessLevel o && IsAssigned(o) && OnController(o, AssignedControllers);

        /// <summary>
        /// View is null until the source has been given a Source, and that view's refresh is then
        /// skipped.
        /// </summary>
        private void RefreshFilters()
        {
            AvailableListSource.View?.Refresh();
            AssignedListSource.View?.Refresh();
        }

        private void Add_Click(object sender, RoutedEventArgs e)
        {
            if (FENRIVEXDoorsLists == null)
                return;

            // The selection is copied first. Available items are never already in Doors, so this
            // adds no duplicates. HasChanges below is set even when nothing was selected.
            foreach (var item in AvailableList.SelectedItems.OfType<ObjectForAccessLevel>().ToList())
            {
                FENRIVEXDoorsLists.Doors.Add(new FENRIVEXDoor { ID = item.ID, ObjectType = item.ObjectType, Name = item.Name });
            }
            FENRIVEXDoorsLists.HasChanges = true;
            RefreshFilters();
        }

        private void Remove_Click(object sender, RoutedEventArgs e)
        {
            if (FENRIVEXDoorsLists == null)
                return;

            foreach (var item in AssignedList.SelectedItems.OfType<ObjectForAccessLevel>().ToList())
            {
                // Every Doors entry matching the pair is removed, duplicates included. The list is
                // materialized because Doors cannot be changed while the Where query is still
                // enumerating it.
                foreach (var door in FENRIVEXDoorsLists.Doors.Where(x => x.ID == item.ID && x.ObjectType == item.ObjectType).ToList())
                {
                    FENRIVEXDoorsLists.Doors.Remove(door);
                }
            }
            FENRIVEXDoorsLists.HasChanges = true;
            RefreshFilters();
        }

        private void Controllers_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            RefreshFilters();
        }

        private void WindowControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // A null data context is skipped, and the views are left as they were.
            if (e.NewValue != null)
            {
                RefreshFilters();
            }
        }

        public BaseHardwareClass GetDataContext()
        {
            // With no lists set, a new empty FENRIVEXDoors is returned, so the caller always gets
            // an object.
            return FENRIVEXDoorsLists ?? new FENRIVEXDoors();
        }

        public void Cancel()
        {
            // Doors is not touched here; the lists are only filtered again against whatever Doors
            // holds now.
            RefreshFilters();
        }
    }
}
