/*
 * Edits one operator record inside a tree-form wrapper, which it finds when it loads. The
 * constructor reads the license, the TFA setting and this page's operator right, and from them
 * sets which TFA, push-notification and tenant options show and whether deleting is allowed. When
 * the DataContext becomes an Operator, ValidateOperator is attached as that operator's validation
 * callback; Validate later pushes pending text-box input and reads the operator's errors. Clearing
 * a TFA token asks for confirmation, then wraps the service call in the form's long-task
 * indicator. Unloading restores scrolling and clears the cached password policy.
 */
using System.ComponentModel;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Text.RegularExpressions;
using System;
using DevExpress.Xpf.Docking;
using Microsoft.Extensions.DependencyInjection;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Models;
using GalleLin.Ultra.Interfaces.ServerClient.SystemAdministration;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.Common;

namespace GalleLin.Ultra.UI.SystemAdministration
{
    /// <summary>
    /// Interaction logic for Operators.xaml
    /// </summary>
    public partial class Operators : UserControl, IValidateForm, IUIType
    {
        public bool DomainNamePresent => globalData.DomainNamePresent;
        private readonly GlobalData globalData;
        /// <summary>
        /// Form wrapper for this user control
        /// </summary>
        private ITreeForm form;
        /// <summary>
        /// Set only in the constructor, from this page's operator right. DataContextChanged reads
        /// it to decide whether the delete button may be shown.
        /// </summary>
        bool DeleteEnabled = false;
        public Operators(GlobalData globalData)
        {
            this.globalData = globalData;

            // TFA options show only when the license has TFA enabled. If it does not,
            // AllowChangeTFASettings keeps its default of true. If it does, the setting is locked
            // whenever TFA is required for all operators.
            if (!globalData.License.OptionalFeatures.Any(x => x.IsEnabled && x.Feature == OptionalFeatures.TFA))
            {
                TFAOptionsVisibility = Visibility.Collapsed;
            }
            else
            {
                TFAOptionsVisibility = Visibility.Visible;
                AllowChangeTFASettings = !this.globalData.TFARequiredForAllOperators;
            }

            // Push-notification options show only if the license has a MobileServiceCount hardware
            // entry with a quantity above zero.
            this.EnablePushNotificationsVisibility = this.globalData.License.Hardware.Any(x => x.Hardware == LicenseFeature.MobileServiceCount && x.Quantity > 0)
                ? Visibility.Visible : Visibility.Collapsed;

            // The sources are created before InitializeComponent, so they already exist when the
            // markup loads.
            TenantsListSource = new CollectionViewSource();
            PrivelegeListSource = new CollectionViewSource();
            OperatorEventFilterSource = new CollectionViewSource();
            EventColorSchemeSource = new CollectionViewSource();
            InitializeComponent();

            // Global admin sign
            this.IsGlobalAdmin.Visibility = globalData.Operator.IsGlobalAdmin ? Visibility.Visible : Visibility.Collapsed;
            // With no rights data or no entry for this page, right is null and deleting stays
            // disabled.
            var right = this.globalData.OperatorRights?
                .OperatorRights?.FirstOrDefault(x => x.Page == UIInterface.Operators);
            if (right?.Right == Rights.Manage || right?.Right == Rights.Admin)
            {
                this.DeleteEnabled = true;
            }
        }

        private void WindowControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // If the context changes before Loaded has found the form, this returns early and no
            // validator is attached.
            if (form == null)
                return;
            form.ShowHideButtons(this);

            if (e.NewValue is Operator o)
            {
                // The names are compared case-insensitively, so an operator signed in as "Admin"
                // who opens "admin" cannot delete that record or change its active flag. When
                // canModifyOperator is true but DeleteEnabled is false, the button keeps whatever
                // ShowHideButtons gave it.
                var canModifyOperator = !string.Equals(globalData.Operator.Name, o.Name, StringComparison.InvariantCultureIgnoreCase);
                if (!canModifyOperator)
                    form.DeleteButtonControl.Visibility = Visibility.Collapsed;
                else if (DeleteEnabled)
                    form.DeleteButtonControl.Visibility = Visibility.Visible;
                IsActiveOperator.IsEnabled = canModifyOperator;
                // The Operator calls back into this method to produce errors for its properties.
                // The callback is cleared only when the new context is not an Operator.
                o.ValidateOperator = ValidateOperator;
            }
            else if (e.OldValue is Operator oo)
            {
                oo.ValidateOperator = null;
            }
        }

