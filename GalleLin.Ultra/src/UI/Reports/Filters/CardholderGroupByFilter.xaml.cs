/*
 * Presents a grouping choice for cardholder reports and, for groupings that have a value list, an
 * optional checkbox-enabled filter list; the report reads both through GroupBy and FilterBy.
 * Changing the grouping or ticking the checkbox runs _LoadFilterList, which updates visibility and
 * then fills the list. The list comes from the first-letter enum, the card-format service or the
 * drop-down field service. LoadData stores a pending value in initFilterValue. The next load that
 * reaches its selection step restores that value and clears it, and change notifications are held
 * back while the value is pending.
 */
using DevExpress.Xpf.Grid;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using GalleLin.ClientCommon;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.ClientCommon.WebServiceModels.Cardholders;
using GalleLin.Common;
using GalleLin.ReportCommon.Filters;
using GalleLin.Ultra.Business.Interfaces.Cardholders;
using GalleLin.Ultra.Business.Interfaces.HardwareConfiguration;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Helpers;
using GalleLin.Ultra.Models;

using CardholderField = GalleLin.Common.CardholderField;

namespace GalleLin.Ultra.UI.Reports.Filters
{
    public partial class CardholderGroupByFilter : UserControl, IReportFilter, INotifyPropertyChanged, ICardholderGroupByFilter
    {
        #region [ LongTask ]

        /// <summary>
        /// Brackets the asynchronous filter-list load through Start and Finish with
        /// LongTaskType.LoadItems.
        /// </summary>
        public LongTaskHelper LongTask { get; private set; }

        private enum LongTaskType
        {
            LoadItems
        }

        #endregion

        #region [ Fields ]

        private readonly GlobalData _GlobalData;
        private readonly IDropDownFields _DropDownFields;
        private readonly ICardFormats _CardFormats;

        #endregion

        #region [ Constructor ]

        public CardholderGroupByFilter(GlobalData globalData, IDropDownFields dropDownFields, ICardFormats cardFormats)
        {
            _GlobalData = globalData;
            _DropDownFields = dropDownFields;
            _CardFormats = cardFormats;

            InitializeComponent();

            LongTask = new LongTaskHelper();

            // The key is the enum's int value and the value is its description text, so
            // SelectedValuePath "Key" makes SelectedValue a boxed int that GroupBy casts back.
            var groupByItemsSource = new Dictionary<int, string>();
            foreach (CardholderGroupBy item in Enum.GetValues(typeof(CardholderGroupBy)))
            {
                int enumIndex = (int)item;

                groupByItemsSource.Add(enumIndex, AttributeHelper.GetDescriptionAttribute(item));
            }

            GroupByList.SelectedValuePath = "Key";
            GroupByList.DisplayMemberPath = "Value";
            GroupByList.ItemsSource = groupByItemsSource;
            // Letter is the initial grouping.
            GroupByList.SelectedValue = (int)CardholderGroupBy.Letter;
        }

        #endregion

        #region [ Properties ]

        public CardholderGroupBy GroupBy
        {
            // Falls back to the enum's default when nothing is selected or the selection is not an
            // int.
            get => GroupByList.SelectedValue != null && GroupByList.SelectedValue is int value ? (CardholderGroupBy)value : default;
        }

        // Can be null to indicate no filter is set
        public int? FilterBy
        {
            // Also returns null when the checkbox is ticked but no int value is selected, for
            // example after a load left the list empty.
            get => _FilterByEnabled.IsChecked != true ? (int?)null : _FilterByList.SelectedValue != null && _FilterByList.SelectedValue is int value ? value : null;
        }

        #endregion

        #region [ Raise ]

        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion

        #region [ Methods ]

        public bool ValidateFilterValues()
        {
            return true;
        }

        private async void GroupByList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The notified name is the enum type's name "CardholderGroupBy", not the property name
            // GroupBy, so listeners must match that string.
            RaisePropertyChanged(nameof(CardholderGroupBy));

