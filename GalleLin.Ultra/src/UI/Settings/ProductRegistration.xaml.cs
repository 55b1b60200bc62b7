/*
 * Provides a settings panel where the user checks and saves company and dealer registration
 * details, then either exports them as a PDF or sends them by e-mail. When loaded inside a tree
 * form, it hides that form's delete, new and list controls and adds two buttons to the bottom bar,
 * which are removed again on unload. Both buttons follow the same path: save pending changes
 * through the selected tree element, validate nine bound text boxes, then fill an HTML template
 * from the data context. The filled HTML is either rendered to a PDF file the user chooses or sent
 * as an HTML mail body over SMTP.
 */
using DevExpress.Xpf.Core;
using Microsoft.Win32;
using System;
using System.Windows;
using System.Windows.Controls;
using GalleLin.ClientCommon;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.ClientCommon.WebServiceModels.Interfaces;
using GalleLin.ClientCommon.WebServiceModels.Settings;
using GalleLin.Common;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Models;
using System.Net;
using System.Net.Mail;
using SelectPdf;    // Import SelectPDF namespace
using DevExpress.Xpf.Core;
using System.Threading.Tasks;

namespace GalleLin.Ultra.UI.Settings
{
    /// <summary>
    /// Interaction logic for ProductRegistration.xaml
    /// </summary>
    public partial class ProductRegistration : UserControl, IValidateForm, IUIType, IGetDataContext
    {
        /// <summary>
        /// Parent tree form found on load. The button handlers and the owners of the message boxes
        /// rely on it having been set by CompanyInformation_Loaded.
        /// </summary>
        private ITreeForm form;
        /// <summary>
        /// Created on the first load and set back to null on unload, so the null check in the load
        /// handler decides whether buttons must be built and inserted again.
        /// </summary>
        private Button sendByEmail;
        private Button saveToPDF;
        private readonly IResourceHelper resourceHelper;

        public UIInterface UIType => UIInterface.ProductRegistration;
        public CompanyInformation ProductRegistrationData { get; set; }

