using DevExpress.Xpf.Core;

namespace GalleLin.Ultra.UI.ModalWindows
{
    /// <summary>
    /// The change-password window the container registers (ApplicationConfigurator). No caller opens
    /// it or reads a member of it, and ChangePasswordParams holds no fields yet, so it holds nothing.
    /// </summary>
    public partial class ChangePassword : ThemedWindow
    {
        public ChangePassword()
        {
            InitializeComponent();
        }
    }
}
