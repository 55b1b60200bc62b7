/*
 * A WPF user control that runs a two-step cardholder delete: the user picks a data file, its
 * headers are parsed off the UI thread, and the file's columns are then mapped to a small set of
 * system fields before the host form's save button, relabelled "Delete", is used. On load it finds
 * the hosting ITreeForm, hides that form's other buttons and stores the save button's caption and
 * IsEnabled binding, which it puts back on unload. Next_Click parses the headers, refills the
 * system fields (fetched once, then cached) and auto-matches columns by name. Add and Remove move
 * entries between three collections: unmapped system fields, unmapped file columns and
 * Model.MappedFields. Validate checks the required mappings, which depend on the customer's
 * employee-ID uniqueness option, and GetDataContext hands out Model.
 */
using DevExpress.Xpf.Core;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.ClientCommon.WebServiceModels.DbOperatrion;
using GalleLin.Common;
using GalleLin.Ultra.Business.Interfaces.Cardholders;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Interfaces.ServerClient.Settings;
using CardholderField = GalleLin.ClientCommon.WebServiceModels.CardholderField;

namespace GalleLin.Ultra.UI.DatabaseOperatrion
{
    public partial class CardholdersDelete : UserControl, IUIType, IGetDataContext, IValidateForm
    {
        /// <summary>
        /// Key passed to the host's LongTask Start and Finish calls around header parsing.
        /// </summary>
        private enum LongTasks
        {
            FileParcing,
        }

        /// <summary>
        /// Filled on the first successful fetch and reused on every later Next. The same
        /// CardholderFieldMap objects move between SystemFields and Model.MappedFields, so a
        /// mapping writes UserField onto the cached instance.
        /// </summary>
        private List<CardholderFieldMap> fieldsCache;
        private ITreeForm treeForm;
        /// <summary>
        /// Save-button caption captured on load so Unloaded can restore it.
        /// </summary>
        private string importButtonText;
        /// <summary>
        /// Saved because assigning IsEnabled directly replaces the save button's binding. Unloaded
        /// re-applies this expression's ParentBinding.
        /// </summary>
        private System.Windows.Data.BindingExpression importButtonEnable;
        private readonly ICardholderFields cardholderFields;
        private readonly ICustomerSettings customerSettings;
        private readonly ITextDataReader textDataReader;

        public UIInterface UIType => UIInterface.CardholdersDelete;

        public CardholdersDeleteSettings Model { get; set; }
        public ObservableCollection<CardholderField> UserListSource { get; set; }
        public ObservableCollection<CardholderFieldMap> SystemFields { get; set; }
        /// <summary>
        /// Stays false until RefillSystemFields reads the customer option. Validate picks its rule
        /// set from it.
        /// </summary>
        public bool IsEmployeeIDUnique { get; set; }

