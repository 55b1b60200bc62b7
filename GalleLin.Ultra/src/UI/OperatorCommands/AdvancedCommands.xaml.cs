using System.Windows.Controls;

namespace GalleLin.Ultra.UI.OperatorCommands
{
    /// <summary>
    /// The advanced operator commands screen the container registers (ApplicationConfigurator). No
    /// caller opens it or reads a member of it, so it holds nothing.
    /// </summary>
    public partial class AdvancedCommands : UserControl
    {
        public AdvancedCommands()
        {
            InitializeComponent();
        }
    }
}
