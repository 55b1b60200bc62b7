// Stand-in for Xceed.Wpf.Toolkit.PropertyGrid.Editors.ITypeEditor (Extended WPF Toolkit): a custom editor named
// by [Editor] on a property; the grid asks it for the control that edits the row.
using System.Windows;

namespace Xceed.Wpf.Toolkit.PropertyGrid.Editors
{
    public interface ITypeEditor
    {
        FrameworkElement ResolveEditor(PropertyItem propertyItem);
    }
}
