using System.Windows;
using DevExpress.Xpf.Core;

namespace GalleLin.Ultra.UI.ModalWindows
{
    /// <summary>
    /// Shows the server's upgrade result (SystemUpgrade opens it once the upgrade has finished).
    /// </summary>
    public partial class UpgradeFinished : ThemedWindow
    {
        public string Result { get; }

        public UpgradeFinished(string result)
        {
            Result = result;
            InitializeComponent();
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
