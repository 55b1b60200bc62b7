/*
 * Runs a modal dialog for moving door schedules between an available list and an assigned list.
 * Schedules load from the IDoors service when the window is shown. Those with a positive
 * EndScheduleID go to a grouped list, the rest to a plain list. Each list backs two sorted views
 * whose filters are exact complements over the working ID list assignedSchedules. The add and
 * remove handlers edit only that list and then refresh the views, so items move from one side to
 * the other. The caller seeds the dialog through DoorSchedules. OK then edits that same list
 * instance in place, while Cancel leaves it untouched.
 */
using DevExpress.Xpf.Core;
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.ClientCommon.WebServiceModels.DCD;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces.ServerClient.HardwareConfiguration.DCD;

namespace GalleLin.Ultra.UI.HardwareConfiguration.DCD.Door;

public partial class DoorsScheduleDisable : ThemedWindow
{
    /// <summary>
    /// Schedules with no positive end ID; both plain views read this collection.
    /// </summary>
    private ObservableCollection<DoorSchedule> schedulesList;
    /// <summary>
    /// Schedules with a positive end ID, added or removed as a start/end pair.
    /// </summary>
    private ObservableCollection<DoorSchedule> schedulesGroupedList;
    /// <summary>
    /// The caller's selection. The getter returns this same instance, so after OK the caller sees
    /// the updated IDs through it.
    /// </summary>
    private List<int> doorSchedules;
    /// <summary>
    /// Working copy of the assigned IDs that all four filters consult; only OK copies it back into
    /// doorSchedules.
    /// </summary>
    private List<int> assignedSchedules;

    public CollectionViewSource AvailableListSource { get; private set; }

    public CollectionViewSource AssignedListSource { get; private set; }

    public CollectionViewSource AvailableGroupedListSource { get; private set; }

    public CollectionViewSource AssignedGroupedListSource { get; private set; }

    public List<int> DoorSchedules
    {
        get => doorSchedules;
        // Copies the given IDs into the existing lists instead of replacing them, so the field
        // keeps its identity and the working copy starts equal to it.
        set
        {
            doorSchedules.Clear();
            doorSchedules.AddRange(value);
            assignedSchedules.Clear();
            assignedSchedules.AddRange(doorSchedules);
        }
    }

    /// <summary>
    /// Each of the four views sorts ascending by Name and gets its own filter. They are set up
    /// before InitializeComponent, so the XAML bindings find them ready.
    /// </summary>
    public DoorsScheduleDisable()
    {
        doorSchedules = new List<int>();
        schedulesList = new ObservableCollection<DoorSchedule>();
        schedulesGroupedList = new ObservableCollection<DoorSchedule>();
        assignedSchedules = new List<int>();
        AvailableListSource = new CollectionViewSource();
        AssignedListSource = new CollectionViewSource();
        AvailableGroupedListSource = new CollectionViewSource();
        AssignedGroupedListSource = new CollectionViewSource();
        AvailableListSource.Source = schedulesList;
        // Both plain views share one source. Their filters are complements, so each schedule shows
        // in exactly one of them.
        AssignedListSource.Source = schedulesList;
        AvailableGroupedListSource.Source = schedulesGroupedList;
        AssignedGroupedListSource.Source = schedulesGroupedList;
        var AvailableListView = (ListCollectionView)AvailableListSource.View;
        AvailableListView.SortDescriptions.Clear();
        AvailableListView.SortDescriptions.Add(new System.ComponentModel.SortDescription(nameof(DoorSchedule.Name), System.ComponentModel.ListSortDirection.Ascending));
        AvailableListView.Filter = AvailableListFilter;
        var AssignedListView = (ListCollectionView)AssignedListSource.View;
        AssignedListView.SortDescriptions.Clear();
        AssignedListView.SortDescriptions.Add(new System.ComponentModel.SortDescription(nameof(DoorSchedule.Name), System.ComponentModel.ListSortDirection.Ascending));
        AssignedListView.Filter = AssignedListFilter;
        var AvailableGroupedListView = (ListCollectionView)AvailableGroupedListSource.View;
        AvailableGroupedListView.SortDescriptions.Clear();
        AvailableGroupedListView.SortDescriptions.Add(new System.ComponentModel.SortDescription(nameof(DoorSchedule.Name), System.ComponentModel.ListSortDirection.Ascending));
        AvailableGroupedListView.Filter = AvailableGroupedListFilter;
        var AssignedGroupedListView = (ListCollectionView)AssignedGroupedListSource.View;
        AssignedGroupedListView.SortDescriptions.Clear();
        AssignedGroupedListView.SortDescriptions.Add(new System.ComponentModel.SortDescription(nameof(DoorSchedule.Name), System.ComponentModel.ListSortDirection.Ascending));
        AssignedGroupedListView.Filter = AssignedGroupedListFilter;
        InitializeComponent();
    }

