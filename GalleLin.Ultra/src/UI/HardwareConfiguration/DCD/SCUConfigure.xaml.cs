using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Extensions.DependencyInjection;
using GalleLin.ClientCommon.WebServiceModels.DCD;
using GalleLin.Common;
using GalleLin.Ultra.Business.Interfaces.HardwareConfiguration.DCD;
using GalleLin.Ultra.Helpers;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Models;
using GalleLin.Ultra.ViewModels.DCD;

namespace GalleLin.Ultra.UI.HardwareConfiguration.DCD
{
    /// <summary>
    /// A DCD site board the auto-config search found (DataContext: DCDSiteReadConfig), shown in the
    /// tree form or, for one site, in the Configure window.
    /// </summary>
    public partial class SCUConfigure : UserControl, IUIType
    {
        private readonly GlobalData globalData;

        public SCUConfigure(GlobalData globalData)
        {
            this.globalData = globalData;
            InitializeComponent();
        }

        public UIInterface UIType => UIInterface.DCDSCUConfigure;

        /// <summary>
        /// True when shown in the Configure window for one site.
        /// </summary>
        public bool StandaloneWindow { get; set; }

        public LongTaskHelper LongTaskControl { get; set; }

        public ITreeForm ParentWindow { get; set; }

        /// <summary>
        /// The site the board belongs to (in the Configure window).
        /// </summary>
        public DCDSite Site { get; set; }

        /// <summary>
        /// Searches the boards and returns the one at the IP address, or null.
        /// </summary>
        public async Task<DCDSiteReadConfig> GetSiteByIPAddress(string ipAddress)
        {
            await ((App)Application.Current).serviceProvider.GetRequiredService<ISiteConfiguration>().ReadItems(ParentWindow, true);
            return globalData.Cache.Get<DCDSiteReadConfig>()?.FirstOrDefault(x => x.Config?.IPAddress == ipAddress);
        }

        /// <summary>
        /// Adds the site's doors at the board's door addresses that no cached door holds.
        /// </summary>
        private async void AddNewDoors_Click(object sender, RoutedEventArgs e)
        {
            if (DataContext is not DCDSiteReadConfig config || Site == null || ParentWindow == null)
                return;
            var doorsCache = ((App)Application.Current).serviceProvider.GetRequiredService<DoorsCache>();
            foreach (var address in new[] { config.DoorA_Address, config.DoorB_Address }.Where(x => x >= 0))
            {
                if (globalData.Cache.Get<DCDDoor>()?.Any(x => x.ControllerID == Site.ID && x.Address == address) == true)
                    continue;
                var door = new DCDDoor { ID = int.MaxValue, Name = $"{Site.Name} Door {address}", ControllerID = Site.ID, TenantID = Site.TenantID, Address = (byte)address };
                if (!await doorsCache.Save(ParentWindow, door))
                    return;
            }
            AddNewDoors.Visibility = Visibility.Collapsed;
        }
    }
}
