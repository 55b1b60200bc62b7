/*
 * Edits a TimePeriod DataContext: its name, its grid of items, its tenant selection and its
 * filtered holiday list. The control attaches to the period's PropertyChanged when the DataContext
 * changes or the control loads, and detaches when the DataContext changes or the control unloads.
 * The subscribed flag stops a second attachment. A change to InTenants brings a mixed selection
 * back to tenant 0 alone, updates each tenant's GlobalNotSelected flag and refreshes the holiday
 * view that FilterByVacation filters. Items are added or edited through TimePeriodItemEdit dialogs
 * taken from the application service provider. Validate pushes the bindings to the source and
 * rejects a period with an empty tenant string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid;
using Microsoft.Extensions.DependencyInjection;
using GalleLin.Common;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces;

namespace GalleLin.Ultra.UI.SystemAdministration
{
    /// <summary>
    /// Логика взаимодействия для TimePeriods.xaml
    /// </summary>
    public partial class TimePeriods : System.Windows.Controls.UserControl, IValidateForm, IUIType
    {
        /// <summary>
        /// True while TimePeriod_PropertyChanged is attached to the current DataContext. Loaded and
        /// DataContextChanged both check it so the handler is attached only once.
        /// </summary>
        private bool subscribed;
        /// <summary>
        /// Owning window, cached on load or fetched lazily before a dialog opens. It supplies the
        /// dialog owner and icon.
        /// </summary>
        private System.Windows.Window parent;
        private readonly GalleLin.Ultra.Models.GlobalData globalData;
        /// <summary>
        /// EnableDisableItems enumerates its Source as Tenant objects to set their
        /// GlobalNotSelected flags.
        /// </summary>
        public System.Windows.Data.CollectionViewSource TenantListSource { get; private set; }
        /// <summary>
        /// VacationRefresh refreshes its View so that the FilterByVacation result is applied again.
        /// </summary>
        public System.Windows.Data.CollectionViewSource HolidayListSource { get; private set; }
        public System.Windows.Visibility TenantVisibility
        {
            get
            {
                // Visible only when the license lists the Tenants optional feature as enabled.
                if (!globalData.License.OptionalFeatures.Any(x => x.IsEnabled && x.Feature == GalleLin.Common.OptionalFeatures.Tenants))
                {
                    return System.Windows.Visibility.Collapsed;
                }
                return System.Windows.Visibility.Visible;
            }
        }

        public UIInterface UIType => UIInterface.EditRegular;

        public TimePeriods(Models.GlobalData globalData)
        {
            this.globalData = globalData;
            TenantListSource = new();
            HolidayListSource = new();
            subscribed = false;
            InitializeComponent();
        }

        private void Control_Unloaded(object sender, System.Windows.RoutedEventArgs e)
        {
            if (DataContext is ClientCommon.WebServiceModels.SystemAdministration.TimePeriod tp && subscribed)
            {
                tp.PropertyChanged -= TimePeriod_PropertyChanged;
                subscribed = false;
            }
        }

        private void TimePeriod_PropertyChanged(object? sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == (nameof(ClientCommon.WebServiceModels.SystemAdministration.TimePeriod.InTenants)))
            {
                if (sender is not ClientCommon.WebServiceModels.SystemAdministration.TimePeriod tp)
                {
                    return;
                }
                var intenants = tp.InTenantArray;
                // Example: InTenantArray {0, 3} has two entries and includes 0, so InTenants is
                // reset to "0". The reset is queued through the Dispatcher so it runs after the
                // current change notification has finished.
                if (intenants.Count() > 1 && intenants.Contains(0))
                {
                    Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() => tp.InTenants = "0"));
                }
                // The queued reset has not run yet here, so the flags use the selection as it
                // currently stands.
                EnableDisableItems(tp.InTenantArray);
                VacationRefresh();
            }
        }

        /// <summary>
        /// Tenant 0 always gets GlobalNotSelected true. Every other tenant gets false when 0 is
        /// selected and true otherwise. Example: {0} gives tenant 0 true and tenant 5 false, while
        /// {5} gives true for all. A null Source changes nothing.
        /// </summary>
        private void EnableDisableItems(IEnumerable<int> tenants)
        {
            var global = tenants.Contains(0);
            foreach (ClientCommon.WebServiceModels.Tenant item in (TenantListSource.Source as IEnumerable<ClientCommon.WebServiceModels.Tenant>) ?? Array.Empty<ClientCommon.WebServiceModels.Tenant>())
            {
                if (item.ID != 0)
                {
                    item.GlobalNotSelected = !global;
                }
                else
                {
                    item.GlobalNotSelected = true;
                }
            }
        }

        private void VacationRefresh()
        {
            // View stays null until HolidayListSource has a source, and then nothing is refreshed.
            if (HolidayListSource.View != null)
            {
                HolidayListSource.View.Refresh();
                // Clearing and re-creating the binding makes the list read VacationsList again
                // against the items that the refreshed filter left.
                System.Windows.Data.BindingOperations.ClearBinding(VacationList, ListBoxEdit.EditValueProperty);
                System.Windows.Data.BindingOperations.SetBinding(VacationList, ListBoxEdit.EditValueProperty, new System.Windows.Data.Binding(nameof(ClientCommon.WebServiceModels.SystemAdministration.TimePeriod.VacationsList)));
            }
        }

        private void Control_DataContextChanged(object sender, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            // The old period is detached first, so its later changes no longer reach this control.
            if (e.OldValue is ClientCommon.WebServiceModels.SystemAdministration.TimePeriod oldTp)
            {
                oldTp.PropertyChanged -= TimePeriod_PropertyChanged;
                DCDWarning.Visibility = System.Windows.Visibility.Collapsed;
                subscribed = false;
            }
            if (e.NewValue is ClientCommon.WebServiceModels.SystemAdministration.TimePeriod tp)
            {
                tp.PropertyChanged += TimePeriod_PropertyChanged;
                subscribed = true;
                EnableDisableItems(tp.InTenantArray);
                // The binding is built only once. Its path is relative, so it follows every later
                // DataContext.
                if (DCDWarning.GetBindingExpression(UIElement.VisibilityProperty) == null)
                {
                    // TimePeriodItems.Count is fed through DCDWarningConverter one-way, so the
                    // warning updates as items are added or removed.
                    System.Windows.Data.Binding b = new(nameof(ClientCommon.WebServiceModels.SystemAdministration.TimePeriod.TimePeriodItems) + ".Count")
                    {
                        Converter = new Converters.DCDWarningConverter(),
                        Mode = System.Windows.Data.BindingMode.OneWay,
                    };
                    DCDWarning.SetBinding(UIElement.VisibilityProperty, b);
                }
                VacationRefresh();
                // A period whose ID equals int.MaxValue skips this. Any other period ends its
                // pending edit and opens a fresh one from the current values.
                if (tp.ID < int.MaxValue)
                {
                    tp.EndEdit();
                    tp.BeginEdit();
                }
            }
            else
            {
                // Any DataContext that is not a TimePeriod counts as an empty selection, so every
                // tenant's GlobalNotSelected flag becomes true.
                EnableDisableItems(Array.Empty<int>());
            }
        }

        private void TimePeriodsControl_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            parent = System.Windows.Window.GetWindow(this);
            // The period is attached again here after Unloaded has detached it, for example when
            // the control is loaded again with the same DataContext.
            if (!subscribed && this.DataContext is ClientCommon.WebServiceModels.SystemAdministration.TimePeriod tp)
            {
                tp.PropertyChanged += TimePeriod_PropertyChanged;
                subscribed = true;
            }

            // Only when the control sits inside an ITreeForm are that form's content scroll bars
            // turned off.
            var tree = this.FindParent<ITreeForm>();
            if (tree == null)
            {
                return;
            }
            tree.ContentHolder.VerticalScrollBarVisibility = System.Windows.Controls.ScrollBarVisibility.Disabled;
            tree.ContentHolder.HorizontalScrollBarVisibility = System.Windows.Controls.ScrollBarVisibility.Disabled;
        }

        private void TimePeriodItem_Add(object sender, System.Windows.RoutedEventArgs e)
        {
            var tp = (ClientCommon.WebServiceModels.SystemAdministration.TimePeriod)DataContext;

            ClientCommon.WebServiceModels.SystemAdministration.TimePeriodItem tpi = new();
            // The new ID is one below the smallest existing ID, capped so it starts from -1.
            // Example: IDs {4, 7} give min 4, capped to 0, so -1. IDs {-2, 5} give -3, and an
            // empty list gives -1.
            int min = 0;
            if (tp.TimePeriodItems.Count > 0)
            {
                min = tp.TimePeriodItems.Min(x => x.ID);
            }
            if (min > 0)
            {
                min = 0;
            }
            tpi.ID = min - 1;

            TimePeriodItemEdit window = ((App)System.Windows.Application.Current).serviceProvider.GetService<TimePeriodItemEdit>()!;
            if (parent == null)
            {
                this.parent = System.Windows.Window.GetWindow(this);
            }
            window.Icon = parent.Icon;
            window.DataContext = tpi;
            // The item joins the period only when the dialog returns true. A cancelled item is
            // discarded.
            if (WindowExtention.ShowChildModal(parent, window) == true)
            {
                tp.TimePeriodItems.Add(tpi);
                // The result is ignored here. The call only pushes the grid binding so that errors
                // appear.
                TimePeriodItemsGrid_Validate();
            }
        }
        private bool TimePeriodItemsGrid_Validate()
        {
            var success = true;
            // UpdateSource runs the ItemsSource binding's validation, and HasError reports whether
            // any rule failed.
            var be = TimePeriodItemsGrid!.GetBindingExpression(GridControl.ItemsSourceProperty)!;
            be.UpdateSource();
            if (be.HasError)
            {
                success = false;
            }
            return success;
        }
        private void TimePeriodItem_Edit(object sender, System.Windows.RoutedEventArgs e)
        {
            GalleLin.Ultra.UI.SystemAdministration.TimePeriodItemEdit window = ((App)System.Windows.Application.Current).serviceProvider.GetService<GalleLin.Ultra.UI.SystemAdministration.TimePeriodItemEdit>()!;
            if (parent == null)
            {
                this.parent = System.Windows.Window.GetWindow(this);
            }
            window.Icon = parent.Icon;
            // The dialog edits a clone, so Cancel leaves the grid row untouched. On OK, Update
            // copies the clone's values into the selected item.
            window.DataContext = ((ClientCommon.WebServiceModels.SystemAdministration.TimePeriodItem)TimePeriodItemsGrid!.SelectedItem!).Clone();
            if (WindowExtention.ShowChildModal(parent, window) == true)
            {
                ((ClientCommon.WebServiceModels.SystemAdministration.TimePeriodItem)this.TimePeriodItemsGrid!.SelectedItem!).Update((ClientCommon.WebServiceModels.SystemAdministration.TimePeriodItem)window.DataContext);
            }
        }

        private void TimePeriodItem_Delete(object sender, System.Windows.RoutedEventArgs e)
        {
            // The item is removed only when the user answers Yes.
            if (ThemedMessageBox.Show("Time Period Configuration", "Do you really want to delete selected Time Period Item?", System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxResult.Yes, new ThemedMessageBoxParameters(System.Windows.MessageBoxImage.Question) { Owner = System.Windows.Window.GetWindow(this), AllowTextSelection = true, ShowActivated = true, WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner }) == System.Windows.MessageBoxResult.Yes)
            {
                ((ClientCommon.WebServiceModels.SystemAdministration.TimePeriod)DataContext).TimePeriodItems.Remove((ClientCommon.WebServiceModels.SystemAdministration.TimePeriodItem)TimePeriodItemsGrid!.SelectedItem!);
                TimePeriodItemsGrid_Validate();
            }
        }

        public bool Validate()
        {
            var success = true;
            var be = TimePeriodNameBox!.GetBindingExpression(TextEdit.TextProperty)!;
            be.UpdateSource();
            if (be.HasError)
            {
                success = false;
            }

            // Every check runs even after an earlier one fails, so every failing binding shows its
            // error at once.
            if (!TimePeriodItemsGrid_Validate())
            {
                success = false;
            }
            // A null InTenants or a non-TimePeriod DataContext gives null instead of 0, so only an
            // empty string fails this check.
            if ((this.DataContext as ClientCommon.WebServiceModels.SystemAdministration.TimePeriod)?.InTenants?.Length == 0)
            {
                success = false;
                ThemedMessageBox.Show("Time Period edit", "No one tenants assigned to this time period.", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxResult.OK, new ThemedMessageBoxParameters(System.Windows.MessageBoxImage.Stop) { Owner = System.Windows.Window.GetWindow(this), AllowTextSelection = true, ShowActivated = true, WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner });
            }
            return success;
        }

        /// <summary>
        /// A holiday passes when HolidayLength is above 1 and it either has InTenants "0" or shares
        /// a tenant with the period. Example: holiday tenants {2, 3} and period tenants {3}
        /// intersect on 3, so the holiday is included. A period of {0} with a holiday of {2} has no
        /// overlap and excludes it.
        /// </summary>
        public bool FilterByVacation(object Item)
        {
            if (Item is not ClientCommon.WebServiceModels.SystemAdministration.Holiday holiday || this.DataContext is not ClientCommon.WebServiceModels.SystemAdministration.TimePeriod tp)
            {
                return false;
            }
            IEnumerable<int> holidayTenants = GalleLin.Common.Converter.StringToArrayOfInt(holiday.InTenants);
            IEnumerable<int> periodTenants = GalleLin.Common.Converter.StringToArrayOfInt(tp.InTenants);
            return ((ClientCommon.WebServiceModels.SystemAdministration.Holiday)Item).HolidayLength > 1 && (holiday.InTenants == "0" || holidayTenants.Intersect(periodTenants).Count() > 0);
        }
    }
}