    private bool AvailableListFilter(object obj)
    {
        if (obj is DoorSchedule item)
            if (!assignedSchedules.Contains(item.StartScheduleID))
                return true;
        return false;
    }

    private bool AssignedListFilter(object obj)
    {
        if (obj is DoorSchedule item)
            if (assignedSchedules.Contains(item.StartScheduleID))
                return true;
        return false;
    }

    /// <summary>
    /// A grouped schedule counts as available only if neither its start nor its end ID is assigned,
    /// and as assigned if either one is.
    /// </summary>
    private bool AvailableGroupedListFilter(object obj)
    {
        if (obj is DoorSchedule item)
            if (!assignedSchedules.Contains(item.StartScheduleID) && !assignedSchedules.Contains(item.EndScheduleID))
                return true;
        return false;
    }

    private bool AssignedGroupedListFilter(object obj)
    {
        if (obj is DoorSchedule item)
            if (assignedSchedules.Contains(item.StartScheduleID) || assignedSchedules.Contains(item.EndScheduleID))
                return true;
        return false;
    }

    /// <summary>
    /// The method is async void, so any failure from the service call is caught here and reported
    /// through RequestErrorParce. The busy indicator is cleared in finally whatever the outcome.
    /// </summary>
    private async void WindowControl_Loaded(object sender, RoutedEventArgs e)
    {
        try
        {
            IsBusyIndicator2.IsBusy = true;
            // Each returned schedule goes into exactly one of the two collections, chosen by
            // whether EndScheduleID is greater than zero.
            var selectedItems = await ((App)Application.Current).serviceProvider.GetService<IDoors>()!.GetSchedules();
            foreach (DoorSchedule schedule in selectedItems)
                if (schedule.EndScheduleID > 0)
                    schedulesGroupedList.Add(schedule);
                else
                    schedulesList.Add(schedule);
        }
        catch (Exception ex)
        {
            IsBusyIndicator2.IsBusy = false;
            this.RequestErrorParce(ex);
        }
        finally
        {
            IsBusyIndicator2.IsBusy = false;
        }
    }

    private void AvailableList_MouseDoubleClick(object sender, MouseButtonEventArgs e)
    {
        // The handlers called below ignore their arguments, so passing null is enough to reuse
        // them for a left double-click.
        if (e.ChangedButton == MouseButton.Left)
            AddSelected_Click(null, null);
    }

    private void AddSelected_Click(object sender, RoutedEventArgs e)
    {
        if (AvailableList.SelectedItems.Count == 0)
            return;
        // Only the start ID is recorded for a plain schedule, because the plain filters look at
        // StartScheduleID alone.
        foreach (DoorSchedule item in AvailableList.SelectedItems)
            assignedSchedules.Add(item.StartScheduleID);
        RefreshFilter();
    }

    private void AddAll_Clicked(object sender, RoutedEventArgs e)
    {
        // The views re-filter only on Refresh, so Items does not change while this loop adds IDs.
        foreach (DoorSchedule item in AvailableList.Items)
            assignedSchedules.Add(item.StartScheduleID);
        RefreshFilter();
    }

    private void RemoveSelected_Click(object sender, RoutedEventArgs e)
    {
        if (AssignedList.SelectedItems.Count == 0) return;
        foreach (DoorSchedule item in AssignedList.SelectedItems)
            assignedSchedules.Remove(item.StartScheduleID);
        RefreshFilter();
    }

