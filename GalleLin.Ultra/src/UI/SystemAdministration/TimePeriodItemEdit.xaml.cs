/*
 * Edits one time period item, set as the DataContext, as a modal dialog that uses the window's WPF
 * BindingGroup as a transaction. Each new DataContext starts an edit. OK closes with DialogResult
 * true only when the commit succeeds, and Cancel rolls the fields back. Failures of rules other
 * than the required rule raise a message box when they appear. Checking all-day fills empty time
 * bounds from PublicConst.FakeDate, and the tenants list shows only when the license check for
 * door and elevator hardware passes.
 */
using System;
using DevExpress.Xpf.Core;
using GalleLin.Common;
using GalleLin.Ultra.Validators;

namespace GalleLin.Ultra.UI.SystemAdministration
{
    /// <summary>
    /// Interaction logic for TimePeriodItemEdit.xaml
    /// </summary>
    public partial class TimePeriodItemEdit : ThemedWindow
    {
        public System.Windows.Visibility TenantsListVisibility
        {
            get
            {
                // The license check over Door and Elevator decides the result: Collapsed when it
                // fails, Visible otherwise.
                if (!globalData.License.IsHardwareEnabled([LicenseFeature.Door, LicenseFeature.Elevator]))
                {
                    return System.Windows.Visibility.Collapsed;
                }
                return System.Windows.Visibility.Visible;
            }
        }
        private readonly GalleLin.Ultra.Models.GlobalData globalData;
        public TimePeriodItemEdit(Models.GlobalData globalData)
        {
            this.globalData = globalData;
            InitializeComponent();
        }

        private void ValidationError(object sender, System.Windows.Controls.ValidationErrorEventArgs e)
        {
            // Required-rule failures are skipped, so an empty mandatory field raises no popup.
            if (e.Error.RuleInError is RequiredValidationRule)
            {
                return;
            }
            // Only Added errors are shown, so the message does not appear again when the error is
            // removed after the value becomes valid.
            if (e.Action == System.Windows.Controls.ValidationErrorEventAction.Added)
            {
                ThemedMessageBox.Show("Time Period Item validation", e.Error.ErrorContent.ToString() ?? string.Empty, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxResult.OK, new ThemedMessageBoxParameters(System.Windows.MessageBoxImage.Stop) { Owner = System.Windows.Window.GetWindow(this), AllowTextSelection = true, ShowActivated = true, WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner });
            }
        }
        private void Window_DataContextChanged(object sender, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            // A new edit starts on every DataContext change, so Cancel_Click's CancelEdit returns
            // to the values the item had when it was assigned.
            BindingGroup.BeginEdit();
        }

        private void IsAllDayCheckBox_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            var tmp = (ClientCommon.WebServiceModels.SystemAdministration.TimePeriodItem)DataContext;
            // Only empty editors are filled, so times the user already typed are kept.
            if (TimeToBox.EditValue == null)
            {
                tmp.TimeTo = DateTime.MinValue;
                // The final end value is FakeDate plus 23 hours and 59 minutes, i.e. 23:59 on that
                // date.
                tmp.TimeTo = PublicConst.FakeDate.AddHours(23).AddMinutes(59);
            }
            if (TimeFromBox.EditValue == null)
            {
                tmp.TimeFrom = DateTime.MinValue;
                tmp.TimeFrom = PublicConst.FakeDate;
            }
        }

        private void OK_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // When any rule in the group fails, CommitEdit returns false and the window stays open
            // with its pending edits.
            if (!BindingGroup.CommitEdit())
            {
                return;
            }
            DialogResult = true;
            Close();
        }

        private void Cancel_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            //Cancel Changes
            BindingGroup.CancelEdit();
            DialogResult = false;
            Close();
        }
    }
}
