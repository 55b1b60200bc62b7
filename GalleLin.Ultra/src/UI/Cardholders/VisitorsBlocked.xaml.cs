using System.Windows.Controls;
using GalleLin.Common;
using GalleLin.Ultra.Interfaces;

namespace GalleLin.Ultra.UI.Cardholders
{
    /// <summary>
    /// Edits one blocked visitor (a VisitorBlocked): the name and why the visitor may not be let in.
    /// </summary>
    public partial class VisitorsBlocked : UserControl, IUIType
    {
        public UIInterface UIType => UIInterface.VisitorsBlocked;

        public VisitorsBlocked()
        {
            InitializeComponent();
        }
    }
}
