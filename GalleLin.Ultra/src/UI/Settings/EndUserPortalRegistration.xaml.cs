/*
 * Provides the end-user portal registration page in a tree form: it validates the site address and
 * two contact blocks, and adds a registration button to the host form's bottom row. The button is
 * built once in the constructor and reused. Loaded styles it and inserts it if absent, and
 * Unloaded only removes it. On click, Validate must pass. The bound data and the site code from
 * ILicense then become query parameters of a registration URL. The data is saved through the
 * selected tree item's EndUserPortalRegistrationCache, and the URL is handed to ProcessStart.
 */
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Collections.Specialized;
using System.Web;
using System.Windows;
using System.Windows.Controls;
using GalleLin.ClientCommon.WebServiceModels.Interfaces;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.Common;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Interfaces.ServerClient.Settings;
using GalleLin.Ultra.Models;

namespace GalleLin.Ultra.UI.Settings
{
    public partial class EndUserPortalRegistration : UserControl
        , IValidateForm
        , IUIType
        , IGetDataContext
    {
        /// <summary>
        /// Read by GetDataContext and when building the URL, whereas Save is passed DataContext
        /// instead.
        /// </summary>
        public GalleLin.ClientCommon.WebServiceModels.Settings.EndUserPortalRegistration EndUserPortalRegistrationData { get; set; }
        /// <summary>
        /// Set on Loaded and cleared on Unloaded; the click handler and DataContextChanged do
        /// nothing while it is null.
        /// </summary>
        private ITreeForm form;
        private Button sendDataToPortal;
        private readonly GlobalData globalData;
        private readonly IServiceProvider serviceProvider;

        public EndUserPortalRegistration(GlobalData globalData, IServiceProvider serviceProvider)
        {
            this.globalData = globalData;
            this.serviceProvider = serviceProvider;
            InitializeComponent();
            // The button lives as long as the control and keeps its Click handler across load
            // cycles; Unloaded only takes it out of the panel.
            sendDataToPortal = new Button() { Content = "End User Portal Registration" };
            sendDataToPortal.Click += sendDataToPortal_Click;
        }

        public UIInterface UIType => UIInterface.EUPR;

        /// <summary>
        /// Never returns null: a new, empty registration object is returned when no data was
        /// assigned.
        /// </summary>
        public BaseHardwareClass GetDataContext()
        {
            return EndUserPortalRegistrationData ?? new GalleLin.ClientCommon.WebServiceModels.Settings.EndUserPortalRegistration();
        }
        /// <summary>
        /// Each field is pushed to its source and checked even after an earlier failure, so every
        /// editor shows its current error state. State is a ComboBox, so its SelectedValue binding
        /// is checked instead of a Text binding.
        /// </summary>
        public bool Validate()
        {
            bool isValid = true;

            var exp = SiteName.GetBindingExpression(DevExpress.Xpf.Editors.TextEditBase.TextProperty);
            exp.UpdateSource();
            if (exp.HasError)
            {
                isValid = false;
            }

            exp = Address1.GetBindingExpression(DevExpress.Xpf.Editors.TextEditBase.TextProperty);
            exp.UpdateSource();
            if (exp.HasError)
            {
                isValid = false;
            }

            exp = City.GetBindingExpression(DevExpress.Xpf.Editors.TextEditBase.TextProperty);
            exp.UpdateSource();
            if (exp.HasError)
            {
                isValid = false;
            }

            exp = State.GetBindingExpression(ComboBox.SelectedValueProperty);
            exp.UpdateSource();
            if (exp.HasError)
            {
                isValid = false;
            }

            exp = Zip.GetBindingExpression(DevExpress.Xpf.Editors.TextEditBase.TextProperty);
            exp.UpdateSource();
            if (exp.HasError)
            {
                isValid = false;
            }

            exp = Zip.GetBindingExpression(DevExpress.Xpf.Editors.TextEditBase.TextProperty);
            exp.UpdateSource();
            if (exp.HasError)
            {
                isValid = false;
            }

            exp = Country.GetBindingExpression(DevExpress.Xpf.Editors.TextEditBase.TextProperty);
            exp.UpdateSource();
            if (exp.HasError)
            {
                isValid = false;
            }

            exp = Contact1Name.GetBindingExpression(DevExpress.Xpf.Editors.TextEditBase.TextProperty);
            exp.UpdateSource();
            if (exp.HasError)
            {
                isValid = false;
            }

            exp = Contact1EMail.GetBindingExpression(DevExpress.Xpf.Editors.TextEditBase.TextProperty);
            exp.UpdateSource();
            if (exp.HasError)
            {
                isValid = false;
            }

            exp = Contact1Phone.GetBindingExpression(DevExpress.Xpf.Editors.TextEditBase.TextProperty);
            exp.UpdateSource();
            if (exp.HasError)
            {
                isValid = false;
            }

            exp = Contact2Name.GetBindingExpression(DevExpress.Xpf.Editors.TextEditBase.TextProperty);
            exp.UpdateSource();
            if (exp.HasError)
            {
                isValid = false;
            }

            exp = Contact2EMail.GetBindingExpression(DevExpress.Xpf.Editors.TextEditBase.TextProperty);
            exp.UpdateSource();
            if (exp.HasError)
            {
                isValid = false;
            }

            exp = Contact2Phone.GetBindingExpression(DevExpress.Xpf.Editors.TextEditBase.TextProperty);
            exp.UpdateSource();
            if (exp.HasError)
            {
                isValid = false;
            }

            return isValid;
        }

        /// <summary>
        /// Validation is queued at ContextIdle so it runs after bindings have switched to the new
        /// context. It is skipped until Loaded has found a parent form.
        /// </summary>
        private void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue is not null && form is not null)
            {
                this.Dispatcher.BeginInvoke(() =>
                {
                    this.Validate();
                }, System.Windows.Threading.DispatcherPriority.ContextIdle);
            }
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // With no ITreeForm ancestor the method returns early, so the button is never placed
            // and the click handler stays inactive.
            form = this.FindParent<ITreeForm>();
            if (form == null)
            {
                return;
            }

