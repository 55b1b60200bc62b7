/*
 * Edits a scheduled operator command by hosting an OperatorCommand control supplied by the caller
 * next to this control's own schedule fields. The hosted control is bound to the HotCommand of
 * this control's DataContext, and Cancel and Validate are forwarded to it. Validate checks the
 * schedule name, the hosted command and the schedule control, then copies the tenant from the
 * command onto the schedule.
 */
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Threading;
using GalleLin.Common;
using GalleLin.Ultra.Controls;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.ViewModels.Settings.Schedules;

namespace GalleLin.Ultra.UI.Settings
{
	public partial class ScheduledOperatorCommand : UserControl, IValidateForm, IUIType, ICancelForm
	{
		private readonly OperatorCommand operatorCommand;

		public ScheduledOperatorCommand(OperatorCommand operatorCommandControl)
		{
			operatorCommand = operatorCommandControl;
			this.InitializeComponent();

			operatorCommand.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
			operatorCommand.Width = 450;
			operatorCommand.Margin = new System.Windows.Thickness(5, 0, 5, 0);
			this.ControlsHolder.Children.Add(operatorCommand);

			// A binding on DataContext itself resolves against the parent's DataContext, so the
			// hosted control edits the HotCommand of the schedule shown here.
			operatorCommand.SetBinding(System.Windows.FrameworkElement.DataContextProperty, new System.Windows.Data.Binding("HotCommand"));
		}

        public GalleLin.Common.UIInterface UIType =>  UIInterface.ScheduleOperatorCommand;

        public void Cancel()
        {
			operatorCommand.Cancel();
        }

        public bool Validate()
        {
            bool retVal = true;

            BindingExpression textBinding = ScheduleNameBox.GetBindingExpression(DevExpress.Xpf.Editors.TextEdit.TextProperty);
            // Pushing the typed text to the source now runs the binding's validation immediately,
            // so HasError reflects the current name.
            textBinding.UpdateSource();

            if (textBinding.HasError)
            {
                retVal = false;
            }

            // The non-short-circuit &= makes every validator run even after an earlier failure, so
            // each one gets to report its errors.
            retVal &= operatorCommand.Validate();

            retVal &= ScheduleCtl.Validate();

            if (this.DataContext is OperatorCommandSchedule operatorCommandSchedule)
            {
                // The tenant is taken from HotCommand when one is set and otherwise left
                // unchanged; this runs even when validation failed.
                operatorCommandSchedule.TenantID = operatorCommandSchedule.HotCommand?.TenantID ?? operatorCommandSchedule.TenantID;
            }

            return retVal;
        }

    }
}
