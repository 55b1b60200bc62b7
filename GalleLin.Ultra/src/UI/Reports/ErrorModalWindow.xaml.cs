/*
 * Shows an exception in a themed dialog. The message of the exception and of each of its inner
 * exceptions becomes a bold, wrapped line in ExceptionsStack, each one indented further than the
 * one outside it. A button copies the full exception text to the clipboard.
 */
using DevExpress.Xpf.Core;
using System;
using System.Windows;
using System.Windows.Controls;

namespace GalleLin.Ultra.UI.Reports
{
    public partial class ErrorModalWindow : ThemedWindow
    {
        private Exception exception;
        public ErrorModalWindow(Exception exception)
        {
            this.exception = exception;
            InitializeComponent();
            // With no exception there is nothing to list, so the window closes at once.
            if (exception == null)
            {
                Close();
                return;
            }
            BuildErrorMessages(exception, 5);
        }

        public ErrorModalWindow(Exception exception, string title):this(exception)
        {
            Title = title;
        }

        private void BuildErrorMessages(Exception exception, int offset)
        {
            if (exception == null)
                return;
            TextBlock exceptionText = new TextBlock() { Text = exception.Message, Margin = new Thickness(offset, 2, 2, 10), TextWrapping = TextWrapping.Wrap, FontWeight = FontWeights.Bold };
            ExceptionsStack.Children.Add(exceptionText);
            // Recursion ends at the first null inner exception, and each level adds 20 to the left
            // margin. For example, an exception with two nested inner ones gets margins 5, 25 and
            // 45.
            BuildErrorMessages(exception.InnerException, offset + 20);
        }

        private void CopyStack_Click(object sender, RoutedEventArgs e)
        {
            Clipboard.SetText(exception.ToString());
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
