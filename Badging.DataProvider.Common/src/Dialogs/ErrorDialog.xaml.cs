/*
 * Shows an exception and its inner exceptions as a stack of expanders, each with its stack trace
 * as content. Each deeper expander is indented 24 more and joined to the one above by a short
 * dashed line. The exception constructor builds the whole chain once, after the parameterless
 * constructor has loaded the XAML and set IsExpanded. It also keeps exception.ToString() for the
 * copy button. Message constructors wrap the text in a new exception that is never thrown.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using DevExpress.Xpf.Core;

namespace Badging.DataProvider.Common.Dialogs
{
    public partial class ErrorDialog : ThemedWindow
    {
        /// <summary>
        /// Read only while expanders are built in the constructor, where it is always false;
        /// changing it later doesn't reopen existing expanders.
        /// </summary>
        public bool IsExpanded { get; set; }

        private string _FullText = string.Empty;

        public ErrorDialog()
        {
            InitializeComponent();
            IsExpanded = false;
        }

        public ErrorDialog(string message) : this(new Exception(message))
        {
        }

        public ErrorDialog(string message, string title) : this(new Exception(message), title)
        {
        }

        public ErrorDialog(Exception exception) : this()
        {
            _AddException(exception, 0);
            // ToString includes the inner exceptions and their stack traces, so the clipboard text
            // holds the whole chain.
            _FullText = exception.ToString();
        }

        public ErrorDialog(Exception exception, string title) : this(exception)
        {
            Title = title;
        }

        private void _AddException(Exception exception, int leftMargin)
        {
            // The background fades from left to right. Its starting alpha is 255 minus three times
            // the indent, clamped at 0: 255 at the top, 183 at 24, 111 at 48, 39 at 72, and fully
            // transparent from 96 on.
            var expander = new Expander
            {
                Header = exception.Message,
                HorizontalAlignment = HorizontalAlignment.Stretch,
                VerticalAlignment = VerticalAlignment.Top,
                Margin = new Thickness(leftMargin, 0,0,0),
                Background = new LinearGradientBrush(Color.FromArgb((byte)Math.Max(255 - (3 * leftMargin), 0), 250, 220, 220), Color.FromArgb(0, 250, 220, 220), 0),
                BorderThickness = new Thickness(0),
                IsExpanded = IsExpanded
            };
            // An exception built from a message was never thrown, so its stack trace is empty and
            // the expander gets no content.
            if (!string.IsNullOrEmpty(exception.StackTrace))
            {
                var textBlock = new TextBlock
                {
                    Text = exception.StackTrace,
                    TextWrapping = TextWrapping.Wrap,
                    FontFamily = new FontFamily("Courier New"),
                    Foreground = SystemColors.GrayTextBrush,
                    Margin = new Thickness(2, 0, 2, 2),
                    FontSize = 11d
                };
                expander.Content = textBlock;
            }
            // The dashed connector, placed 10 past the indent, appears only above inner
            // exceptions.
            if (leftMargin > 0)
            {
                var rect = new Rectangle
                {
                    Height = 10,
                    Width = 2,
                    Stroke = Brushes.DarkGray,
                    StrokeThickness = 1,
                    StrokeDashArray = new DoubleCollection(new double[] { 2, 2}),
                    HorizontalAlignment = HorizontalAlignment.Left,
                    Margin = new Thickness(leftMargin + 10, 0, 0, 0),
                    SnapsToDevicePixels = true
                };
                _ContentHolder.Children.Add(rect);
            }
            _ContentHolder.Children.Add(expander);
            if (exception.InnerException != null)
            {
                // Recurses once per inner exception, so the depth equals the length of the chain.
                _AddException(exception.InnerException, leftMargin += 24);
            }
        }

        private void _CopyButton_Click(object sender, RoutedEventArgs e)
        {
            Clipboard.SetText(_FullText);
        }

        private void _OKButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
