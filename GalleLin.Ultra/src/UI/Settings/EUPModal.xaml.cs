/*
 * Shows a modal window for viewing and updating a product registration, hosting an
 * EndUserPortalRegistration control that is passed in and relabelled for this use. On load it
 * fetches the stored registration through the injected IEndUserPortalRegistration service and
 * copies its site and address fields into Model, the window's DataContext. Save validates through
 * the hosted control, sends Model back and closes on an empty reply. Each server call is bracketed
 * by LongTask.Start and Finish with a LongTaskType key, and failed calls are passed to
 * RequestErrorParce.
 */
using DevExpress.Xpf.Core;
using System;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.ClientCommon.WebServiceModels.Settings;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Helpers;
using GalleLin.Ultra.Interfaces.ServerClient.Settings;
using GalleLin.Ultra.Models;

namespace GalleLin.Ultra.UI.Settings
{
    /// <summary>
    /// Interaction logic for EUPModal.xaml
    /// </summary>
    public partial class EUPModal : ThemedWindow
    {
        /// <summary>
        /// Keys passed to LongTask so that each awaited server call is started and finished under
        /// its own name.
        /// </summary>
        private enum LongTaskType
        {
            UpdateProductRegistration,
            LoadProductRegistration
        }

        private readonly GlobalData globalData;
        private readonly EndUserPortalRegistration endUserPortalRegistration;
        private readonly IEndUserPortalRegistration productRegistration;
        /// <summary>
        /// Bound form state: created with ID 1, filled from the server on load, and sent as the
        /// registration on Save.
        /// </summary>
        private GalleLin.ClientCommon.WebServiceModels.Settings.EndUserPortalRegistration Model;

        public LongTaskHelper LongTask { get; private set; }

        public EUPModal(GlobalData globalData, EndUserPortalRegistration endUserPortalRegistration, IEndUserPortalRegistration productRegistration)
        {
            this.globalData = globalData;
            this.endUserPortalRegistration = endUserPortalRegistration;
            this.productRegistration = productRegistration;

            LongTask = new LongTaskHelper();
            Model = new GalleLin.ClientCommon.WebServiceModels.Settings.EndUserPortalRegistration
            {
                ID = 1
            };

            // EndEdit then BeginEdit marks the fresh model as the starting state of an edit; the
            // same pair runs again after loading, so the loaded values take its place.
            Model.EndEdit();
            Model.BeginEdit();
            InitializeComponent();

            // These changes act on the passed-in control instance itself, hiding its subscribe
            // section and renaming its two contact headings.
            endUserPortalRegistration.SubscribeBlock.Visibility = Visibility.Collapsed;
            endUserPortalRegistration.Contact1Header.Text = "System Administrator";
            endUserPortalRegistration.Contact2Header.Text = "Building Manager";
            DataContext = Model;
            Model.CancelEdit();
            // Index 1 puts the registration form after the first existing child of ControlHolders,
            // so InitializeComponent must have run before this line.
            ControlHolders.Children.Insert(1, endUserPortalRegistration);
        }

        private async void WindowControl_Loaded(object sender, RoutedEventArgs e)
        {
            LongTask.Start(LongTaskType.LoadProductRegistration);
            // Stays null if Get throws or returns nothing, which skips the copy below and leaves
            // Model blank.
            GalleLin.ClientCommon.WebServiceModels.Settings.EndUserPortalRegistration exists = null;
            try
            {
                exists = await productRegistration.Get(CancellationToken.None);
            }
            catch (Exception ex)
            {
                LongTask.Finish(LongTaskType.LoadProductRegistration);
                this.RequestErrorParce(ex, null);
            }

            if (exists != null)
            {
                // Only the site and address fields are copied; the fetched registration's other
                // fields are not taken into Model.
                Model.SiteName = exists.SiteName;
                Model.Address1 = exists.Address1;
                Model.Address2 = exists.Address2;
                Model.City = exists.City;
                Model.State = exists.State;
                Model.Zip = exists.Zip;
                Model.Country = exists.Country;
                Model.EndEdit();
                Model.BeginEdit();
            }
            LongTask.Finish(LongTaskType.LoadProductRegistration);
        }

        private void PolicyButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var builder = new UriBuilder(globalData.Operator.ServerUrl);
                // The slash check reads the raw ServerUrl string rather than builder.Path; for a
                // server path of /app the result is /app/Content/UltraPrivacyPolicy.pdf.
                if (!globalData.Operator.ServerUrl.EndsWith("/"))
                {
                    builder.Path += "/";
                }
                builder.Path += "Content/UltraPrivacyPolicy.pdf";
                string url = builder.ToString();
                this.ProcessStart(url);
            }
            catch (Exception ex)
            {
                // A failure while building the URL or starting the process is shown in full, with
                // selectable text, instead of escaping the click handler.
                ThemedMessageBox.Show(Title, $"Error while {Environment.NewLine}{ex}", MessageBoxButton.OK, MessageBoxResult.OK,
                    new ThemedMessageBoxParameters(MessageBoxImage.Error, false)
                    {
                        Owner = this,
                        ShowActivated = true,
                        AllowTextSelection = true,
                        WindowStartupLocation = WindowStartupLocation.CenterOwner
                    });
            }
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            Model.CancelEdit();
        }

        private async void SaveButton_Click(object sender, RoutedEventArgs e)
        {
            // When validation fails nothing is sent and the window stays open.
            if (endUserPortalRegistration.Validate())
            {
                LongTask.Start(LongTaskType.UpdateProductRegistration);
                string result;
                try
                {
                    result = await productRegistration.ProductRegistration(Model, CancellationToken.None);
                }
                catch (Exception ex)
                {
                    LongTask.Finish(LongTaskType.UpdateProductRegistration);
                    this.RequestErrorParce(ex, null);
                    return;
                }
                LongTask.Finish(LongTaskType.UpdateProductRegistration);

                // An empty or null reply means success and closes the window; any other text is
                // shown as the server's error while the window stays open for correction.
                if (string.IsNullOrEmpty(result))
                {
                    Close();
                    return;
                }

                ThemedMessageBox.Show("Product registration updating...", result, MessageBoxButton.OK, MessageBoxResult.OK,
                    new ThemedMessageBoxParameters(MessageBoxImage.Error, false)
                    {
                        Owner = this,
                        ShowActivated = true,
                        AllowTextSelection = true,
                        WindowStartupLocation = WindowStartupLocation.CenterOwner
                    });
            }
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
