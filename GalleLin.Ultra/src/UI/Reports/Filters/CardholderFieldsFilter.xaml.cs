/*
 * Maps five checkboxes to and from a CardholderReportFieldsGroup flag set. The value constructor
 * ticks each box whose flag is present. CardholderFieldsGroup rebuilds the flags from the boxes
 * when it is read, so it always reflects the current ticks. Validation never rejects input.
 */
using System.ComponentModel;
using System.Windows.Controls;
using System.Windows.Media.Media3D;
using GalleLin.ReportCommon.Filters;
using GalleLin.ReportCommon.Models;

namespace GalleLin.Ultra.UI.Reports.Filters
{
  public partial class CardholderFieldsFilter : UserControl, IReportFilter, INotifyPropertyChanged, ICardholderFieldsFilter
  {
    public CardholderFieldsFilter()
    {
      InitializeComponent();
    }

    /// <summary>
    /// A null argument returns before any box is touched, so every box keeps the state the markup
    /// gives it.
    /// </summary>
    public CardholderFieldsFilter(CardholderReportFieldsGroup? values) : this() 
    {
      if(values == null)
        return;
      // Each box is assigned explicitly, so a flag that is missing unticks its box; for example,
      // ImageField|UserFields ticks only _ImageField and _UserFields.
      _ImageField.IsChecked = (values & CardholderReportFieldsGroup.ImageField) == CardholderReportFieldsGroup.ImageField;
      _IdentificationFields.IsChecked = (values & CardholderReportFieldsGroup.IdentificationFields) == CardholderReportFieldsGroup.IdentificationFields;
      _GeneralFields.IsChecked = (values & CardholderReportFieldsGroup.GeneralFields) == CardholderReportFieldsGroup.GeneralFields;
      _AdditionalFields.IsChecked = (values & CardholderReportFieldsGroup.AdditionalFields) == CardholderReportFieldsGroup.AdditionalFields;
      _UserFields.IsChecked = (values & CardholderReportFieldsGroup.UserFields) == CardholderReportFieldsGroup.UserFields;
    }

    public event PropertyChangedEventHandler? PropertyChanged;
    protected void RaisePropertyChanged(string propertyName)
        => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

    #region View

    public CardholderReportFieldsGroup CardholderFieldsGroup
    {
      get
      {
        // Starting from zero means that with no boxes ticked the getter returns an empty flag set.
        CardholderReportFieldsGroup Result = 0;
        // A null (indeterminate) checkbox state counts as unticked.
        if(_ImageField.IsChecked ?? false)
          Result |= CardholderReportFieldsGroup.ImageField;
        if(_IdentificationFields.IsChecked ?? false)
          Result |= CardholderReportFieldsGroup.IdentificationFields;
        if(_GeneralFields.IsChecked ?? false)
          Result |= CardholderReportFieldsGroup.GeneralFields;
        if(_AdditionalFields.IsChecked ?? false)
          Result |= CardholderReportFieldsGroup.AdditionalFields;
        if(_UserFields.IsChecked ?? false)
          Result |= CardholderReportFieldsGroup.UserFields;
        return Result;
      }
    }

    public bool ValidateFilterValues()
    {
      return true;
    }

    private void _DatabaseBackup_Checked(object sender, System.Windows.RoutedEventArgs e)
    {
      // Passes the flag enum's type name as the property name.
      RaisePropertyChanged(nameof(CardholderReportFieldsGroup));
    }
    #endregion
  }
}
