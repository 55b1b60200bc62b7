/*
 * Report filter controls for a WPF report screen: a check box, an abstract combo box base, a
 * credential-code list builder, and date, date-range and date-time pickers. Each exposes its
 * current value through a read-only property that is computed from its editor each time it is
 * read. Each raises PropertyChanged when its value changes and answers ValidateFilterValues; among
 * the classes shown, only DateRangeFilter can return false. CredentialCodeFilter must be placed
 * inside a window implementing ITreeForm before LoadCardFormats is awaited, because it finds that
 * window to request card formats and then fills its combo box from the global cache.
 */
using System.ComponentModel;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Xpf.Editors;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.Common;
using GalleLin.ReportCommon.Filters;
using GalleLin.ReportCommon.Models;
using GalleLin.Ultra.Business.Interfaces.HardwareConfiguration;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Models;

namespace GalleLin.Ultra.UI.Reports.Filters;

/// <summary>
///     Interaction logic for CheckBoxFilter.xaml
/// </summary>
public partial class CheckBoxFilter : IReportFilter, ICheckBoxFilter
{
    public CheckBoxFilter()
    {
        // Starts as an empty string so the name passed with change notifications is not null when
        // only the parameterless constructor is used.
        FilterName = string.Empty;
        InitializeComponent();
    }

    public CheckBoxFilter(string name, string checkName)
        : this()
    {
        FilterName = name;
        ValueCheckBox.Content = checkName;
    }

    public CheckBoxFilter(string name, string checkName, bool value)
        : this(name, checkName)
    {
        ValueCheckBox.IsChecked = value;
    }

    public string FilterName { get; private set; }
    /// <summary>
    /// An indeterminate (null) check state counts as not enabled.
    /// </summary>
    public bool Enabled => ValueCheckBox.IsChecked ?? false;

    public event PropertyChangedEventHandler? PropertyChanged;

    protected void RaisePropertyChanged(string propertyName)
    {
        // take a copy to prevent thread issues
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

    public bool ValidateFilterValues()
    {
        return true;
    }

    private void ValueCheckBox_Checked(object sender, RoutedEventArgs e)
    {
        // Notifies under FilterName rather than nameof(Enabled), so listeners must match on the
        // filter's name.
        RaisePropertyChanged(FilterName);
    }
}

/// <summary>
///     Interaction logic for ComboBoxFilter.xaml
/// </summary>
public abstract partial class ComboBoxFilter : IReportFilter, IComboBoxFilter
{
    #region IComboBoxFilter Members

    public abstract string PropertyFilterName { get; }
    public abstract string FilterName { get; }

    public abstract Task Load(int? defaultValue = null);

    /// <summary>
    /// FilterName and CheckLicense are virtual calls made from the base constructor, so overrides
    /// run before the derived constructor body and must not rely on fields it sets.
    /// </summary>
    public ComboBoxFilter()
    {
        InitializeComponent();
        NameControl.Text = FilterName;
        CheckLicense();
    }

    public virtual int ValueID
    {
        get
        {
            // Returns -1 when nothing is selected or when the selected item is not a
            // BaseHardwareClass.
            if ((ValuesList.SelectedValue != null) && ValuesList.SelectedItem is BaseHardwareClass baseHardwareClass)
            {
                return baseHardwareClass.ID;
            }

            return -1;
        }
    }

    protected virtual void CheckLicense()
    {
    }

    #endregion

    #region Property changed members

    public event PropertyChangedEventHandler? PropertyChanged;

    protected void RaisePropertyChanged(string propertyName)
    {
        // take a copy to prevent thread issues
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

    #endregion

    #region IReportFilter Members

    public virtual bool ValidateFilterValues()
    {
        return true;
    }

    #endregion

    #region Event Handlers

    private void ValuesList_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        // Notifies with PropertyFilterName, not FilterName; the two abstract names may differ.
        RaisePropertyChanged(PropertyFilterName);
    }

    #endregion
}

/// <summary>
///     Interaction logic for CredentialCodeFilter.xaml
/// </summary>
public partial class CredentialCodeFilter : ICredentialCodeFilter
{
    private readonly ICardFormats cardFormats;
    private readonly GlobalData globalData;
    private readonly Regex AllowedSymbols;

