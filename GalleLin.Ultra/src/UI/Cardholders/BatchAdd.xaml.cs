/*
 * Collects the shared values for a batch of visitors (first and last name, employee ID, facility
 * code, card format and an encoded card number range) into a VisitorBatchAdd model that serves as
 * the window's DataContext. The constructor wraps the card format and template collections in
 * name-sorted views, fills the model with defaults and listens to its PropertyChanged, so choosing
 * a template runs TemplateChanged, which copies that template's fields and its lowest-numbered
 * card into the model. The Add handler pushes every editor's binding into the model, checks the
 * range, and closes with DialogResult true only when every binding validated.
 */
using System.Windows;
using System.Windows.Controls;
using System.Collections.ObjectModel;
using System.Linq;
using GalleLin.ClientCommon.WebServiceModels.Cardholders;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.ClientCommon;
using System.Windows.Data;
using MessageBox = DevExpress.Xpf.Core.ThemedMessageBox;
using GalleLin.Ultra.Models;
using GalleLin.Ultra.Interfaces;

namespace GalleLin.Ultra.UI.Cardholders
{
    /// <summary>
    /// Interaction logic for BatchAdd.xaml
    /// </summary>
    public partial class BatchAdd : DevExpress.Xpf.Core.ThemedWindow, Interfaces.IEditButtons
    {
        /// <summary>
        /// Set once in the constructor; when false, an employee ID is generated whenever the
        /// model's ID would otherwise be empty.
        /// </summary>
        readonly bool IsEmployeeIDRequired;
        /// <summary>
        /// Reference to card format list
        /// </summary>
        public CollectionViewSource CardFormatListSource { get; private set; }

        /// <summary>
        /// Reference to cardholder template list
        /// </summary>
        public CollectionViewSource CardholderTemplateSource { get; private set; }

        /// <summary>
        /// Reference to batch add class
        /// </summary>
        public VisitorBatchAdd BatchAddData { get; private set; }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="IsEmployeeIDRequired"></param>
        /// <param name="CardholderTemplateList"></param>
        /// <param name="CardFormatList"></param>
        public BatchAdd(bool IsEmployeeIDRequired, ObservableCollection<CardholderTemplate> CardholderTemplateList,
            ObservableCollection<CardFormat> CardFormatList, ISystemFreezeDateHelper systemFreezeDateHelper)
        {
            // Kept on the field because TemplateChanged, which runs later from the model's
            // PropertyChanged, reads it to decide whether to generate an ID.
            this.IsEmployeeIDRequired = IsEmployeeIDRequired;

            // The cast to ListCollectionView relies on the source being a list, for which WPF
            // creates that view type.
            CardFormatListSource = new CollectionViewSource();
            CardFormatListSource.Source = CardFormatList;
            ((ListCollectionView)CardFormatListSource.View).CustomSort = new ByNameSorter();

            // TemplateChanged reads this Source back as an
            // ObservableCollection<CardholderTemplate> to find the selected template by ID.
            CardholderTemplateSource = new CollectionViewSource();
            CardholderTemplateSource.Source = CardholderTemplateList;
            ((ListCollectionView)CardholderTemplateSource.View).CustomSort = new ByNameSorter();

            //create web api model and set default values
            BatchAddData = new VisitorBatchAdd()
            {
                EncodedCardNumberFrom = 1,
                EncodedCardNumberTo = 1
            };
            // The ID is pre-filled only when the user is not obliged to type one.
            if (!IsEmployeeIDRequired)
            {
                BatchAddData.EmployeeID = CardholderWindow.GenereateEmployeeID("");
            }
            // Only changes to CardholderTemplateID trigger TemplateChanged; changes to any other
            // property name are ignored.
            BatchAddData.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == nameof(BatchAddData.CardholderTemplateID))
                {
                    TemplateChanged();
                }
            };

            // Picks the format whose Name sorts first; e.g. formats "B", "A" give the ID of "A".
            if (CardFormatList.Count > 0)
            {
                BatchAddData.CardFormatID = CardFormatList.OrderBy(x => x.Name).FirstOrDefault()?.ID ?? 0;
            }

