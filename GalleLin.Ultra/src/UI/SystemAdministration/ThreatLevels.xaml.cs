/*
 * Code-behind for the threat level settings view. It holds the door and gate commands offered for
 * selection and the group views that ThreatLevelSettingsCache fills. It edits the Commands list of
 * the ThreatLevelSettings set as DataContext. Add and edit open a ThreatLevelCommand dialog taken
 * from the app's service provider and write back only when the dialog returns true, and delete
 * asks for confirmation first. On load it hides the parent form's New and Delete buttons and its
 * scroll bars.
 */
using DevExpress.Xpf.Core;
using Microsoft.Extensions.DependencyInjection;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using GalleLin.ClientCommon.WebServiceModels.SystemAdministration;
using GalleLin.Common;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Helpers;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Models;
using ThreatLevelCommandModel = GalleLin.ClientCommon.WebServiceModels.SystemAdministration.ThreatLevelCommand;

namespace GalleLin.Ultra.UI.SystemAdministration
{
    public partial class ThreatLevels : UserControl, IUIType
    {
        /// <summary>
        /// The parent tree form, set in Control_Loaded; it stays null when the control has no such
        /// parent.
        /// </summary>
        ITreeForm form;
        private readonly GlobalData globalData;
        /// <summary>
        /// Command choices handed to the dialog; built once in the constructor.
        /// </summary>
        public ObservableCollection<UniversalItem<HardwareCommands>> Commands { get; set; }
        public CollectionViewSource GroupsListSource { get; private set; }
        /// <summary>
        /// Filled by ThreatLevelSettingsCache.PreloadCache. The command handlers cast its Source to
        /// ObservableCollection&lt;Group&gt;, so it must be set before they run.
        /// </summary>
        public CollectionViewSource SelectedGroupsListSource { get; private set; }
        public UIInterface UIType => UIInterface.ThreatLevelSettings;

        public ThreatLevels(GlobalData globalData)
        {
            this.globalData = globalData;
            // Object types whose hardware type maps to Door or Gate. The query is lazy, so it is
            // re-evaluated for each Contains check below.
            var doorTypes = Enum.GetValues<ObjectType>().OfType<ObjectType>().Where(x => x.ObjectType2GlobalHardwareType() == GlobalHardwareType.Door || x.ObjectType2GlobalHardwareType() == GlobalHardwareType.Gate).Distinct();
            // Operator commands for those types, ordered by CommandName, each paired with its
            // Description attribute text.
            Commands = new ObservableCollection<UniversalItem<HardwareCommands>>(globalData.OperatorCommands.Where(c => doorTypes.Contains(c.ObjectType)).OrderBy(c => c.CommandName).Select(c => new UniversalItem<HardwareCommands>(c.Command, AttributeHelper.GetDescriptionAttribute(c.Command))).Distinct());
            // Both views are created before InitializeComponent, so they already exist while the
            // XAML loads.
            GroupsListSource = new CollectionViewSource();
            SelectedGroupsListSource = new CollectionViewSource();

            InitializeComponent();
        }

        private void Control_Loaded(object sender, RoutedEventArgs e)
        {
            form = this.FindParent<ITreeForm>();
            if (form == null) { return; }
            form.ShowHideButtons(this);
            form.DeleteButtonControl.Visibility = form.NewButtonControl.Visibility = Visibility.Collapsed;
            form.ContentHolder.VerticalScrollBarVisibility = form.ContentHolder.HorizontalScrollBarVisibility = ScrollBarVisibility.Disabled;
        }

        private void Command_Add(object sender, RoutedEventArgs e)
        {
            var viewModel = (ThreatLevelSettings)DataContext;

            // Defaults to the Door group type and to the first selected group's ID, or 0 if there
            // is none. The command is the first door-type operator command also found in Commands,
            // or HardwareCommands.None.
            ThreatLevelCommand.ViewModel newItem = new() { GroupType = GlobalHardwareType.Door, GroupID = ((ObservableCollection<Group>)SelectedGroupsListSource.Source).FirstOrDefault()?.ID ?? 0, CommandID = globalData.OperatorCommands?.Where(x => Commands.Any(c => c.ID == x.Command) && x.ObjectType.ObjectType2GlobalHardwareType() == GlobalHardwareType.Door).FirstOrDefault()?.Command ?? HardwareCommands.None };
            var window = ((App)System.Windows.Application.Current).serviceProvider.GetRequiredService<ThreatLevelCommand>();
            // The dialog receives the GroupIDs that existing commands already use.
            window.SetData(newItem, Commands, (ObservableCollection<Group>)SelectedGroupsListSource.Source, viewModel.Commands.Select(x => x.GroupID));

            // A new command is built from the newItem values, and only when the dialog returns
            // true.
            if (Window.GetWindow(this).ShowChildModal(window) == true)
                viewModel.Commands.Add(new ThreatLevelCommandModel() { CommandID = newItem.CommandID, GroupID = newItem.GroupID });
        }

        private void Command_Edit(object sender, RoutedEventArgs e)
        {
            var viewModel = (ThreatLevelSettings)DataContext;
            var selected = CommandsGrid.SelectedItem as ThreatLevelCommandModel;
            if (selected == null) { return; }

            // The group is looked up by the row's GroupID; if it is no longer among the selected
            // groups, GroupType falls back to Door and GroupID to 0.
            ThreatLevelCommand.ViewModel newItem = new() { GroupType = ((ObservableCollection<Group>)SelectedGroupsListSource.Source).FirstOrDefault(x => x.ID == selected.GroupID)?.GroupType ?? GlobalHardwareType.Door, GroupID = ((ObservableCollection<Group>)SelectedGroupsListSource.Source).FirstOrDefault(x => x.ID == selected.GroupID)?.ID ?? 0, CommandID = selected.CommandID };
            var window = ((App)System.Windows.Application.Current).serviceProvider.GetRequiredService<ThreatLevelCommand>();
            // The edited row's own GroupID is left out of the used-ID list passed to the dialog.
            window.SetData(newItem, Commands, (ObservableCollection<Group>)SelectedGroupsListSource.Source, viewModel.Commands.Select(x => x.GroupID).Except([newItem.GroupID]));

            // The selected row is updated in place from the dialog's DataContext.
            if (Window.GetWindow(this).ShowChildModal(window) == true)
                selected.Update((ThreatLevelCommand.ViewModel)window.DataContext);
        }

        private void Command_Delete(object sender, RoutedEventArgs e)
        {
            var selected = CommandsGrid.SelectedItem as ThreatLevelCommandModel;
            var viewModel = DataContext as ThreatLevelSettings;
            if (selected == null || viewModel == null) { return; }
            // The command is removed only when the user answers Yes.
            if (ThemedMessageBox.Show("Threat Level Configuration", "Do you really want to delete selected command?", MessageBoxButton.YesNo, MessageBoxResult.Yes, new ThemedMessageBoxParameters(MessageBoxImage.Question, false) { Owner = Window.GetWindow(this), ShowActivated = true, AllowTextSelection = true, WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner }) == MessageBoxResult.Yes) viewModel.Commands.Remove(selected);
        }
    }
}
