/*
 * A WPF editor for one MercuryInput, taken from DataContext, that links the input to outputs as
 * activation links or supervision links and sends operator commands for it. All links live in the
 * single input.Links collection: two views split it by IsActivation and sort it by OutputName, and
 * two more views over outputs are filtered so only unlinked outputs on the input's controller can
 * be picked. Adding, removing or selecting a link refreshes those output views, because their
 * filters read both input.Links and the current grid selection. The LinkEdit instances hold the
 * output and action being edited on each side.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Threading;
using GalleLin.Common;
using GalleLin.Common.Mercury;
using GalleLin.ClientCommon.WebServiceModels.Mercury;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Models;

namespace GalleLin.Ultra.UI.HardwareConfiguration.Mercury
{
    /// <summary>
    /// Interaction logic for Inputs.xaml
    /// </summary>
    public partial class Inputs : UserControl, Interfaces.IValidateForm, Interfaces.IUIType, Interfaces.ICancelForm
    {
        public CollectionViewSource ControllersSource { get; private set; } = new CollectionViewSource();

        public CollectionViewSource OutputsActivationSource { get; private set; } = new CollectionViewSource();

        public CollectionViewSource OutputsSupervisionSource { get; private set; } = new CollectionViewSource();

        public CollectionViewSource ActivationOutputsSource { get; private set; } = new CollectionViewSource();
        public CollectionViewSource SupervisionOutputsSource { get; private set; } = new CollectionViewSource();

        public ObservableCollection<UniversalItem<OutputAction>> ActivationActionSource { get; private set; } = new ObservableCollection<UniversalItem<OutputAction>>();
        public ObservableCollection<UniversalItem<OutputAction>> SupervisionActionSource { get; private set; } = new ObservableCollection<UniversalItem<OutputAction>>();

        /// <summary>
        /// Editable output and action pair for one side of the editor; each setter raises
        /// PropertyChanged only when the value actually changes.
        /// </summary>
        public class LinkEdit : INotifyPropertyChanged
        {
            private int? _outputID;
            public int? OutputID
            {
                get => _outputID;
                set
                {
                    if (_outputID != value)
                    {
                        _outputID = value;
                        RaisePropertyChanged(nameof(OutputID));
                    }
                }
            }
            private OutputAction _action;
            public OutputAction Action
            {
                get => _action;
                set
                {
                    if (_action != value)
                    {
                        _action = value;
                        RaisePropertyChanged(nameof(Action));
                    }
                }
            }

            public event PropertyChangedEventHandler PropertyChanged;
            protected void RaisePropertyChanged(string propertyName)
            {
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Both edit links are assigned only in the constructor, before InitializeComponent, and
        /// these properties raise no change notification, so the instances are never replaced.
        /// </summary>
        public LinkEdit ActivationEditLink { get; set; }
        public LinkEdit SupervisionEditLink { get; set; }

        public UIInterface UIType => UIInterface.MercuryInputs;

        /// <summary>
        /// Each OutputAction value becomes an entry, with its description attribute as text, in
        /// both action lists, so the two lists hold the same values in enum order. Both edit links
        /// start on OutputAction.None.
        /// </summary>
        public Inputs(GlobalData globalData)
        {
            foreach (OutputAction action in Enum.GetValues(typeof(OutputAction)))
            {
                ActivationActionSource.Add(new(action, action.GetDescriptionAttribute()));
                SupervisionActionSource.Add(new(action, action.GetDescriptionAttribute()));
            }

            ActivationEditLink = new LinkEdit();
            SupervisionEditLink = new LinkEdit();
            ActivationEditLink.Action = OutputAction.None;
            SupervisionEditLink.Action = OutputAction.None;

            InitializeComponent();

            // Only commands for ObjectType.Input become menu entries. A null command list yields
            // an empty menu instead of an exception. Each entry's Tag carries the command for
            // ExecuteBtnContextMenu_Click.
            var commands = globalData.OperatorCommands?.Where(x => x.ObjectType == ObjectType.Input) ?? Enumerable.Empty<OperatorCommand>();
            foreach (var command in commands)
            {
                var item = new MenuItem
                {
                    Header = command.Command.GetDescriptionAttribute(),
                    Tag = command.Command
                };
                ExecuteBtnContextMenu.Items.Add(item);
            }
        }

        /// <summary>
        /// Accepts an output only if it is on the input's controller and no link in input.Links
        /// uses it yet. The exception is the output of the link selected in ActivationList, so that
        /// link can still show its own output. For example, if outputs 5 and 7 share the controller
        /// and 7 is linked on either side, only 5 passes, unless the selected activation link is
        /// the one for 7. Non-output objects, and a DataContext that is not a MercuryInput, are
        /// rejected.
        /// </summary>
        internal bool ActivationOutputsFilter(object obj)
        {
            if (obj is MercuryOutput output && DataContext is MercuryInput input)
            {
                var selectedItem = ActivationList.SelectedItem as MercuryInputOutputLink;

                if (input.ControllerID == output.ControllerID)
                {
                    if (input.Links.Any(x => x.OutputID == output.ID))
                    {
                        return selectedItem?.OutputID == output.ID;
                    }
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Same rule as ActivationOutputsFilter, but the exempted output comes from the selection
        /// in SupervisionList.
        /// </summary>
        internal bool SupervisionOutputsFilter(object obj)
        {
            if (obj is MercuryOutput output && DataContext is MercuryInput input)
            {
                var selectedItem = SupervisionList.SelectedItem as MercuryInputOutputLink;

                if (input.ControllerID == output.ControllerID)
                {
                    if (input.Links.Any(x => x.OutputID == output.ID))
                    {
                        return selectedItem?.OutputID == output.ID;
                    }
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Only re-runs the output filters. input.Links is not restored here.
        /// </summary>
        public void Cancel()
        {
            RefreshOutputs();
        }

        public bool Validate()
        {
            bool result = true;

            // A controller ID below 1 means none was chosen; this fails at once, so the address is
            // not validated.
            if (((MercuryInput)DataContext).ControllerID < 1)
            {
                this.ShowValidationMessage("Input validation", "Controller not selected!");
                return false;
            }
            result &= MrAddress.Validate();

            return result;
        }

        /// <summary>
        /// The available outputs depend on the input's ControllerID, so a controller change
        /// re-filters them, moves to the first activation output and resets the activation action
        /// to None.
        /// </summary>
        private void ControllerList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (DataContext is not MercuryInput)
                return;

            RefreshOutputs();

            OutputsActivationSource.View.MoveCurrentToFirst();
            ActivationEditLink.Action = OutputAction.None;
        }

        private bool AssignedActivationOutputsFilter(object obj)
        {
            return (obj as MercuryInputOutputLink)?.IsActivation ?? false;
        }

        private bool AssignedSupervisionOutputsFilter(object obj)
        {
            // Comparing with false makes a non-link object, which gives null, fail the filter.
            return (obj as MercuryInputOutputLink)?.IsActivation == false;
        }

        private void WindowControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue is MercuryInput)
            {
                var input = e.NewValue as MercuryInput;
                if (input != null)
                {
                    // Both assigned-output views wrap the same Links collection. Only their
                    // filters, keyed on IsActivation, separate activation links from supervision
                    // links.
                    ActivationOutputsSource.Source = input.Links;
                    SupervisionOutputsSource.Source = input.Links;

                    var view1 = (ListCollectionView)ActivationOutputsSource.View;
                    view1.Filter = AssignedActivationOutputsFilter;
                    view1.SortDescriptions.Clear();
                    view1.SortDescriptions.Add(new SortDescription(nameof(MercuryInputOutputLink.OutputName), ListSortDirection.Ascending));

                    var view2 = (ListCollectionView)SupervisionOutputsSource.View;
                    view2.Filter = AssignedSupervisionOutputsFilter;
                    view2.SortDescriptions.Clear();
                    view2.SortDescriptions.Add(new SortDescription(nameof(MercuryInputOutputLink.OutputName), ListSortDirection.Ascending));

                    // The output filters read input.Links, so they are re-run for the new input
                    // before each output view moves to its first item.
                    RefreshOutputs();
                    OutputsActivationSource.View.MoveCurrentToFirst();
                    OutputsSupervisionSource.View.MoveCurrentToFirst();
                }
            }
        }

        private void RefreshOutputs()
        {
            OutputsActivationSource.View.Refresh();
            OutputsSupervisionSource.View.Refresh();
        }

        /// <summary>
        /// A new link is created only when no link in input.Links has this output's ID, checking
        /// either side. Otherwise the existing link for that output just takes the chosen action.
        /// </summary>
        private void ActivationAdd_Click(object sender, RoutedEventArgs e)
        {
            var input = DataContext as MercuryInput;
            var output = ActivationOutputs.SelectedItem as MercuryOutput;
            if (output == null || input == null)
                return;

            var action = (OutputAction)ActivationAction.SelectedValue;

            var mioLink = input.Links.FirstOrDefault(x => x.OutputID == output.ID);
            if (mioLink == null)
            {
                mioLink = new MercuryInputOutputLink
                {
                    Action = action,
                    InputID = input.ID,
                    OutputID = output.ID,
                    IsActivation = true,
                    OutputName = output.Name
                };
                // The selection is cleared first, so once the output is in Links the filter no
                // longer exempts it and the refresh hides it from the available outputs.
                ActivationList.SelectedItem = null;
                input.Links.Add(mioLink);
                RefreshOutputs();
                ActivationOutputsSource.View.MoveCurrentToFirst();
                return;
            }
            mioLink.Action = action;
            ActivationOutputsSource.View.Refresh();
        }

        /// <summary>
        /// Mirrors ActivationAdd_Click, but the new link has IsActivation set to false and the
        /// supervision views are used.
        /// </summary>
        private void SupervisionAdd_Click(object sender, RoutedEventArgs e)
        {
            var input = DataContext as MercuryInput;
            var output = SupervisionOutputs.SelectedItem as MercuryOutput;
            if (output == null || input == null)
                return;

            var action = (OutputAction)SupervisionAction.SelectedValue;

            var mioLink = input.Links.FirstOrDefault(x => x.OutputID == output.ID);
            if (mioLink == null)
            {
                mioLink = new MercuryInputOutputLink
                {
                    Action = action,
                    InputID = input.ID,
                    OutputID = output.ID,
                    IsActivation = false,
                    OutputName = output.Name
                };
                SupervisionList.SelectedItem = null;
                input.Links.Add(mioLink);
                RefreshOutputs();
                SupervisionOutputsSource.View.MoveCurrentToFirst();

                return;
            }
            mioLink.Action = action;
            SupervisionOutputsSource.View.Refresh();
        }

        private void ActivationRemove_Click(object sender, RoutedEventArgs e)
        {
            var mio = ActivationList.SelectedItem as MercuryInputOutputLink;
            var input = DataContext as MercuryInput;
            if (mio == null || input == null)
                return;

            // Removing the link frees its output, so the refresh shows it again in both output
            // lists. The freed output is then copied into the supervision edit link only when that
            // link has no output chosen.
            input.Links.Remove(mio);
            RefreshOutputs();
            if (SupervisionEditLink.OutputID == null)
                SupervisionEditLink.OutputID = mio.OutputID;

            return;
        }

        private void SupervisionRemove_Click(object sender, RoutedEventArgs e)
        {
            var mio = SupervisionList.SelectedItem as MercuryInputOutputLink;
            var input = DataContext as MercuryInput;
            if (mio == null || input == null)
                return;

            // Mirror of ActivationRemove_Click. The freed output goes into the activation edit
            // link only when that link's OutputID is null.
            input.Links.Remove(mio);
            RefreshOutputs();
            if (ActivationEditLink.OutputID == null)
                ActivationEditLink.OutputID = mio.OutputID;

            return;
        }

        private void ExecuteBtnContextMenu_Click(object sender, RoutedEventArgs e)
        {
            if (e.OriginalSource is MenuItem)
            {
                if ((e.OriginalSource as MenuItem).Tag is HardwareCommands operatorCommands)
                {
                    // The message is built on the UI thread, where DataContext is read. Only the
                    // send runs on a thread-pool task, so the UI does not wait for it.
                    var message = new CommandMessage
                    {
                        CommandID = operatorCommands,
                        HardwareType = HardwareType.MercuryController,
                        ObjectID = ((MercuryInput)DataContext).ID,
                        ObjectType = ObjectType.Input
                    };

                    Task.Run(() =>
                        this.SendCommandAsync(message));
                }
            }
        }

        private void ExecuteBtn_Click(object sender, RoutedEventArgs e)
        {
            // The command menu opens on a plain click, placed against this control, instead of
            // waiting for a right-click.
            ExecuteBtnContextMenu.PlacementTarget = this;
            ExecuteBtnContextMenu.IsOpen = true;
        }

        private void ActivationList_SelectedItemChanged(object sender, DevExpress.Xpf.Grid.SelectedItemChangedEventArgs e)
        {
            var selectedItem = e.NewItem;
            if (selectedItem is MercuryInputOutputLink link)
            {
                // The work is deferred to ContextIdle priority, so it runs after the current
                // selection change is handled. The refresh then lets the newly selected link's own
                // output through ActivationOutputsFilter, before the edit link takes that link's
                // action and output.
                Dispatcher.BeginInvoke(() =>
                {
                    OutputsActivationSource.View.Refresh();
                    ActivationEditLink.Action = link.Action;
                    ActivationEditLink.OutputID = link.OutputID;
                }, DispatcherPriority.ContextIdle);
            }
        }

        /// <summary>
        /// Same deferred refresh and copy as ActivationList_SelectedItemChanged, for the
        /// supervision side and its edit link.
        /// </summary>
        private void SupervisionList_SelectedItemChanged(object sender, DevExpress.Xpf.Grid.SelectedItemChangedEventArgs e)
        {
            var selectedItem = e.NewItem;
            if (selectedItem is MercuryInputOutputLink link)
            {
                Dispatcher.BeginInvoke(() =>
                {
                    OutputsSupervisionSource.View.Refresh();
                    SupervisionEditLink.Action = link.Action;
                    SupervisionEditLink.OutputID = link.OutputID;
                }, DispatcherPriority.ContextIdle);
            }
        }
    }
}
