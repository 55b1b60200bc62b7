/*
 * A WPF editor for an access-control schedule. The constructor fills the schedule type choices
 * from every ScheduleType value, labelled with its description text. TenantVisibility shows tenant
 * fields only when the licence enables multitenancy. Validate pushes the name, the day-of-week
 * check boxes and four contact-time check boxes into their binding sources. It reports whether any
 * of them failed validation.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using GalleLin.ClientCommon.WebServiceModels.AssaAbloy;
using System.Collections.ObjectModel;
using DevExpress.Xpf.Editors;
using GalleLin.Ultra.Models;
using GalleLin.Ultra.Extentions;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.Common.AssaAbloy;

namespace GalleLin.Ultra.UI.HardwareConfiguration.AssaAbloy
{
    /// <summary>
    /// Interaction logic for Schedules.xaml
    /// </summary>
    public partial class Schedules : UserControl, Interfaces.IValidateForm, Interfaces.IUIType
    {




        public CollectionViewSource TenantListSource { get; private set; }
        private readonly GlobalData globalData;
        /// <summary>
        /// Holds the ScheduleTypeList entries built in the constructor; it is what XAML can bind to
        /// for the choice list.
        /// </summary>
        public CollectionViewSource ScheduleTypeListSource { get; private set; }
        public System.Collections.ObjectModel.ObservableCollection<UniversalItem<ScheduleType>> ScheduleTypeList { get; private set; }
        public Visibility TenantVisibility
        {
            get
            {
                // The tenant selector stays collapsed unless at least one licence feature entry is
                // Multitenancy with IsEnabled true. An empty feature list therefore hides it.
                if (!globalData.License.OptionalFeatures.Any(x => x.IsEnabled == true && x.Feature == Common.OptionalFeatures.Multitenancy))
                {
                    return Visibility.Collapsed;
                }
                return Visibility.Visible;
            }
        }
        public Common.UIInterface UIType
        {
            get
            {
                return Common.UIInterface.AssaAbloySchedules;
            }
        }
        public Schedules(GlobalData globalData)
        {
            this.globalData = globalData;
            // The view sources and the list are created before InitializeComponent, so they
            // already exist when the XAML is built.
            ScheduleTypeListSource = new CollectionViewSource();
            this.TenantListSource = new CollectionViewSource();
            ScheduleTypeList = new ObservableCollection<UniversalItem<ScheduleType>> { };
            // Each enum value becomes one item pairing the value with its description attribute
            // text.
            foreach (ScheduleType item in Enum.GetValues(typeof(ScheduleType)))
            {
                ScheduleTypeList.Add(new UniversalItem<ScheduleType>(item, Common.AttributeHelper.GetDescriptionAttribute(item)));
            }
            ScheduleTypeListSource.Source = ScheduleTypeList;
            InitializeComponent();
        }

        public bool Validate()
        {
            bool rtnValue = true;
            // UpdateSource runs the binding's validation, which sets HasError; the form is only
            // checked, not saved.
            var exp = ScheduleName.GetBindingExpression(TextEdit.TextProperty);

            exp.UpdateSource();
            if (exp.HasError)
            {
                rtnValue = false;
            }
            // Only CheckBox children of the day panel are validated; any other element in it is
            // skipped.
            foreach (var child in DayOfWeekPanel.Children)
            {
                //its a check box
                if (child is CheckBox)
                {
                    var expr = ((CheckBox)child).GetBindingExpression(ToggleButton.IsCheckedProperty);
                    expr.UpdateSource();
                    if (expr.HasError)
                    {
                        rtnValue = false;
                    }
                }
            }
            // Each contact-time flag is checked separately with no early return. Every binding is
            // updated and shows its own error state even after an earlier one failed.
            var expr1 = ContactTime1Enabled.GetBindingExpression(ToggleButton.IsCheckedProperty);

            expr1.UpdateSource();
            if (expr1.HasError)
            {
                rtnValue = false;
            }
            var expr2 = ContactTime2Enabled.GetBindingExpression(ToggleButton.IsCheckedProperty);

            expr2.UpdateSource();
            if (expr2.HasError)
            {
                rtnValue = false;
            }
            var expr3 = ContactTime3Enabled.GetBindingExpression(ToggleButton.IsCheckedProperty);

            expr3.UpdateSource();
            if (expr3.HasError)
            {
                rtnValue = false;
            }
            var expr4 = ContactTime4Enabled.GetBindingExpression(ToggleButton.IsCheckedProperty);

            expr4.UpdateSource();
            if (expr4.HasError)
            {
                rtnValue = false;
            }
            // True only if none of the bindings checked above reported an error.
            return rtnValue;
        }
    }
}
