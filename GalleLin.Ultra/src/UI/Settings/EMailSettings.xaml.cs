/*
 * Provides the SMTP settings page inside a tree form and adds a test-mail button to the host
 * form's bottom button row. Validate checks the host, port and, when authentication is on, the
 * login. Loaded finds the parent ITreeForm, hides its Delete and New buttons and inserts the test
 * button. Unloaded removes the button and drops both references, so the next Loaded builds a fresh
 * one. The click handler stops while the bound SmtpSettings has unsaved changes or fails Validate,
 * then asks for a recipient and calls ISmtpSettings.SendTestEmail with that address.
 */
using DevExpress.Xpf.Core;
using System;
using System.Windows;
using System.Windows.Controls;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.Common;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Interfaces.ServerClient.Settings;
using GalleLin.Ultra.Models;

namespace GalleLin.Ultra.UI.Settings
{
    public partial class EMailSettings : UserControl, IGetDataContext, IValidateForm, IUIType 
    {

        /// <summary>
        /// Created in Loaded and cleared in Unloaded; null means the button is not in the form's
        /// panel.
        /// </summary>
        private Button sendTestEMail; // Кнопка Отправить тестовое письмо
        /// <summary>
        /// Parent form found on Loaded; null while unloaded or when the control has no ITreeForm
        /// ancestor.
        /// </summary>
        private ITreeForm form;

        public ClientCommon.WebServiceModels.Settings.SmtpSettings Settings { get; set; }
        private readonly IServiceProvider serviceProvider;
        private readonly ISmtpSettings smtpSettings;
        public UIInterface UIType => UIInterface.SMTP;       

        public EMailSettings(IServiceProvider serviceProvider,  ISmtpSettings smtpSettings)
        {
            this.serviceProvider = serviceProvider;
            this.smtpSettings = smtpSettings;
            InitializeComponent();

        }

        /// <summary>
        /// Falls back to a new BaseHardwareClass when Settings was never assigned, so callers get a
        /// non-null object.
        /// </summary>
        public BaseHardwareClass GetDataContext()
        {
            return Settings ?? new BaseHardwareClass();
        }


        /// <summary>
        /// Every check runs even after an earlier failure, so each editor's error state is
        /// refreshed, not only the first bad one. UpdateSource pushes the editor's current value
        /// into the bound model, so validation sees what the user typed rather than the last
        /// committed value.
        /// </summary>
        public bool Validate()
        {
            bool isValid = true;

            var exp = MailServerNameBox.GetBindingExpression(DevExpress.Xpf.Editors.TextEditBase.TextProperty);
            exp.UpdateSource();
            if (exp.HasError)
            {
                isValid = false;
            }

            exp = ServerPortBox.GetBindingExpression(DevExpress.Xpf.Editors.SpinEdit.EditValueProperty);
            exp.UpdateSource();
            if (exp.HasError)
            {
                isValid = false;
            }

            // Requires DataContext to be an SmtpSettings instance; any other type makes this cast
            // throw.
            var smtp = (GalleLin.ClientCommon.WebServiceModels.Settings.SmtpSettings)DataContext;
            // Login is checked only when authentication is switched on, so an empty login passes
            // while authentication is off.
            if (smtp.SmtpRequiredAuthentication)
            {
                exp = ServerLoginNameBox.GetBindingExpression(DevExpress.Xpf.Editors.TextEditBase.TextProperty);
                exp.UpdateSource();
                if (exp.HasError)
                {
                    isValid = false;
                }

                // A non-empty string from the model's indexer for "Login" marks the form invalid,
                // in addition to the binding error above.
                if (!string.IsNullOrEmpty(smtp["Login"]))
                {
                    isValid = false;
                }
            }

            return isValid;
        }

        /// <summary>
        /// Without an ITreeForm ancestor nothing is added and form stays null, which also makes
        /// Unloaded skip the panel removal.
        /// </summary>
        private void EMailSettingsControl_Loaded(object sender, RoutedEventArgs e)
        {
            form = this.FindParent<ITreeForm>();
            if (form == null)
            {
                return;
            }

            form.ShowHideButtons(this);
            form.DeleteButtonControl.Visibility = Visibility.Hidden;
            form.NewButtonControl.Visibility = Visibility.Hidden;

            // The null check stops a second Loaded without an Unloaded in between from inserting a
            // duplicate button.
            if (sendTestEMail is null)
            {

                sendTestEMail = new Button()
                {
                    Content = "Send Test E-Mail"
                };

                // Layout values are copied from the Delete button so the new button matches it.
                // Index 0 places it first in the bottom panel.
                sendTestEMail.HorizontalAlignment = form.DeleteButtonControl.HorizontalAlignment;
                sendTestEMail.VerticalAlignment = form.DeleteButtonControl.VerticalAlignment;
                sendTestEMail.Height = form.DeleteButtonControl.Height;
                sendTestEMail.MinWidth = form.DeleteButtonControl.MinWidth;
                sendTestEMail.Margin = form.DeleteButtonControl.Margin;
                form.BottomButtonsStackPanel.Children.Insert(0, sendTestEMail);
                form.ChangeListControlVisibility(Visibility.Hidden, Visibility.Hidden);
                sendTestEMail.Click += sendTestEMail_Click;
            }
        }

