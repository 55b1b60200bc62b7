/*
 * Lets the user assign hot commands to one alarm/event definition, identified by AlarmID, by
 * moving them between an available list and an assigned list. The data context's
 * AlarmExternalCommands collection holds the assignments as AlarmID/HotCommandID pairs. Both hot
 * command views are filtered over the same hot command collection against those pairs, so for the
 * current alarm a command shows in one list or the other. Every add or remove handler edits the
 * pair collection and then calls AlarmsList_Changed, because the filters are only re-evaluated on
 * refresh. Sources, sorting and filters are wired from outside by
 * AlarmExternalCommandsCache.PreLoadCache, and until then the views are null and refreshing does
 * nothing.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using GalleLin.Common;
using GalleLin.ClientCommon;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.ClientCommon.WebServiceModels.Interfaces;
using GalleLin.ClientCommon.WebServiceModels.SystemAdministration;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.ViewModels.AlarmEventDefinition;

namespace GalleLin.Ultra.UI.SystemAdministration
{
    /// <summary>
    /// Interaction logic for AlarmExternalCommands.xaml
    /// </summary>
    public partial class AlarmExternalCommands : UserControl, ICancelForm, IValidateForm, IUIType
    {
        /// <summary>
        /// Id of the alarm/event definition being edited. The default 0 means none is selected: the
        /// add and remove handlers then do nothing, and Validate rejects it.
        /// </summary>
        public static readonly DependencyProperty AlarmIDProperty =
            DependencyProperty.Register("AlarmID", typeof(int), typeof(AlarmExternalCommands), new PropertyMetadata(0));

        public int AlarmID
        {
            get { return (int)GetValue(AlarmIDProperty); }
            set { SetValue(AlarmIDProperty, value); }
        }

        /// <summary>
        /// All three are filled by the cache class. The available and assigned sources share one
        /// hot command collection, but each has its own view, so they can carry opposite filters.
        /// </summary>
        public CollectionViewSource AlarmDefinitionSource { get; private set; }
        public CollectionViewSource AvailableHotCommandSource { get; private set; }
        public CollectionViewSource AssignedHotCommandSource { get; private set; }

        public AlarmExternalCommands()
        {
            AlarmDefinitionSource = new CollectionViewSource();
            AvailableHotCommandSource = new CollectionViewSource();
            AssignedHotCommandSource = new CollectionViewSource();

            InitializeComponent();
        }

        /// <summary>
        /// A new data context brings a different set of pairs, so both views are re-filtered.
        /// </summary>
        private void WindowControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            AlarmsList_Changed(sender, null);
        }

        private void AlarmsList_Changed(object sender, SelectionChangedEventArgs e)
        {
            // The view stays null until the cache sets a Source. The assigned view is set up in
            // the same step, so after this check it is cast directly.
            if (AvailableHotCommandSource.View is not ListCollectionView view) return;

            view.Refresh();

            view = (ListCollectionView)AssignedHotCommandSource.View;
            view.Refresh();
        }

        /// <summary>
        /// Filter for the available view: it keeps a hot command only if no pair links it to
        /// AlarmID. It returns false when the data context, the item or a definition with AlarmID
        /// is missing, so with no valid alarm both lists are empty. For example, with pairs (5,2)
        /// and (5,7) and AlarmID 5, command 3 passes and commands 2 and 7 do not.
        /// </summary>
        internal bool AvailableFilter(object obj)
        {
            ViewModels.AlarmEventDefinition.AlarmExternalCommandSettings data = DataContext as ViewModels.AlarmEventDefinition.AlarmExternalCommandSettings;
            HotCommand hotCommand = obj as HotCommand;
            AlarmEventDefinition definition = ((IList<AlarmEventDefinition>)AlarmDefinitionSource.Source).FirstOrDefault(x => x.ID == AlarmID);

            if (data == null || hotCommand == null || definition == null) return false;

            return !data.AlarmExternalCommands.Any(x => x.AlarmID == AlarmID && x.HotCommandID == hotCommand.ID);
        }

        /// <summary>
        /// Same checks as AvailableFilter with the final test negated, so for a valid alarm each
        /// command passes exactly one of the two filters.
        /// </summary>
        internal bool AssignedFilter(object obj)
        {
            ViewModels.AlarmEventDefinition.AlarmExternalCommandSettings data = DataContext as ViewModels.AlarmEventDefinition.AlarmExternalCommandSettings;
            HotCommand hotCommand = obj as HotCommand;
            AlarmEventDefinition definition = ((IList<AlarmEventDefinition>)AlarmDefinitionSource.Source).FirstOrDefault(x => x.ID == AlarmID);

            if (data == null || hotCommand == null || definition == null) return false;

            return data.AlarmExternalCommands.Any(x => x.AlarmID == AlarmID && x.HotCommandID == hotCommand.ID);
        }

        private void AvailableList_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            AddSelected_Click(sender, e);
        }

        private void AddSelected_Click(object sender, RoutedEventArgs e)
        {
            ViewModels.AlarmEventDefinition.AlarmExternalCommandSettings data = DataContext as ViewModels.AlarmEventDefinition.AlarmExternalCommandSettings;
            // Nothing is added without a selected alarm. Duplicates are not checked here, because
            // the available view only lists commands that have no pair yet.
            if (data == null || AlarmID == 0) return;
            foreach (HotCommand item in AvailableList.SelectedItems)

                data.AlarmExternalCommands.Add(new AlarmExternalCommand()
                {
                    AlarmID = AlarmID,
                    HotCommandID = item.ID
                });
            // The refresh moves the newly paired commands from the available view to the assigned
            // one.
            AlarmsList_Changed(sender, null);
        }

        private void AddAll_Clicked(object sender, RoutedEventArgs e)
        {
            ViewModels.AlarmEventDefinition.AlarmExternalCommandSettings data = DataContext as AlarmExternalCommandSettings;
            if (data == null || AlarmID == 0) return;

            // Snapshot of this alarm's assigned ids, taken before adding, so only missing pairs
            // are created. With 2 and 7 assigned and commands 2, 3 and 7 cached, only a pair for 3
            // is added.
            int[] assigned = data.AlarmExternalCommands.Where(x => x.AlarmID == AlarmID).Select(x => x.HotCommandID).ToArray();

            // Iterates the whole underlying collection rather than the filtered view, and casts
            // the source to ObservableCollection<HotCommand>.
            foreach (HotCommand item in ((ObservableCollection<HotCommand>)AvailableHotCommandSource.Source).Where(x => !assigned.Contains(x.ID)))
                data.AlarmExternalCommands.Add(new AlarmExternalCommand()
                {
                    AlarmID = AlarmID,
                    HotCommandID = item.ID
                });

            AlarmsList_Changed(sender, null);
        }

        private void RemoveSelected_Click(object sender, RoutedEventArgs e)
        {
            ViewModels.AlarmEventDefinition.AlarmExternalCommandSettings data = DataContext as AlarmExternalCommandSettings;
            if (data == null || AlarmID == 0) return;

            foreach (HotCommand item in AssignedList.SelectedItems)
            {
                // For each selected command, only the first matching pair for this alarm is
                // removed.
                AlarmExternalCommand alarmExternalCommand = data.AlarmExternalCommands.FirstOrDefault(x => x.AlarmID == AlarmID && x.HotCommandID == item.ID);
                if (alarmExternalCommand != null)
                    data.AlarmExternalCommands.Remove(alarmExternalCommand);
            }
            AlarmsList_Changed(sender, null);
        }

        private void RemoveAll_Clicked(object sender, RoutedEventArgs e)
        {
            ViewModels.AlarmEventDefinition.AlarmExternalCommandSettings data = DataContext as AlarmExternalCommandSettings;
            if (data == null || AlarmID == 0) return;

            // ToArray copies the matching pairs first, so removing them does not alter the
            // sequence being enumerated.
            foreach (AlarmExternalCommand item in data.AlarmExternalCommands.Where(x => x.AlarmID == AlarmID)
                .ToArray())
                data.AlarmExternalCommands.Remove(item);

            AlarmsList_Changed(sender, null);
        }

        private void AssignedList_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            RemoveSelected_Click(sender, e);
        }

        #region Implementation of IValidateForm

        /// <summary>
        /// Shows an error box and fails when no alarm is selected, that is, when AlarmID is 0 or
        /// negative.
        /// </summary>
        public bool Validate()
        {
            if (AlarmID < 1)
            {
                DevExpress.Xpf.Core.ThemedMessageBox.Show(
              "Alarm external command validation",
              "Alarm/event definition not selected",
              MessageBoxButton.OK,
              MessageBoxResult.OK,
              new DevExpress.Xpf.Core.ThemedMessageBoxParameters(MessageBoxImage.Error, false)
              {
                  Owner = Window.GetWindow(this),
                  ShowActivated = true,
                  AllowTextSelection = true,
                  WindowStartupLocation = WindowStartupLocation.CenterOwner
              });
                return false;
            }
            return true;
        }

        #endregion

        #region Implementation of ICancelForm

        /// <summary>
        /// Only re-filters both views, so they match whatever pairs the data context holds after
        /// the cancel.
        /// </summary>
        public void Cancel()
        {
            AlarmsList_Changed(null, null);
        }

        #endregion

        #region Implementation of IUIType

        public UIInterface UIType => UIInterface.AlarmExternalCommand;

        #endregion

        /// <summary>
        /// Hides the parent tree form's item list and its New and Delete buttons. Nothing happens
        /// if the control has no ITreeForm ancestor.
        /// </summary>
        private void WindowControl_Loaded(object sender, RoutedEventArgs e)
        {
            ITreeForm form = this.FindParent<ITreeForm>();
            if (form is null) return;

            form.ChangeListControlVisibility(Visibility.Collapsed, Visibility.Collapsed);
            form.NewButtonControl.Visibility = Visibility.Collapsed;
            form.DeleteButtonControl.Visibility = Visibility.Collapsed;
        }
    }
}
