/*
 * Shows a modal window where the operator types a message, which is sent through
 * `eventMonitor.WriteEventMessage`. OK first pushes the editor text through its binding and stops
 * if validation reports an error. A failed send is reported and leaves the window open, while a
 * successful send closes it.
 */
using System;
using System.Windows;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Models;
using GalleLin.Ultra.Helpers;
using GalleLin.Ultra.Interfaces.ServerClient.EventMonitor;

namespace GalleLin.Ultra.UI.ModalWindows
{
    /// <summary>
    /// Interaction logic for OperatorLogMessage.xaml
    /// </summary>
    public partial class OperatorLogMessage : DevExpress.Xpf.Core.ThemedWindow
    {
        /// <summary>
        /// Key passed to `LongTask.Start` and `LongTask.Finish` to mark the send.
        /// </summary>
        enum LongOperation
        {
            Save,
        };

        public static readonly DependencyProperty EventTextProperty =
            DependencyProperty.Register(nameof(EventText), typeof(string), typeof(OperatorLogMessage), new PropertyMetadata(string.Empty));

        private readonly GlobalData globalData;
        private readonly IEventMonitor eventMonitor;

        public string EventText
        {
            get => (string)GetValue(EventTextProperty);
            set => SetValue(EventTextProperty, value);
        }

        #region ILongTask
        public LongTaskHelper LongTask { get; private set; }

        #endregion

        public OperatorLogMessage(GlobalData globalData, IEventMonitor eventMonitor)
        {
            LongTask = new LongTaskHelper();

            InitializeComponent();
            if (globalData.MultiCustomerMode)
            {
                this.Title = globalData.Operator.CompanyName + " - " + this.Title;
            }

            this.globalData = globalData;
            this.eventMonitor = eventMonitor;
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private async void OKButton_Click(object sender, RoutedEventArgs e)
        {
            bool validationResult = true;
            // Forces the editor's current text into `EventText` now, so the binding's validation
            // runs and `HasError` reflects that text before anything is sent.
            var textEditBinding = EventTextCtrl.GetBindingExpression(DevExpress.Xpf.Editors.TextEdit.TextProperty);
            textEditBinding.UpdateSource();
            if (textEditBinding.HasError)
            {
                validationResult = false;
            }

            if (validationResult == false)
            {
                return;
            }

            try
            {
                LongTask.Start(LongOperation.Save);
                await eventMonitor.WriteEventMessage(EventText);
                LongTask.Finish(LongOperation.Save);
            }
            catch (Exception ex)
            {
                // The long task is finished on failure as well, before the error is shown.
                LongTask.Finish(LongOperation.Save);

                this.RequestErrorParce(ex);
                return;
            }

            this.Close();
        }
    }
}