        /// <summary>
        /// Returns an empty string when there is no error. Property names not listed here always
        /// pass.
        /// </summary>
        private string ValidateOperator(Operator cls, string propertyName)
        {
            string error = string.Empty;
            switch (propertyName)
            {
                // The "Login" key is checked against the Name property.
                case "Login":
                    if (string.IsNullOrWhiteSpace(cls.Name))
                        error = "Login name is required";
                    break;
                case "Password":
                case "ConfirmPwd":
                    {
                        var policy = globalData.GetPasswordPolicyRegex();
                        // The policy check runs only for "Password". It is skipped when the value
                        // is the 20-asterisk placeholder, when the account is a domain account, or
                        // when no policy regex exists. A password that fails the policy reports
                        // only the policy message, and the mismatch check is not reached.
                        if (propertyName == "Password" && cls.Password != "********************" && !cls.IsDomainAccount && !string.IsNullOrEmpty(policy) &&
                            !Regex.IsMatch(cls.Password ?? "", policy))
                        {
                            // If no policy data is cached, an empty policy object is used, so
                            // every minimum below is treated as zero.
                            var policyData = globalData.PasswordPolicy ?? new OperatorPasswordPolicy();
                            StringBuilder sb = new StringBuilder();
                            // The length shown is the larger of MinLength and the sum of the
                            // per-class minimums. For example, minimums of 2 digits, 3 lowercase,
                            // 1 symbol and 2 uppercase sum to 8; with MinLength 6 the message says
                            // 8, and with MinLength 10 it says 10.
                            sb.AppendFormat("Your password length must be at least {0}", policyData.MinOfDigits + policyData.MinOfLowerCaseLetters + policyData.MinOfSymbols + policyData.MinOfUpperCaseLetters > policyData.MinLength ? policyData.MinOfDigits + policyData.MinOfLowerCaseLetters + policyData.MinOfSymbols + policyData.MinOfUpperCaseLetters : policyData.MinLength);
                            if (policyData.MinOfDigits > 0)
                                sb.AppendFormat(Environment.NewLine + "must contain {0} numerals", policyData.MinOfDigits);
                            if (policyData.MinOfUpperCaseLetters > 0)
                                sb.AppendFormat(Environment.NewLine + "must contain {0} capitals", policyData.MinOfUpperCaseLetters);
                            if (policyData.MinOfSymbols > 0)
                                sb.AppendFormat(Environment.NewLine + "must contain {0} symbols", policyData.MinOfSymbols);
                            if (policyData.MinOfLowerCaseLetters > 0)
                                sb.AppendFormat(Environment.NewLine + "must contain {0} lowercases", policyData.MinOfLowerCaseLetters);
                            error = sb.ToString();
                        }
                        else if (cls.Password != cls.ConfirmPwd)
                            error = "Password and Confirm password are not equal.";
                        break;
                    }
            };
            return error;
        }

        public string PasswordPolicy { 
                get => (string)GetValue(PasswordPolicyProperty); 
                set => SetValue(PasswordPolicyProperty, value); 
        }
         public static readonly DependencyProperty PasswordPolicyProperty = DependencyProperty.Register("PasswordPolicy", typeof(string), //PasswordPolicy 
            typeof(Operators), new PropertyMetadata(string.Empty));

        public System.Windows.Data.CollectionViewSource TenantsListSource { get; private set; }

        public CollectionViewSource PrivelegeListSource { get; private set; }
        public System.Windows.Data.CollectionViewSource OperatorEventFilterSource { get; private set; }
        public System.Windows.Data.CollectionViewSource EventColorSchemeSource { get; private set; }

        /// <summary>
        /// When all controls are loaded, find all parent containers that are needed.
        /// </summary>
        private void WindowControl_Loaded(object sender, RoutedEventArgs e)
        {
            // The wrapper is found only here, so DataContextChanged does nothing until this has
            // run. Vertical scrolling is disabled while the panel is shown, and Unloaded sets it
            // back to Auto.
            form = this.FindParent<ITreeForm>();
            if (form == null)
                return;
            form.ShowHideButtons(this);
            form.ContentHolder.VerticalScrollBarVisibility = ScrollBarVisibility.Disabled;

        }

        private void WindowControl_Unloaded(object sender, RoutedEventArgs e)
        {
            if (form != null)
                form.ContentHolder.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
            // The cached password policy is dropped when the panel unloads.
            globalData.PasswordPolicy = null;
        }

        /// <summary>
        /// Worked out on every read and not a dependency property, so bindings get no change notice
        /// if the license changes.
        /// </summary>
        public Visibility TenantVisibility => !globalData.License.OptionalFeatures.Any(x => x.IsEnabled && x.Feature == OptionalFeatures.MultiTenant) 
            ? Visibility.Collapsed : Visibility.Visible;
        public Visibility TFAOptionsVisibility
        {
            get => (Visibility)GetValue(TFAOptionsVisibilityProperty);
            set=> SetValue(TFAOptionsVisibilityProperty, value);
        }
        public static readonly DependencyProperty TFAOptionsVisibilityProperty =
            DependencyProperty.Register(nameof(TFAOptionsVisibility),
                typeof(Visibility), typeof(Operators),
                new PropertyMetadata(Visibility.Collapsed));