    public CredentialCodeFilter(GlobalData globalData, ICardFormats cardFormats)
    {
        this.globalData = globalData;
        this.cardFormats = cardFormats;
        // Matches any run of non-digit characters; IsTextAllowed negates it, so only text made
        // entirely of digits passes, and an empty string also passes.
        AllowedSymbols = new Regex("[^0-9]+");
        InitializeComponent();
    }

    public CredentialCode[] CredentialCodes => CredentialCodeList.Items.OfType<CredentialCode>().ToArray();

    #region Property changed members

    public event PropertyChangedEventHandler? PropertyChanged;

    #endregion

    #region IReportFilter Members

    public bool ValidateFilterValues()
    {
        return true;
    }

    #endregion

    #region Controls Events

    private void CardFormatsComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        if (CardFormatsComboBox.SelectedItem is not CardFormat cardFormat)
        {
            return;
        }

        // Only HID26 is enabled by the switch, and every other format clears the facility text.
        switch (cardFormat.CardFormatType)
        {
            case CardFormatType.HID26:
                FacilityCodeLabel.IsEnabled = FacilityCodeTextBox.IsEnabled = true;
                break;
            case CardFormatType.HID35:
            case CardFormatType.HID37:
            case CardFormatType.HIDApex16:
            case CardFormatType.HIDApex21:
            case CardFormatType.HIDApex32:
            case CardFormatType.HIDApex35:
            default:
                FacilityCodeLabel.IsEnabled = FacilityCodeTextBox.IsEnabled = false;
                FacilityCodeTextBox.Text = string.Empty;
                break;
        }

        // The encoded card number length is capped at the format's user-ID size.
        EncodedCardNumTextBox.MaxLength = (int)cardFormat.DCD.UserIDSize;

        // This overrides the switch's enabled state, so the final state depends only on
        // FacilityIDSize. For example, an HID26 format with FacilityIDSize 0 ends disabled.
        FacilityCodeLabel.IsEnabled = FacilityCodeTextBox.IsEnabled = cardFormat.DCD.FacilityIDSize > 0;
        FacilityCodeTextBox.MaxLength = (int)cardFormat.DCD.FacilityIDSize;
    }

    private void TextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
    {
        // Marking the event handled drops typed characters that are not digits.
        e.Handled = !IsTextAllowed(e.Text);
    }

    private void TextBox_Pasting(object sender, DataObjectPastingEventArgs e)
    {
        // A paste is cancelled if its data is not a string or if the string contains a non-digit.
        if (e.DataObject.GetDataPresent(typeof(string)))
        {
            var text = (string)e.DataObject.GetData(typeof(string));
            if (!IsTextAllowed(text))
            {
                e.CancelCommand();
            }
        }
        else
        {
            e.CancelCommand();
        }
    }

    #endregion

    #region Button Events


    private void CredentialCodeList_MouseDoubleClick(object sender, MouseButtonEventArgs e)
    {
        // Removal happens only when the double-click lands on an element bound to a
        // CredentialCode, so clicks on empty list space do nothing.
        if (((FrameworkElement)e.OriginalSource).DataContext is CredentialCode)
        {
            RemoveSelectedItem();
        }
    }

    private void AddButton_Click(object sender, RoutedEventArgs e)
    {
        // Adding needs both a selected card format and a non-empty card number. The facility code
        // may be blank.
        if (CardFormatsComboBox.SelectedItem is not CardFormat cardFormat ||
            string.IsNullOrEmpty(EncodedCardNumTextBox.Text))
        {
            return;
        }

        // If parsing fails, the value is 0. For example, a digit string longer than a long can
        // hold yields 0, and a blank or disabled facility box yields facility code 0.
        long.TryParse(EncodedCardNumTextBox.Text, out var encodedCardNum);

        short.TryParse(FacilityCodeTextBox.Text, out var facilityCode);

        var entity = new CredentialCode
        {
            ID = cardFormat.ID,
            Name = cardFormat.Name,
            EncodedCardNum = encodedCardNum,
            FacilityCode = facilityCode
        };

        // No duplicate check is made, so adding the same code twice gives two entries.
        CredentialCodeList.Items.Add(entity);
        RaisePropertyChanged(nameof(CredentialCodes));

        // Clears both inputs so the next code can be typed; the chosen card format stays selected.
        EncodedCardNumTextBox.Text = string.Empty;
        FacilityCodeTextBox.Text = string.Empty;
    }

