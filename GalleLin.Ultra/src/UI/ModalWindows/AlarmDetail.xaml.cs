using System.Windows;
using DevExpress.Xpf.Core;

namespace GalleLin.Ultra.UI.ModalWindows
{
    /// <summary>
    /// The details of one alarm (an AlarmMessage); the alarm receiver opens it, with the
    /// acknowledge block shown or hidden.
    /// </summary>
    public partial class AlarmDetail : ThemedWindow
    {
        public static readonly DependencyProperty AcknowledgeBlockVisibleProperty =
            DependencyProperty.Register(nameof(AcknowledgeBlockVisible), typeof(Visibility), typeof(AlarmDetail), new PropertyMetadata(Visibility.Collapsed));

        public Visibility AcknowledgeBlockVisible
        {
            get { return (Visibility)GetValue(AcknowledgeBlockVisibleProperty); }
            set { SetValue(AcknowledgeBlockVisibleProperty, value); }
        }

        public AlarmDetail()
        {
            InitializeComponent();
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
