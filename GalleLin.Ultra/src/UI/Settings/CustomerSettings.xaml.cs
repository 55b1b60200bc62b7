/*
 * Code-behind for a settings page that edits a customer settings model bound as its DataContext.
 * The constructor builds the list sources and uses the main license and a separate visitor
 * management license to decide which sections show. It also places a driver license configuration
 * view, taken from the service provider, into the page. On load it finds the parent tree form and
 * hides that form's new and delete buttons and its list. Validate pushes editor values into the
 * model and collects binding errors from visible sections. When the DataContext changes, the
 * PropertyChanged subscription moves from the old model to the new one, so SSO reply URLs are
 * filled in when empty and rebuilt when the public URL changes.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Microsoft.Extensions.DependencyInjection;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Interfaces.ServerClient.Cardholders;
using GalleLin.Ultra.Models;
using GalleLin.Common;
using GalleLin.ClientCommon.WebServiceModels;
using CustomerSettingsModel = GalleLin.ClientCommon.WebServiceModels.CustomerSettings;

namespace GalleLin.Ultra.UI.Settings;

public partial class CustomerSettings : IGetDataContext, IUIType, IValidateForm, ICancelForm

{
    /// <summary>
    /// Registered without metadata, so it starts as false.
    /// </summary>
    public static readonly DependencyProperty IsPlayNowProperty = DependencyProperty.Register(
        nameof(IsPlayNow),
        typeof(bool),
        typeof(CustomerSettings)
    );

    /// <summary>
    /// Defaults to Collapsed; the constructor sets it from the license's optional features.
    /// </summary>
    public static readonly DependencyProperty TFARequiredForAllOperatorsVisibilityProperty = DependencyProperty.Register(
       nameof(TFARequiredForAllOperatorsVisibility),
       typeof(Visibility),
       typeof(CustomerSettings),
       new PropertyMetadata(Visibility.Collapsed)
    );

    /// <summary>
    /// The same key goes to LongTask.Start and LongTask.Finish, so both calls refer to one task.
    /// </summary>
    enum LongTaskType
    {
        SendSyncCommand
    }

    /// <summary>
    /// Set when the page loads, cleared when it unloads, and looked up again by the synchronize
    /// click.
    /// </summary>
    Interfaces.ITreeForm form;
    readonly GlobalData globalData;
    /// <summary>
    /// Records whether CustomerSettings_PropertyChanged is attached to the current model, so it is
    /// never attached twice or detached when it was never added.
    /// </summary>
    bool modelChangedSubscribed;

    public UIInterface UIType => UIInterface.CustomerSettings;
    public bool IsPlayNow
	{
        get => (bool)GetValue(IsPlayNowProperty);
        set => SetValue(IsPlayNowProperty, value);
    }
    public Visibility TFARequiredForAllOperatorsVisibility
    {
        get => (Visibility)GetValue(TFARequiredForAllOperatorsVisibilityProperty);
        set => SetValue(TFARequiredForAllOperatorsVisibilityProperty, value);
    }

    public ObservableCollection<UniversalItem<int>> CardholderAgingSource { get; private set; }
    public ObservableCollection<UniversalItem<VisitorTenantLimit>> VisitorTenantLimitSource { get; private set; }

    public CustomerSettings(GlobalData global)
    {
        globalData = global;
        modelChangedSubscribed = false;

        // Values run from 0 to 23: 0 is "Not used", 1 is "1 Month", and the loop adds 2 through 23
        // as "n Months", because it stops before 24.
        CardholderAgingSource = [];
        CardholderAgingSource.Add(new(0, "Not used"));
        CardholderAgingSource.Add(new(1, "1 Month"));

        for (int i = 2; i < 24; i++)
            CardholderAgingSource.Add(new(i, $"{i} Months"));

        VisitorTenantLimitSource = [];
        VisitorTenantLimitSource.Add(new(VisitorTenantLimit.GuestNumberPerYear, "Guest number per year"));
        VisitorTenantLimitSource.Add(new(VisitorTenantLimit.GuestVisitsNumberPerYear, "Guest visits number per year"));

        // If License or OptionalFeatures is null, the null-conditional result is not true, so the
        // setting stays Collapsed; only enabled entries count.
        TFARequiredForAllOperatorsVisibility = global.License?.OptionalFeatures?.Any(x => x.IsEnabled && x.Feature == OptionalFeatures.TFAForAllOperators) == true
            ? Visibility.Visible
            : Visibility.Collapsed;

        // Named elements exist only after InitializeComponent, so every visibility change below
        // must come after it.
        InitializeComponent();

        // Demo licenses skip the support expiry warning.
        if (!global.License.IsDemoVersion)
        {
            if (global.License.Hardware.Any(x => x.Hardware == LicenseFeature.HwAndSw))
            {
                // Quantity of the HwAndSw entry is read as an OLE Automation date. If that date is
                // earlier than one month from now, for example 20 days away, the warning box is
                // shown.
                var expiredDate = DateTime.FromOADate(global.License.Hardware.First(x => x.Hardware == LicenseFeature.HwAndSw).Quantity);

                if (expiredDate < DateTime.Now.AddMonths(1))
                {
                    HideSupportExpiredMessageFor15DaysBox.Visibility = Visibility.Visible;
                }
            }
        }

        if (!global.License.IsFeatureEnabled(OptionalFeatures.DeviceMap))
            DeviceMapHideEmptyTenant.Visibility = Visibility.Collapsed;


        if (!global.License.IsFeatureEnabled(OptionalFeatures.FENRIVEX))
            FENRIVEXInterface.Visibility = Visibility.Collapsed;

        if (!global.License.IsFeatureEnabled(OptionalFeatures.SSO))
            SsoSettings.Visibility = Visibility.Collapsed;

        if (!global.License.IsFeatureEnabled(OptionalFeatures.DriverLicense))
        {
            DriverLicense.Visibility = Visibility.Collapsed;
            VisitorManagement.Visibility = Visibility.Collapsed;
        }
        else
        {
            // The view's DataContext is bound to the DriverLicenseSettings path, resolved against
            // the DataContext it inherits from this page.
            var conf = ((App)Application.Current).serviceProvider.GetService<DriverLicenseConfiguration>();
            DriverLicenseHolder.Child = conf;
            conf.SetBinding(DataContextProperty, "DriverLicenseSettings");

            // The VisitorManagement section is collapsed only when neither the tenants-and-limits
            // feature nor a non-demo visitor management license is present.
            var enabled = false;

            VistorTenants.Visibility = Visibility.Visible;
            AutomaticGenerationBlock.Visibility = Visibility.Visible;

            if (global.License.IsFeatureEnabled(OptionalFeatures.AddTenantsAndControlOfLimits))
            {
                enabled = true;
            }
            else
            {
                VistorTenants.Visibility = Visibility.Collapsed;
            }

            // Separate license read for visitor management; in demo mode the automatic generation
            // block is hidden.
            UI.Badge.License lic = new(UI.Badge.License.LicenseType.VisitorManagement);
            lic.Read();
            if (!lic.IsDemoVersion)
            {
				enabled |= true;
            }
            else
            {
                AutomaticGenerationBlock.Visibility = Visibility.Collapsed;
            }

            if (!enabled)
            {
                VisitorManagement.Visibility = Visibility.Collapsed;
            }
        }
    }

    void CustomerSettings_Loaded(object sender, RoutedEventArgs e)
    {
        form = this.FindParent<ITreeForm>();
        // Without a parent tree form, none of the form's buttons or lists are changed.
        if (form == null) return;

        form.ShowHideButtons(this);
        form.DeleteButtonControl.Visibility = Visibility.Collapsed;
        form.NewButtonControl.Visibility = Visibility.Collapsed;

        form.ChangeListControlVisibility(Visibility.Collapsed, Visibility.Collapsed);
    }

    void CustomerSettings_Unloaded(object sender, RoutedEventArgs e)
    {
        form = null;
    }

    void AdornerDecorator_Loaded(object sender, RoutedEventArgs e)
    {
        // Both radio buttons bind to DefaultCardExpirationIsPeriod, one through a value-equals
        // converter. Re-reading both when the tab content loads makes the pair match the model.
        ExpirationInDays.GetBindingExpression(ToggleButton.IsCheckedProperty).UpdateTarget();
        ExpirationAbsolute.GetBindingExpression(ToggleButton.IsCheckedProperty).UpdateTarget();
    }

    public BaseHardwareClass GetDataContext()
    {
        // Falls back to a new, empty model when CustomerSettingsData is unset; this property is
        // separate from the DataContext.
        return CustomerSettingsData ?? new CustomerSettingsModel();
    }

    /// <summary>
    /// Each editor's value is pushed to the model before HasError is read. Every field is checked
    /// even after one fails, so all invalid editors show their errors at once.
    /// </summary>
    public bool Validate()
    {
        bool valid = true;

        var bindingSessionTimeout = SessionTimeOut.GetBindingExpression(DevExpress.Xpf.Editors.BaseEdit.EditValueProperty);
        bindingSessionTimeout.UpdateSource();
        if (bindingSessionTimeout.HasError)
            valid = false;

        var bindingPasswordLength = PasswordLength.GetBindingExpression(DevExpress.Xpf.Editors.BaseEdit.EditValueProperty);
        bindingPasswordLength.UpdateSource();
        if (bindingPasswordLength.HasError)
            valid = false;

        // The ticket is validated only when the FENRIVEX section is visible, which depends on the
        // license.
        if (FENRIVEXInterface.Visibility == Visibility.Visible)
        {
            var bindingSecurityTicket = SecurityTicket.GetBindingExpression(DevExpress.Xpf.Editors.TextEditBase.TextProperty);
            bindingSecurityTicket.UpdateSource();
            if (bindingSecurityTicket.HasError)
                valid = false;
        }
        else
        {
            // With the FENRIVEX tab hidden, the ticket is cleared so that a value the user cannot see
            // is not kept.
            if (this.DataContext is CustomerSettingsModel)
                (DataContext as CustomerSettingsModel).FENRIVEXTicket = string.Empty;
        }

        // The ID and card number range editors are validated only when the section is visible, the
        // DataContext is the settings model and ID generation is switched on.
        if (VisitorManagement.Visibility == Visibility.Visible 
            && this.DataContext is CustomerSettingsModel set 
            && set.VisitorManagementEnableGenerateID)
        {
            var bindingEmployeeIDMinValue = EmployeeIDMinValue.GetBindingExpression(DevExpress.Xpf.Editors.BaseEdit.EditValueProperty);
            bindingEmployeeIDMinValue.UpdateSource();
            if (bindingEmployeeIDMinValue.HasError)
                valid = false;

            var bindingEmployeeIDMaxValue = EmployeeIDMaxValue.GetBindingExpression(DevExpress.Xpf.Editors.BaseEdit.EditValueProperty);
            bindingEmployeeIDMaxValue.UpdateSource();
            if (bindingEmployeeIDMaxValue.HasError)
                valid = false;

            var bindingCardNumberMinValue = CardNumberMinValue.GetBindingExpression(DevExpress.Xpf.Editors.BaseEdit.EditValueProperty);
            bindingCardNumberMinValue.UpdateSource();
            if (bindingCardNumberMinValue.HasError)
                valid = false;

            var bindingCardNumberMaxValue = CardNumberMaxValue.GetBindingExpression(DevExpress.Xpf.Editors.BaseEdit.EditValueProperty);
            bindingCardNumberMaxValue.UpdateSource();
            if (bindingCardNumberMaxValue.HasError)
                valid = false;
        }

        return valid;
    }

    async void CardholderSynchronize_Click(object sender, RoutedEventArgs e)
    {
        // Keeping a local reference lets the code after the await still use the form, even if
        // Unloaded has set the field to null.
        var form = this.form = this.FindParent<ITreeForm>();
        if (form == null) return;

        try
        {
            // Finish runs on both the success path and the failure path; the success message is
            // reached only when CardSynchronize does not throw.
            form.LongTask.Start(LongTaskType.SendSyncCommand);
            await (((App)Application.Current).serviceProvider.GetService<IUMCDoors>()).CardSynchronize();

            form.LongTask.Finish(LongTaskType.SendSyncCommand);
        }
        catch (Exception ex)
        {
            form.LongTask.Finish(LongTaskType.SendSyncCommand);
            // The error is reported through HttpExceptionParcer against the form's content holder,
            // and the method returns before the success message.
            HttpExceptionParcer.RequestErrorParce(form.ContentHolder, ex, null);

            return;
        }
        // The message box is owned by the window that holds the form content and is centred on it.
        DevExpress.Xpf.Core.ThemedMessageBox.Show(
            "Customer settings",
            "Command successfully sent",
            MessageBoxButton.OK,
            MessageBoxResult.OK,
            new DevExpress.Xpf.Core.ThemedMessageBoxParameters(MessageBoxImage.Information, false)
            {
                Owner = Window.GetWindow(form.ContentHolder),
                ShowActivated = true,
                AllowTextSelection = true,
                WindowStartupLocation = WindowStartupLocation.CenterOwner
            });
    }

    /// <summary>
    /// Backing field for CustomerSettingsData; nothing in this class assigns it.
    /// </summary>
    CustomerSettingsModel customerSettingsData;
    public CustomerSettingsModel CustomerSettingsData 
    { 
        get => customerSettingsData; 
        set => customerSettingsData = value; 
    }

    public void Cancel()
	{
        // Cancel only reloads the session timeout editor from the model; other editors keep their
        // current values.
        SessionTimeOut.GetBindingExpression(DevExpress.Xpf.Editors.BaseEdit.EditValueProperty).UpdateTarget();
    }

    private void WindowControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
        // Detaching from the replaced model stops its URL changes from regenerating reply URLs.
        if (e.OldValue is CustomerSettingsModel oldSettings)
        {
            if(modelChangedSubscribed)
            {
                oldSettings.PropertyChanged -= CustomerSettings_PropertyChanged;
                modelChangedSubscribed = false;
            }
        }

        if (e.NewValue is CustomerSettingsModel settings)
        {
            if (!modelChangedSubscribed)
            {
                // Reply URLs are generated when either one is empty. HasChanges is then reset so
                // that this automatic fill does not count as a user edit.
                if(string.IsNullOrEmpty(settings.Sso_ReplyDesktopUrl) || string.IsNullOrEmpty(settings.Sso_ReplyWebUrl))
                {
                    settings.GenerateReplyUrls(globalData.Operator.CompanyName, getBaseUrl());
                    settings.HasChanges = false;
                }

                settings.PropertyChanged += CustomerSettings_PropertyChanged;
                modelChangedSubscribed = true;
            }
        }
    }

    private void CustomerSettings_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        // Only a change to Sso_UltraPublicUrl triggers regeneration; all other property changes
        // are ignored.
        if (e.PropertyName == nameof(CustomerSettingsModel.Sso_UltraPublicUrl))
        {
            if (sender is CustomerSettingsModel settings)
            {
                settings.GenerateReplyUrls(globalData.Operator.CompanyName, getBaseUrl());
            }
        }
    }

    string getBaseUrl()
    {
        var uri = new Uri(globalData.Operator.ServerUrl);
        return uri.AbsolutePath.Trim('/');
    }
}
