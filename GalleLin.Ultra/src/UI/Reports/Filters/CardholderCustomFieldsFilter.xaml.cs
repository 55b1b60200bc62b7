/*
 * Lets the user pick cardholder fields for a report in a multi-select list, and exposes the picks
 * as CardholderFieldSettings. LoadData fetches the field list, then selects the fields whose IDs
 * appear in saved settings. Those settings come from the parts of the values dictionary stored
 * under CardholderReportFieldSettings, or, when no values are given, from the locally stored last
 * choice. The isLoading flag is set for the whole load, so the selections made while loading do
 * not raise PropertyChanged and only user changes are reported.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Controls;
using GalleLin.ReportCommon;
using GalleLin.ReportCommon.Filters;
using GalleLin.ReportCommon.Models;
using GalleLin.Ultra.Business.Interfaces.Cardholders;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.UI.Reports.Filters.Models;

using ClientCardholderField = GalleLin.ClientCommon.WebServiceModels.CardholderField;
using ReportCardholderField = GalleLin.ReportCommon.Models.CardholderField;

namespace GalleLin.Ultra.UI.Reports.Filters
{
    /// <summary>
    /// The cardholder fields the report lists. Loaded from the saved schedule values
    /// (CardholderReportFieldSettings, split in parts), else from the fields last chosen.
    /// </summary>
    public partial class CardholderCustomFieldsFilter : UserControl, IReportFilter, INotifyPropertyChanged, ICardholderCustomFieldsFilter
    {
        private readonly ICardholderFields cardholderFields;
        /// <summary>
        /// True only inside LoadData; FieldsList_SelectionChanged checks it to drop the
        /// notifications caused by selecting items in code.
        /// </summary>
        private bool isLoading;

        public CardholderCustomFieldsFilter(ICardholderFields cardholderFields)
        {
            InitializeComponent();
            this.cardholderFields = cardholderFields;
        }

        public event PropertyChangedEventHandler? PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Built anew on each read from the current selection, copying each selected field's ID,
        /// name, type and screen number; nothing is cached, so it reflects the list as it stands at
        /// that moment.
        /// </summary>
        public CardholderFieldSettings FieldSettings
        {
            get
            {
                var settings = new CardholderFieldSettings();
                foreach (var item in FieldsList.SelectedItems.OfType<ClientCardholderField>())
                {
                    settings.ExportedFields.Add(new ReportCardholderField { ID = item.ID, Name = item.Name, FieldDataType = item.FieldType, ScreenNumber = item.ScreenNumber });
                }
                return settings;
            }
        }

        public bool ValidateFilterValues()
        {
            return true;
        }

        public async Task LoadData(Dictionary<string, string>? values)
        {
            isLoading = true;
            try
            {
                ObservableCollection<ClientCardholderField> fields = await cardholderFields.GetList(this);
                FieldsList.ItemsSource = fields;

                // A null or empty dictionary means there are no saved report values, so the
                // fallback is the stored last choice. Load returns an object whose FieldSettings
                // is null when nothing is stored, and the null check below handles that.
                CardholderFieldSettings? settings = values == null || values.Count == 0
                    ? CardholderCustomFilterDefaultValues.Load().FieldSettings
                    : ReportFilterHelper.Instance.RestoreParts<CardholderFieldSettings>(values, "CardholderReportFieldSettings");
                if (settings != null)
                {
                    // Matching is by ID only: saved fields missing from the fetched list are
                    // ignored, and the selection follows the order of the fetched list.
                    foreach (var field in fields.Where(f => settings.ExportedFields.Any(e => e.ID == f.ID)))
                    {
                        FieldsList.SelectedItems.Add(field);
                    }
                }
            }
            catch (System.Exception ex)
            {
                // Errors from fetching or restoring are reported here rather than thrown to the
                // caller, and the finally block still clears isLoading.
                this.RequestErrorParce(ex);
            }
            finally
            {
                isLoading = false;
            }
        }

        private void FieldsList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (isLoading)
            {
                return;
            }

            // The name is the same key LoadData restores from, not a property of this control.
            RaisePropertyChanged("CardholderReportFieldSettings");
        }
    }
}
