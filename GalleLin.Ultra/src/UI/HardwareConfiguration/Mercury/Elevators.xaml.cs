/*
 * Code-behind for a WPF editor of a MercuryElevator, which arrives as the DataContext: the user
 * picks a reader and maps floors 1 to 128 to an output and an optional input. Each change of
 * DataContext binds the assigned-floors view to the elevator's Floors, sorted by floor number. The
 * floors view is filtered by FloorsFilter, and OutputsFilter and InputsFilter apply the same rule
 * to outputs and inputs. Under that rule, an item already used by an assigned floor is hidden
 * unless it belongs to the selected assigned row, so every selection or floor change refreshes
 * these views. FloorEditSelected holds the pending edit, which FloorAdd_Click turns into a new or
 * updated floor row.
 */
using DevExpress.Xpf.Core;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using GalleLin.Common;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Models;
using GalleLin.Ultra.ViewModels.Mercury;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.ClientCommon.WebServiceModels.Mercury;

using MercuryReader = GalleLin.Ultra.ViewModels.Mercury.MercuryReader;

namespace GalleLin.Ultra.UI.HardwareConfiguration.Mercury
{
    public partial class Elevators : IValidateForm, IUIType, ICancelForm
    {
        /// <summary>
        /// Holds the floor, output and input being edited; the handlers below change its fields in
        /// place rather than replacing the object.
        /// </summary>
        public static readonly DependencyProperty FloorEditSelectedProperty = DependencyProperty.Register(
            nameof(FloorEditSelected), typeof(MercuryElevatorFloor), typeof(Elevators), new PropertyMetadata(new MercuryElevatorFloor { Floor = 1 }));

        public MercuryElevatorFloor FloorEditSelected
        {
            get => (MercuryElevatorFloor)GetValue(FloorEditSelectedProperty);
            set => SetValue(FloorEditSelectedProperty, value);
        }

        public UIInterface UIType => UIInterface.ELEVATORS;

        /// <summary>
        /// A single placeholder item with ID -1 and an empty name.
        /// </summary>
        public ObservableCollection<BaseHardwareClass> EmptySrc { get; private set; }
        /// <summary>
        /// Floor choices 1 to 128, each keyed by its byte number and labelled "Floor n".
        /// </summary>
        public List<UniversalItem<byte>> FloorsSourceList { get; private set; }

        public CollectionViewSource ReadersSource { get; private set; }
        public CollectionViewSource OutputsSource { get; private set; }
        public CollectionViewSource InputsSource { get; private set; }
        public CollectionViewSource FloorsSource { get; private set; }
        public CollectionViewSource AssignedFloorsSource { get; private set; }

        private readonly GlobalData globalData;

        public Elevators(GlobalData globalData)
        {
            this.globalData = globalData;
            this.EmptySrc = new ObservableCollection<BaseHardwareClass>() { new BaseHardwareClass() { ID = -1, Name = string.Empty } };
            this.FloorsSourceList = new List<UniversalItem<byte>>();
            // The bound 129 makes 128 the last floor and still fits in a byte.
            for (byte a = 1; a < 129; a++)
                this.FloorsSourceList.Add(new UniversalItem<byte>(a, $"Floor {a}"));
            this.ReadersSource = new CollectionViewSource();
            this.OutputsSource = new CollectionViewSource();
            this.InputsSource = new CollectionViewSource();
            this.AssignedFloorsSource = new CollectionViewSource();
            this.FloorsSource = new CollectionViewSource();
            // Setting the filter runs it at once, and DataContext is not yet an elevator here, so
            // every floor stays hidden until a later refresh.
            this.FloorsSource.Source = this.FloorsSourceList;
            ((ListCollectionView)this.FloorsSource.View).Filter = FloorsFilter;
            InitializeComponent();
        }