        public CardholdersDelete(
            ICardholderFields cardholderFields,
            ICustomerSettings customerSettings,
            ITextDataReader textDataReader)
        {
            // The collections exist before InitializeComponent creates the XAML elements that use
            // them.
            Model = new CardholdersDeleteSettings();
            UserListSource = new ObservableCollection<CardholderField>();
            SystemFields = new ObservableCollection<CardholderFieldMap>();
            this.cardholderFields = cardholderFields;
            this.customerSettings = customerSettings;
            this.textDataReader = textDataReader;

            InitializeComponent();

            // The control always opens on the file-selection step.
            DataSourceBlock.Visibility = Visibility.Visible;
            FieldsMappingBlock.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Clears SystemFields, fills the cache on first use and copies every cached entry back in.
        /// Any exception is caught and dropped, so Next_Click continues with whatever SystemFields
        /// holds at that point.
        /// </summary>
        private async Task RefillSystemFields()
        {
            SystemFields.Clear();
            try
            {
                // Without a host form nothing is fetched, and SystemFields stays empty.
                if (fieldsCache == null && treeForm != null)
                {
                    BaseHardwareClass config = await customerSettings.CustomerOption_Get(CustomerOption.IsEmployeeIDIsUnique);
                    // A missing option gives a null config, and the ?. then passes null to
                    // Converter.ToBoolean.
                    IsEmployeeIDUnique = Converter.ToBoolean(config?.Description);

                    var cardholderFields = await this.cardholderFields.GetList(treeForm.ContentHolder, treeForm);
                    // Only service fields whose ID is in this set are offered for mapping.
                    int[] allowedFields = new[] { 1, 2, 4 };

                    fieldsCache = new List<CardholderFieldMap>();
                    fieldsCache.AddRange(cardholderFields
                        .Where(x => allowedFields.Contains(x.ID))
                        .Select(x => new CardholderFieldMap()
                        {
                            ID = x.ID,
                            Name = x.Name,
                            ScreenNumber = x.ScreenNumber,
                        }));

                    // This entry does not come from the service. It is appended locally, so it is
                    // always offered once the cache is built.
                    fieldsCache.Add(new CardholderFieldMap
                    {
                        ID = 772,
                        Name = "Delete",
                        ScreenNumber = 1,
                    });
                }

                if (fieldsCache != null)
                {
                    foreach (var myField in fieldsCache)
                    {
                        SystemFields.Add(myField);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        private void WindowControl_Loaded(object sender, RoutedEventArgs e)
        {
            // If there is no ITreeForm ancestor, the host is left untouched and no system fields
            // are ever fetched.
            treeForm = this.FindParent<ITreeForm>();
            if (treeForm == null) return;

            treeForm.DeleteButtonControl.Visibility = Visibility.Collapsed;
            treeForm.NewButtonControl.Visibility = Visibility.Collapsed;
            treeForm.CancelButtonControl.Visibility = Visibility.Collapsed;
            treeForm.ChangeListControlVisibility(Visibility.Collapsed, Visibility.Collapsed);
            treeForm.ContentHolder.VerticalScrollBarVisibility = ScrollBarVisibility.Disabled;
            treeForm.ContentHolder.HorizontalScrollBarVisibility = ScrollBarVisibility.Disabled;
            // Read before the caption is overwritten below, so the original text survives.
            importButtonText = treeForm.SaveButtonControl.Content.ToString();
            importButtonEnable = treeForm.SaveButtonControl.GetBindingExpression(IsEnabledProperty);
            treeForm.SaveButtonControl.Content = "Delete";
            treeForm.CheckHasChangesBeforSave = false;

            // The flag outlives unload and reload, so a control shown again keeps the enabled
            // state matching the step the user had reached.
            if (deleteButtonUnlocked)
            {
                treeForm.SaveButtonControl.IsEnabled = true;
            }
            else
            {
                treeForm.SaveButtonControl.IsEnabled = false;
            }
        }

        private void WindowControl_Unloaded(object sender, RoutedEventArgs e)
        {
            if (treeForm == null) return;

            treeForm.SaveButtonControl.Content = importButtonText;
            if (importButtonEnable != null) treeForm.SaveButtonControl.SetBinding(IsEnabledProperty, importButtonEnable.ParentBinding);
            treeForm.ContentHolder.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
            treeForm.ContentHolder.HorizontalScrollBarVisibility = ScrollBarVisibility.Auto;
        }

        /// <summary>
        /// Opens a file picker whose preselected filter follows the chosen format. Cancelling
        /// leaves Model.FileName unchanged.
        /// </summary>
        private void Browse_Click(object sender, RoutedEventArgs e)
        {
            var dialog = new OpenFileDialog();
            dialog.Title = "Delete Cardholders";
            dialog.DefaultExt = ".zip";
            dialog.Filter = "Excel files (*.zip;*.xls;*.xlsx)|*.zip;*.xls;*.xlsx|" +
                            "Comma, Tab, Semicolon Delimited (*.zip;*.csv;*.txt)|*.zip;*.csv;*.txt|" +
                            "All files (*.*)|*.*";
            // FilterIndex is 1-based. For example, CSV, TAB and Semicolon select index 2, the
            // delimited-text filter, and any other format falls to 3, "All files".
            switch (Model.FileFormat)
            {
                case ExportFileFormat.XLSX:
                    dialog.FilterIndex = 1;
                    break;
                case ExportFileFormat.CSV:
                case ExportFileFormat.TAB:
                case ExportFileFormat.Semicolon:
                    dialog.FilterIndex = 2;
                    break;
                default:
                    dialog.FilterIndex = 3;
                    break;
            }

            if (dialog.ShowDialog() != true) return;
            Model.FileName = dialog.FileName;
        }

        /// <summary>
        /// Parses headers on the thread pool so the UI stays responsive. The await then resumes on
        /// the UI thread, where the controls and collections are updated.
        /// </summary>
        private async void Next_Click(object sender, RoutedEventArgs e)
        {
            treeForm?.LongTask?.Start(LongTasks.FileParcing);

            ErrorParseTextBlock.Visibility = Visibility.Collapsed;
            ErrorTextFileBlock.Visibility = Visibility.Collapsed;

            Models.ParceHeaderResult result =
                await Task.Run(() => textDataReader.ParceHeaders(
                    Model.FileName,
                    Model.FileFormat,
                    Model.HeaderIncluded));

            // A file error is checked before a parse error. Either one shows its message, finishes
            // the long task and leaves the user on the file step.
            if (!string.IsNullOrEmpty(result.ErrorFile))
            {
                ErrorTextFileBlock.Text = result.ErrorFile;
                ErrorTextFileBlock.Visibility = Visibility.Visible;
                treeForm?.LongTask.Finish(LongTasks.FileParcing);
                return;
            }

            if (!string.IsNullOrEmpty(result.ErrorParce))
            {
                ErrorParseTextBlock.Text = result.ErrorParce;
                ErrorParseTextBlock.Visibility = Visibility.Visible;
                treeForm?.LongTask.Finish(LongTasks.FileParcing);
                return;
            }

            // Clears the previous mapping, so going Back and Next again starts from an unmapped
            // state.
            Model.MappedFields.Clear();
            UserListSource.Clear();
            // Awaited first because FillMatch reads SystemFields.
            await RefillSystemFields();
            // A null header list is treated as no columns.
            foreach (var item in result.Headers ?? Array.Empty<CardholderField>())
            {
                UserListSource.Add(item);
            }

            FillMatch();

            DataSourceBlock.Visibility = Visibility.Collapsed;
            FieldsMappingBlock.Visibility = Visibility.Visible;
            treeForm?.LongTask?.Finish(LongTasks.FileParcing);

            // Reaching the mapping step enables Delete and records that in the flag used by
            // WindowControl_Loaded.
            if (treeForm?.SaveButtonControl != null) treeForm.SaveButtonControl.IsEnabled = true;
            deleteButtonUnlocked = true;
        }

        /// <summary>
        /// Auto-maps each file column to the first system field whose normalised name is equal. The
        /// matched system field is removed at once, so it cannot match a second column.
        /// </summary>
        private void FillMatch()
        {
            // Matched columns are gathered and removed after the loop, because removing from
            // UserListSource while enumerating it would throw.
            List<CardholderField> matchList = new();
            foreach (var field in UserListSource)
            {
                CardholderFieldMap matchField =
                    SystemFields.FirstOrDefault(f => PrepareName(f.Name).Equals(PrepareName(field.Name),
                    StringComparison.InvariantCultureIgnoreCase));
                if (matchField != null)
                {
                    SystemFields.Remove(matchField);
                    matchField.UserField = field;
                    Model.MappedFields.Add(matchField);
                    matchList.Add(field);
                }
            }

            foreach (var match in matchList)
            {
                UserListSource.Remove(match);
            }
            Model.HasChanges = false;
        }

        /// <summary>
        /// Drops spaces and lowercases, so "First Name" and "firstname" both become "firstname".
        /// Null or empty input gives an empty string.
        /// </summary>
        private string PrepareName(string value)
        {
            if (!string.IsNullOrEmpty(value)) return value.Replace(" ", "").ToLower();
            return string.Empty;
        }

        private void MappedFieldsScroll()
        {
            // Scrolls the mapping grid to its last visible row so a newly added mapping is in
            // view.
            FieldsMap.View.ScrollIntoView(FieldsMap.GetRowHandleByVisibleIndex(FieldsMap.VisibleRowCount - 1));
        }

        private void Add_Click(object sender, RoutedEventArgs e)
        {
            MapFields(SystemFieldsList.SelectedItem as CardholderFieldMap, UserFieldsList.SelectedItem as CardholderField);
            MappedFieldsScroll();
        }

        /// <summary>
        /// Pairs one system field with one file column. Either selection being null does nothing.
        /// </summary>
        private void MapFields(CardholderFieldMap systemField, CardholderField userField)
        {
            if (systemField == null || userField == null) return;

            // The pair is recorded only when the user field was also still in UserListSource.
            if (SystemFields.Remove(systemField))
            {
                if (UserListSource.Remove(userField))
                {
                    systemField.UserField = userField;
                    Model.MappedFields.Add(systemField);
                }
            }
            Model.HasChanges = false;
        }

        private void Remove_Click(object sender, RoutedEventArgs e)
        {
            // Ignores the click unless a mapping row is selected.
            if (!(FieldsMap.SelectedItem is CardholderFieldMap)) return;

            UnmapFields(FieldsMap.SelectedItem as CardholderFieldMap);
            MappedFieldsScroll();
        }

        /// <summary>
        /// Puts both halves of a mapping back into their unmapped lists. UserField is not cleared,
        /// but it is overwritten the next time the field is mapped.
        /// </summary>
        private void UnmapFields(CardholderFieldMap mappedField)
        {
            if (mappedField == null) return;

            if (Model.MappedFields.Remove(mappedField))
            {
                SystemFields.Add(mappedField);
                UserListSource.Add(mappedField.UserField);
            }
            Model.HasChanges = false;
        }

        private void FieldsMap_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // A double-click on the mapping grid takes the same path as the Remove button.
            Remove_Click(this.RemoveButton, new RoutedEventArgs());
        }

        /// <summary>
        /// Returns to the file step and disables Delete. The current mapping is kept until the next
        /// successful Next.
        /// </summary>
        private void Back_Click(object sender, RoutedEventArgs e)
        {
            DataSourceBlock.Visibility = Visibility.Visible;
            FieldsMappingBlock.Visibility = Visibility.Collapsed;

            if (treeForm?.SaveButtonControl != null) treeForm.SaveButtonControl.IsEnabled = false;
            deleteButtonUnlocked = false;
        }

        /// <summary>
        /// Set by Next_Click and Back_Click. Read in WindowControl_Loaded to set the save button's
        /// enabled state.
        /// </summary>
        private bool deleteButtonUnlocked = false;

        public BaseHardwareClass GetDataContext()
        {
            return Model;
        }

        /// <summary>
        /// Runs three checks in order. The first failure shows an error box and returns false.
        /// </summary>
        public bool Validate()
        {
            if (IsEmployeeIDUnique == true)
            {
                // With unique employee IDs, only the EmployeeID mapping is required here.
                if (!Model.MappedFields.Any(x => x.ID == (int)CardholderTypeFields.EmployeeID))
                {
                    ThemedMessageBox.Show("Cardholders delete", "Employee ID field not mapped",
                        MessageBoxButton.OK, MessageBoxResult.OK, new ThemedMessageBoxParameters(MessageBoxImage.Error)
                        { Owner = Window.GetWindow(this), ShowActivated = true, AllowTextSelection = true, WindowStartupLocation = WindowStartupLocation.CenterOwner, });
                    return false;
                }
            }

            if (IsEmployeeIDUnique == false)
            {
                // Otherwise EmployeeID, FirstName and LastName must all be mapped, even though the
                // message names only the name fields. For example, EmployeeID plus FirstName alone
                // fails.
                if (!Model.MappedFields.Any(x => x.ID == (int)CardholderTypeFields.EmployeeID)
                    || (!Model.MappedFields.Any(x => x.ID == (int)CardholderTypeFields.FirstName) || !Model.MappedFields.Any(x => x.ID == (int)CardholderTypeFields.LastName)))
                {
                    ThemedMessageBox.Show("Cardholders delete", "First Name or Last Name field not mapped",
                        MessageBoxButton.OK, MessageBoxResult.OK, new ThemedMessageBoxParameters(MessageBoxImage.Error)
                        { Owner = Window.GetWindow(this), ShowActivated = true, AllowTextSelection = true, WindowStartupLocation = WindowStartupLocation.CenterOwner, });
                    return false;
                }
            }

            // The delete-flag mapping is required in every case.
            if (!Model.MappedFields.Any(x => x.ID == (int)CardholderTypeFields.DeleteField))
            {
                ThemedMessageBox.Show("Cardholders delete", "Delete field not mapped",
                    MessageBoxButton.OK, MessageBoxResult.OK, new ThemedMessageBoxParameters(MessageBoxImage.Error)
                    { Owner = Window.GetWindow(this), ShowActivated = true, AllowTextSelection = true, WindowStartupLocation = WindowStartupLocation.CenterOwner, });
                return false;
            }

            return true;
        }
    }
}
