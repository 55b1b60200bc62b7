/*
 * Report filter wrapping one text box. TextFileter returns its current text, validation accepts
 * any text, and each edit raises PropertyChanged named Text. The second constructor restores saved
 * text, turning null into an empty string.
 */
using System.ComponentModel;
using System.Windows.Controls;
using GalleLin.ReportCommon.Filters;

namespace GalleLin.Ultra.UI.Reports.Filters
{
    /// <summary>
    /// Free text the report rows must contain; empty means no text filter.
    /// </summary>
    public partial class TextFilter : UserControl, IReportFilter, INotifyPropertyChanged, ITextFilter
    {
        public TextFilter()
        {
            InitializeComponent();
        }

        public TextFilter(string? text) : this()
        {
            ValueTextBox.Text = text ?? string.Empty;
        }

        public string TextFileter => ValueTextBox.Text;

        public event PropertyChangedEventHandler? PropertyChanged;

        public bool ValidateFilterValues()
        {
            return true;
        }

        private void ValueTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Text"));
        }
    }
}