        /// <summary>
        /// Shows a floor when no assigned row uses it, or when it is the selected row's floor. For
        /// example, with floors 3 and 5 assigned and row 5 selected, every floor but 3 is shown.
        /// </summary>
        private bool FloorsFilter(object obj)
        {
            if (obj is UniversalItem<byte> floor && DataContext is MercuryElevator elevator)
            {
                if (elevator == null)
                    return false;
                else
                {
                    var selected = FloorsAssignedList.SelectedItem as MercuryElevatorFloor;
                    if (elevator.Floors.Any(x => x.Floor == floor.ID))
                        return selected?.Floor == floor.ID;
                    else
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Hides outputs of other controllers. An output already used by a floor is shown only when
        /// the selected row uses it; with no selection, selected?.OutputID is null, the comparison
        /// is false, and all used outputs are hidden.
        /// </summary>
        internal bool OutputsFilter(object obj)
        {
            if (obj is MercuryOutput output && DataContext is MercuryElevator elevator)
            {
                var selected = (FloorsAssignedList.SelectedItem as MercuryElevatorFloor);
                if (elevator.ControllerID == output.ControllerID)
                {
                    if (elevator.Floors.Any(x => x.OutputID == output.ID))
                        return selected?.OutputID == output.ID;
                    else
                        return true;
                }
                else
                    return false;
            }
            return false;
        }

        /// <summary>
        /// Same rule as OutputsFilter, applied to inputs and the rows' InputID.
        /// </summary>
        internal bool InputsFilter(object obj)
        {
            if (obj is MercuryInput input && DataContext is MercuryElevator elevator)
            {
                var selected = (FloorsAssignedList.SelectedItem as MercuryElevatorFloor);
                if (elevator.ControllerID == input.ControllerID)
                {
                    if (elevator.Floors.Any(x => x.InputID == input.ID))
                        return selected?.InputID == input.ID;
                    else
                        return true;
                }
                else
                    return false;
            }
            return false;
        }


        
        /// <summary>
        /// The only rule is that a reader is chosen, so a ReaderID of 0 or -1 fails. The cast
        /// expects DataContext to be a MercuryElevator.
        /// </summary>
        public bool Validate()
        {
            MercuryElevator elevator = (MercuryElevator)this.DataContext;
            if (elevator.ReaderID < 1)
            {
                this.ShowValidationMessage("Elevator validation", "Reader not selected!");
                return false;
            }
            return true;
        }

        private void FloorAdd_Click(object sender, RoutedEventArgs e)
        {
            if (!(DataContext is MercuryElevator elevator))
                return;

            // Select inaccessible
            if (FloorEditSelected.OutputID == -1)
                return;

            // A row already holding this floor number means the click updates that row instead of
            // adding one.
            var assignFloor = elevator.Floors.FirstOrDefault(x => x.Floor == FloorEditSelected.Floor);

            // Input and output are looked up by ID in the global cache, and a missing cache list
            // gives null through ?.
            var input = globalData.Cache.Get<MercuryInput>()?.FirstOrDefault(x => x.ID == FloorEditSelected.InputID);
            var output = globalData.Cache.Get<MercuryOutput>()?.FirstOrDefault(x => x.ID == FloorEditSelected.OutputID);

            // No output no floor assign
            if (output is null)
                return;
            // Rows with the same floor are excluded, so a floor may keep its own output. If floor
            // 2 uses output 7, saving floor 2 with output 7 passes, but floor 3 with output 7 is
            // rejected.
            if (elevator.Floors.Any(x => x.OutputID == output.ID && x.Floor != FloorEditSelected.Floor))
            {
                ThemedMessageBox.Show("Floors configuration", $"Output {output.Name} already used by floor", MessageBoxButton.OK, MessageBoxResult.OK, new ThemedMessageBoxParameters(MessageBoxImage.Error, false)
                {
                    Owner = Window.GetWindow(this),
                    ShowActivated = true,
                    AllowTextSelection = true,
                    WindowStartupLocation = WindowStartupLocation.CenterOwner
                });
                return;
            }

            // The input is optional, so the duplicate check runs only when the chosen input was
            // found.
            if (input != null && elevator.Floors.Any(x => x.InputID == input.ID && x.Floor != FloorEditSelected.Floor))
            {
                ThemedMessageBox.Show("Floors configuration", $"Input {input.Name} already used by floor", MessageBoxButton.OK, MessageBoxResult.OK, new ThemedMessageBoxParameters(MessageBoxImage.Error, false)
                {
                    Owner = Window.GetWindow(this),
                    ShowActivated = true,
                    AllowTextSelection = true,
                    WindowStartupLocation = WindowStartupLocation.CenterOwner
                });
                return;
            }

            if (assignFloor == null)
            {
                // A new row copies the IDs from the pending edit and shows "N/A" when there is no
                // input.
                assignFloor = new MercuryElevatorFloor()
                {
                    Floor = FloorEditSelected.Floor,
                    ElevatorID = elevator.ID,
                    InputID = FloorEditSelected.InputID,
                    OutputID = FloorEditSelected.OutputID,
                    InputName = input?.Name ?? "N/A",
                    OutputName = output.Name
                };
                elevator.Floors.Add(assignFloor);
                // Selecting the new row raises SelectedFloors_SelectionChanged, which refreshes
                // the filtered views and copies the row back into FloorEditSelected. This path
                // returns before the lines below.
                FloorsAssignedList.SelectedItem = assignFloor;
                return;
            }
            else
            {
                // An existing row is updated in place, and its names are looked up again: "N/A"
                // for a missing input, an empty string for a missing output.
                assignFloor.InputID = FloorEditSelected.InputID;
                assignFloor.OutputID = FloorEditSelected.OutputID;
                assignFloor.InputName = globalData.Cache.Get<MercuryInput>()?.FirstOrDefault(x => x.ID == FloorEditSelected.InputID)?.Name ?? "N/A";
                assignFloor.OutputName = globalData.Cache.Get<MercuryOutput>()?.FirstOrDefault(x => x.ID == FloorEditSelected.OutputID)?.Name ?? "";
            }
            // Flags the elevator as edited.
            elevator.HasChanges = true;

            ((ListCollectionView)this.FloorsSource.View).MoveCurrentToFirst();
            ((ListCollectionView)this.InputsSource.View).MoveCurrentToFirst();
            ((ListCollectionView)this.OutputsSource.View).MoveCurrentToFirst();
        }


        /// <summary>
        /// Removes the selected row, then refreshes so the freed floor, output and input become
        /// available again.
        /// </summary>
        private void FloorRemove_Click(object sender, RoutedEventArgs e)
        {
            if (FloorsAssignedList.SelectedItem is MercuryElevatorFloor record && DataContext is MercuryElevator elevator)
            {
                elevator.Floors.Remove(record);
                RefreshCombos();
            }
        }

        private void Deselect_Click(object sender, RoutedEventArgs e)
        {
            // With no row selected, the filters hide every floor, output and input already in use.
            FloorsAssignedList.UnselectAll();
            RefreshCombos();
            // Pushes the input combo's current value into FloorEditSelected.InputID. If that
            // binding reports an error, the input is reset to -1.
            var bindingExpr = InputsList.GetBindingExpression(ComboBox.SelectedValueProperty);
            bindingExpr.UpdateSource();
            if (bindingExpr.HasError)
                FloorEditSelected.InputID = -1;
        }

        /// <summary>
        /// Work is deferred at ContextIdle so the filters, which read
        /// FloorsAssignedList.SelectedItem, run after the grid has committed the new selection.
        /// </summary>
        private void SelectedFloors_SelectionChanged(object sender, DevExpress.Xpf.Grid.SelectedItemChangedEventArgs e)
        {
            var selected = e.NewItem;
            if (selected is MercuryElevatorFloor floor)
            {
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    ((ListCollectionView)this.FloorsSource.View).Refresh();
                    ((ListCollectionView)this.OutputsSource.View).Refresh();
                    ((ListCollectionView)this.InputsSource.View).Refresh();

                    // Values are copied after the refresh so the combos already contain the row's
                    // own floor, output and input when these IDs are applied.
                    FloorEditSelected.Floor = floor.Floor;
                    FloorEditSelected.OutputID = floor.OutputID;
                    FloorEditSelected.InputID = floor.InputID;
                }), System.Windows.Threading.DispatcherPriority.ContextIdle);
            }
            else
            {
                // Runs only when a floor row was selected and the selection is now empty; the
                // combos then reset to their first visible item.
                if (e.NewItem == null && e.OldItem is MercuryElevatorFloor)
                {
                    Dispatcher.BeginInvoke(new Action(() =>
                    {
                        ((ListCollectionView)this.FloorsSource.View).Refresh();
                        ((ListCollectionView)this.OutputsSource.View).Refresh();
                        ((ListCollectionView)this.InputsSource.View).Refresh();
                        FloorsList.SelectedIndex = 0;
                        OutputsList.SelectedIndex = 0;
                        InputsList.SelectedIndex = 0;
                    }), System.Windows.Threading.DispatcherPriority.ContextIdle);
                }
            }
        }

