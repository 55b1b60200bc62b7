/*
 * A WPF editor for one routing template, which it takes as its DataContext. The operator and
 * time-period lists are filtered by the template's tenant, and both views are refreshed whenever
 * the context or the tenant selection changes. Targets are added or edited through a modal
 * RoutingTargets dialog, which receives these same filtered views and the routing-level list. An
 * edit is made on a clone and copied back only when the dialog is confirmed. Validate pushes the
 * name and tenant bindings to their source so that their validation rules run.
 */
using DevExpress.Xpf.Core;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Markup;
using GalleLin.ClientCommon;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.ClientCommon.WebServiceModels.AlarmEventDefinition;
using GalleLin.ClientCommon.WebServiceModels.SystemAdministration;
using GalleLin.Common;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Models;

namespace GalleLin.Ultra.UI.SystemAdministration
{
    /// <summary>
    /// Interaction logic for RoutingTemplates.xaml
    /// </summary>
    public partial class RoutingTemplates : System.Windows.Controls.UserControl, IValidateForm, IUIType
    {
        /// <summary>
        /// These views are handed to every RoutingTargets dialog this control opens, so the
        /// dialog's lists follow the same tenant filtering as this control.
        /// </summary>
        public CollectionViewSource OperatorsListSource { get; private set; }
        public CollectionViewSource TimePeriodListSource { get; private set; }
        public CollectionViewSource TenantListSource { get; private set; }
        public ObservableCollection<UniversalItem<RoutingLevel>> RoutingLevelSource { get; private set; }

        private readonly GlobalData globalData;

        /// <summary>
        /// The tenant selector is collapsed unless the license has the Enterprise optional feature
        /// enabled.
        /// </summary>
        public Visibility TenantVisibility
        {
            get
            {
                if (!globalData.License.OptionalFeatures.Any(x => x.IsEnabled && x.Feature == OptionalFeatures.Enterprise))
                {
                    return Visibility.Collapsed;
                }
                else
                {
                    return Visibility.Visible;
                }
            }
        }

        public UIInterface UIType { get => UIInterface.RoutingTemplates; }

        public RoutingTemplates(GlobalData globalData)
        {
            this.globalData = globalData;
            // Only Level1 and Level2 are offered, each paired with its description text for
            // display.
            RoutingLevelSource = new ObservableCollection<UniversalItem<RoutingLevel>>();
            RoutingLevelSource.Add(new UniversalItem<RoutingLevel>(RoutingLevel.Level1, RoutingLevel.Level1.GetDescriptionAttribute()));
            RoutingLevelSource.Add(new UniversalItem<RoutingLevel>(RoutingLevel.Level2, RoutingLevel.Level2.GetDescriptionAttribute()));
            OperatorsListSource = new CollectionViewSource();
            TimePeriodListSource = new CollectionViewSource();
            TenantListSource = new CollectionViewSource();
            InitializeComponent();
            DataContextChanged += RoutingTemplates_DataContextChanged;
            
        }

