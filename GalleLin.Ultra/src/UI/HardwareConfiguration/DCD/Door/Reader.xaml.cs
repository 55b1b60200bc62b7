/*
 * Dialog that edits a DCDReaderBlock given as DataContext: it offers every ReaderType with its
 * description, four card format slots, and PIN settings. Switching the mode radio buttons or
 * disabling the PIN group clears the PIN values, and OK accepts only when a card format is chosen
 * (DorPICS readers excepted) and the PIN field, if enabled, is valid.
 */
using DevExpress.Xpf.Core;
using System.Collections.ObjectModel;
using System.Windows;
using GalleLin.Common;
using GalleLin.Common.DCD;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.Ultra.ViewModels.DCD;

namespace GalleLin.Ultra.UI.HardwareConfiguration.DCD.Door
{
    /// <summary>
    /// Interaction logic for Reader.xaml
    /// </summary>
    public partial class Reader : ThemedWindow
    {
        #region Properties

        public ObservableCollection<Models.UniversalItem<ReaderType>> ReaderTypeSource { get; private set; }

        public ObservableCollection<BaseHardwareClass> SelectedCardFormatSource { get; private set; }
        public ObservableCollection<BaseClass> CardFormatSource { get; private set; }

        #endregion

        #region Constructor
        public Reader()
        {
            ReaderTypeSource = new ObservableCollection<Models.UniversalItem<ReaderType>>();
            // One list item per enum value, in enum order, labelled with its description
            // attribute.
            foreach (var item in Enum.GetValues<ReaderType>())
            {
                ReaderTypeSource.Add(new Models.UniversalItem<ReaderType>(item, AttributeHelper.GetDescriptionAttribute(item)));
            }

            SelectedCardFormatSource = new ObservableCollection<BaseHardwareClass>();
            // Four slots start with ID 0, which counts as "none selected"; if all four stay 0 on
            // OK, the dialog refuses to close for non-DorPICS readers.
            for (int i = 0; i < 4; i++)
            {
                SelectedCardFormatSource.Add(new BaseHardwareClass() { ID = 0 });
            }

            // Starts with a single empty choice of ID 0, so a slot can be set back to no format.
            CardFormatSource = new ObservableCollection<BaseClass>
            {
                new BaseHardwareClass() { ID = 0, Name = string.Empty }
            };


            InitializeComponent();
        }
        #endregion
        #region Events
        /// <summary>
        /// Any mode change clears the PIN, both time periods and toggle mode, so values from the
        /// previous mode do not carry over.
        /// </summary>
        private void RadioButton_Checked(object sender, RoutedEventArgs e)
        {
            var r = (DCDReaderBlock)DataContext;
            r.DoorPin = 0;
            r.PinOnlyTimePeriod = 0;
            r.CardOnlyTimePeriod = 0;
            r.ReaderToggleMode = false;
        }

        private void GroupBox_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue is bool value)
            {
                // Only disabling clears values; toggle mode is left as it is here, unlike the
                // radio button handler.
                if (value == false && DataContext is DCDReaderBlock)
                {
                    var r = DataContext as DCDReaderBlock;
                    r.DoorPin = 0;
                    r.PinOnlyTimePeriod = 0;
                    r.CardOnlyTimePeriod = 0;
                }
            }
        }
        private void CancelButton_Clicked(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            Close();
        }

        private void OKButton_Clicked(object sender, RoutedEventArgs e)
        {
            System.Windows.Data.BindingExpression expression = null;
            // A disabled PIN field is skipped, so its binding error cannot block OK.
            if (DoorPINText.IsEnabled)
            {
                expression = DoorPINText.GetBindingExpression(DevExpress.Xpf.Editors.BaseEdit.EditValueProperty);
                expression.UpdateSource();
            }
            
            //Make sure they have selected a readerformat
            if(((DCDReaderBlock)DataContext).ReaderType != ReaderType.DorPICS)
            {
                if (!SelectedCardFormatSource.Any(x => x.ID > 0))
                {
                    ThemedMessageBox.Show(this.Title, "Card Format not selected!", MessageBoxButton.OK, MessageBoxResult.OK, new ThemedMessageBoxParameters(MessageBoxImage.Error, false) { Owner = this, ShowActivated = true, AllowTextSelection = true, WindowStartupLocation = WindowStartupLocation.CenterOwner });
                    return;
                }
            }
            
            // The PIN binding's own error display tells the user what is wrong; here the dialog
            // just stays open.
            if(expression != null && expression.HasError)
            {
                return;
            }
            
            this.DialogResult = true;
            Close();
        }
        #endregion
    }
}