    private void RemoveButton_Click(object sender, RoutedEventArgs e)
    {
        RemoveSelectedItem();
    }

    private void RemoveAllButton_Click(object sender, RoutedEventArgs e)
    {
        CredentialCodeList.Items.Clear();
        RaisePropertyChanged(nameof(CredentialCodes));
    }

    #endregion

    #region Methods

    private bool IsTextAllowed(string text)
    {
        return !AllowedSymbols.IsMatch(text);
    }

    private void RemoveSelectedItem()
    {
        // SelectedIndex is -1 when no row is selected, so the method does nothing then.
        if (CredentialCodeList.SelectedIndex == -1)
        {
            return;
        }

        CredentialCodeList.Items.RemoveAt(CredentialCodeList.SelectedIndex);
        RaisePropertyChanged(nameof(CredentialCodes));
    }

    protected void RaisePropertyChanged(string propertyName)
    {
        // take a copy to prevent thread issues
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

    #endregion

    public async Task LoadCardFormats(CredentialCode[]? values = null, string? name = null)
    {
     // Returns without loading if the control is not yet inside a window implementing ITreeForm.
     ITreeForm? window = this.FindParent<ITreeForm>();
     if (window == null)
            return;
    
        try
        {
            // Waits for the server request to finish before reading card formats from the global
            // cache.
            await this.GetServerData<CardFormat>(window, globalData, () => cardFormats.Get(window.ContentHolder, window));

            var cache = globalData.Cache.Get<CardFormat>();
            // The list is sorted by name. Selecting index 0 raises SelectionChanged, which sets
            // the text box limits for that format.
            CardFormatsComboBox.ItemsSource = cache?.OrderBy(i => i.Name);
            if ((cache != null) && cache.Any())
            {
                CardFormatsComboBox.SelectedIndex = 0;
            }

            // Preset codes get their display name refreshed from the cached format with the same
            // ID. Codes with no match keep their own name and are still added. These additions
            // raise no PropertyChanged.
            if (values is { Length: > 0 })
            {
                foreach (var v in values)
                {
                    // SingleOrDefault throws if two cached formats share an ID, and the catch
                    // below handles that.
                    var cardFormat = cache?.SingleOrDefault(c => c.ID == v.ID);
                    if (cardFormat != null)
                    {
                        v.Name = cardFormat.Name;
                    }

                    CredentialCodeList.Items.Add(v);
                }
            }
        }
        catch (Exception e)
        {
            // Any failure while loading or populating is passed to RequestErrorParce instead of
            // propagating.
            this.RequestErrorParce(e);
        }
    }
}
/// <summary>
///     Interaction logic for DateFilter.xaml
/// </summary>
public partial class DateFilter : IReportFilter, IDateFilter
{
    /// <summary>
    /// Today's date at midnight, fixed when the control is constructed.
    /// </summary>
    private readonly DateTime DefaultDateTime = DateTime.Today;

    public DateFilter()
    {
        InitializeComponent();
        DateTimeControl.EditValue = DefaultDateTime;
    }

    public DateFilter(DateTime value) : this()
    {
        // DateTime.MinValue is treated as "no value" and replaced by today.
        DateTimeControl.EditValue = value == DateTime.MinValue ? DefaultDateTime : value;
    }

    public DateTime Date =>
        DateTimeControl.EditValue == null
            ? DefaultDateTime
            : (DateTime)DateTimeControl.EditValue;

    #region Property changed members

    public event PropertyChangedEventHandler? PropertyChanged;

    protected void RaisePropertyChanged(string propertyName)
    {
        // take a copy to prevent thread issues
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

    #endregion

    #region IReportFilter Members

    public bool ValidateFilterValues()
    {
        return true;
    }

    #endregion

    #region Controls Events

    private void DateTimeControl_ValueChanged(object sender, EditValueChangedEventArgs e)
    {
        RaisePropertyChanged(nameof(Date));
    }

    #endregion
}

/// <summary>
///     Interaction logic for DateRangeFilter.xaml
/// </summary>
public partial class DateRangeFilter : IReportFilter, IDateRangeFilter
{
    private readonly DateTime DefaultDateFrom;
    private readonly DateTime DefaultDateTo;

