// Stand-in for DevExpress.Xpf.Printing.PrintHelper, DocumentPreviewWindow and DocumentPreviewControl, and for
// DevExpress.Xpf.DocumentViewer.CommandProvider: the preview of a report in a window of its own. The stand-in
// report has no page layout, so the preview shows the report (its name) as text and has no toolbar, so the
// toolbar actions are only kept.
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.DocumentViewer;

namespace DevExpress.Xpf.Printing
{
    public static class PrintHelper
    {
        /// <summary>Opens (not modally) a preview of the document over owner and returns its window.</summary>
        public static Window ShowPrintPreview(Window owner, object source, string documentName)
        {
            var window = new DocumentPreviewWindow { Owner = owner, Title = documentName };
            window.PreviewControl.DocumentSource = source;
            window.Show();
            return window;
        }
    }

    public class DocumentPreviewWindow : Window
    {
        public DocumentPreviewWindow()
        {
            Content = PreviewControl;
            Width = 800;
            Height = 600;
        }

        public DocumentPreviewControl PreviewControl { get; } = new DocumentPreviewControl();
    }

    public class DocumentPreviewControl : ContentControl
    {
        private object documentSource;

        public object DocumentSource
        {
            get => documentSource;
            set
            {
                documentSource = value;
                Content = new TextBlock { Text = value?.ToString(), Margin = new Thickness(8) };
            }
        }

        public bool AutoShowDocumentMap { get; set; }

        public bool AutoShowParametersPanel { get; set; }

        public bool ShowPageMargins { get; set; }

        public CommandProvider ActualCommandProvider { get; } = new CommandProvider();
    }
}

namespace DevExpress.Xpf.DocumentViewer
{
    public class CommandProvider
    {
        /// <summary>Changes to the viewer's toolbar.</summary>
        public Collection<RemoveAction> Actions { get; } = new Collection<RemoveAction>();
    }
}