        /// <summary>
        /// A new template can have a different TenantID, so both filtered views are re-evaluated.
        /// When the new value is null nothing is refreshed, since both filters would reject every
        /// item anyway.
        /// </summary>
        private void RoutingTemplates_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue is not null)
            {
                TimePeriodListSource.View.Refresh();
                OperatorsListSource.View.Refresh();
            }
        }

        /// <summary>
        /// UpdateSource makes the validation rules run even on fields the user never touched. Both
        /// bindings are checked without stopping early, so errors on the name and the tenant can
        /// show at the same time.
        /// </summary>
        public Boolean Validate()
        {
            Boolean valid = true;
            BindingExpression expression = TemplateNameBox.GetBindingExpression(DevExpress.Xpf.Editors.TextEditBase.TextProperty);
            expression.UpdateSource();
            if (expression.HasError) { valid = false; }

            BindingExpression expression1 = TenantList.GetBindingExpression(Selector.SelectedValueProperty);
            expression1.UpdateSource();
            if (expression1.HasError) { valid = false; }

            return valid;
        }

        /// <summary>
        /// A period is kept when its InTenantArray holds the template's TenantID or 0. For example,
        /// with TenantID 3, a period with {0} or {3, 7} is kept and one with {5} is dropped. If
        /// there is no template, every item is rejected.
        /// </summary>
        public Boolean TimePeriodFilter(Object Item)
        {
            Boolean result;
            TimePeriod period = Item as TimePeriod;
            RoutingTemplate template = DataContext as RoutingTemplate;
            result = period is not null && template is not null && (period.InTenantArray.Contains(template.TenantID) || period.InTenantArray.Contains(0));
            return result;
        }

        /// <summary>
        /// An operator is kept if it belongs to the template's tenant or is a global admin,
        /// whatever its tenants are.
        /// </summary>
        public Boolean OperatorsFilter(Object Item)
        {
            Boolean result;
            Operator ope = Item as Operator;
            RoutingTemplate template = DataContext as RoutingTemplate;
            result = ope is not null && template is not null && (ope.Tenants.Contains(template.TenantID) || ope.IsGlobalAdmin);
            return result;
        }

        /// <summary>
        /// Changing the tenant changes what both filters accept, so both views are refreshed.
        /// </summary>
        private void TenantList_SelectionChanged(Object sender, SelectionChangedEventArgs e)
        {
            TimePeriodListSource.View.Refresh();
            OperatorsListSource.View.Refresh();
        }

        private void Target_Add(Object sender, RoutedEventArgs e)
        {
            RoutingTemplate template = DataContext as RoutingTemplate;
            if (template is null) { return; }

            RoutingTemplateTarget ta = new RoutingTemplateTarget();
            ta.ID = Int32.MaxValue;

            // The default operator is the first cached operator that belongs to the template's
            // tenant. It falls back to 0 when the cache returns null or no operator matches.
            ta.OperatorID = globalData.Cache.Get<Operator>()?.FirstOrDefault(x =>x.Tenants.Contains(template.TenantID))?.ID ?? 0;

            ta.TimePeriodID = -1;
            ta.RoutingLevel = RoutingLevel.Level1;
            RoutingTargets programDialog = new RoutingTargets(OperatorsListSource,TimePeriodListSource,RoutingLevelSource);
            programDialog.DataContext = ta;
            // The new target is added only when the dialog returns true; on cancel it is simply
            // discarded.
            if (Window.GetWindow(this).ShowChildModal(programDialog) == true)
            {
                template.Targets.Add(ta);
            }
        }

        private void Target_Edit(Object sender, RoutedEventArgs e)
        {
            RoutingTemplateTarget ta = TargetsGrid.SelectedItem as RoutingTemplateTarget;
            if (ta is null) { return; }
            RoutingTargets programDialog = new RoutingTargets(OperatorsListSource, TimePeriodListSource, RoutingLevelSource);
            // The dialog edits a clone, so a cancelled edit leaves the grid row unchanged. On
            // confirm, Update copies the edited values onto the original object.
            programDialog.DataContext = ta.Clone();
            if (Window.GetWindow(this).ShowChildModal(programDialog) == true)
            {
                ta.Update((RoutingTemplateTarget)programDialog.DataContext);
            }
        }
        private void Target_Delete(Object sender, RoutedEventArgs e)
        {
            RoutingTemplate template = DataContext as RoutingTemplate;
            RoutingTemplateTarget ta = TargetsGrid.SelectedItem as RoutingTemplateTarget;
            if (template is null || ta is null) { return; }
            // The target is removed only when the user answers Yes; Yes is also the default
            // button.
            MessageBoxResult result = ThemedMessageBox.Show("Routing Template Configuration", "Do you really want to delete selected target?", MessageBoxButton.YesNo, MessageBoxResult.Yes, new ThemedMessageBoxParameters(MessageBoxImage.Question, false) { Owner = Window.GetWindow(this), ShowActivated = true, AllowTextSelection = true, WindowStartupLocation = WindowStartupLocation.CenterOwner });
            if (result == MessageBoxResult.Yes)
            {
                template.Targets.Remove(ta);
            }
        }

        /// <summary>
        /// Both scroll bars of the parent form's content holder are disabled once this control
        /// loads. If no ITreeForm parent is found, nothing is changed.
        /// </summary>
        private void WindowControl_Loaded(Object sender, RoutedEventArgs e)
        {
            ITreeForm f = this.FindParent<ITreeForm>();  //This wants to find the SystemAdministration type form
            if (f is not null)
            {
                f.ContentHolder.VerticalScrollBarVisibility = ScrollBarVisibility.Disabled;
                f.ContentHolder.HorizontalScrollBarVisibility = ScrollBarVisibility.Disabled;
            }
        }
    }
}
