/*
 * Code-behind for a WPF holiday editor control whose data context is a Holiday. The constructor
 * builds the lists for the occurrence, month and weekday pickers. It also hides the holiday list
 * columns when the license lacks that feature. The holiday's PropertyChanged handler is attached
 * on data context change and on Load, and removed on context change and Unload; the subscribed
 * flag stops it being attached twice. Tenant 0 acts as a global choice: selecting it together with
 * other tenants resets the selection to "0", and it switches off GlobalNotSelected on every other
 * tenant row. Validate pushes editor values into their bindings and checks that a tenant is
 * assigned.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

using DevExpress.Xpf.Core;

using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.ClientCommon.WebServiceModels.SystemAdministration;
using GalleLin.Common;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Helpers;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Models;
using GalleLin.Ultra.ViewModels.SystemAdministration;
using DayOfWeek = GalleLin.Common.DayOfWeek;

namespace GalleLin.Ultra.UI.SystemAdministration;

/// <summary>
/// Interaction logic for Holidays.xaml
/// </summary>
public partial class Holidays : IValidateForm, IUIType
{
    private readonly GlobalData globalData;
    /// <summary>
    /// True while HolidayClass_PropertyChanged is attached to the current Holiday, so Loaded adds
    /// no second handler and Unloaded removes only one that was added.
    /// </summary>
    private bool subscribed;

    /// <summary>
    /// Visible only when the license holds an enabled optional feature of the TenentDatabase kind.
    /// </summary>
    public Visibility TenantVisibility => globalData.License.OptionalFeatures.Any(x => x.IsEnabled && x.Feature == OptionalFeatures.TenentDatabase) ? Visibility.Visible : Visibility.Collapsed;
    public Visibility HolidayListVisibility => globalData.License.IsHardwareEnabled(LicenseFeature.HolidayList, LicenseFeature.HolidayListView) ? Visibility.Visible : Visibility.Collapsed;
    public Visibility HolidayLengthVisibility => globalData.License.IsHardwareEnabled(LicenseFeature.HolidayList, LicenseFeature.HolidayLength) ? Visibility.Visible : Visibility.Collapsed;

    public ObservableCollection<OccurrenceItem> OccurrenceSource { get; private set; }

    public ObservableCollection<DayOfWeekItem> DayOfWeekSource { get; private set; }

    public ObservableCollection<MonthItem> MonthSource { get; private set; }

    public CollectionViewSource TenantListSource { get; private set; }

    public Holidays(GlobalData globalData)
    {
        this.globalData = globalData;
        // Unknown is left out of the occurrence and month lists, while every DayOfWeek value is
        // listed.
        this.OccurrenceSource = [];
        foreach (HolidayOccurrence holidayOccurrence in Enum.GetValues<HolidayOccurrence>())
            if (holidayOccurrence != HolidayOccurrence.Unknown)
                this.OccurrenceSource.Add(new OccurrenceItem()
                {
                    Value = holidayOccurrence,
                    Text = holidayOccurrence.GetDescriptionAttribute(),
                });
        this.MonthSource = [];
        foreach (Month month in Enum.GetValues<Month>())
            if (month != Month.Unknown)
                this.MonthSource.Add(new MonthItem()
                {
                    Value = month,
                    Text = month.ToString(),
                });
        this.DayOfWeekSource = [];
        foreach (DayOfWeek day in Enum.GetValues<DayOfWeek>())
            this.DayOfWeekSource.Add(new DayOfWeekItem()
            {
                Value = day,
                Text = day.ToString(),
            });
        this.subscribed = false;
        this.TenantListSource = new CollectionViewSource();
        InitializeComponent();
        // Runs after InitializeComponent, which creates the named columns; zero widths hide the
        // list and its separator.
        if (HolidayListVisibility == Visibility.Collapsed)
        {
            HolidayListColumn.Width = new GridLength(0);
            SeparatorColumn.Width = new GridLength(0);
        }
    }

    public UIInterface UIType => UIInterface.SystemAdmin;

    public bool Validate()
    {
        bool isValid = true;
        // UpdateSource pushes the editor's current text through the binding, so a validation error
        // shows up even if the user never left the field.
        var bindingExpression = HolidayNameBox.GetBindingExpression(DevExpress.Xpf.Editors.TextEditBase.TextProperty);
        bindingExpression.UpdateSource();
        if (bindingExpression.HasError) isValid = false;
        // The date is only checked while its editor is enabled.
        if (HolidayDate.IsEnabled)
        {
            bindingExpression = HolidayDate.GetBindingExpression(DevExpress.Xpf.Editors.BaseEdit.EditValueProperty);
            bindingExpression.UpdateSource();
            if (bindingExpression.HasError) isValid = false;
        }
        // Only an InTenants of length zero fails here; when the context is not a Holiday or
        // InTenants is null, the lifted comparison is false and no warning appears.
        if ((this.DataContext as Holiday)?.InTenants?.Length <= 0)
        {
            isValid = false;
            ThemedMessageBox.Show("Holiday edit", "No one tenants assigned to this holiday.", 
                MessageBoxButton.OK, MessageBoxResult.OK, new ThemedMessageBoxParameters(MessageBoxImage.Warning)
                {
                    Owner = Window.GetWindow(this),
                    ShowActivated = true,
                    AllowTextSelection = true,
                    WindowStartupLocation = WindowStartupLocation.CenterOwner
                });
        }
        return isValid;
    }

    private void HolidaysControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
        // Detaches from the previous holiday so edits to it no longer reach this control.
        if (e.OldValue is Holiday oldHodiday)
        {
            oldHodiday.PropertyChanged -= HolidayClass_PropertyChanged;
            subscribed = false;
        }
        if (e.NewValue is Holiday holiday)
        {
            holiday.PropertyChanged += HolidayClass_PropertyChanged;
            subscribed = true;
            EnableDisableItems(holiday.InTenantsAsArray);
        }
        else
        {
            // With no holiday, isGlobal is false, so every tenant other than 0 gets
            // GlobalNotSelected set to true.
            EnableDisableItems([]);
        }
    }

    private void HolidayClass_PropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        if (e.PropertyName == nameof(Holiday.InTenants))
        {
            if (sender is not Holiday holiday) return;
            var holidays = holiday.InTenantsAsArray.ToArray();
            // Example: a selection of 0 and 3 has two entries including 0, so it is reset to "0"
            // alone. BeginInvoke defers that assignment until the current change notification has
            // finished, rather than running inside it.
            if (holidays.Length > 1 && holidays.Contains(0))
            {
                this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, () =>
                {
                    holiday.InTenants = "0";
                });
            }
            else
                EnableDisableItems(holiday.InTenantsAsArray);
        }
    }

    private void EnableDisableItems(IEnumerable<int> tenants)
    {
        var isGlobal = tenants.Contains(0);
        // A Source that is null or not a Tenant sequence leaves the loop empty.
        foreach (Tenant tenant in this.TenantListSource.Source as IEnumerable<Tenant> ?? [])
        {
            // Example: selection [0] makes isGlobal true, so tenant 3 gets false; selection [3]
            // gives tenant 3 true. Tenant 0 always gets true.
            if (tenant.ID != 0)
                tenant.GlobalNotSelected = !isGlobal;
            else tenant.GlobalNotSelected = true;
        }
    }

    private void HolidaysControl_Unloaded(object sender, RoutedEventArgs e)
    {
        // Unsubscribes only if Loaded or a context change attached the handler.
        if (this.DataContext is Holiday holiday && subscribed)
        {
            holiday.PropertyChanged -= HolidayClass_PropertyChanged;
            subscribed = false;
        }
    }

    private void HolidaysControl_Loaded(object sender, RoutedEventArgs e)
    {
        if (this.DataContext is Holiday holiday && !subscribed)
        {
            holiday.PropertyChanged += HolidayClass_PropertyChanged;
            subscribed = true;
        }
        // Without an enclosing ITreeForm, nothing more is done; otherwise its ContentHolder's
        // scroll bars are disabled.
        if (this.FindParent<ITreeForm>() is not ITreeForm parent) return;
        
        parent.ContentHolder.VerticalScrollBarVisibility = ScrollBarVisibility.Disabled;
        parent.ContentHolder.HorizontalScrollBarVisibility = ScrollBarVisibility.Disabled;
    }
}
