/*
 * A WPF control for picking hardware objects for a report filter, using an "available" list and a
 * "selected" list. Both CollectionViewSources wrap the same collection from GetData, and the
 * private SelectedObjects list decides, through each view's filter, which list shows an object.
 * The add and remove handlers change SelectedObjects and then refresh both views, so objects move
 * from one list to the other. An empty selection means all objects: IDs is empty and Names is
 * "<All>".
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using GalleLin.ClientCommon;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.ReportCommon.Filters;

namespace GalleLin.Ultra.UI.Reports.Filters;

/// <summary> Interaction logic for ObjectsFilter.xaml </summary>
public partial class ObjectsFilter : UserControl, IObjectsFilter, INotifyPropertyChanged
{
    /// <summary>
    /// Shared state for both view filters. An object's presence here, tested with Contains, puts it
    /// in the selected list and takes it out of the available list.
    /// </summary>
    private readonly List<BaseHardwareClass> SelectedObjects = new();

    public string SelectedAllbyDefaultMessage
    {
        get => (string)GetValue(SelectedAllbyDefaultMessageProperty);
        set
        {
            // SetValue stores the value. The PropertyChanged call below only runs when the value
            // is set through this CLR setter.
            SetValue(SelectedAllbyDefaultMessageProperty, value);
            OnPropertyChanged(nameof(SelectedAllbyDefaultMessage));
        }
    }

    public string SelectedObjectsMessage
    {
        get => (string)GetValue(SelectedObjectsMessageProperty);
        set
        {
            SetValue(SelectedObjectsMessageProperty, value);
            OnPropertyChanged(nameof(SelectedObjectsMessage));
        }
    }

    public string AvailableObjectsMessage
    {
        get => (string)GetValue(AvailableObjectsMessageProperty);
        set
        {
            SetValue(AvailableObjectsMessageProperty, value);
            OnPropertyChanged(nameof(AvailableObjectsMessage));
        }
    }

    /// <summary>
    /// For a selection with IDs 4 and 9 this gives [4, 9]. An empty selection gives an empty array,
    /// not every ID.
    /// </summary>
    public int[] IDs => SelectedObjects.Count > 0 ? SelectedObjects.Select(x => x.ID).ToArray() : [];

    /// <summary>
    /// Two selected objects give "A; B", using NameWithParent for each. An empty selection gives
    /// "&lt;All&gt;".
    /// </summary>
    public string Names => SelectedObjects.Count > 0 ? string.Join("; ", SelectedObjects.Select(x => x.NameWithParent)) : "<All>";

    public CollectionViewSource AvailableObjectsSource { get; private set; } = new();

    public CollectionViewSource SelectedObjectsSource { get; private set; } = new();

    /// <summary> Constructor. </summary>
    public ObjectsFilter()
    {
        // These defaults are set before InitializeComponent, so values assigned in XAML replace
        // them.
        SelectedAllbyDefaultMessage = "All objects selected by default";
        SelectedObjectsMessage = "Selected Objects";
        AvailableObjectsMessage = "Available Objects";
        InitializeComponent();
    }

    public event PropertyChangedEventHandler? PropertyChanged;

    protected void OnPropertyChanged(string propertyName)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

    private void QuickFilter(FilterEventArgs e, string filterValue)
    {
        if (e.Item is not BaseHardwareClass obj) return;
        // This matches on Name, while the view filters below match on NameWithParent.
        e.Accepted = obj.Name.Contains(filterValue, StringComparison.OrdinalIgnoreCase);
    }

    public async Task LoadData(int[]? selectedIDs = null)
    {
        var objects = await GetData();

        // Loaded objects whose ID is in selectedIDs are pre-selected. IDs with no matching loaded
        // object are ignored.
        if (selectedIDs is not null)
        {
            SelectedObjects.AddRange(
                objects.
                Where(x => selectedIDs.Contains(x.ID)));
            _IsAllSelectedByDefault();
        }

        AvailableObjectsSource.Source = objects;
        // The cast holds because an ObservableCollection source, being an IList, gets a
        // ListCollectionView.
        ListCollectionView lcv = (ListCollectionView)AvailableObjectsSource.View;
        lcv.CustomSort = new ByNameSorter();
        lcv.SortDescriptions.Clear();
        lcv.SortDescriptions.Add(new(nameof(BaseHardwareClass.NameWithParent), ListSortDirection.Ascending));
        lcv.Filter = AvailableFilter;

        // Both views share one collection, and their opposite filters split it into two lists.
        SelectedObjectsSource.Source = objects;
        ListCollectionView lcv1 = (ListCollectionView)SelectedObjectsSource.View;
        lcv1.SortDescriptions.Clear();
        lcv1.SortDescriptions.Add(new(nameof(BaseHardwareClass.NameWithParent), ListSortDirection.Ascending));
        lcv1.Filter = SelectedFilter;
    }

    private bool AvailableFilter(object obj)
    {
        if (obj is not BaseHardwareClass o) return false;
        // Unselected objects whose NameWithParent contains the quick-filter text, ignoring case,
        // are shown. An empty text box shows all unselected objects.
        return !SelectedObjects.Contains(o) && o.NameWithParent.Contains(QiuckFilter.Text, StringComparison.OrdinalIgnoreCase);
    }

    private bool SelectedFilter(object obj)
    {
        if (obj is not BaseHardwareClass o) return false;
        // This mirrors AvailableFilter: it shows selected objects that match the second text box.
        return SelectedObjects.Contains(o) && o.NameWithParent.Contains(QiuckSelectedFilter.Text, StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>
    /// The base version yields an empty collection, so both lists stay empty unless a derived class
    /// overrides this.
    /// </summary>
    protected virtual Task<ObservableCollection<BaseHardwareClass>> GetData()
    {
        return Task.FromResult(new ObservableCollection<BaseHardwareClass>());
    }

    private void QiuckFilter_TextChanged(object sender, TextChangedEventArgs e)
    {
        // Refresh re-runs AvailableFilter against the new text.
        AvailableObjectsSource.View.Refresh();
    }

    private void AvailableList_MouseDoubleClick(object sender, MouseButtonEventArgs e)
    {
        AddButton_Click(sender, e);
    }

    private void AddButton_Click(object sender, RoutedEventArgs? e)
    {
        // With no highlighted items there is nothing to move, so both lists stay unchanged.
        if (AvailableList.SelectedItems.Count == 0) return;

        foreach (object o in AvailableList.SelectedItems)
        {
            if (o is BaseHardwareClass obj)
                SelectedObjects.Add(obj);
        }

        // Both views need a refresh, because one change to SelectedObjects affects both filters.
        SelectedObjectsSource.View.Refresh();
        AvailableObjectsSource.View.Refresh();

        OnPropertyChanged("ObjectIDs");
        OnPropertyChanged("ObjectNames");

        _IsAllSelectedByDefault();
    }

    private void RemoveButton_Click(object sender, RoutedEventArgs e)
    {
        if (SelectedList.SelectedItems.Count == 0) return;

        foreach (object o in SelectedList.SelectedItems)
        {
            if (o is BaseHardwareClass obj)
                SelectedObjects.Remove(obj);
        }

        SelectedObjectsSource.View.Refresh();
        AvailableObjectsSource.View.Refresh();

        OnPropertyChanged("ObjectIDs");
        OnPropertyChanged("ObjectNames");

        _IsAllSelectedByDefault();
    }

    private void AddAllButton_Click(object sender, RoutedEventArgs e)
    {
        SelectedObjects.Clear();
        // Every loaded object is selected, including those hidden by the quick filter. The cast
        // relies on LoadData having set Source first.
        SelectedObjects.AddRange((ObservableCollection<BaseHardwareClass>)AvailableObjectsSource.Source);

        SelectedObjectsSource.View.Refresh();
        AvailableObjectsSource.View.Refresh();

        OnPropertyChanged("ObjectIDs");
        OnPropertyChanged("ObjectNames");

        _IsAllSelectedByDefault();
    }

    private void AddAllFilteredButton_Click(object sender, RoutedEventArgs e)
    {
        // AvailableList.Items holds only what the filtered view shows. So only the objects
        // currently visible are highlighted and then added through AddButton_Click.
        AvailableList.SelectedItems.Clear();
        foreach (object o in AvailableList.Items)
            AvailableList.SelectedItems.Add(o);
        AddButton_Click(sender, e);
    }

    private void RemoveAllButton_Click(object sender, RoutedEventArgs e)
    {
        SelectedObjects.Clear();
        SelectedObjectsSource.View.Refresh();
        AvailableObjectsSource.View.Refresh();

        OnPropertyChanged("ObjectIDs");
        OnPropertyChanged("ObjectNames");

        // The selection has just been emptied, so the "all by default" hint is shown directly.
        AllbyDefault.Visibility = Visibility.Visible;
    }

    private void QiuckSelectedFilter_TextChanged(object sender, TextChangedEventArgs e)
    {
        SelectedObjectsSource.View.Refresh();
    }

    private void SelectedList_MouseDoubleClick(object sender, MouseButtonEventArgs e)
    {
        RemoveButton_Click(sender, e);
    }

    private void _IsAllSelectedByDefault()
    {
        // Hidden, unlike Collapsed, keeps the hint's layout space, so the surrounding layout does
        // not shift.
        AllbyDefault.Visibility = SelectedObjects.Count > 0 ? Visibility.Hidden : Visibility.Visible;
    }

    public bool ValidateFilterValues()
    {
        // Returns true for any selection, including an empty one, which counts as all objects.
        return true;
    }

    public static readonly DependencyProperty SelectedAllbyDefaultMessageProperty =
           DependencyProperty.Register(nameof(SelectedAllbyDefaultMessage), typeof(string), typeof(ObjectsFilter));

    public static readonly DependencyProperty SelectedObjectsMessageProperty =
           DependencyProperty.Register(nameof(SelectedObjectsMessage), typeof(string), typeof(ObjectsFilter));

    public static readonly DependencyProperty AvailableObjectsMessageProperty =
           DependencyProperty.Register(nameof(AvailableObjectsMessage), typeof(string), typeof(ObjectsFilter));
}
