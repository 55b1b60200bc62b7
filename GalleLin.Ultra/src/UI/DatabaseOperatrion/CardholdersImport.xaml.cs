/*
 * Drives a two-page wizard for importing cardholders from a file. On the first page the user picks
 * a file and format; Next parses the file's headers on a background thread and moves to the second
 * page. There the headers are matched to a cached list of system fields, by name or by hand, and
 * the collected settings are exposed through GetDataContext. The control borrows the parent form's
 * Save button as "Import" while it is loaded and restores that button's text and binding on
 * unload. Cancel empties the mappings and returns to the first page.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Win32;
using GalleLin.Ultra.Business.Interfaces.Cardholders;
using GalleLin.Ultra.Business.Interfaces.HardwareConfiguration;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.ClientCommon.WebServiceModels.Cardholders;
using GalleLin.ClientCommon.WebServiceModels.DbOperatrion;
using GalleLin.Common;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Models;
using System.IO;
using CardholderField = GalleLin.ClientCommon.WebServiceModels.CardholderField;

namespace GalleLin.Ultra.UI.DatabaseOperatrion
{
    /// <summary>
    /// Interaction logic for CardholdersImport.xaml
    /// </summary>
    public partial class CardholdersImport : UserControl, IUIType, IGetDataContext, ICancelForm
    {
        /// <summary>
        /// Parent form found when the control loads; handlers that run before Loaded, or when no
        /// parent form exists, must not rely on it.
        /// </summary>
        private ITreeForm _Form;
        /// <summary>
        /// Caption and IsEnabled binding of the form's Save button, captured in Loaded so Unloaded
        /// can put them back.
        /// </summary>
        private string importButtonText;
        private BindingExpression importButtonEnable;
        
        private readonly string[] _AllowingCsvExt = new[] { ".txt", ".csv" };
        private readonly string[] _AllowingElsExt = new[] { ".xls", ".xlsx" };

        /// <summary>
        /// Settings handed out by GetDataContext: file path, format, header flag, rules and the
        /// mapped field list.
        /// </summary>
        private CardholdersImportSettings _DataContext { get; set; } = new CardholdersImportSettings();
        /// <summary>
        /// Three views back the system-field list, the parsed-header list and the mapping grid; a
        /// field moves between their sources rather than being copied.
        /// </summary>
        private CollectionViewSource _SystemFields { get; set; }
        private CollectionViewSource _UserFields { get; set; }
        private CollectionViewSource _MappedFields { get; set; }
        private readonly bool _TenantsEnabled;
        private readonly IServiceProvider serviceProvider;

        public UIInterface UIType => UIInterface.Ultra;

        private enum LongTaskType
        {
            Parsing
        }

        /// <summary>
        /// Full system-field list, built once and cached; later bindings copy it, so mapping never
        /// removes items from it.
        /// </summary>
        private List<CardholderFieldMap> systemFieldsList;
        /// <summary>
        /// Set after a successful parse and cleared by Cancel; Loaded uses it to tell whether the
        /// user left the control while on the mapping page.
        /// </summary>
        private bool nextButtonUnlocked;

        public CardholdersImport(GlobalData globalData, IServiceProvider serviceProvider)
        {
            this.serviceProvider = serviceProvider;
            InitializeComponent();
            
            _ImportGrid.Visibility = Visibility.Hidden;
            _DataSourceGrid.Visibility = Visibility.Visible;
            _DataContext.ImportNewDropDownEntries = _ImportUnknownDropDownEntries.IsChecked ?? false;
            _SystemFields = new CollectionViewSource();
            _UserFields = new CollectionViewSource();
            _MappedFields = new CollectionViewSource();
            _TenantsEnabled = globalData.License.OptionalFeatures.Any(x => x.IsEnabled && x.Feature == OptionalFeatures.SchedulerOptionalFeature);
            // Next starts enabled only while the license freeze date has not passed, but Loaded
            // disables it again until a file is chosen.
            _NextButton.IsEnabled = globalData.License.SystemFreezeDate >= DateTime.Now;
        }

        private void CardholdersImport_Unloaded(object sender, RoutedEventArgs e)
        {
            // Without a parent form nothing was borrowed in Loaded, so there is nothing to
            // restore.
            if (_Form == null)
                return;

            _Form.SaveButtonControl.Content = importButtonText;
            if (importButtonEnable != null)
                _Form.SaveButtonControl.SetBinding(IsEnabledProperty, importButtonEnable.ParentBinding);
        }

        private async void CardholdersImport_Loaded(object sender, RoutedEventArgs e)
        {
            _Form = this.FindParent<ITreeForm>();
            if (_Form == null)
                return;

            _Form.DeleteButtonControl.Visibility = Visibility.Hidden;
            _Form.NewButtonControl.Visibility = Visibility.Hidden;
            _Form.ChangeListControlVisibility(Visibility.Hidden, Visibility.Hidden);
            _Form.CheckHasChangesBeforSave = false;

            importButtonText = _Form.SaveButtonControl.Content.ToString();
            importButtonEnable = _Form.SaveButtonControl.GetBindingExpression(IsEnabledProperty);

            // The binding expression is read before IsEnabled is assigned below, because the
            // assignment can discard it.
            _Form.SaveButtonControl.Content = "Import";

            // task 246626 swith to previous page
            if (!nextButtonUnlocked)
            {
            _Form.SaveButtonControl.IsEnabled = false;
            _Form.CancelButtonControl.IsEnabled = false;
                _NextButton.IsEnabled = false;
                await _SystemFieldsBinding();

            }
            else
            {
                _Form.SaveButtonControl.IsEnabled = true;
                _Form.CancelButtonControl.IsEnabled = true;
            }
            // Scroll bars of a hosting ScrollViewer are turned off, so the lists inside use their
            // own scrolling.
            if (Parent is ScrollViewer scrollViewer)
            {
                scrollViewer.VerticalScrollBarVisibility = ScrollBarVisibility.Disabled;
                scrollViewer.HorizontalScrollBarVisibility = ScrollBarVisibility.Disabled;
            }
        }

        private async Task _SystemFieldsBinding()
        {
            // The list is fetched only when it is missing or empty. Later calls, such as the one
            // from Cancel, just rebind a fresh copy of the cache.
            if (systemFieldsList == null || systemFieldsList.Count == 0)
            {
            systemFieldsList = new List<CardholderFieldMap>();
            var fields = await serviceProvider.GetService<ICardholderFields>().GetList(_Form.ContentHolder, _Form);

            // Fields that AttributeHelper reports as duplicates are dropped. The query is
            // materialized with ToArray first, because removing items while enumerating would
            // throw.
            foreach (var field in fields.Where(x => AttributeHelper.IsDuplicateField(x.ID.ToEnum<global::GalleLin.Common.CardholderField>())).ToArray())
                fields.Remove(field);

            var customFields = await serviceProvider.GetService<ICardholderCustomFields>().GetList(_Form.ContentHolder, _Form);
            foreach (var cf in customFields)
                fields.Add(new CardholderField() { ID = cf.ID | 768, Name = cf.Name, TenantID = 0, HardwareType = HardwareType.Unknown, FieldType = CardholderFieldType.CustomField });

            // Fields not on screen 2 are listed once, sorted by name, with no card number.
            systemFieldsList.AddRange(fields.Where(f=> f.ScreenNumber != 2).OrderBy(x => x.Name).Select(f => new CardholderFieldMap { ID = f.ID, Name = f.Name, ScreenNumber = f.ScreenNumber }));


            var tenants = await serviceProvider.GetService<ITenants>().Get(_Form.ContentHolder, _Form);
            // Screen-2 fields are repeated for cards 1 to 3. Those with ID below 200 appear once
            // per card; those from 200 to 767 appear per card and per tenant, each with Activation
            // and Expiration sub-fields.
            for (var card = 1; card <= 3; ++card)
            {
                systemFieldsList.AddRange(fields.Where(f => f.ScreenNumber == 2 && f.ID < 200).OrderBy(x => x.Name).Select(f => new CardholderFieldMap { ID = f.ID, Card = card, Name =  "Card " + @card + " " + f.Name, ScreenNumber = f.ScreenNumber}));
                foreach (var tenant in tenants)
                {
                    foreach (var field in fields.Where(f => f.ScreenNumber == 2 && f.ID >= 200 && f.ID < 768))
                    {
                        systemFieldsList.Add(new CardholderFieldMap { ID = field.ID, Name = "Card " + @card + " " + field.Name + (_TenantsEnabled ? " [" + tenant.Name + "]" : string.Empty), Card = card, ScreenNumber = field.ScreenNumber, TenantID = tenant.ID });
                        systemFieldsList.Add(_CreateAccessLevelSubField(@card, field, tenant, 256, "Activation Date"));
                        systemFieldsList.Add(_CreateAccessLevelSubField(@card, field, tenant, 512, "Expiration Date"));
                    }
                    // With tenants disabled, only the first tenant is used and names carry no
                    // tenant suffix. For example, one field with ID 300 then gives 3 entries per
                    // card, or 9 in all.
                    if (!_TenantsEnabled)
                        break;
                }
            }

            systemFieldsList.Add(new CardholderFieldMap { ID = 10001, Name = "Image" });
            systemFieldsList.Add(new CardholderFieldMap { ID = 10002, Name = "Sign" });
            }
            // A new collection is built on each call, so removals made while mapping leave
            // systemFieldsList whole.
            var items = new ObservableCollection<CardholderFieldMap>(systemFieldsList);

            _SystemFields.Source = items;
            _SystemFieldsList.ItemsSource = _SystemFields.View;
        }

        /// <summary>
        /// Builds a date sub-entry of a per-tenant card field by ORing a mask into the ID. For
        /// example, ID 200 with mask 256 gives 456 and with mask 512 gives 712, named like "Card 2
        /// Door Activation Date" plus " [tenant]" when tenants are enabled.
        /// </summary>
        private CardholderFieldMap _CreateAccessLevelSubField(int card, CardholderField field, BaseHardwareClass tenant, int subFieldMask, string subFieldName)
        {
            return new CardholderFieldMap
            {
                ID = field.ID | subFieldMask,
                Name = $"Card {card} {field.Name} {subFieldName}" + (_TenantsEnabled ? $" [{tenant.Name}]" : string.Empty),
                Card = card,
                ScreenNumber = field.ScreenNumber,
                TenantID = tenant.ID
            };
        }

        private void _Browse_Click(object sender, RoutedEventArgs e)
        {
            var dialog = new OpenFileDialog
            {
                Title = "Import Cardholders",
                DefaultExt = ".zip",
                Filter = string.Join("|", "Excel files (*.zip;*.xls;*.xlsx)|*.zip;*.xls;*.xlsx", "Comma Delimited (*.zip;*.csv)|*.zip;*.csv", "Tab Delimited (*.zip;*.txt)|*.zip;*.txt", "All files (*.*)|*.*"),
            };
            // FilterIndex is 1-based and follows the order of the Filter string; ActivCSV shares
            // the comma-delimited filter.
            switch (_DataContext.ImportFormat)
            {
                case ExportFileFormat.Excel:
                    dialog.FilterIndex = 1;
                    break;
                case ExportFileFormat.CommaDelimited:
                case ExportFileFormat.ActivCSV:
                    dialog.FilterIndex = 2;
                    break;
                case ExportFileFormat.TabDelimited:
                    dialog.FilterIndex = 3;
                    break;
                default:
                    dialog.FilterIndex = 4;
                    break;
            }

            // A cancelled or closed dialog leaves the path and the Next button as they were.
            if (!dialog.ShowDialog().GetValueOrDefault())
                return;

            _DataContext.FilePath = _DataSourceFile.Text = dialog.FileName;
            if (_NextButton != null)
                _NextButton.IsEnabled = _IsNextAllowed();
        }

        /// <summary>
        /// Next is allowed when the path ends in .zip whatever the format, or when the extension
        /// fits the chosen format. The extension check is exact and case-sensitive, so "data.CSV"
        /// is not matched.
        /// </summary>
        private bool _IsNextAllowed()
        {
            if (string.IsNullOrEmpty(_DataContext.FilePath))
                return false;

            string ext = Path.GetExtension(_DataContext.FilePath);
            if (ext.Equals(".zip"))
                return true;

            var format = _DataContext.ImportFormat;
            if ((ext.Equals(".csv") || ext.Equals(".txt")) && (format == ExportFileFormat.ActivCSV || format == ExportFileFormat.CommaDelimited || format == ExportFileFormat.TabDelimited))
                return true;

            if ((ext.Equals(".xls") || ext.Equals(".xlsx")) && format == ExportFileFormat.Excel)
                return true;

            return false;
        }

        private void _ExportFileType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A null selection, such as while the list is being cleared, is ignored.
            if (_ExportFileType.SelectedValue == null)
                return;

            _DataContext.ImportFormat = (ExportFileFormat)_ExportFileType.SelectedValue;
            // The null check covers selection events raised while the XAML is still loading,
            // before the _NextButton field is set.
            if (_NextButton != null)
                _NextButton.IsEnabled = _IsNextAllowed();
        }

        private async void _Next_Click(object sender, RoutedEventArgs e)
        {
            // Each return path below finishes the Parsing long task it starts here.
            _Form.LongTask.Start(LongTaskType.Parsing);
            _DataContext.HeaderIncluded = _HeaderIncluded.IsChecked ?? false;
            _DataContext.DontReplaceAccessLevel = DontReplaceAccessLevel.IsChecked ?? false;
            _ParseErrorTextBlock.Visibility = Visibility.Hidden;
            _FileErrorTextBlock.Visibility = Visibility.Hidden;
            var reader = serviceProvider.GetRequiredService<ITextDataReader>();
            // File, format and header flag are copied to locals before Task.Run, so the background
            // parse does not read UI controls.
            var file = _DataSourceFile.Text;
            var format = _DataContext.ImportFormat;
            var headerIncluded = _DataContext.HeaderIncluded;
            var parceHeadersResult = await Task.Run(() => reader.ParceHeaders(file, format, headerIncluded));
            // A file error is shown in preference to a parse error; either one keeps the user on
            // the first page.
            if (!string.IsNullOrEmpty(parceHeadersResult.ErrorFile))
            {
                _FileErrorTextBlock.Text = parceHeadersResult.ErrorFile;
                _FileErrorTextBlock.Visibility = Visibility.Visible;
                _Form?.LongTask.Finish(LongTaskType.Parsing);
                return;
            }
            if (!string.IsNullOrEmpty(parceHeadersResult.ErrorParce))
            {
                _ParseErrorTextBlock.Text = parceHeadersResult.ErrorParce;
                _ParseErrorTextBlock.Visibility = Visibility.Visible;
                _Form?.LongTask.Finish(LongTaskType.Parsing);
                return;
            }
            // Null headers give an empty list, so an empty file moves on with nothing to map.
            _UserFields.Source = new ObservableCollection<CardholderField>(parceHeadersResult.Headers ?? Array.Empty<CardholderField>());
            _UserFieldsList.ItemsSource = _UserFields.View;
            _FillMatch();
            _Form.CancelButtonControl.IsEnabled = true;
            _DataSourceGrid.Visibility = Visibility.Hidden;
            _ImportGrid.Visibility = Visibility.Visible;
            _Form.SaveButtonControl.IsEnabled = true;
            _Form?.LongTask.Finish(LongTaskType.Parsing);
            //Task 246626 allow switch to previous page when clicking 'next' button
            nextButtonUnlocked = true;
        }
        /// <summary>
        /// Auto-maps each parsed header to the first system field whose name matches when spaces
        /// and case are ignored. A matched system field is removed at once, so it can be used only
        /// once; matched headers are removed after the loop, because changing userItems during the
        /// foreach would throw.
        /// </summary>
        private void _FillMatch()
        {
            var mappedItems = _MappedFields.Source as ObservableCollection<CardholderFieldMap>;
            // The mapping collection is created on first use, and again after Cancel sets its
            // source to null.
            if (mappedItems == null)
            {
                mappedItems = new ObservableCollection<CardholderFieldMap>();
                _MappedFields.Source = mappedItems;
                _FieldsMap.ItemsSource = _MappedFields.View;
            }
            var systemItems = _SystemFields.Source as ObservableCollection<CardholderFieldMap>;
            var userItems = _UserFields.Source as ObservableCollection<CardholderField>;
            if (systemItems == null || userItems == null)
                return;

            var usedUserItems = new List<CardholderField>();
            foreach (var item in userItems)
            {
                var res = systemItems.FirstOrDefault(f => _ToTheSame(f.Name).Equals(_ToTheSame(item.Name), StringComparison.InvariantCultureIgnoreCase));
                if (res != null)
                {
                    systemItems.Remove(res);
                    res.UserField = item;
                    mappedItems.Add(res);
                    usedUserItems.Add(item);
                }
            }
            foreach (var userItem in usedUserItems)
                userItems.Remove(userItem);

            _DataContext.Fields = mappedItems;
        }

        /// <summary>
        /// Normalizes a name for matching: null or empty gives "", and "Card 1 First Name" gives
        /// "card1firstname".
        /// </summary>
        private string _ToTheSame(string value)
        {
            return string.IsNullOrEmpty(value) ? string.Empty : value.Replace(" ", "").ToLower();
        }

        private void _ImportRule_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (_ImportRule.SelectedValue == null)
                return;

            // Stores the chosen import rule; a null selection is ignored.
            _DataContext.ImportRules = (ImportRules)_ImportRule.SelectedValue;
        }

        private void _ImportUnknownDropDownEntries_Click(object sender, RoutedEventArgs e)
        {
            _DataContext.ImportNewDropDownEntries = _ImportUnknownDropDownEntries.IsChecked ?? false;
        }

        private void _Add_Click(object sender, RoutedEventArgs e)
        {
            // Either selection may be missing or of another type; _MapFields then does nothing.
            _MapFields(_SystemFieldsList.SelectedItem as CardholderFieldMap, _UserFieldsList.SelectedItem as CardholderField);
            _MappedFieldsScroll();
        }

        private void _Remove_Click(object sender, RoutedEventArgs e)
        {
            if (!(_FieldsMap.SelectedItem is CardholderFieldMap))
                return;

            _UnmapFields(_FieldsMap.SelectedItem as CardholderFieldMap);
            _MappedFieldsScroll();
        }

        private void _FieldsMap_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (sender == _FieldsMap)
                return;
            _UnmapFields(_FieldsMap.SelectedItem as CardholderFieldMap);
            _MappedFieldsScroll();
        }

        /// <summary>
        /// Returns the settings object that this control fills in.
        /// </summary>
        public BaseHardwareClass GetDataContext()
        {
            return _DataContext;
        }

        public async void Cancel()
        {
            // Clearing the mappings and nulling the source makes _FillMatch create a new
            // collection after the next parse. Rebinding restores every system field from the
            // cache, and the header list is replaced on the next Next.
            var systemItems = _MappedFields.Source as ObservableCollection<CardholderFieldMap>;
            if (systemItems != null)
            {
                systemItems.Clear();
                _MappedFields.Source = null;
            }
            await _SystemFieldsBinding();
            _Form.CancelButtonControl.IsEnabled = false;
            _DataSourceGrid.Visibility = Visibility.Visible;
            _ImportGrid.Visibility = Visibility.Hidden;
            _Form.SaveButtonControl.IsEnabled = false;
            //Task 246626 switch to the first page
            nextButtonUnlocked = false;
        }

        /// <summary>
        /// Moves a pair out of the two source lists into the mapping grid. The user field is
        /// removed only if the system field was removed first, and the mapping is recorded only
        /// when both removals succeed.
        /// </summary>
        private void _MapFields(CardholderFieldMap systemField, CardholderField userField)
        {
            if (systemField == null || userField == null)
                return;

            var systemItems = _SystemFields.Source as ObservableCollection<CardholderFieldMap>;
            var userItems = _UserFields.Source as ObservableCollection<CardholderField>;
            var mappedItems = _MappedFields.Source as ObservableCollection<CardholderFieldMap>;
            if (systemItems == null || userItems == null || mappedItems == null)
                return;

            if (systemItems.Remove(systemField) && userItems.Remove(userField))
            {
                systemField.UserField = userField;
                mappedItems.Add(systemField);
                _DataContext.Fields = mappedItems;
            }
        }

        private void _UnmapFields(CardholderFieldMap mappedField)
        {
            if (mappedField == null)
                return;

            var systemItems = _SystemFields.Source as ObservableCollection<CardholderFieldMap>;
            var userItems = _UserFields.Source as ObservableCollection<CardholderField>;
            var mappedItems = _MappedFields.Source as ObservableCollection<CardholderFieldMap>;
            if (systemItems == null || userItems == null || mappedItems == null)
                return;

            // The field goes back near its place in the full list. Its index there is clamped to
            // the current count, so an index of 10 in a list of 7 items appends it at position 7.
            if (mappedItems.Remove(mappedField))
            {
                var index = systemFieldsList.FindIndex(x => x.ID == mappedField.ID);
                systemItems.Insert(index < 0 || index > systemItems.Count ? systemItems.Count : index, mappedField);
                userItems.Add(mappedField.UserField);
                _DataContext.Fields = mappedItems;
            }
        }

        /// <summary>
        /// Scrolls the mapping grid to its last visible row, where an added mapping is appended.
        /// </summary>
        private void _MappedFieldsScroll()
        {
            _FieldsMap.View.ScrollIntoView(_FieldsMap.GetRowHandleByVisibleIndex(_FieldsMap.VisibleRowCount - 1));
        }
    }
}