        /// <summary>
        /// The local form is the hosting Window, used as the message box owner, not the ITreeForm
        /// field.
        /// </summary>
        private async void sendTestEMail_Click(object sender, RoutedEventArgs e)
        {
            var form = Window.GetWindow(this);
            // Unsaved edits block the test, since SendTestEmail is given only the recipient
            // address and none of the edited values.
            if (((GalleLin.ClientCommon.WebServiceModels.Settings.SmtpSettings)DataContext).HasChanges)
            {
                ThemedMessageBox.Show("Millennium Ultra", "Save changes before test settings.",
                    MessageBoxButton.OK, MessageBoxResult.OK, new ThemedMessageBoxParameters(MessageBoxImage.Error, false)
                    {
                        Owner = form,
                        ShowActivated = true,
                        AllowTextSelection = true,
                        WindowStartupLocation = WindowStartupLocation.CenterOwner
                    });
                return;
            }

            if (!Validate())
            {
                ThemedMessageBox.Show("Millennium Ultra", "SMTP settings is not correct.", MessageBoxButton.OK, MessageBoxResult.OK,
                    new ThemedMessageBoxParameters(MessageBoxImage.Error, false)
                    {
                        Owner = form,
                        ShowActivated = true,
                        AllowTextSelection = true,
                        WindowStartupLocation = WindowStartupLocation.CenterOwner
                    });
                return;
            }

            var dlg = new AskEmail();
            dlg.Icon = form.Icon;
            dlg.Owner = form;
            // ShowDialog returns a nullable bool; cancel or close yields false or null, and
            // nothing is sent.
            if (dlg.ShowDialog() == true)
            {
                try
                {
                    var result = string.Empty;
                    // Request failures go to HttpExceptionParcer.RequestErrorParce and end the
                    // handler. The outer catch handles exceptions raised elsewhere, such as while
                    // showing a message box.
                    try
                    {
                        result = await this.smtpSettings.SendTestEmail(dlg.EMail.Text);
                    }
                    catch (Exception ex)
                    {
                        HttpExceptionParcer.RequestErrorParce(form, ex);
                        return;
                    }
                    // A null or empty result means success; any other text is shown to the user as
                    // the error message.
                    if (string.IsNullOrEmpty(result))
                    {
                        ThemedMessageBox.Show("Millennium Ultra", "E-mail was successfully sent.", MessageBoxButton.OK, MessageBoxResult.OK,
                        new ThemedMessageBoxParameters(MessageBoxImage.Information, false)
                        {
                            Owner = form,
                            ShowActivated = true,
                            AllowTextSelection = true,
                            WindowStartupLocation = WindowStartupLocation.CenterOwner
                        });
                    }
                    else
                    {
                        ThemedMessageBox.Show("Millennium Ultra", result, MessageBoxButton.OK, MessageBoxResult.OK,
                        new ThemedMessageBoxParameters(MessageBoxImage.Error, false)
                        {
                            Owner = form,
                            ShowActivated = true,
                            AllowTextSelection = true,
                            WindowStartupLocation = WindowStartupLocation.CenterOwner
                        });
                    }
                }
                catch (Exception ex)
                {
                    ThemedMessageBox.Show("Millennium Ultra", ex.Message, MessageBoxButton.OK, MessageBoxResult.OK,
                        new ThemedMessageBoxParameters(MessageBoxImage.Error, false)
                        {
                            Owner = form,
                            ShowActivated = true,
                            AllowTextSelection = true,
                            WindowStartupLocation = WindowStartupLocation.CenterOwner
                        });
                }
            }
        }

        /// <summary>
        /// Removes the button and unhooks its Click handler, then nulls both fields, so the next
        /// Loaded creates and inserts a new button.
        /// </summary>
        private void EMailSettingsControl_Unloaded(object sender, RoutedEventArgs e)
        {
            if (form != null)
            {
                form.BottomButtonsStackPanel.Children.Remove(sendTestEMail);
            }

            form = null;
            if (sendTestEMail != null)
            {
                sendTestEMail.Click -= sendTestEMail_Click;
                sendTestEMail = null;
            }
        }
    }
}