            await _LoadFilterList();
        }

        private void _FilterByList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // While a LoadData value is pending, the selection changes made by the reload itself
            // are not reported.
            if (initFilterValue.HasValue)
                return;

            RaisePropertyChanged("CardholderFilterBy");
        }

        private void _SetFilterListVisibility(bool visibility)
        {
            if (!visibility)
            {
                // Hidden rather than Collapsed keeps the controls' layout space. Clearing
                // ItemsSource stops a previous grouping's values from lingering.
                _FilterByEnabled.Visibility = Visibility.Hidden;
                _FilterByList.ItemsSource = null;
                _FilterByList.Visibility = Visibility.Hidden;
                return;
            }

            _FilterByEnabled.Visibility = Visibility.Visible;
            // The list itself is shown only when the checkbox is ticked.
            _FilterByList.Visibility = _FilterByEnabled.IsChecked == true ? Visibility.Visible : Visibility.Hidden;
        }

        private void _SetFilterVisibility()
        {
            // Only these seven groupings have a filterable value list. Any other value, including
            // the default that GroupBy returns with no selection, hides the checkbox and list.
            switch (GroupBy)
            {
                case CardholderGroupBy.Letter:
                case CardholderGroupBy.CardFormat:
                case CardholderGroupBy.UserType:
                case CardholderGroupBy.SecurityGroup:
                case CardholderGroupBy.CustomField1:
                case CardholderGroupBy.CustomField2:
                case CardholderGroupBy.CustomField3:
                    {
                        _SetFilterListVisibility(true);
                        break;
                    }
                default:
                    {
                        _SetFilterListVisibility(false);
                        break;
                    }
            }
        }

        /// <summary>
        /// Value waiting to be selected by the next list load. It is set by LoadData and cleared
        /// once applied in _LoadFilterList.
        /// </summary>
        int? initFilterValue = null;
        internal void LoadData(CardholderGroupBy groupByValue, int? filterValue)
        {
            // The grouping is set first and only then the pending value. Ticking the checkbox
            // afterwards raises Checked, whose load then finds initFilterValue set. For example,
            // LoadData(UserType, 5) ends with ID 5 selected in the user-type list.
            GroupByList.SelectedValue = (int)groupByValue;
            initFilterValue = filterValue;
            if (initFilterValue.HasValue)
                _FilterByEnabled.IsChecked = true;
        }

        private async Task _LoadFilterList()
        {
            // Set visibility of _FilterByList
            _SetFilterVisibility();
            // With the checkbox unticked no values are fetched. Items are loaded only once
            // filtering is enabled.
            if (_FilterByEnabled.IsChecked != true)
                return;

            try
            {
                // Finish is called after the catch, so it runs after success and after any
                // exception handled there.
                LongTask.Start(LongTaskType.LoadItems);

                _FilterByList.SelectedValuePath = "ID";
                _FilterByList.DisplayMemberPath = "Name";

                switch (GroupBy)
                {
                    case CardholderGroupBy.Letter:
                        {
                            var items = new List<CardholderDropDownEntity>();

                            // Letters are built from the enum without a service call, skipping
                            // All. Unlike the other lists, no "<Not set>" entry is added.
                            foreach (var item in Enum.GetValues(typeof(CardholderFistLetter)))
                            {
                                int enumIndex = (int)item;

                                if (enumIndex != (int)CardholderFistLetter.All)
                                    items.Add(new CardholderDropDownEntity() { ID = enumIndex, Name = item.ToString() });
                            }

                            _FilterByList.ItemsSource = new ObservableCollection<CardholderDropDownEntity>(items);
                            break;
                        }
                    case CardholderGroupBy.CardFormat:
                        {
                            _FilterByList.ItemsSource = await _LoadFilterList(CardholderField.CardFormat);
                            break;
                        }
                    case CardholderGroupBy.UserType:
                        {
                            _FilterByList.ItemsSource = await _LoadFilterList(CardholderField.UserTypeID);
                            break;
                        }
                    case CardholderGroupBy.SecurityGroup:
                        {
                            _FilterByList.ItemsSource = await _LoadFilterList(CardholderField.AreaPrivileges);
                            break;
                        }
                    case CardholderGroupBy.CustomField1:
                        {
                            _FilterByList.ItemsSource = await _LoadFilterList(CardholderField.UserFields1);
                            break;
                        }
                    case CardholderGroupBy.CustomField2:
                        {
                            _FilterByList.ItemsSource = await _LoadFilterList(CardholderField.UserFields2);
                            break;
                        }
                    case CardholderGroupBy.CustomField3:
                        {
                            _FilterByList.ItemsSource = await _LoadFilterList(CardholderField.UserFields3);
                            break;
                        }
                    default:
                        _FilterByList.ItemsSource = null;
                        break;
                }

                // Clearing first makes the following assignment a fresh selection on the new
                // ItemsSource.
                _FilterByList.SelectedValue = null;
                if (initFilterValue.HasValue == false)
                    _FilterByList.SelectedValue = 0;
                else
                {
                    _FilterByList.SelectedValue = initFilterValue;
                    // Consumed after one use, so later reloads fall back to selecting 0.
                    initFilterValue = null;
                }
            }
            catch (Exception ex)
            {
                // Failures from the services are reported here instead of propagating out of the
                // async handlers.
                this.RequestErrorParce(ex);
            }

            LongTask.Finish(LongTaskType.LoadItems);
        }

        private async Task<ObservableCollection<CardholderDropDownEntity>> _LoadFilterList(CardholderField cardholderField)
        {
            // CardholderField.CardFormatID is treated differently because
            // the request of all CardFormats isn't needed to call IDropDownFields
            if (cardholderField == CardholderField.CardFormat)
            {
                // The null-conditional lets a null service result become null items, which
                // _PrepareFilterList turns into an empty collection.
                var items = (await _CardFormats.Get(this))?
                    .Select(x => new CardholderDropDownEntity
                    {
                        ID = x.ID,
                        Name = x.Name
                    }).ToList();

                return _PrepareFilterList(items);
            }

            // Others fields
            var dropDownFields = await _DropDownFields.GetList(this);
            // GetList returns entries for every field, so only those whose FieldID matches the
            // requested field are kept.
            return _PrepareFilterList(dropDownFields.Where(x => x.FieldID == cardholderField).ToList());
        }

        private ObservableCollection<T> _PrepareFilterList<T>(IList<T> items) where T : BaseHardwareClass, new()
        {
            // An empty source yields no "<Not set>" entry either.
            if (items == null || !items.Any())
            {
                return new ObservableCollection<T>();
            }

            // Inserting into the caller's list mutates it. The entry is then sorted by Name with
            // the rest, so it need not remain first.
            items.Insert(0, new T() { ID = 0, Name = "<Not set>" });

            // Create new collection to force ItemSource notify
            return new ObservableCollection<T>(items
                .OrderBy(x => x.Name)
                .Select(x =>
                {
                    // Each item is copied into a new T. For example, {7,"Staff"} and {3,"Admin"}
                    // plus {0,"<Not set>"} become three new objects in Name order.
                    var newItem = new T();
                    newItem.ID = x.ID;
                    newItem.Name = x.Name;
                    return newItem;
                })
            );
        }

        private async void _FilterByEnabled_Checked(object sender, RoutedEventArgs e)
        {
            // Shows the list only if the checkbox itself is visible for the current grouping.
            _SetFilterListVisibility(_FilterByEnabled.Visibility == Visibility.Visible);
            // A LoadData-driven tick does not announce a filter change, because the restored value
            // is about to be applied silently.
            if (initFilterValue.HasValue == false)
                RaisePropertyChanged("CardholderFilterBy");
            await _LoadFilterList();
        }

        #endregion

    }


}
