/*
 * Shows a grid of user rights for one hardware type, hiding the tenant-editing right unless the
 * multi-tenancy feature is licensed. Setting OperatorRightSource rebinds GridSource and applies
 * the row filter and OperatorRightSorter to its view again.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using GalleLin.Common;
using GalleLin.ClientCommon;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.Ultra.Models;

namespace GalleLin.Ultra.UI.SystemAdministration;

public partial class OperatorLevelRightControl
{
    /// <summary>
    /// Defaults to null. The change callback does the rebinding, so assigning a new collection is
    /// what refreshes the grid.
    /// </summary>
    public static readonly DependencyProperty OperatorRightSourceProperty = DependencyProperty.Register(nameof(OperatorRightSource), typeof(ObservableCollection<UserRight>), typeof(OperatorLevelRightControl), new PropertyMetadata(null, OnOperatorRightSourceChanged));    
    private readonly GlobalData globalData;

    public bool TenantVisibility { get; private set; }      

    private static void OnOperatorRightSourceChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
    {
        if (source is not OperatorLevelRightControl op)
        {
            return;
        }
        
        // Assigning Source gives the CollectionViewSource a new view, so the filter and sort are
        // set on it again each time.
        op.GridSource.Source = op.OperatorRightSource;
        if (op.GridSource.View is ListCollectionView view)
        {
            view.Filter = null;
            view.Filter = op.RowFilter;
            view.CustomSort = new OperatorRightSorter();
        }
    }
    
    public ObservableCollection<UserRight>? OperatorRightSource
    {
        get{ return (ObservableCollection<UserRight>?)GetValue(OperatorRightSourceProperty); }
        set{ SetValue(OperatorRightSourceProperty, value); }
    }
    public HardwareType HardwareType { get; set; }     

    public CollectionViewSource GridSource { get; private set; }

    public OperatorLevelRightControl(GlobalData globalData)
    {
        this.globalData = globalData;
        GridSource = new CollectionViewSource();
        // TenantVisibility is read from the license once, here, and stays false in design mode.
        if (!DesignerProperties.GetIsInDesignMode(this))
        {
            TenantVisibility = globalData.License.OptionalFeatures.Any(x => x.IsEnabled && x.Feature == OptionalFeatures.MultiTenancy);
        }
        
        InitializeComponent();
    }

    /// <summary>
    /// Keeps only UserRight items of the control's HardwareType. The EditTenants page is also
    /// dropped while TenantVisibility is false.
    /// </summary>
    private bool RowFilter(object Item)
    {
        if (Item is not UserRight operatorItem)
        {
            return false;
        }

        if (!TenantVisibility && operatorItem.Page == UIInterface.EditTenants)
        {
            return false;
        }

        return operatorItem.HardwareType == HardwareType;
    }
}
