using System.Windows.Controls;
using GalleLin.ClientCommon;
using GalleLin.Common;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces.ServerClient.EventMonitor;

namespace GalleLin.Ultra.UI.SystemAdministration.Dashboard
{
    /// <summary>
    /// The window the dashboard opens from a device row: the devices of that type in the clicked
    /// state, or the cards in the database and in the hardware of doors/elevators.
    /// </summary>
    public partial class DashboardDeviceStatusWin : UserControl
    {
        private readonly IDashboard dashboard;

        public DashboardDeviceStatusWin(IDashboard dashboard)
        {
            this.dashboard = dashboard;
            InitializeComponent();
        }

        public async Task LoadData(GlobalHardwareType deviceType, OnlineStatus status)
        {
            try
            {
                DevicesGrid.ItemsSource = (await dashboard.GetDeviceByStatus(deviceType, status))?.ToList();
            }
            catch (Exception ex)
            {
                this.RequestErrorParce(ex);
            }
        }

        public async Task LoadDataCardsStatistics(GlobalHardwareType deviceType)
        {
            try
            {
                // Only online devices can report the cards they hold.
                DevicesGrid.ItemsSource = (await dashboard.GetCardsStatistics(deviceType, true))?.ToList();
            }
            catch (Exception ex)
            {
                this.RequestErrorParce(ex);
            }
        }
    }
}
