/*
 * Lets the user assign cars to the Cardholder set as DataContext by moving them between an
 * available list and an assigned list. Both CollectionViewSources wrap the same cached car
 * collection, and each view's filter decides where a car shows. A car is assigned when its ID is
 * in the cardholder's Cars list, and available when it has no CardholderID and is not in that
 * list. Each add or remove edits both the car's CardholderID and the Cars list, then refreshes
 * both views; AcceptChanges rewrites CardholderID from that list and Reset clears it.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using GalleLin.ClientCommon;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.ClientCommon.WebServiceModels.Cardholders;
using GalleLin.Ultra.Models;

namespace GalleLin.Ultra.UI.Cardholders;

public partial class CarControl : UserControl
{
    private ObservableCollection<Car> cars;
    private readonly GlobalData globalData;

    public CollectionViewSource AvailableListSource { get; private set; }
    public CollectionViewSource AssignedListSource { get; private set; }

    public CarControl(GlobalData globalData)
    {
        this.globalData = globalData;

        AvailableListSource = new CollectionViewSource();
        AssignedListSource = new CollectionViewSource();
        cars = [];

        InitializeComponent();
    }

    private void UserControl_Loaded(object sender, RoutedEventArgs e)
    {
        // Loaded can fire more than once, for example when the control is shown again; this check
        // sets up the views, sorting and filters only on the first load.
        if (AvailableListSource.Source != null)
            return;

        // Both sources share one collection, but each CollectionViewSource builds its own view, so
        // the two filters work independently.
        AvailableListSource.Source = AssignedListSource.Source = cars = globalData.Cache.Get<Car>();

        if (cars != null)
        {
            // If the cache returned null there is no view, so sorting and filtering are skipped.
            var availableView = (ListCollectionView)AvailableListSource.View;
            availableView.CustomSort = new ByNameWithParentSorter();
            availableView.Filter = AvailableListFilter;

            var assignedView = (ListCollectionView)AssignedListSource.View;
            assignedView.CustomSort = new ByNameWithParentSorter();
            assignedView.Filter = AssignedListFilter;
        }
    }

    private void AvailableList_MouseDoubleClick(object sender, MouseButtonEventArgs e)
    {
        if (e.ChangedButton == MouseButton.Left)
            AddSelected_Click(null, null);
    }

    private void AddSelected_Click(object sender, RoutedEventArgs e)
    {
        var cardholder = DataContext as Cardholder;
        foreach (Car item in AvailableList.SelectedItems)
        {
            // With no cardholder, the car's CardholderID becomes null and no Cars list is changed.
            item.CardholderID = cardholder?.ID;
            cardholder?.Cars?.Add(item.ID);
        }

        // This re-runs both filters so the moved cars switch lists.
        RefreshFilter();
    }

    private void AddAll_Clicked(object sender, RoutedEventArgs e)
    {
        var cardholder = DataContext as Cardholder;
        foreach (Car car in AvailableList.Items)
        {
            car.CardholderID = cardholder?.ID;
            cardholder?.Cars?.Add(car.ID);
        }

        RefreshFilter();
    }

    private void RemoveSelected_Click(object sender, RoutedEventArgs e)
    {
        var cardholder = DataContext as Cardholder;
        foreach (Car item in AssignedList.SelectedItems)
        {
            item.CardholderID = null;
            cardholder?.Cars.Remove(item.ID);
        }

        RefreshFilter();
    }

    private void RemoveAll_Clicked(object sender, RoutedEventArgs e)
    {
        var cardholder = DataContext as Cardholder;
        foreach (Car car in AssignedList.Items)
        {
            car.CardholderID = null;
            cardholder?.Cars.Remove(car.ID);
        }

        RefreshFilter();
    }

    private void AssignedList_MouseDoubleClick(object sender, MouseButtonEventArgs e)
    {
        if (e.ChangedButton == MouseButton.Left)
            RemoveSelected_Click(null, null);
    }

    private bool AssignedListFilter(object obj)
    {
        var cardholder = DataContext as Cardholder;
        if (!(obj is Car car) || cardholder == null || cardholder.Cars == null)
            return false;

        return cardholder.Cars.Contains(car.ID);
    }

    private bool AvailableListFilter(object obj)
    {
        if (!(obj is Car car) || !(DataContext is Cardholder cardholder))
            return false;

        // A car linked to another cardholder shows in neither list: for example CardholderID 7
        // while this cardholder is 3 and its Cars list lacks the car.
        return !car.CardholderID.HasValue && !cardholder.Cars.Contains(car.ID);
    }

    private void RefreshFilter()
    {
        ListCollectionView view = (ListCollectionView)AvailableListSource.View;
        view?.Refresh();
        view = (ListCollectionView)AssignedListSource.View;
        view?.Refresh();
    }

    public void Reset()
    {
        var cardholder = DataContext as Cardholder;
        if (cardholder == null)
            return;

        // Only CardholderID is cleared and the Cars list is left as it is, so cars in that list
        // stay in the assigned view.
        foreach (Car car in cars?.Where(x => x.CardholderID == cardholder.ID) ?? [])
        {
            car.CardholderID = null;
        }

        RefreshFilter();
    }

    public void AcceptChanges()
    {
        var cardholder = DataContext as Cardholder;
        if (cardholder == null)
            return;

        // The order of these two passes matters. A car removed from Cars loses its link in the
        // first pass, and a car in Cars ends with this ID even if the first pass cleared it.
        foreach (Car car in cars?.Where(x => x.CardholderID == cardholder.ID) ?? [])
        {
            car.CardholderID = null;
        }

        foreach (Car car in cars?.Where(x => cardholder.Cars.Contains(x.ID)) ?? [])
        {
            car.CardholderID = cardholder.ID;
        }
    }

    private void WindowControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
        // A different cardholder changes what both filters return, so the views are refreshed.
        if (e.NewValue is Cardholder)
            RefreshFilter();
    }
}
