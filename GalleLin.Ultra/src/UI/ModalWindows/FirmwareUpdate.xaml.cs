using System.Windows;
using DevExpress.Xpf.Core;
using GalleLin.ClientCommon.WebServiceModels;
using Microsoft.Win32;

namespace GalleLin.Ultra.UI.ModalWindows
{
    /// <summary>
    /// Picks a firmware file and the devices to load it into (the DCD sites and doors and the
    /// Mercury controllers open it from their firmware upgrade buttons).
    /// </summary>
    public partial class FirmwareUpdate : ThemedWindow
    {
        /// <summary>
        /// The file dialog's filter
        /// </summary>
        public string DlgFilter { get; set; }

        /// <summary>
        /// The chosen firmware file
        /// </summary>
        public string FirmwareFile { get; private set; }

        /// <summary>
        /// The IDs (boxed ints) of the chosen devices
        /// </summary>
        public IEnumerable<object> SelectedDevices => DevicesList.SelectedItems.Cast<BaseHardwareClass>().Select(x => (object)x.ID).ToList();

        public FirmwareUpdate()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Lists the devices; the one whose ID is selectedID starts selected.
        /// </summary>
        public void SetItemsSource(IEnumerable<BaseHardwareClass> devices, string selectedID)
        {
            DevicesList.ItemsSource = devices;
            foreach (var device in devices.Where(x => x.ID.ToString() == selectedID))
                DevicesList.SelectedItems.Add(device);
        }

        private void Browse_Click(object sender, RoutedEventArgs e)
        {
            var dialog = new OpenFileDialog { Filter = DlgFilter };
            if (dialog.ShowDialog(this) == true)
                FileBox.Text = FirmwareFile = dialog.FileName;
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrEmpty(FirmwareFile) || DevicesList.SelectedItems.Count == 0)
                return;
            DialogResult = true;
        }
    }
}