        public Visibility EnablePushNotificationsVisibility
        {
            get => (Visibility)GetValue(EnablePushNotificationsVisibilityProperty);
            set => SetValue(EnablePushNotificationsVisibilityProperty, value);
        }
        public static readonly DependencyProperty EnablePushNotificationsVisibilityProperty =
            DependencyProperty.Register(nameof(EnablePushNotificationsVisibility),
                typeof(Visibility), typeof(Operators),
                new PropertyMetadata(Visibility.Collapsed));

        public bool AllowChangeTFASettings {
            get => (bool)GetValue(AllowChangeTFASettingsProperty);
            set => SetValue(AllowChangeTFASettingsProperty, value);
        }
        public static readonly DependencyProperty AllowChangeTFASettingsProperty =
            DependencyProperty.Register(nameof(AllowChangeTFASettings),
                typeof(bool), typeof(Operators), new PropertyMetadata(true));

        /// <summary>
        /// Key used to pair the Start and Finish calls of the long-task indicator.
        /// </summary>
        private enum LongTaskType { ClearSecretToken }
        private async void ClearOperatorToken_Clicked(object sender, RoutedEventArgs e)
        {
            var mainWindow = this.GetMainWindow();
            if (mainWindow == null)
                return;
            // Finds the docked Operators panel by name and activates it before the prompt. If
            // there is no main window or no such panel, the click does nothing.
            var layout = mainWindow.DockManager.GetItems()
               .FirstOrDefault(x => x.Name == OpenedWindowTypes.Operators.ToString()) as DevExpress.Xpf.Docking.LayoutPanel;
            
            if (layout == null)
                return;
            layout.IsActive = true;

            if (DevExpress.Xpf.Core.ThemedMessageBox.Show(layout.Caption?.ToString() ?? "", "Clear operator TFA security token?\r\nThe next login operator should re-link google authenticator with Ultra", 
                System.Windows.MessageBoxButton.YesNo, MessageBoxResult.Yes, new DevExpress.Xpf.Core.ThemedMessageBoxParameters(MessageBoxImage.Question, false)
                {
                    Owner = Window.GetWindow(this),
                    ShowActivated = true,
                    AllowTextSelection = true,
                    WindowStartupLocation = WindowStartupLocation.CenterOwner
                }) != MessageBoxResult.Yes)
                return;

            // With no form wrapper there is no progress indicator, but the request still runs.
            this.form?.LongTask.Start(LongTaskType.ClearSecretToken);
            try
            {
                var operatorId = (this.DataContext as GalleLin.ClientCommon.WebServiceModels.Operator)?.ID ?? 0;
                // The request is sent only for a positive ID, so an unsaved or missing operator is
                // never sent to the service.
                if (operatorId > 0)
                    await ((App)Application.Current).serviceProvider.GetService<IOperators>().ClearToken(operatorId);
            }
            catch (Exception ex)
            {
                // On failure the error is reported, the indicator is finished, and the
                // confirmation message is skipped.
                HttpExceptionParcer.RequestErrorParce(this, ex);
                this.form?.LongTask.Finish(LongTaskType.ClearSecretToken);
                return;
            }
            this.form?.LongTask.Finish(LongTaskType.ClearSecretToken);

            DevExpress.Xpf.Core.ThemedMessageBox.Show(layout.Caption?.ToString() ?? "", "Operator TFA security token cleared", 
                System.Windows.MessageBoxButton.OK, MessageBoxResult.OK, new DevExpress.Xpf.Core.ThemedMessageBoxParameters(MessageBoxImage.Information, false)
                {
                    Owner = Window.GetWindow(this),
                    ShowActivated = true,
                    AllowTextSelection = true,
                    WindowStartupLocation = WindowStartupLocation.CenterOwner
                });
        }

        public GalleLin.Common.UIInterface UIType { get => UIInterface.Operators; }
        /// <summary>
        /// Returns true only when every check passes. Each check runs even after an earlier one
        /// fails, so all errors appear together.
        /// </summary>
        public bool Validate()
        {
            var noErrors = true;
            var bindingExpression = LoginName.GetBindingExpression(TextBox.TextProperty);
            // UpdateSource writes the current text to the bound property and runs that binding's
            // validation, so HasError reflects input that has not been committed yet.
            bindingExpression.UpdateSource();
            if (bindingExpression.HasError)
                noErrors = false;
            var primEmailExpression = PrimaryEmail.GetBindingExpression(TextBox.TextProperty);
            primEmailExpression.UpdateSource();
            if (primEmailExpression.HasError)
                noErrors = false;
            var secEmailExpression = SecondaryEmail.GetBindingExpression(TextBox.TextProperty);
            secEmailExpression.UpdateSource();
            if (secEmailExpression.HasError)
                noErrors = false;

            // The cast throws if the DataContext is some other type. The indexer returns the same
            // errors that ValidateOperator produces for the operator, and Tenants is checked here
            // because it has no text box.
            var op = (Operator)DataContext;
            if (!string.IsNullOrEmpty(op["Password"]))
                noErrors = false;
            if (!string.IsNullOrEmpty(op["Tenants"]))
                noErrors = false;

            return noErrors;
        }
    }
}
