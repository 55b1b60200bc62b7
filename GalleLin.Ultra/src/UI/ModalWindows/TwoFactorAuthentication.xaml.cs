/*
 * A modal two-factor dialog. The constructor hides the QR code when the operator already has a
 * stored secret, and on load the window fetches the QR image from the server only while it is
 * still visible. The Yes button validates the bound PIN box and sends the token to TFA_Verify,
 * closing with DialogResult true only when the server accepts it; Cancel closes with false. Each
 * server call is bracketed by LongTask Start and Finish with the matching LongTaskType, and
 * request errors go to the HTTP exception parser with this window as owner.
 */
using System;
using System.Windows;
using GalleLin.Ultra.Helpers;
using GalleLin.Ultra.Interfaces.ServerClient.SystemAdministration;
using GalleLin.Ultra.Models;

namespace GalleLin.Ultra.UI.ModalWindows
{
    /// <summary>
    /// Interaction logic for TwoFactorAuthentication.xaml
    /// </summary>
    public partial class TwoFactorAuthentication
    {
        private readonly GlobalData globalData;
        private readonly IOperators operators;



        /// <summary>
        /// Defaults to Visible, so a new operator sees the QR code unless the constructor collapses
        /// it.
        /// </summary>
        public static readonly DependencyProperty QrCodeVisibilityProperty =
          DependencyProperty.Register("QrCodeVisibility", typeof(Visibility), typeof(TwoFactorAuthentication), new PropertyMetadata(Visibility.Visible));


        public Visibility QrCodeVisibility
        {
            get { return (Visibility)GetValue(QrCodeVisibilityProperty); }
            set { SetValue(QrCodeVisibilityProperty, value); }
        }


        public LongTaskHelper LongTask { get; private set; }

        enum LongTaskType
        {
            GetQrCode,
            VerifyToken
        }


        public static readonly DependencyProperty VerificationTokenProperty =
          DependencyProperty.Register("VerificationToken", typeof(string), typeof(TwoFactorAuthentication), new PropertyMetadata(string.Empty));


        public string VerificationToken
        {
            get { return (string)GetValue(VerificationTokenProperty); }
            set { SetValue(VerificationTokenProperty, value); }
        }


        public TwoFactorAuthentication(GlobalData globalData, IOperators operators)
        {
            this.LongTask = new LongTaskHelper();

            // This visibility also acts as the flag that decides whether Loaded requests a QR
            // code; it is set before InitializeComponent so the XAML reads the final value.
            if (globalData.Operator.TFA_Secret_Present)
                QrCodeVisibility = Visibility.Collapsed;


            InitializeComponent();

            this.globalData = globalData;
            this.operators = operators;
        }



        private async void YesButton_Click(object sender, RoutedEventArgs e)
        {
            bool isOk = true;


            var ValidationPinTextBox_Error = ValidationPinTextBox.GetBindingExpression(System.Windows.Controls.TextBox.TextProperty);
            // UpdateSource pushes the current text into VerificationToken and runs the binding's
            // validation, so HasError reflects what is typed regardless of the binding's update
            // trigger.
            ValidationPinTextBox_Error.UpdateSource();
            if (ValidationPinTextBox_Error.HasError) isOk = false;



            if (!isOk) return;


            LongTask.Start(LongTaskType.VerifyToken);
            try
            {
                isOk = await operators.TFA_Verify(VerificationToken);
            }
            catch (Exception ex)
            {
                // Finish runs here before returning and again after the try block, so each path
                // ends the VerifyToken task exactly once.
                LongTask.Finish(LongTaskType.VerifyToken);

                Extentions.HttpExceptionParcer.RequestErrorParce(this, ex);
                return;
            }
            LongTask.Finish(LongTaskType.VerifyToken);


            // isOk now holds the server's verdict; on false the dialog stays open so the user can
            // enter another token.
            if (!isOk)
            {
                DevExpress.Xpf.Core.ThemedMessageBox.Show(Title,
                                                         "Token does not pass validation",
                                                          MessageBoxButton.OK,
                                                          MessageBoxResult.OK,
                                                          new DevExpress.Xpf.Core.ThemedMessageBoxParameters(MessageBoxImage.Error, false)
                                                          {
                                                              Owner = this,
                                                              ShowActivated = true,
                                                              AllowTextSelection = true,
                                                              WindowStartupLocation = WindowStartupLocation.CenterOwner,
                                                          });

                return;
            }

            // Setting DialogResult to true makes ShowDialog return true to the caller.
            DialogResult = true;
            Close();
        }


        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }



        private async void WindowControl_Loaded(object sender, RoutedEventArgs e)
        {
            // When the QR code is collapsed, Loaded does nothing.
            if (QrCodeVisibility == Visibility.Visible)
            {
                LongTask.Start(LongTaskType.GetQrCode);

                byte[] bytes = null;
                try
                {
                    bytes = await operators.Get_TFA_QrCode();
                }
                catch (Exception ex)
                {
                    // On failure the task is ended, the error is reported, and the QrCode image is
                    // left unset.
                    LongTask.Finish(LongTaskType.GetQrCode);

                    Extentions.HttpExceptionParcer.RequestErrorParce(this, ex);
                    return;
                }

                // The image is decoded and assigned before Finish, so the busy state lasts until
                // the QR code is shown.
                QrCode.Source = Helpers.LoadBitmapFromArray.LoadImage(bytes);

                LongTask.Finish(LongTaskType.GetQrCode);
            }
        }
    }
}