        /// <summary>
        /// Copying the reader's controller ID is what lets OutputsFilter and InputsFilter show that
        /// controller's outputs and inputs.
        /// </summary>
        private void ReaderList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!(this.DataContext is MercuryElevator elevator))
                return;
            if (ReaderList.SelectedItem is MercuryReader reader)
                elevator.ControllerID = reader.ControllerID;
            RefreshCombos();
            ((ListCollectionView)this.OutputsSource.View).MoveCurrentToFirst();
            ((ListCollectionView)this.InputsSource.View).MoveCurrentToFirst();
            ((ListCollectionView)this.FloorsSource.View).MoveCurrentToFirst();
        }

        /// <summary>
        /// Re-runs all three filters against the current elevator and selection.
        /// </summary>
        private void RefreshCombos()
        {
            ((ListCollectionView)this.OutputsSource.View).Refresh();
            ((ListCollectionView)this.InputsSource.View).Refresh();
            ((ListCollectionView)this.FloorsSource.View).Refresh();
        }
        /// <summary>
        /// Values that are not a MercuryElevator are ignored, so the previous source stays bound.
        /// </summary>
        private void WindowControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue is MercuryElevator elevator)
            {
                this.AssignedFloorsSource.Source = elevator.Floors;
                var view = (ListCollectionView)this.AssignedFloorsSource.View;
                // Clearing first keeps exactly one ascending sort on Floor each time an elevator
                // is loaded.
                view.SortDescriptions.Clear();
                view.SortDescriptions.Add(new System.ComponentModel.SortDescription(nameof(MercuryElevatorFloor.Floor), System.ComponentModel.ListSortDirection.Ascending));
                RefreshCombos();
                ((ListCollectionView)this.OutputsSource.View).MoveCurrentToFirst();
                ((ListCollectionView)this.InputsSource.View).MoveCurrentToFirst();
                ((ListCollectionView)this.FloorsSource.View).MoveCurrentToFirst();
            }
        }

        /// <summary>
        /// Only re-runs the filters; the elevator's data is not changed here.
        /// </summary>
        public void Cancel()
        {
            RefreshCombos();
        }
    }

    /// <summary>
    /// Formats any bound value as "Floor {value}", matching the labels in FloorsSourceList. It
    /// works one way only, and ConvertBack throws.
    /// </summary>
    public class FloorNameConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return $"Floor {value}";
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
