/*
 * A report filter control for a text range. It seeds two text boxes, exposes their contents as
 * From and To, and raises a change notification whenever either box is edited.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using GalleLin.ClientCommon.WebServiceModels.SystemAdministration;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.Common;
using GalleLin.ReportCommon.Filters;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Models;

namespace GalleLin.Ultra.UI.Reports.Filters
{
	/// <summary>
	/// Interaction logic for AlphaNumericFilter.xaml
	/// </summary>
	public partial class AlphaNumericFilter : IAlphaNumericFilter
	{
		public AlphaNumericFilter(string from, string to)
			:base()
		{
			InitializeComponent();
			FromTextBox.Text = from;
			ToTextBox.Text = to;
		}

		public string From => FromTextBox.Text;
		public string To => ToTextBox.Text;

		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

		public bool ValidateFilterValues()
		{
			// An open-ended range, where either bound is empty, always passes. Otherwise the two
			// bounds are compared case-insensitively. "abc" to "ABD" passes, while "b" to "A"
			// fails.
			if (string.IsNullOrEmpty(FromTextBox.Text) || string.IsNullOrEmpty(ToTextBox.Text))
				return true;
			return (string.Compare(FromTextBox.Text, ToTextBox.Text, true) <= 0);
		}

		protected void RaisePropertyChanged(string propertyName)
		{
			PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
		}

		private void FromTextBox_TextChanged(object sender, TextChangedEventArgs e)
		{
			// The event is raised with the name "TextFrom", and ToTextBox_TextChanged uses
			// "TextTo". Listeners must match these names.
			RaisePropertyChanged("TextFrom");
		}

		private void ToTextBox_TextChanged(object sender, TextChangedEventArgs e)
		{
			RaisePropertyChanged("TextTo");
		}
	}
}