            InitializeComponent();
            // Set after InitializeComponent, so the XAML bindings resolve against BatchAddData.
            this.DataContext = BatchAddData;
            // Runs after InitializeComponent, so SaveButtonControl already returns the
            // XAML-created SaveButton.
            systemFreezeDateHelper.CheckButtonEnable(this, new TreeFormElement { UserControl = this.GetType(), CopyAction = null });
        }

        /// <summary>
        /// With a positive template ID, applies that template to the model; with 0 or less, resets
        /// names, ID and range to defaults. Both paths end by generating an employee ID if it is
        /// empty and not required.
        /// </summary>
        private void TemplateChanged()
        {
            if (BatchAddData.CardholderTemplateID > 0)
            {
                //get cardholder template
                var template = (CardholderTemplateSource.Source as ObservableCollection<CardholderTemplate>)?.FirstOrDefault(x => x.ID == BatchAddData.CardholderTemplateID);
                // An ID missing from the collection leaves the model untouched and also skips the
                // ID generation at the end, because return leaves the whole method.
                if (template == null)
                {
                    return;
                }
                // Null template fields become empty strings, so values from a previous template
                // are cleared rather than kept.
                BatchAddData.FirstName = template.FirstName ?? string.Empty;
                BatchAddData.LastName = template.LastName ?? string.Empty;
                BatchAddData.EmployeeID = template.EmployeeID ?? string.Empty;
                // Uses the card with the lowest CardNumber; a template without cards keeps the
                // current range, facility code and format.
                var card = template?.Cards?.OrderBy(x => x.CardNumber)?.FirstOrDefault();
                if (card != null)
                {
                    var source = CardFormatListSource.Source as ObservableCollection<CardFormat>;
                    if (card.EncodedCardNumber != null)
                    {
                        // Both ends take the same number; e.g. card 500 gives From 500 and To 500.
                        BatchAddData.EncodedCardNumberFrom = BatchAddData.EncodedCardNumberTo = card.EncodedCardNumber;
                    }
                    if (card.FacilityCode != null)
                    {
                        BatchAddData.FacilityCode = card.FacilityCode;
                    }
                    // A card format ID absent from the available list is not assigned.
                    if (card.CardFormat != null && source != null && source.Any(x => x.ID == card.CardFormat))
                    {
                        BatchAddData.CardFormatID = card.CardFormat;
                    }
                }
            }
            else
            {
                //set default values
                BatchAddData.FirstName = string.Empty;
                BatchAddData.LastName = string.Empty;
                BatchAddData.EmployeeID = string.Empty;
                BatchAddData.EncodedCardNumberFrom = 1;
                BatchAddData.EncodedCardNumberTo = 1;
                // This reset branch leaves FacilityCode as it was.
                CardFormatListSource.View.MoveCurrentToFirst();
            }
            // E.g. a template whose EmployeeID is null gets an empty string above, then a
            // generated ID here when IDs are not required.
            if (string.IsNullOrEmpty(BatchAddData.EmployeeID) && !IsEmployeeIDRequired)
            {
                BatchAddData.EmployeeID = CardholderWindow.GenereateEmployeeID("");
            }
        }

        /// <summary>
        /// Add button click handler
        /// </summary>
        private void AddButoon_Clicked(object sender, RoutedEventArgs e)
        {
            // Each of the six bindings is pushed with UpdateSource so typed but uncommitted text
            // reaches the model and validation runs; all six are checked even after one fails, so
            // every invalid editor shows its error.
            bool valid = true;
            var b1 = FirstNameBox.GetBindingExpression(DevExpress.Xpf.Editors.TextEditBase.TextProperty);
            b1.UpdateSource();
            if (b1.HasError)
            {
                valid = false;
            }
            var b2 = LastNameBox.GetBindingExpression(DevExpress.Xpf.Editors.TextEditBase.TextProperty);
            b2.UpdateSource();
            if (b2.HasError)
            {
                valid = false;
            }
            var b3 = EmployeeIDBox.GetBindingExpression(DevExpress.Xpf.Editors.TextEditBase.TextProperty);
            b3.UpdateSource();
            if (b3.HasError)
            {
                valid = false;
            }
            var b4 = EncodedCardNoFromBox.GetBindingExpression(DevExpress.Xpf.Editors.BaseEdit.EditValueProperty);
            b4.UpdateSource();
            if (b4.HasError)
            {
                valid = false;
            }
            var b5 = EncodedCardNoToBox.GetBindingExpression(DevExpress.Xpf.Editors.BaseEdit.EditValueProperty);
            b5.UpdateSource();
            if (b5.HasError)
            {
                valid = false;
            }
            var b6 = FacilityCodeBox.GetBindingExpression(DevExpress.Xpf.Editors.BaseEdit.EditValueProperty);
            b6.UpdateSource();
            if (b6.HasError)
            {
                valid = false;
            }

            // Uses the values just committed above; To must be strictly greater, so From 10 and To
            // 10 (or the default 1 and 1) show the warning and keep the dialog open, whatever the
            // validation result.
            if (BatchAddData.EncodedCardNumberTo <= BatchAddData.EncodedCardNumberFrom)
            {
                MessageBox.Show("Visitors Batch Adding", "Encoded Card Number To supposed to be more than Encoded Card Number From", MessageBoxButton.OK, MessageBoxResult.OK, new DevExpress.Xpf.Core.ThemedMessageBoxParameters(MessageBoxImage.Warning)
                {
                    Owner = this,
                    ShowActivated = true,
                    AllowTextSelection = true,
                    WindowStartupLocation = WindowStartupLocation.CenterOwner
                });
                return;
            }

            if (valid)
            {
                // DialogResult true marks the Add outcome; Cancel closes without setting it.
                this.DialogResult = true;
                this.Close();
            }
        }

        /// <summary>
        /// Cancel button click handler
        /// </summary>
        private void CancelButton_Clicked(object sender, RoutedEventArgs e)
        {
            // Closes without setting DialogResult; edits already made to BatchAddData stay on the
            // model.
            this.Close();
        }

        /// <summary>
        /// Only a save button exists; the other IEditButtons members return null.
        /// </summary>
        public Button SaveButtonControl => SaveButton;

        public Button DeleteButtonControl => null;

        public Button NewButtonControl => null;

        public Button CopyButtonControl => null;
    }
}
