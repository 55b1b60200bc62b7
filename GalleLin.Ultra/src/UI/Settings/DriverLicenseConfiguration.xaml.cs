using System.Windows.Controls;

namespace GalleLin.Ultra.UI.Settings
{
    /// <summary>
    /// The ID-engine (driver license) page of the customer settings; CustomerSettings binds its
    /// DataContext to DriverLicenseSettings.
    /// </summary>
    public partial class DriverLicenseConfiguration : UserControl
    {
        public DriverLicenseConfiguration()
        {
            InitializeComponent();
        }
    }
}
