using System.Windows.Controls;

namespace GalleLin.Ultra.UI.SystemAdministration
{
    /// <summary>
    /// The reports tab of the operator levels screen: which reports of each category the level
    /// allows (OperatorLevels binds its DataContext to ReportRights).
    /// </summary>
    public partial class ReportsRights : UserControl
    {
        public ReportsRights()
        {
            InitializeComponent();
        }
    }
}
