namespace GalleLin.Ultra.UI.ModalWindows
{
    /// <summary>
    /// An error the client cannot go on after: its message and the full exception text.
    /// </summary>
    public partial class CriticalError : DevExpress.Xpf.Core.ThemedWindow
    {
        public CriticalError()
        {
            InitializeComponent();
        }
    }
}
