/*
 * A themed window that holds one bindable DeviceStatus and a list of statuses for its markup to
 * show, and closes when its button handler runs.
 */
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Core;
using GalleLin.ClientCommon.WebServiceModels.Maps;
using System.Collections.ObjectModel;

namespace GalleLin.Ultra.UI.HardwareConfiguration.DCD.Door
{
    /// <summary>
    /// Interaction logic for DoorStatusWindow.xaml
    /// </summary>
    public partial class DoorStatusWindow : ThemedWindow
    {
        /// <summary>
        /// It is registered without metadata, so it defaults to null and has no change callback.
        /// </summary>
        public static readonly DependencyProperty ComplexStatusProperty = DependencyProperty.Register("ComplexStatus", typeof(DeviceStatus), typeof(DoorStatusWindow));

        public DeviceStatus ComplexStatus
        {
            get { return (DeviceStatus)GetValue(ComplexStatusProperty); }
            set { SetValue(ComplexStatusProperty, value); }
        }

        public ObservableCollection<DeviceStatus> DeviceStatuses { get; private set; }

        public DoorStatusWindow()
        {
            // This is created before InitializeComponent, so it already exists when the markup
            // loads. The private setter keeps the same collection instance, and callers change
            // only its items.
            DeviceStatuses = new ObservableCollection<DeviceStatus>();

            InitializeComponent();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // It closes the window whichever control raised the event.
            Close();
        }
    }
}
