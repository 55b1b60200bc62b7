// Stand-in for Xceed.Wpf.Toolkit.Primitives.ItemSelectionChangedEventArgs (Extended WPF Toolkit): the event
// data of a selector's ItemSelectionChanged event. The code names the type only.
using System.Windows;

namespace Xceed.Wpf.Toolkit.Primitives
{
    public class ItemSelectionChangedEventArgs : RoutedEventArgs
    {
    }
}
