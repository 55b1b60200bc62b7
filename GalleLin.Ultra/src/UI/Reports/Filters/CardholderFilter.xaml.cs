/*
 * Provides a cardholder picker whose combo box binds to the Cardholders view source. LoadData
 * fetches cardholders asynchronously, turns each one into an (ID, label) tuple, sorts the tuples
 * by label and can prepend an all-cardholders entry. CardholderID and ValidateFilterValues read
 * the resulting selection.
 */
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using GalleLin.ReportCommon.Filters;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Interfaces.ServerClient.Cardholders;

namespace GalleLin.Ultra.UI.Reports.Filters
{
  public partial class CardholderFilter : UserControl, IReportFilter, INotifyPropertyChanged, ICardholderFilter
  {
    private enum LongTaskType
    {
      LoadItems
    }

    private readonly ICardholders cardholders;
    public System.Windows.Data.CollectionViewSource Cardholders { get; set; }
    public bool IncludeAll { get; set; }
    public CardholderFilter(ICardholders cardholders)
    {
      this.cardholders = cardholders;
      this.Cardholders = new System.Windows.Data.CollectionViewSource();
      this.IncludeAll = false;
      InitializeComponent();
    }
    /// <summary>
    /// Returns -1 both when nothing is selected and when the all-cardholders entry is chosen.
    /// </summary>
    public int CardholderID => CardholdersComboBox.SelectedValue as int? ?? -1;

    public event PropertyChangedEventHandler? PropertyChanged;
    protected void RaisePropertyChanged(string propertyName)
        => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

    public bool ValidateFilterValues()
    {
      bool Result = CardholdersComboBox.SelectedIndex >= 0;

      // Shows the validation message only when the selection fails the check.
      ValidationMessageTextBlock.Visibility = Result ? Visibility.Collapsed : Visibility.Visible;

      return Result;
    }

    public async Task LoadData(int defaultValue = 0)
    {
      var form = this.FindParent<ITreeForm>();
      // Without an ITreeForm ancestor the method returns early and nothing is loaded.
      if(form == null)
        return;
      form.LongTask.Start(LongTaskType.LoadItems);

      try
      {
        // Labels look like "Ann, Lee [42]", and the list is ordered by that full label.
        var Values = (await cardholders.ShortByLetter_GetList())
          .Select(c => new System.Tuple<int, string>(c.ID, string.Join(", ", c.FirstName, c.LastName).Trim() + $" [{c.EmployeeID}]"))
          .OrderBy(i=>i.Item2)
          .ToList();

        // The entry is inserted after sorting so that it stays first.
        if(IncludeAll)

          Values.Insert(0, new System.Tuple<int, string>(-1, "<All Cardholders>"));

        Cardholders.Source = Values;

        // Zero means no preselection, so a cardholder whose ID is 0 cannot be preselected.
        if(defaultValue != default)
          CardholdersComboBox.SelectedValue = defaultValue;

      }
      catch(System.Exception ex)
      {
        this.RequestErrorParce(ex);
      }
      // Reached both after success and after a handled error, which closes the task started
      // earlier.
      form.LongTask.Finish(LongTaskType.LoadItems);
    }
  }
}