        /// <summary>
        /// The resource helper is used only by HtmlText, to read the HTML template.
        /// </summary>
        public ProductRegistration(IResourceHelper resourceHelper)
        {
            InitializeComponent();
            this.resourceHelper = resourceHelper;
        }
        private void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Validation is queued at Background priority so it runs after the new data context
            // has reached the bindings. A null context, seen when the control is being detached,
            // is skipped.
            if (e.NewValue != null)
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    Validate();
                }), System.Windows.Threading.DispatcherPriority.Background);
        }

        private void CompanyInformation_Loaded(object sender, RoutedEventArgs e)
        {
            form = this.FindParent<ITreeForm>();
            // Without a hosting tree form, no buttons are added, so none of the handlers that use
            // form can be reached.
            if (form == null) return;
            form.ShowHideButtons(this);
            form.DeleteButtonControl.Visibility = Visibility.Hidden;
            form.NewButtonControl.Visibility = Visibility.Hidden;
            form.ChangeListControlVisibility(Visibility.Hidden, Visibility.Hidden);
            // The guard keeps a second Loaded event from inserting a duplicate pair of buttons
            // while the first pair is still in the bar.
            if (sendByEmail == null)
            {
                sendByEmail = new Button() { Content = "Send to Elvetia Group" };
                saveToPDF = new Button() { Content = "Save to PDF" };
                // Layout values are copied from the form's delete button so the added buttons
                // match the existing bottom bar.
                sendByEmail.HorizontalAlignment = saveToPDF.HorizontalAlignment = form.DeleteButtonControl.HorizontalAlignment;
                sendByEmail.VerticalAlignment = saveToPDF.VerticalAlignment = form.DeleteButtonControl.VerticalAlignment;
                sendByEmail.Height = saveToPDF.Height = form.DeleteButtonControl.Height;
                sendByEmail.MinWidth = saveToPDF.MinWidth = form.DeleteButtonControl.MinWidth;
                sendByEmail.Margin = saveToPDF.Margin = form.DeleteButtonControl.Margin;
                // Both inserts go to index 0, so the final order is the e-mail button, then the
                // PDF button, then the form's own buttons.
                form.BottomButtonsStackPanel.Children.Insert(0, saveToPDF);
                form.BottomButtonsStackPanel.Children.Insert(0, sendByEmail);
                sendByEmail.Click += SendByEmail_Click;
                saveToPDF.Click += SaveToPDF_Click;
            }
            form.ContentHolder.HorizontalScrollBarVisibility = ScrollBarVisibility.Disabled;
            
        }

        private async void SaveToPDF_Click(object sender, RoutedEventArgs e)
        {
            // Pending edits are saved first. SaveInfo silently skips saving when validation fails,
            // so Validate is checked again here to stop the export in that case.
            await SaveInfo();
            if (!Validate()) return;

            ExportToPDF();
        }

        private async void SendByEmail_Click(object sender, RoutedEventArgs e)
        {
            // Same sequence as the PDF handler: save, then re-validate so invalid input stops the
            // mail from being built.
            await SaveInfo();
            if (!Validate()) return;

            SendEmail();
        }

        private void ExportToPDF()
        {
            var html = HtmlText();
            // An empty result means the data context is not CompanyInformation, so no dialog is
            // opened.
            if (string.IsNullOrEmpty(html)) return;

            SaveFileDialog saveFileDialog = new SaveFileDialog();
            if (saveFileDialog != null)
            {
                // set the title
                saveFileDialog.Title = "Save To PDF";
                // set the extension
                saveFileDialog.DefaultExt = ".pdf";
                // set the filter string
                saveFileDialog.Filter = "Portable Document Format|*.pdf|All files (*.*)|*.*";
                // call the function and evaluate the result
                if (saveFileDialog.ShowDialog() == true)
                {
                    // get the file name
                    string fileName = saveFileDialog.FileName;
                    // Conversion and write errors are caught and shown in a message box owned by
                    // the window that holds the form's content, not passed to the caller.
                    try
                    {
                        // create an instance of HTMLtoPDF renderer
                        var renderer = new HtmlToPdf();
                        // render html string to get the PDF file
                        PdfDocument pdfDocument = renderer.ConvertHtmlString(html);
                        // write the file to disk
                        pdfDocument.Save(fileName);
                        // close the PDF document
                        pdfDocument.Close();
                    }
                    catch (Exception ex)
                    {
                        // show warning
                        ThemedMessageBox.Show("Export to PDF file", ex.Message, MessageBoxButton.OK, MessageBoxResult.OK, new ThemedMessageBoxParameters(MessageBoxImage.Error) { Owner = Window.GetWindow(form.ContentHolder), ShowActivated = true, AllowTextSelection = true, WindowStartupLocation = WindowStartupLocation.CenterOwner });
                    }
                }
            }
        }
        private void SendEmail()
        {
            // Set only after Send returns without throwing, so the success message is never shown
            // after a failure.
            bool isSucceeded = false;
            var html = HtmlText();
            if (string.IsNullOrEmpty(html)) return;

            // The filled template is sent as an HTML body. The message is disposed when this block
            // ends, before the success message appears.
            using (var message = new MailMessage("registration@sender.example", "support@vendor.example", "Product Registration", html) { IsBodyHtml = true })
            {
                // Connects on port 587 with SSL enabled and fixed network credentials.
                var client = new SmtpClient { Host = "smtp.gmail.com", Port = 587, Credentials = new NetworkCredential("registration@sender.example", "SMTP_PASSWORD_PLACEHOLDER"), EnableSsl = true };
                try
                {
                    client.Send(message);
                    isSucceeded = true;
                }
                catch (Exception ex)
                {
                    // show warning
                    ThemedMessageBox.Show("Send e-mail", ex.Message, MessageBoxButton.OK, MessageBoxResult.OK, new ThemedMessageBoxParameters(MessageBoxImage.Error) { Owner = Window.GetWindow(form.ContentHolder), ShowActivated = true, AllowTextSelection = true, WindowStartupLocation = WindowStartupLocation.CenterOwner });
                }
            }
            if (isSucceeded) ThemedMessageBox.Show("Send e-mail", $"Mail was successfully sent.", MessageBoxButton.OK, MessageBoxResult.OK, new ThemedMessageBoxParameters(MessageBoxImage.Information) { Owner = Window.GetWindow(form.ContentHolder), ShowActivated = true, AllowTextSelection = true, WindowStartupLocation = WindowStartupLocation.CenterOwner });
        }


        private void CompanyInformation_Unloaded(object sender, RoutedEventArgs e)
        {
            // Buttons are taken out of the bar and their click handlers detached, then the fields
            // are cleared so the next Loaded builds fresh buttons.
            if (form != null) 
            { 
                if (saveToPDF != null) form.BottomButtonsStackPanel.Children.Remove(saveToPDF);
                if (sendByEmail != null) form.BottomButtonsStackPanel.Children.Remove(sendByEmail);
            }
            if (sendByEmail != null) sendByEmail.Click -= SendByEmail_Click;
            if (saveToPDF != null) saveToPDF.Click -= SaveToPDF_Click;
            sendByEmail = null;
            saveToPDF = null;
        }

        /// <summary>
        /// Each of the nine bound text boxes has its current text pushed to the source, so the
        /// binding's validation runs even if the user never left the field. The method returns true
        /// only when none of them reports an error. A newly bound field is not checked unless
        /// another block is added here.
        /// </summary>
        public bool Validate()
        {
            var errorsCount = 0;

            var fieldBindingExpression = CompanyInfoFullName.GetBindingExpression(TextBox.TextProperty);
            fieldBindingExpression.UpdateSource();
            if (fieldBindingExpression.HasError) errorsCount++;
            fieldBindingExpression = CompanyInfoShortName.GetBindingExpression(TextBox.TextProperty);
            fieldBindingExpression.UpdateSource();
            if (fieldBindingExpression.HasError) errorsCount++;
            fieldBindingExpression = CompanyInfo_ContactName.GetBindingExpression(TextBox.TextProperty);
            fieldBindingExpression.UpdateSource();
            if (fieldBindingExpression.HasError) errorsCount++;
            fieldBindingExpression = CompanyInfoPhone.GetBindingExpression(TextBox.TextProperty);
            fieldBindingExpression.UpdateSource();
            if (fieldBindingExpression.HasError) errorsCount++;
            fieldBindingExpression = CompanyInfo_EMail.GetBindingExpression(TextBox.TextProperty);
            fieldBindingExpression.UpdateSource();
            if (fieldBindingExpression.HasError) errorsCount++;
            fieldBindingExpression = DealerPerson_Company.GetBindingExpression(TextBox.TextProperty);
            fieldBindingExpression.UpdateSource();
            if (fieldBindingExpression.HasError) errorsCount++;
            fieldBindingExpression = DealerPerson_ContactName.GetBindingExpression(TextBox.TextProperty);
            fieldBindingExpression.UpdateSource();
            if (fieldBindingExpression.HasError) errorsCount++;
            fieldBindingExpression = DealerPerson_Phone.GetBindingExpression(TextBox.TextProperty);
            fieldBindingExpression.UpdateSource();
            if (fieldBindingExpression.HasError) errorsCount++;
            fieldBindingExpression = DealerPerson_EMail.GetBindingExpression(TextBox.TextProperty);
            fieldBindingExpression.UpdateSource();
            if (fieldBindingExpression.HasError) errorsCount++;

            return errorsCount == 0;
        }
        public BaseHardwareClass GetDataContext()
        {
            // Never returns null: when no registration data is set, an empty CompanyInformation is
            // returned.
            return ProductRegistrationData ?? new CompanyInformation();
        }

        private async Task SaveInfo()
        {
            // Saving stops on invalid input, on a data context that is not an IBaseClass, or when
            // nothing has changed. In each case the caller continues without an error.
            if (!Validate()) return;

            if (!(DataContext is IBaseClass dataCenter)) return;

            if (!dataCenter.HasChanges) return;

            // The save itself is delegated to the tree element selected in the form's root list,
            // with the form and the data context passed along.
            await (form.RootTreeFormListControl.SelectedItem as TreeFormElement).Save(form, dataCenter);
        }

        private string HtmlText()
        {
            var resultHtml = "";
            try
            {
                // The template is read from resources. It is then passed to
                // Helper.PrepareProductRegistrationMail together with twenty-four values of the
                // data context, and the returned text replaces it.
                resultHtml = resourceHelper.GetResource("Resources/ProductRegistration.html");
                // Returns an empty string when the data context is not CompanyInformation. Both
                // callers treat that as a signal to do nothing.
                if (!(DataContext is CompanyInformation dataCenter)) return "";
                resultHtml = Helper.PrepareProductRegistrationMail(resultHtml, dataCenter.SystemSerialNumber, dataCenter.InstallationDate, dataCenter.SiteCode,
                    dataCenter.CompanyInfo_FullName, dataCenter.CompanyInfo_Address, dataCenter.CompanyInfo_City, dataCenter.CompanyInfo_State, dataCenter.CompanyInfo_Zip,
                    dataCenter.CompanyInfo_ContactName, dataCenter.CompanyInfo_Phone, dataCenter.CompanyInfo_EMail, dataCenter.CompanyInfo_Position,
                    dataCenter.DealerPerson_Company, dataCenter.DealerPerson_Address, dataCenter.DealerPerson_City, dataCenter.DealerPerson_State, dataCenter.DealerPerson_Zip,
                    dataCenter.DealerPerson_ContactName, dataCenter.DealerPerson_Phone, dataCenter.DealerPerson_EMail, dataCenter.DealerPerson_Position,
                    dataCenter.CompanyInfo_ShortName, dataCenter.CompanyInfo_VerticalMarket, dataCenter.CompanyInfo_Address2);
            }
            catch (Exception ex) { ThemedMessageBox.Show("Prepare e-mail", ex.Message, MessageBoxButton.OK, MessageBoxResult.OK, new ThemedMessageBoxParameters(MessageBoxImage.Error) { Owner = Window.GetWindow(form.ContentHolder), ShowActivated = true, AllowTextSelection = true, WindowStartupLocation = WindowStartupLocation.CenterOwner }); }
            // When an exception is caught and reported in the message box, the value returned is
            // whatever resultHtml held at the moment of the error.
            return resultHtml;
        }

    }
}
