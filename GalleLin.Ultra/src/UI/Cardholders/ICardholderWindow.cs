/*
 * Contract a cardholder window offers its editing control: a busy indicator with text and a cancel
 * callback for long work (it extends ILongTask), a title, CollectionViewSource lookups and plain
 * lists to bind to, access back to the control, a way to reload custom fields, and whether the
 * window has closed.
 */
using GalleLin.ClientCommon.WebServiceModels.Cardholders;
using GalleLin.Ultra.Controls;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using GalleLin.Ultra.Interfaces;


namespace GalleLin.Ultra.UI.Cardholders
{
    public interface ICardholderWindow : ILongTask
    {
        BusyIndicator BusyIndicator { get; }
        UserControl UIElement { get; }
        /// <summary>
        /// The callback takes the window itself as its argument, so one handler can serve any
        /// window that holds it.
        /// </summary>
        Action<ICardholderWindow> CancelLongOperation { get; set; }
        string Title { get; set; }
        string BusyIndicatorText { get; set; }

        CollectionViewSource BadgeTypeSource { get;}
        CollectionViewSource CardClassSource { get;}
        CollectionViewSource CardFormatSource { get;}
        CollectionViewSource ParkingAssignmentSource { get; }
        CollectionViewSource ParkingDesignationSource { get;}
        CollectionViewSource DepartmentSource { get;}
        CollectionViewSource EmployeeClassSource { get;}
        CollectionViewSource PrimaryLocationSource { get;}
        CollectionViewSource AccessLevelSource { get;}
        CollectionViewSource CarsSource { get; }
        /// <summary>
        /// Unlike the lookups above, tenants and custom fields are plain get-only lists, so there
        /// is no view to sort or filter them.
        /// </summary>
        List<GalleLin.ClientCommon.WebServiceModels.Tenant> TenantsSource { get; }
        List<CardholderCustomField> UserFieldsSource { get; }

        ICardholderControl CardholderCtrl { get; }

        void ReloadUserFields();
        bool WindowClosed { get; }
    }    
}
