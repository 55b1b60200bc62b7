/*
 * Edits the alarm list of the DCDElevator set as DataContext. A sorted CollectionViewSource lists
 * the alarms, and the selected alarm, or a new blank one, is bound to AlarmContainer inside a
 * BeginEdit session. Set commits that session with EndEdit. The handled flag lets code change the
 * selection without re-running the selection logic, which refuses to move away from an alarm that
 * fails Validate. OK closes the window only when no alarm still has uncommitted changes.
 */
using System;
using System.Collections;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Editors;
using GalleLin.ClientCommon;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.ClientCommon.WebServiceModels.DCD;
using GalleLin.Ultra.Helpers;

namespace GalleLin.Ultra.UI.HardwareConfiguration.DCD.ECU;

public partial class DeviceAlarms : ThemedWindow
{
    /// <summary>
    /// True while code changes the selection itself, so the selection handler skips validation and
    /// edit cancelling.
    /// </summary>
    private bool handled;

    public CollectionViewSource AlarmListSource { get; private set; }

    public DeviceAlarms()
    {
        AlarmListSource = new CollectionViewSource();
        InitializeComponent();
    }

    private void ControlWindow_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
        if (DataContext is not DCDElevator dCDElevator)
        {
            return;
        }

        AlarmListSource.Source = dCDElevator.Alarms;
        ((ListCollectionView)AlarmListSource.View).CustomSort = new ByNameSorterStandard();
        if (dCDElevator.Alarms.Count > 0)
        {
            AlarmsList.SelectedIndex = 0;
        }
        else
        {
            // An empty list raises no selection event, so the handler is called directly with
            // empty lists; that puts a new blank alarm in the editor.
            AlarmsList_SelectionChanged(new ArrayList(), new ArrayList());
        }
    }

    private void AlarmsList_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        AlarmsList_SelectionChanged(e.AddedItems, e.RemovedItems);
    }

    private void AddButton_Clicked(object sender, RoutedEventArgs e)
    {
        // Clearing the selection raises SelectionChanged with no added item, so the current alarm
        // is validated and a blank new alarm is created.
        AlarmsList.SelectedIndex = -1;
    }

    private void DeleteButton_Click(object sender, RoutedEventArgs e)
    {
        if (ThemedMessageBox.Show("Alarm deleting...", "Do you really want to delete selected alarm?", MessageBoxButton.YesNo, MessageBoxResult.Yes, new ThemedMessageBoxParameters(MessageBoxImage.Question, false)
        {
            Owner = this,
            ShowActivated = true,
            AllowTextSelection = true,
            WindowStartupLocation = WindowStartupLocation.CenterOwner
        }) != MessageBoxResult.Yes)
        {
            return;
        }

        DCDElevator dCDElevator = (DCDElevator)DataContext;
        DCDElevatorAlarm obj = (DCDElevatorAlarm)AlarmContainer.DataContext;
        // With more than one alarm, the removal and the clearing happen under handled, so the
        // deleted alarm is neither validated nor cancelled. Selecting index 0 afterwards loads the
        // first remaining alarm.
        if (dCDElevator.Alarms.Count > 1)
        {
            handled = true;

            dCDElevator.Alarms.Remove(obj);
            AlarmsList.SelectedIndex = -1;
            handled = false;

            AlarmsList.SelectedIndex = 0;
        }
        else
        {
            dCDElevator.Alarms.Remove(obj);
        }
    }

    private void SetButton_Clicked(object sender, RoutedEventArgs e)
    {
        DCDElevator dCDElevator = (DCDElevator)DataContext;
        DCDElevatorAlarm dCDElevatorAlarm = (DCDElevatorAlarm)AlarmContainer.DataContext;
        // Validate returns true when a check failed, so nothing is saved.
        if (Validate())
        {
            return;
        }

        // No selection means the editor holds a new, unsaved alarm.
        if (AlarmsList.SelectedItem == null)
        {
            // New alarms get negative IDs. Example: IDs -1 and -3 give [1, 3]; Range(1, 3) minus
            // those leaves 2, so the alarm gets -2. With -1 and -2 no gap exists, and the count of
            // negative IDs plus one gives -3.
            int[] array = dCDElevator.Alarms.Where((DCDElevatorAlarm d) => d.ID < 0).OrderByDescending((DCDElevatorAlarm d) => d.ID).Select((DCDElevatorAlarm d) => -d.ID)
                .ToArray();
            if (array.Length != 0)
            {
                int[] array2 = Enumerable.Range(1, array[^1]).Except(array).ToArray();
                if (array2.Length != 0)
                {
                    dCDElevatorAlarm.ID = -array2[0];
                }
                else
                {
                    dCDElevatorAlarm.ID = -(dCDElevator.Alarms.Count((DCDElevatorAlarm x) => x.ID < 0) + 1);
                }
            }
            else
            {
                dCDElevatorAlarm.ID = -1;
            }

            dCDElevator.Alarms.Add(dCDElevatorAlarm);
            AlarmsList.SelectedItem = dCDElevatorAlarm;
        }
        else
        {
            // Setting CustomSort to null and then back re-sorts the view, because the edited name
            // may have moved the alarm.
            ListCollectionView listCollectionView = (ListCollectionView)AlarmListSource.View;
            listCollectionView.CustomSort = null;
            listCollectionView.CustomSort = new ByNameSorterStandard();
        }

        // Commits the edits, then opens a new edit session so a later Cancel reverts only to this
        // saved state.
        dCDElevatorAlarm.EndEdit();
        dCDElevatorAlarm.BeginEdit();
    }

    private void CancelButton_Clicked(object sender, RoutedEventArgs e)
    {
        // An existing alarm, or the only item in an empty list, is reverted to its last commit. A
        // new alarm beside existing ones is dropped by selecting the first alarm instead.
        if (AlarmsList.Items.Count == 0 || AlarmsList.SelectedItem != null)
        {
            BaseClass baseClass = AlarmContainer.DataContext as DCDElevatorAlarm;
            baseClass?.CancelEdit();

            baseClass?.BeginEdit();
        }
        else
        {
            AlarmsList.SelectedIndex = 0;
        }
    }

    private void OKButton_Clicked(object sender, RoutedEventArgs e)
    {
        foreach (DCDElevatorAlarm alarm in ((DCDElevator)DataContext).Alarms)
        {
            // Any alarm that still has uncommitted edits blocks closing.
            if (alarm.HasChanges)
            {
                ThemedMessageBox.Show("Alarm validation", "Some alarm does not pass data validation", MessageBoxButton.OK, MessageBoxResult.OK, new ThemedMessageBoxParameters(MessageBoxImage.Error, false)
                {
                    Owner = this,
                    ShowActivated = true,
                    AllowTextSelection = true,
                    WindowStartupLocation = WindowStartupLocation.CenterOwner
                });
                return;
            }
        }

        DialogResult = true;
        Close();
    }

    private void CloseButton_Clicked(object sender, RoutedEventArgs e)
    {
        DialogResult = false;
        Close();
    }

    private void AlarmsList_SelectionChanged(IList AddedItems, IList RemovedItems)
    {
        if (handled)
        {
            return;
        }

        if (DataContext is not DCDElevator dCDElevator)
        {
            return;
        }

        // The alarm being left must pass Validate. If it does not, the selection is put back on it
        // under handled. If it passes, its uncommitted edits are cancelled and the view refreshed.
        if (RemovedItems.Count > 0)
        {
            if (Validate())
            {
                handled = true;

                AlarmsList.SelectedItem = RemovedItems[0];
                handled = false;
                return;
            }

            if (((DCDElevatorAlarm)RemovedItems[0]).HasChanges)
            {
                ((DCDElevatorAlarm)RemovedItems[0]).CancelEdit();
            }

            ((ListCollectionView)AlarmListSource.View).Refresh();
        }

        DCDElevatorAlarm dCDElevatorAlarm;
        if (AddedItems.Count > 0)
        {
            dCDElevatorAlarm = (DCDElevatorAlarm)AddedItems[0];
            dCDElevatorAlarm.BeginEdit();

            AlarmContainer.DataContext = dCDElevatorAlarm;
            // Adding is allowed only while the list holds fewer than four alarms.
            NewBtn.IsEnabled = dCDElevator.Alarms.Count < 4;
            return;
        }

        dCDElevatorAlarm = new DCDElevatorAlarm();
        // The new alarm takes the lowest missing Number. Example: Numbers 1 and 3 leave 2, while 1
        // and 2 give 3. With no alarms, or four or more, Number keeps whatever the new object
        // starts with.
        int[] array = (from x in dCDElevator.Alarms
            orderby x.Number
            select (int)x.Number).ToArray();
        if (array.Length != 0 && array.Length < 4)
        {
            int[] array2 = Enumerable.Range(1, array[^1]).Except(array).ToArray();
            if (array2.Length != 0)
            {
                dCDElevatorAlarm.Number = (byte)array2[0];
            }
            else
            {
                dCDElevatorAlarm.Number = (byte)(array.Length + 1);
            }
        }

        // ID 0 marks an alarm that is not yet in the list; Set replaces it with a negative ID.
        dCDElevatorAlarm.ID = 0;
        // Commits the initial values so that Cancel on the blank alarm reverts to them.
        dCDElevatorAlarm.EndEdit();
        dCDElevatorAlarm.BeginEdit();

        AlarmContainer.DataContext = dCDElevatorAlarm;
        // Another alarm cannot be added while a new one is still in the editor.
        NewBtn.IsEnabled = false;
    }

    /// <summary>
    /// Returns true when any check fails. Each editor's value is pushed to its source to expose
    /// binding errors. Name, compared case-insensitively, and Number must be unique among alarms
    /// with a different ID. Only the uniqueness failures are gathered into the message box.
    /// </summary>
    private bool Validate()
    {
        var dCDElevator = (DCDElevator)DataContext;
        var alarm = (DCDElevatorAlarm)AlarmContainer.DataContext;

        bool result = false;
        var bindingExpression = NumberText.GetBindingExpression(BaseEdit.EditValueProperty);
        bindingExpression.UpdateSource();
        if (bindingExpression.HasError)
        {
            result = true;
        }

        var bindingExpression2 = ShuntDelayText.GetBindingExpression(BaseEdit.EditValueProperty);
        bindingExpression2.UpdateSource();
        if (bindingExpression2.HasError)
        {
            result = true;
        }

        // Collects the duplicate messages, separated by line breaks.
        string text = "";
        var bindingExpression3 = NameText.GetBindingExpression(TextEditBase.TextProperty);
        bindingExpression3.UpdateSource();
        if (bindingExpression3.HasError)
        {
            result = true;
        }
        else if (dCDElevator.Alarms.Count(x => x.Name.ToLower() == alarm.Name.ToLower() && x.ID != alarm.ID) > 0)
        {
            text = "Alarm with name '" + alarm.Name + "' already exists.";
            result = true;
        }

        if (dCDElevator.Alarms.Count(x => x.Number == alarm.Number && x.ID != alarm.ID) > 0)
        {
            if (!string.IsNullOrEmpty(text))
            {
                text += Environment.NewLine;
            }

            text = text + "Alarm with Number '" + alarm.Number.ToString() + "' already exists.";
            result = true;
        }

        if (!string.IsNullOrEmpty(text))
        {
            ThemedMessageBox.Show("Alarm validation", text, MessageBoxButton.OK, MessageBoxResult.OK, new ThemedMessageBoxParameters(MessageBoxImage.Error, false)
            {
                Owner = this,
                ShowActivated = true,
                AllowTextSelection = true,
                WindowStartupLocation = WindowStartupLocation.CenterOwner
            });
        }

        return result;
    }
}
