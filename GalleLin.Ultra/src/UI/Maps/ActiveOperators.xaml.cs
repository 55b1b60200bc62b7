using System.Windows;
using System.Windows.Controls;
using GalleLin.Common;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces;

namespace GalleLin.Ultra.UI.Maps
{
    /// <summary>
    /// The operators signed in to the server (read only; its DataContext is the ActiveOperator
    /// selected in the list).
    /// </summary>
    public partial class ActiveOperators : UserControl, IUIType
    {
        public ActiveOperators()
        {
            InitializeComponent();
        }

        public UIInterface UIType => UIInterface.ActiveOperators;

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            var tree = this.FindParent<ITreeForm>();
            if (tree == null)
                return;

            tree.DeleteButtonControl.Visibility = Visibility.Collapsed;
            tree.NewButtonControl.Visibility = Visibility.Collapsed;
            tree.SaveButtonControl.Visibility = Visibility.Collapsed;
            tree.CancelButtonControl.Visibility = Visibility.Collapsed;
        }
    }
}
