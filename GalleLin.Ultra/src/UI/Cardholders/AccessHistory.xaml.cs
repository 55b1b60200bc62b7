/*
 * Shows one cardholder's access history inside a docked panel of the main window. FillInformation
 * renames the hosting panel once, then loads the cardholder's records from the
 * ICardholderAccessHistory service into historySource, with LongTask started before the load and
 * finished on success or failure. GetLayout finds the hosting panel by matching its Content to
 * this control, and the close button closes that panel.
 */
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using DevExpress.Xpf.Docking;
using Microsoft.Extensions.DependencyInjection;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Helpers;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Interfaces.ServerClient.EventMonitor;
using GalleLin.Ultra.Models;

namespace GalleLin.Ultra.UI.Cardholders
{
    public partial class AccessHistory : UserControl
    {
        public enum LongTaskType
        {
            LoadData
        }
        public LongTaskHelper LongTask { get; private set; }
        private readonly GlobalData globalData;
        public CollectionViewSource historySource { get; private set; }
        /// <summary>
        /// Set after the first caption change so that repeated FillInformation calls don't append
        /// the person name again.
        /// </summary>
        private bool TitleChanged = false;

        public AccessHistory(GlobalData globalData)
        {
            this.globalData = globalData;
            LongTask = new LongTaskHelper();
            historySource = new CollectionViewSource();

            InitializeComponent();
        }

        private LayoutPanel GetLayout()
        {
            if (Application.Current.MainWindow is IMainWindow mainwWindow)
            {
                // Null when no dock panel hosts this control, in which case callers skip the
                // caption change or the close.
                return mainwWindow.DockManager.GetItems().OfType<LayoutPanel>().FirstOrDefault(x => x.Content == this);
            }
            return null;
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            if (!(Application.Current.MainWindow is IMainWindow mainwWindow)) return;

            var layout = GetLayout();
            if (layout == null) return;
            mainwWindow.DockManager.DockController.Close(layout);
        }

        public async Task FillInformation(ImageVerificationData data)
        {
            // With LastName "Doe", MiddleName "Q" and FirstName "Jan" this gives "Doe, Q. Jan",
            // and without a middle name "Doe, Jan".
            var personString = string.IsNullOrWhiteSpace(data.MiddleName) ?
                $"{data.LastName}, {data.FirstName}".Trim() :
                $"{data.LastName}, {data.MiddleName}. {data.FirstName}".Trim();


            var _layout = GetLayout();
            if (_layout != null && !TitleChanged)
            {
                // Tooltip and caption get the same text, and in multi-customer mode the operator's
                // company name is added in front as "company\caption - person".
                _layout.ToolTip =
                _layout.Caption = globalData.MultiCustomerMode ?
                    $"{globalData.Operator.CompanyName}\\{_layout.Caption} - {personString}" :
                    $"{_layout.Caption} - {personString}";
                TitleChanged = true;
            }

            LongTask.Start(LongTaskType.LoadData);
            try
            {
                var _service = (Application.Current as App).serviceProvider.GetService<ICardholderAccessHistory>();
                historySource.Source = await _service.GetList(data.CardholderID);
                historySource.View.Refresh();
                LongTask.Finish(LongTaskType.LoadData);
            }
            catch (System.Exception exc)
            {
                // Finish also runs here so that the LoadData task still ends when the service call
                // throws.
                LongTask.Finish(LongTaskType.LoadData);
                this.RequestErrorParce(exc);
            }
        }
    }
}