            form.ShowHideButtons(this);
            form.DeleteButtonControl.Visibility = Visibility.Hidden;
            form.NewButtonControl.Visibility = Visibility.Hidden;

            form.ChangeListControlVisibility(Visibility.Hidden, Visibility.Hidden);
            // Layout is copied from the Delete button so both match. The Contains check stops
            // repeated Loaded events from inserting the button twice.
            if (sendDataToPortal is not null)
            {
                sendDataToPortal.HorizontalAlignment = form.DeleteButtonControl.HorizontalAlignment;
                sendDataToPortal.VerticalAlignment = form.DeleteButtonControl.VerticalAlignment;
                sendDataToPortal.Height = form.DeleteButtonControl.Height;
                sendDataToPortal.MinWidth = form.DeleteButtonControl.MinWidth;
                sendDataToPortal.Margin = form.DeleteButtonControl.Margin;
                if (!form.BottomButtonsStackPanel.Children.Contains(sendDataToPortal))
                {
                    form.BottomButtonsStackPanel.Children.Insert(0, sendDataToPortal);
                }
            }
        }

        /// <summary>
        /// Only removes the button from the panel; the button object and its handler stay for the
        /// next Loaded.
        /// </summary>
        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            if (form is not null)
            {
                form.BottomButtonsStackPanel.Children.Remove(sendDataToPortal);
            }

            form = null;
        }

        /// <summary>
        /// Copying the field to a local keeps the same form for the whole method, even if Unloaded
        /// clears the field during an await.
        /// </summary>
        private async void sendDataToPortal_Click(object sender, RoutedEventArgs e)
        {
            var form = this.form;
            if (form is not null)
            {
                // Invalid input ends the click here without any message box.
                if (!Validate())
                {
                    return;
                }

                try
                {
                    UriBuilder _uriBuilder = new("https://eup.portal.example/registration");
                    // ParseQueryString returns a collection whose ToString URL-encodes keys and
                    // values, so raw site data can be assigned to it.
                    NameValueCollection query = HttpUtility.ParseQueryString(_uriBuilder.Query);
                    // With no registration data the query keeps whatever the base address carried,
                    // and the save and launch below still run.
                    if (EndUserPortalRegistrationData != null)
                    {
                        // The site code comes from the ILicense service resolved from the
                        // provider; GetService returns null if the service is not registered.
                        var _getSiteCode = await serviceProvider.GetService<ILicense>().GetSiteCode();
                        query["ac"] = _getSiteCode;
                        query["s"] = EndUserPortalRegistrationData.SiteName;
                        query["a1"] = EndUserPortalRegistrationData.Address1;
                        query["a2"] = EndUserPortalRegistrationData.Address2;
                        query["ct"] = EndUserPortalRegistrationData.City;
                        query["st"] = EndUserPortalRegistrationData.State;
                        query["z"] = EndUserPortalRegistrationData.Zip;
                        query["ctr"] = EndUserPortalRegistrationData.Country;
                        query["c1n"] = EndUserPortalRegistrationData.Contact1.Name;
                        query["c1e"] = EndUserPortalRegistrationData.Contact1.EMail;
                        query["c1p"] = EndUserPortalRegistrationData.Contact1.Phone;
                        query["c2n"] = EndUserPortalRegistrationData.Contact2.Name;
                        query["c2e"] = EndUserPortalRegistrationData.Contact2.EMail;
                        query["c2p"] = EndUserPortalRegistrationData.Contact2.Phone;
                        // Subscription is written as its default ToString text.
                        query["sb"] = EndUserPortalRegistrationData.Subscription.ToString();
                    }


                    _uriBuilder.Query = query.ToString();
                    // The save runs before the launch, so a failed save throws into the catch and
                    // no URL is opened. Save requires the selected root tree item's Cache to be an
                    // EndUserPortalRegistrationCache.
                    await (form.RootTreeSelectedItem.Cache as EndUserPortalRegistrationCache).Save(form, this.DataContext as IBaseClass);
                    this.ProcessStart(_uriBuilder.ToString());
                }
                catch (Exception ex)
                {
                    // Any failure during the site-code lookup, the save or the launch is shown
                    // with the full exception text, owned by the window that holds the form's
                    // content.
                    DevExpress.Xpf.Core.ThemedMessageBox.Show("End User Portal Registration", "Error while " + Environment.NewLine + ex.ToString()
                        , MessageBoxButton.OK, MessageBoxResult.OK,
                            new DevExpress.Xpf.Core.ThemedMessageBoxParameters(MessageBoxImage.Error, false)
                            {
                                Owner = Window.GetWindow(form.ContentHolder),
                                ShowActivated = true,
                                AllowTextSelection = true,
                                WindowStartupLocation = WindowStartupLocation.CenterOwner
                            });
                }
            }
        }

    }
}
