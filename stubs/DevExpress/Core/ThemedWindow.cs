// Stand-in for DevExpress.Xpf.Core.ThemedWindow: a window that takes the application theme. Here it is a
// plain WPF Window.
using System.Windows;

namespace DevExpress.Xpf.Core
{
    public class ThemedWindow : Window
    {
    }
}
