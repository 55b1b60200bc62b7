/*
 * Shows a dialog for picking a hardware command and a group for a threat-level command. SetData
 * fills two sorted, filtered collection views from the caller's commands and groups. Both filters
 * read the view model's GroupType, so a GroupType change re-runs them and clears the group
 * selection. The OK handler pushes both list selections into the model and sets a true
 * DialogResult only when neither binding reports an error. The PropertyChanged subscription made
 * in SetData is removed on unload.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using GalleLin.ClientCommon;
using GalleLin.ClientCommon.WebServiceModels.SystemAdministration;
using GalleLin.Common;
using GalleLin.Ultra.Helpers;
using GalleLin.Ultra.Models;

namespace GalleLin.Ultra.UI.SystemAdministration
{
    public partial class ThreatLevelCommand
    {
        private readonly GlobalData globalData;
        private ViewModel model;
        public CollectionViewSource CommandsListSource { get; private set; }
        public CollectionViewSource GroupsListSource { get; private set; }
        public ThreatLevelCommand(GlobalData globalData)
        {
            this.globalData = globalData;
            CommandsListSource = new CollectionViewSource();
            GroupsListSource = new CollectionViewSource();
            InitializeComponent();
        }

        /// <summary>
        /// Call after construction. Groups are hidden when their type differs from the model's
        /// GroupType or their ID appears in usedGroups.
        /// </summary>
        public void SetData(ViewModel model, IEnumerable<UniversalItem<HardwareCommands>> commands, IEnumerable<Group> groups, IEnumerable<int> usedGroups)
        {
            CommandsListSource.Source = new ObservableCollection<UniversalItem<HardwareCommands>>(commands);
            GroupsListSource.Source = new ObservableCollection<Group>(groups);

            var groupsListView = (ListCollectionView)GroupsListSource.View;
            groupsListView.CustomSort = new ByNameSorterStandard();
            groupsListView.Filter = o =>
            {
                if (o is not Group g)
                    return false;

                if (g.GroupType != model?.GroupType)
                    return false;

                return !usedGroups.Contains(g.ID);
            };

            var commandsListView = (ListCollectionView)CommandsListSource.View;
            commandsListView.CustomSort = new ByNameSorterStandard();
            commandsListView.Filter = CommandsFilter;

            DataContext = model;
            this.model = model;
            this.model.PropertyChanged += Model_PropertyChanged;

            GroupsListSource.View.Refresh();
            CommandsListSource.View.Refresh();

            // If the model's current GroupID is already used, it is replaced by the first visible
            // group. For example, with GroupID 3, usedGroups {3} and visible groups sorted as
            // A(7), B(9), GroupID becomes 7. If no group is visible, GroupID keeps 3.
            if(usedGroups.Contains(model.GroupID))
            {
                GroupsListSource.View.MoveCurrentToFirst();
                if(GroupsListSource.View.CurrentItem is Group firstGroup)
                {
                    model.GroupID = firstGroup.ID;
                }
            }
        }

        private void Model_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(ViewModel.GroupType))
            {
                GroupsListSource.View.Refresh();
                CommandsListSource.View.Refresh();

                // The previously selected group may now be filtered out, so the selection is
                // cleared instead of being left on a hidden item.
                GroupListBox.SelectedIndex = -1;
            }
        }

        private bool CommandsFilter(object obj)
        {
            var cmd = (UniversalItem<HardwareCommands>)obj;
            // A command is shown only when an operator command with the same ID exists and its
            // object type converts to the current GroupType. If OperatorCommands is null, every
            // command is hidden.
            var operatorCommands = globalData.OperatorCommands?.FirstOrDefault(x => x.Command == cmd.ID);
            if (operatorCommands == null)
                return false;

            return Converter.ObjectType2GlobalHardwareType(operatorCommands.ObjectType) == model?.GroupType;
        }

        private void CancleButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            bool isValid = true;

            // UpdateSource writes the selection to the model now and runs its validation, so
            // HasError is current even if the user never changed the list.
            var exp1 = CommandListBox.GetBindingExpression(Selector.SelectedValueProperty);
            exp1.UpdateSource();
            if (exp1.HasError)
                isValid = false;

            var exp2 = GroupListBox.GetBindingExpression(Selector.SelectedValueProperty);
            exp2.UpdateSource();
            if (exp2.HasError)
                isValid = false;

            if (!isValid)
                return;

            DialogResult = true;
            CancleButton_Click(sender, e);
        }

        /// <summary>
        /// Detaches the handler so the model's event no longer refers to this window after it is
        /// unloaded.
        /// </summary>
        private void WindowControl_Unloaded(object sender, RoutedEventArgs e)
        {
            if (model != null)
            { 
                model.PropertyChanged -= Model_PropertyChanged; 
            }
        }

        public class ViewModel : GalleLin.ClientCommon.WebServiceModels.SystemAdministration.ThreatLevelCommand
        {
            /// <summary>
            /// New models start with the Door filter.
            /// </summary>
            private GlobalHardwareType groupType = GlobalHardwareType.Door;
            public GlobalHardwareType GroupType
            {
                get
                {
                    return groupType;
                }
                set
                {
                    Set(ref groupType, value);
                }
            }

            private int? selectedGroupID;
            /// <summary>
            /// The getter returns null until a non-null value has been set, and then returns the
            /// base GroupID. Setting 5 makes GroupID 5 and the getter 5. Setting null afterwards
            /// leaves GroupID at 5, but the getter returns null.
            /// </summary>
            public int? SelectedGroupID
            {
                get
                {
                    if (selectedGroupID != null)
                        return GroupID;
                    return selectedGroupID;
                }
                set
                {
                    if (value.HasValue)
                        GroupID = value.Value;

                    Set(ref selectedGroupID, value);
                }
            }
        }
    }
}
