using System.Windows;
using System.Windows.Controls;

namespace GalleLin.Ultra.UI.Maps
{
    /// <summary>
    /// The device status panel of the status windows: the statuses read for a device, with a
    /// waiting note while the request runs (the callers set IsWaitingInformation around it).
    /// </summary>
    public partial class DeviceStatus : UserControl
    {
        public static readonly DependencyProperty IsWaitingInformationProperty =
            DependencyProperty.Register(nameof(IsWaitingInformation), typeof(bool), typeof(DeviceStatus), new PropertyMetadata(false));

        public bool IsWaitingInformation
        {
            get { return (bool)GetValue(IsWaitingInformationProperty); }
            set { SetValue(IsWaitingInformationProperty, value); }
        }

        public DeviceStatus()
        {
            InitializeComponent();
        }
    }
}