    private void RemoveAll_Clicked(object sender, RoutedEventArgs e)
    {
        // Removes the start ID of every schedule currently shown as assigned, then lets the
        // refresh move them back.
        foreach (DoorSchedule item in AssignedList.Items)
            assignedSchedules.Remove(item.StartScheduleID);
        RefreshFilter();
    }

    private void AssignedList_MouseDoubleClick(object sender, MouseButtonEventArgs e)
    {
        if (e.ChangedButton == MouseButton.Left)
            RemoveSelected_Click(null, null);
    }

    private void AvailableGroupedList_MouseDoubleClick(object sender, MouseButtonEventArgs e)
    {
        if (e.ChangedButton == MouseButton.Left)
            AddGroupedSelected_Click(null, null);
    }

    private void AddGroupedSelected_Click(object sender, RoutedEventArgs e)
    {
        if (AvailableGroupedList.SelectedItems.Count == 0)
            return;
        foreach (DoorSchedule item in AvailableGroupedList.SelectedItems)
        {
            // Both IDs are recorded so the pair leaves the available grouped view, which hides a
            // schedule if either ID is assigned.
            assignedSchedules.Add(item.StartScheduleID);
            assignedSchedules.Add(item.EndScheduleID);
        }
        RefreshFilterGrouped();
    }

    private void AddGroupedAll_Clicked(object sender, RoutedEventArgs e)
    {
        foreach (DoorSchedule item in AvailableGroupedList.Items)
        {
            assignedSchedules.Add(item.StartScheduleID);
            assignedSchedules.Add(item.EndScheduleID);
        }
        RefreshFilterGrouped();
    }

    private void RemoveGroupedSelected_Click(object sender, RoutedEventArgs e)
    {
        if (AssignedGroupedList.SelectedItems.Count == 0) return;
        foreach (DoorSchedule item in AssignedGroupedList.SelectedItems)
        {
            // Both IDs are removed, because the assigned grouped view keeps showing a schedule
            // while either of its IDs remains.
            assignedSchedules.Remove(item.StartScheduleID);
            assignedSchedules.Remove(item.EndScheduleID);
        }
        RefreshFilterGrouped();
    }

    private void RemoveGroupedAll_Clicked(object sender, RoutedEventArgs e)
    {
        foreach (DoorSchedule item in AssignedGroupedList.Items)
        {
            assignedSchedules.Remove(item.StartScheduleID);
            assignedSchedules.Remove(item.EndScheduleID);
        }
        RefreshFilterGrouped();
    }

    private void AssignedGroupedList_MouseDoubleClick(object sender, MouseButtonEventArgs e)
    {
        if (e.ChangedButton == MouseButton.Left)
            RemoveGroupedSelected_Click(null, null);
    }

    private void OKBtn_Click(object sender, RoutedEventArgs e)
    {
        // Adds newly assigned IDs and then removes unassigned ones, both in place. With
        // doorSchedules {1,2} and assigned {2,3}, 3 is added, giving {1,2,3}, and then 1 is
        // removed, leaving {2,3}.
        var intersectData = assignedSchedules.Except(doorSchedules).ToArray();
        foreach (var item in intersectData)
            doorSchedules.Add(item);
        intersectData = doorSchedules.Except(assignedSchedules).ToArray();
        foreach (var item in intersectData)
            doorSchedules.Remove(item);
        DialogResult = true;
        Close();
    }

    private void CancelBtn_Click(object sender, RoutedEventArgs e)
    {
        // DialogResult stays unset and doorSchedules is not touched, so working changes are
        // discarded.
        Close();
    }

    private void RefreshFilter()
    {
        // Re-runs the filters on both plain views so that schedules move between the available and
        // assigned lists after assignedSchedules changes.
        ListCollectionView? lcv = (ListCollectionView)AvailableListSource.View;
        lcv?.Refresh();
        lcv = (ListCollectionView)AssignedListSource.View;
        lcv?.Refresh();
    }

    private void RefreshFilterGrouped()
    {
        // Does the same for the two grouped views. The plain views are left alone because the
        // grouped handlers change only the IDs of grouped schedules.
        ListCollectionView? lcv = (ListCollectionView)AvailableGroupedListSource.View;
        lcv?.Refresh();
        lcv = (ListCollectionView)AssignedGroupedListSource.View;
        lcv?.Refresh();
    }
}
