/*
 * Runs a modal dialog that edits a DCDRelaysBlock supplied as the DataContext. It builds the
 * option lists for both relays. The second-relay list is filtered so the Antipassback option is
 * hidden while AntiPassbackUsed is true. A name-sorted list of the door's alarms is filled by
 * SetAlarms and used to trim the block's ActiveForAlarm ID string whenever a new block arrives.
 * SetAlarms has to run before the DataContext is set, or the alarm list is still empty and nothing
 * is trimmed. OK pushes both seconds editors to their sources and closes only if neither binding
 * reports an error.
 */
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Editors;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using GalleLin.ClientCommon;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.ClientCommon.WebServiceModels.DCD;
using GalleLin.Common;
using GalleLin.Common.DCD;
using GalleLin.Ultra.Controls;
using GalleLin.Ultra.Helpers;
using GalleLin.Ultra.Models;
using GalleLin.Ultra.ViewModels.DCD;

namespace GalleLin.Ultra.UI.HardwareConfiguration.DCD.Door;

public partial class DoorRelays : ThemedWindow
{
    private bool _AntiPassbackUsed;
    private ObservableCollection<BaseHardwareClass> alarms;

    public ObservableCollection<UniversalItem<FirstRelayMode>> FirstRelayModeSource { get; private set; }

    public ObservableCollection<UniversalItem<SecondRelayMode>> SecondRelayModeLst { get; private set; }

    public CollectionViewSource SecondRelayModeSource { get; private set; }

    public bool AntiPassbackUsed
    {
        get => _AntiPassbackUsed;
        set
        {
            _AntiPassbackUsed = value;
            // Setting the filter to null and then back makes the view re-run AntiPassBackFilter on
            // every item with the new flag, so the Antipassback option appears or disappears at
            // once.
            if (SecondRelayModeSource.View is ListCollectionView lcv)
            {
                lcv.Filter = null;
                lcv.Filter = AntiPassBackFilter;
            }
        }
    }

    public CollectionViewSource AlarmsSource { get; private set; }

    public DoorRelays()
    {
        FirstRelayModeSource = new ObservableCollection<UniversalItem<FirstRelayMode>>();
        // Every FirstRelayMode value except Weigand and SilentDoor becomes an option, labelled
        // with its description attribute.
        foreach (var item in Enum.GetValues<FirstRelayMode>())
            if (item != FirstRelayMode.Weigand && item != FirstRelayMode.SilentDoor)
                FirstRelayModeSource.Add(new UniversalItem<FirstRelayMode>(item, AttributeHelper.GetDescriptionAttribute(item)));
        SecondRelayModeLst = new ObservableCollection<UniversalItem<SecondRelayMode>>();
        foreach (var item in Enum.GetValues<SecondRelayMode>())
            SecondRelayModeLst.Add(new UniversalItem<SecondRelayMode>(item, AttributeHelper.GetDescriptionAttribute(item)));
        // Wrapping the list in a CollectionViewSource gives a view whose filter can change without
        // touching the underlying list.
        SecondRelayModeSource = new CollectionViewSource
        {
            Source = SecondRelayModeLst
        };
        alarms = new ObservableCollection<BaseHardwareClass>();
        AlarmsSource = new CollectionViewSource
        {
            Source = alarms
        };
        // A CollectionViewSource over an ObservableCollection produces a ListCollectionView, which
        // is why this cast holds; the alarm list is ordered by ByNameSorterStandard.
        var lcv = (ListCollectionView)AlarmsSource.View;
        lcv.CustomSort = new ByNameSorterStandard();
        // This must come after SecondRelayModeSource is created, because the setter reads its View
        // to install the filter.
        AntiPassbackUsed = false;
        InitializeComponent();
    }

    /// <summary>
    /// Returns false only for the Antipassback entry while AntiPassbackUsed is true; every item is
    /// assumed to be a UniversalItem&lt;SecondRelayMode&gt;.
    /// </summary>
    private bool AntiPassBackFilter(object Item)
    {
        if (AntiPassbackUsed && ((UniversalItem<SecondRelayMode>)Item).ID == SecondRelayMode.Antipassback)
            return false;
        return true;
    }

    private void ControlWindow_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
        if (e.NewValue is not DCDRelaysBlock ctx)
            return;

        // ActiveForAlarm is a comma-separated list of alarm IDs; unparsable tokens are dropped.
        // With alarms {1,2,3} and "2,9,x", the parsed IDs are [2,9], alarms 1 and 3 are missing
        // from them, so the string is rewritten to "2".
        var allAlarms = alarms.Select(a => a.ID).ToArray();
        var allAlarmsForAlarm = ctx.ActiveForAlarm.Split(',', StringSplitOptions.RemoveEmptyEntries).Select(t => t.TryParseInt32()).Where(x => x != null).Select(x => x!.Value).ToArray();
        var count = allAlarms.Except(allAlarmsForAlarm).Count();
        if (count > 0)
            ctx.ActiveForAlarm = string.Join(',', allAlarmsForAlarm.Intersect(allAlarms));
    }

    private void CancelButton_Clicked(object sender, RoutedEventArgs e)
    {
        DialogResult = false;
        Close();
    }

    private void OKButton_Clicked(object sender, RoutedEventArgs e)
    {
        // UpdateSource pushes any pending editor value into the block. Both editors are pushed and
        // checked before returning, so each one can show its own error.
        bool hasBindingErr = false;
        var valueTxtBox = FirstRelaySecondsActive.GetBindingExpression(BaseEdit.EditValueProperty);
        valueTxtBox.UpdateSource();
        if (valueTxtBox.HasError)
            hasBindingErr = true;
        var secondRelaySpinEdit = SecondRelaySecondsActive.GetBindingExpression(BaseEdit.EditValueProperty);
        secondRelaySpinEdit.UpdateSource();
        if (secondRelaySpinEdit.HasError)
            hasBindingErr = true;
        if (hasBindingErr)
            return;
        DialogResult = true;
        Close();
    }

    public void SetAlarms(DCDDoor door)
    {
        // Rebuilds the alarm list from the door. Each alarm that matches the check below is
        // followed by an extra entry with ID 0, which can then appear in ActiveForAlarm.
        alarms.Clear();
        foreach (var alarm in door.Alarms)
        {
            alarms.Add(new BaseHardwareClass
            {
                ID = alarm.ID,
                Name = alarm.Name
            });
            //Если тип тампера нажимная кнопка на входе, тогда как входящего сигнала используем событие "Дверь приоткрыта". §1-4R.
            if (alarm.Number == 7 && alarm.AlarmPointMode == AlarmPointMode.NormallyOpen)
                alarms.Add(new BaseHardwareClass
                {
                    ID = 0,
                    Name = "Door Ajar"
                });
        }
    }
}
