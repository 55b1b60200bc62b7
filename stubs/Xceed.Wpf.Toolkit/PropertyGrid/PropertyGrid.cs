// Stand-in for Xceed.Wpf.Toolkit.PropertyGrid.PropertyGrid (Extended WPF Toolkit): a list of property rows.
// The code only asks it to refresh what it shows.
using System.Windows.Controls;

namespace Xceed.Wpf.Toolkit.PropertyGrid
{
    public class PropertyGrid : ItemsControl
    {
        public void Update()
        {
            Items.Refresh();
        }
    }
}
