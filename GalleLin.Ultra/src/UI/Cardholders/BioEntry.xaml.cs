/*
 * Shows biometric template and reader status lists for one card, bound to the BioEntryData the
 * caller passes in. BioEntryData carries the card's ID, encoded number and facility code, two
 * observable status collections and the selected reader and template, raising PropertyChanged only
 * when a selection actually changes. RefreshStatus copies incoming status values onto the existing
 * entries with matching IDs.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using GalleLin.ClientCommon.WebServiceModels.Cardholders;

namespace GalleLin.Ultra.UI.Cardholders
{
    /// <summary>
    /// Interaction logic for BioEntry.xaml
    /// </summary>
    public partial class BioEntry : DevExpress.Xpf.Core.ThemedWindow
    {
        /// <summary>
        /// Data class for BioEntry
        /// </summary>
        public class BioEntryData : System.ComponentModel.INotifyPropertyChanged
        {
            /// <summary>
            /// Constructor
            /// </summary>
            /// <param name="CardID"></param>
            /// <param name="EncodedCardNumber"></param>
            /// <param name="FacilityCode"></param>
            public BioEntryData(int CardID, long EncodedCardNumber, short FacilityCode)
            {
                // Created once and exposed with private setters, so bound lists always see the
                // same instances; RefreshStatus only updates items already in them.
                BioEntryTemplateStatusSource = new ObservableCollection<BioEntryTemplateStatus>();
                BioEntryReaderStatusSource = new ObservableCollection<BioEntryReaderStatus>();
                // These three plain properties raise no change notification, so changing them
                // later does not refresh bound controls.
                this.CardID = CardID;
                this.EncodedCardNumber = EncodedCardNumber;
                this.FacilityCode = FacilityCode;
            }

            /// <summary>
            /// Cardholders card ID
            /// </summary>
            public int CardID { get; set; }
            /// <summary>
            /// Card number
            /// </summary>
            public long EncodedCardNumber { get; set; }
            /// <summary>
            /// Facility code
            /// </summary>
            public short FacilityCode { get; set; }
            public ObservableCollection<BioEntryTemplateStatus> BioEntryTemplateStatusSource { get; private set; }
            public ObservableCollection<BioEntryReaderStatus> BioEntryReaderStatusSource { get; private set; }
            int selectedReaderID;
            public int SelectedReaderID
            {
                get
                {
                    return selectedReaderID;
                }
                set
                {
                    // The equality guard means re-setting the same value raises no
                    // PropertyChanged.
                    if (selectedReaderID != value)
                    {
                        selectedReaderID = value;
                        RaisePropertyChanged(nameof(SelectedReaderID));
                    }
                }
            }

            /// <summary>
            /// Until set, this holds the enum member with value 0.
            /// </summary>
            Common.BioEntry.BioentryTemplateCommandParam.TemplateNoEnum selectedTemplateID;
            public Common.BioEntry.BioentryTemplateCommandParam.TemplateNoEnum SelectedTemplateID
            {
                get
                {
                    return selectedTemplateID;
                }
                set
                {
                    if (selectedTemplateID != value)
                    {
                        selectedTemplateID = value;
                        RaisePropertyChanged(nameof(SelectedTemplateID));
                    }
                }
            }

            public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
            protected void RaisePropertyChanged(string propertyName)
            {
                // Copying the handler to a local keeps an unsubscribe between the null check and
                // the call from causing a null reference.
                var handler = PropertyChanged;
                if (handler != null)
                {
                    handler.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
                }
            }
        }

        /// <summary>
        /// The same instance as the DataContext; RefreshStatus writes into its collections.
        /// </summary>
        BioEntryData data;

        /// <summary>
        /// Constructor
        /// </summary>
        public BioEntry(BioEntryData data)
        {
            // Created before InitializeComponent, so XAML bindings to LongTask find an instance
            // when first evaluated.
            LongTask = new Helpers.LongTaskHelper();

            this.DataContext = this.data = data;

            InitializeComponent();
        }

        public Helpers.LongTaskHelper LongTask { get; private set; }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// A null status is ignored. For each incoming entry, the first item with the same ID takes
        /// its Status; incoming IDs without a match are dropped, and items not mentioned keep their
        /// old status.
        /// </summary>
        private void RefreshStatus(BioEntryReaderTemplateStatus status)
        {
            if (status==null)
            {
                return;
            }
            foreach (var s in status.TemplateStatus)
            {
                foreach (var item in data.BioEntryTemplateStatusSource)
                {
                    if (s.ID == item.ID)
                    {
                        item.Status = s.Status;
                        break;
                    }
                }
            }
            foreach (var s in status.ReaderStatus)
            {
                foreach (var item in data.BioEntryReaderStatusSource)
                {
                    if (s.ID == item.ID)
                    {
                        item.Status = s.Status;
                        break;
                    }
                }
            }
        }

        private void ScanButton_Click(object sender, RoutedEventArgs e)
        {
        }

        private void DeleteButton_Click(object sender, RoutedEventArgs e)
        {
        }

        private void SynchronizeAllButton_Click(object sender, RoutedEventArgs e)
        {
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
