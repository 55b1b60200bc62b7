/*
 * Edits the Dahua camera held in DataContext. Validate pushes four editor bindings to the camera
 * and fails if any of them reports an error. While a camera is the DataContext, each of its
 * property changes is forwarded to DataContextChangedNotify. The two verify buttons ask the
 * IDahuaCamera service to check the camera's address or credentials. Each marks a LongTask on the
 * enclosing ITreeForm for the duration and shows the result in a message box.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Core;
using Microsoft.Extensions.DependencyInjection;
using GalleLin.ExTasks.DahuaCommon.Models;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Interfaces.ServerClient.ExternalSystems;

namespace GalleLin.Ultra.UI.ExternalSystems.CCTV
{
    public partial class DahuaCamera : UserControl, IValidateForm
    {
        private readonly IServiceProvider serviceProvider;

        /// <summary>
        /// Raised on every property change of the current camera, not only when DataContext itself
        /// is replaced; it may be left null.
        /// </summary>
        public Action DataContextChangedNotify { get; set; }

        public DahuaCamera(IServiceProvider serviceProvider)
        {
            InitializeComponent();
            this.serviceProvider = serviceProvider;
        }

        /// <summary>
        /// Each binding is updated even after an earlier one fails, so every invalid field shows
        /// its error at the same time. For example, an empty address and a bad port both get
        /// marked, and the result is false.
        /// </summary>
        public bool Validate()
        {
            var validation = true;
            var exp = IPAddressBox.GetBindingExpression(DevExpress.Xpf.Editors.TextEdit.TextProperty);
            exp.UpdateSource();
            if (exp.HasError)
                validation = false;
            exp = LoginBox.GetBindingExpression(DevExpress.Xpf.Editors.TextEdit.TextProperty);
            exp.UpdateSource();
            if (exp.HasError)
                validation = false;
            exp = PasswordText.GetBindingExpression(DevExpress.Xpf.Editors.PasswordBoxEdit.TextProperty);
            exp.UpdateSource();
            if (exp.HasError)
                validation = false;
            // The port is read from the spin editor's EditValue rather than its text.
            exp = PortBox.GetBindingExpression(DevExpress.Xpf.Editors.SpinEdit.EditValueProperty);
            exp.UpdateSource();
            if (exp.HasError)
                validation = false;
            return validation;
        }

        /// <summary>
        /// Hooks the camera that becomes the DataContext so its edits are forwarded; the previous
        /// camera is unhooked when the new value is not a Camera.
        /// </summary>
        private void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue is Camera newCam)
            {
                newCam.PropertyChanged += Camera_PropertyChanged;
            }
            else if (e.OldValue is Camera oldCam)
            {
                oldCam.PropertyChanged -= Camera_PropertyChanged;
            }
        }

        private void Camera_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            DataContextChangedNotify?.Invoke();
        }

        /// <summary>
        /// Does nothing unless DataContext is a Camera and the control sits inside an ITreeForm.
        /// The long task is finished both after the call and in the catch, so the form's progress
        /// state is cleared whether the service returns or throws. A false result shows an error
        /// box, and an exception goes to RequestErrorParce.
        /// </summary>
        private async void VerifyAddress_Click(object sender, RoutedEventArgs e)
        {
            if (DataContext is Camera dahuaCam)
            {
                var tree = this.FindParent<ITreeForm>();
                if (tree == null)
                    return;

                try
                {
                    tree?.LongTask.Start(LongTask.ValidateAddress);
                    // The service is resolved from the injected provider on each click;
                    // GetRequiredService throws if it is not registered, and the catch below
                    // reports that.
                    var validate = await serviceProvider.GetRequiredService<IDahuaCamera>().ValidateAddress(dahuaCam);
                    tree?.LongTask.Finish(LongTask.ValidateAddress);

                    if (validate)
                    {
                        var parameters = new ThemedMessageBoxParameters(MessageBoxImage.Information, false)
                        {
                            Owner = Window.GetWindow(this),
                            ShowActivated = true,
                            AllowTextSelection = true,
                            WindowStartupLocation = WindowStartupLocation.CenterOwner
                        };
                        ThemedMessageBox.Show("Camera address verification...", "Camera successfully found.", MessageBoxButton.OK, MessageBoxResult.OK, parameters);
                    }
                    else
                    {
                        var parameters = new ThemedMessageBoxParameters(MessageBoxImage.Error, false)
                        {
                            Owner = Window.GetWindow(this),
                            ShowActivated = true,
                            AllowTextSelection = true,
                            WindowStartupLocation = WindowStartupLocation.CenterOwner
                        };
                        ThemedMessageBox.Show("Camera address verification...", "Camera not found.", MessageBoxButton.OK, MessageBoxResult.OK, parameters);
                    }
                }
                catch (Exception ex)
                {
                    tree?.LongTask.Finish(LongTask.ValidateAddress);
                    this.RequestErrorParce(ex);
                }
            }
        }

        /// <summary>
        /// Same flow as the address check, but it calls ValidateCredential and tracks the
        /// ValidateCredential long task.
        /// </summary>
        private async void VerifyCredential_Click(object sender, RoutedEventArgs e)
        {
            if (DataContext is Camera dahuaCam)
            {
                var tree = this.FindParent<ITreeForm>();
                if (tree == null)
                    return;

                try
                {
                    tree?.LongTask.Start(LongTask.ValidateCredential);
                    var validate = await serviceProvider.GetRequiredService<IDahuaCamera>().ValidateCredential(dahuaCam);
                    tree?.LongTask.Finish(LongTask.ValidateCredential);

                    if (validate)
                    {
                        var parameters = new ThemedMessageBoxParameters(MessageBoxImage.Information, false)
                        {
                            Owner = Window.GetWindow(this),
                            ShowActivated = true,
                            AllowTextSelection = true,
                            WindowStartupLocation = WindowStartupLocation.CenterOwner
                        };
                        ThemedMessageBox.Show("Camera credential verification...", "Camera credential successfully passed.", MessageBoxButton.OK, MessageBoxResult.OK, parameters);
                    }
                    else
                    {
                        var parameters = new ThemedMessageBoxParameters(MessageBoxImage.Error, false)
                        {
                            Owner = Window.GetWindow(this),
                            ShowActivated = true,
                            AllowTextSelection = true,
                            WindowStartupLocation = WindowStartupLocation.CenterOwner
                        };
                        ThemedMessageBox.Show("Camera credential verification...", "Camera credential verification failed.", MessageBoxButton.OK, MessageBoxResult.OK, parameters);
                    }
                }
                catch (Exception ex)
                {
                    tree?.LongTask.Finish(LongTask.ValidateCredential);
                    this.RequestErrorParce(ex);
                }
            }
        }

        /// <summary>
        /// Keys passed to the tree form's LongTask Start and Finish, so the two checks are tracked
        /// separately.
        /// </summary>
        private enum LongTask
        {
            ValidateAddress,
            ValidateCredential
        }
    }
}
