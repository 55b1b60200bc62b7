using System.Windows;
using DevExpress.Xpf.Core;

namespace GalleLin.Ultra.UI.ModalWindows
{
    /// <summary>
    /// The details of one event of the event log (opened on a double click of its row).
    /// </summary>
    public partial class EventDetail : ThemedWindow
    {
        public EventDetail()
        {
            InitializeComponent();
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
