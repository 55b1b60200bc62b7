/*
 * Hosts a command editor for a hot command and sends that command to the server. The hot command
 * comes from the DataContext. Cancel and Validate act on both the hosted editor and the bound
 * model. The send button is hidden unless the operator has a right other than NoRights on the
 * hot-command page.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using GalleLin.Ultra.Controls;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Interfaces.ServerClient.Common;
using GalleLin.Ultra.Models;
using GalleLin.Common;
using GalleLin.ClientCommon.WebServiceModels;
using DevExpress.Xpf.Core;

namespace GalleLin.Ultra.UI.OperatorCommands
{
    /// <summary>
    /// Interaction logic for HotCommands.xaml
    /// </summary>
    public partial class HotCommands : UserControl, IValidateForm, IUIType, ICancelForm
    {
        private readonly GalleLin.Ultra.Controls.OperatorCommand operatorCommand;
        private readonly IOperatorCommands sendCommand;

        public HotCommands(GalleLin.Ultra.Controls.OperatorCommand operatorCommand, GlobalData globalData, IOperatorCommands sendCommand)
        {
            this.operatorCommand = operatorCommand;
            this.sendCommand = sendCommand;
            InitializeComponent();

            ControlHolder.Content = operatorCommand;

            // Any missing level (no rights object, no list or no entry for this page) gives null,
            // so the button is hidden.
            var userRight = globalData.OperatorRights?.OperatorRights?.FirstOrDefault(x => x.Page == UIInterface.HotCommand);
            if (userRight is null || userRight.Right == Rights.NoRights)
            {
                SendCommandButton.Visibility = Visibility.Collapsed;
            }
        }

        public UIInterface UIType => UIInterface.HotCommand;

        public void Cancel()
        {
            var uiModel = DataContext as HotCommand;

            // The hosted editor is reset first, then the model drops its pending changes.
            operatorCommand.Cancel();

            uiModel?.CancelEdit();
            // Reopening editing right after CancelEdit lets a later Cancel discard changes again.
            uiModel?.BeginEdit();
        }

        public bool Validate()
        {
            var valid = true;
            var bindingExpression = HotCommandNameText.GetBindingExpression(DevExpress.Xpf.Editors.TextEdit.TextProperty);
            // Pushing the current text into the model runs the binding's validation, so HasError
            // reflects what is typed now.
            bindingExpression.UpdateSource();
            if (bindingExpression.HasError)
            {
                valid = false;
            }

            // The editor is checked even when the name failed, so both show their errors at once.
            if (!operatorCommand.Validate()) valid = false;
            return valid;
        }

        private async void SendCommandButton_Click(object sender, RoutedEventArgs e)
        {
            // Nothing is sent unless the DataContext is a HotCommand.
            if (DataContext is not HotCommand hotCommand)
            {
                return;
            }
            var successfulSend = false;
            try
            {
                await sendCommand.SendOperatorCommand(new CommandMessage
                {
                    CommandID = hotCommand.CommandID,
                    HardwareType = hotCommand.HardwareType,
                    ObjectID = hotCommand.ObjectID,
                    ObjectType = hotCommand.ObjectType
                });

                // This is reached only if the await completes without an exception; failures are
                // reported by the parser instead.
                successfulSend = true;
            }
            catch (Exception ex)
            {
                HttpExceptionParcer.RequestErrorParce(this, ex);
            }

            if (!successfulSend)
            {
                return;
            }

            // The owning window centres the confirmation box over this control.
            var window = Window.GetWindow(this);
            ThemedMessageBox.Show("Hot Commands", "Command successfully sent.", MessageBoxButton.OK, MessageBoxResult.OK,
                new ThemedMessageBoxParameters(MessageBoxImage.Information, false) { Owner = window, ShowActivated = true, AllowTextSelection = true, WindowStartupLocation = WindowStartupLocation.CenterOwner });
        }
    }
}