    public DateRangeFilter()
    {
        DefaultDateFrom = DateTime.Today;
        // Ends one second before the next midnight. For example, a day starting at 00:00:00 gives
        // 23:59:59 on that same day.
        DefaultDateTo = DateTime.Today.AddDays(1).AddSeconds(-1);
        InitializeComponent();
        DateFromControl.EditValue = DefaultDateFrom;
        DateToControl.EditValue = DefaultDateTo;
    }

    public DateRangeFilter(DateTime from, DateTime to) : this()
    {
        // These values are stored as given; DateTo below snaps the end to the end of its day when
        // read.
        DateFromControl.EditValue = from;
        DateToControl.EditValue = to;
    }

    public DateTime DateFrom =>
        DateFromControl.EditValue == null
            ? DefaultDateFrom
            : (DateTime)DateFromControl.EditValue;

    /// <summary>
    /// The time part of the chosen end is discarded. For example, 5 March 10:00 is read as 5 March
    /// 23:59:59, while DateFrom keeps its time.
    /// </summary>
    public DateTime DateTo =>
        DateToControl.EditValue == null
            ? DefaultDateTo
            : ((DateTime)DateToControl.EditValue).Date.AddDays(1).AddSeconds(-1);

    #region Property changed members

    public event PropertyChangedEventHandler? PropertyChanged;

    protected void RaisePropertyChanged(string propertyName)
    {
        // take a copy to prevent thread issues
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

    #endregion

    #region IReportFilter Members

    public bool ValidateFilterValues()
    {
        // A strict comparison; both ends on the same day is still valid, because DateTo is moved
        // to 23:59:59.
        var isValid = DateFrom < DateTo;
        // Hidden rather than Collapsed keeps the message's layout space, so the form does not
        // shift.
        RangeIsInvalidTextBlock.Visibility = isValid ? Visibility.Hidden : Visibility.Visible;
        return isValid;
    }

    #endregion

    #region Controls Events

    private void DateFrom_SelectedDateChanged(object sender, EditValueChangedEventArgs e)
    {
        // Uses "DateRangeFrom" and "DateRangeTo" as names, which differ from the DateFrom and
        // DateTo property names.
        RaisePropertyChanged("DateRangeFrom");
    }

    private void DateTo_SelectedDateChanged(object sender, EditValueChangedEventArgs e)
    {
        RaisePropertyChanged("DateRangeTo");
    }

    #endregion
}

/// <summary>
///     Interaction logic for DateTimeFilter.xaml
/// </summary>
public partial class DateTimeFilter : IReportFilter, IDateTimeFilter
{
    /// <summary>
    /// Unlike DateFilter, this default is the current date and time, taken when the control is
    /// constructed.
    /// </summary>
    private readonly DateTime DefaultDateTime = DateTime.Now;

    public DateTimeFilter()
    {
        InitializeComponent();
        DateTimeControl.EditValue = DefaultDateTime;
    }

    public DateTimeFilter(DateTime value) : this()
    {
        // DateTime.MinValue again means "no value", and the construction-time default is used.
        DateTimeControl.EditValue = value == DateTime.MinValue ? DefaultDateTime : value;
    }

    public DateTime DateTime =>
        DateTimeControl.EditValue == null
            ? DefaultDateTime
            : (DateTime)DateTimeControl.EditValue;

    #region Property changed members

    public event PropertyChangedEventHandler? PropertyChanged;

    protected void RaisePropertyChanged(string propertyName)
    {
        // take a copy to prevent thread issues
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

    #endregion

    #region IReportFilter Members

    public bool ValidateFilterValues()
    {
        return true;
    }

    #endregion

    #region Controls Events

    private void DateTimeControl_ValueChanged(object sender, EditValueChangedEventArgs e)
    {
        RaisePropertyChanged(nameof(DateTime));
    }

    #endregion
}
