using System.Windows.Controls;

namespace GalleLin.Ultra.UI.Cardholders
{
    /// <summary>
    /// Shows how many visitors a tenant has used of the number allowed, and per what (its
    /// DataContext: VisitorTenantLimits).
    /// </summary>
    public partial class VisitorTenant : UserControl
    {
        public VisitorTenant()
        {
            InitializeComponent();
        }
    }
}
