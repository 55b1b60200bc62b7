/*
 * Toolbox base whose reset hook does nothing until a subclass overrides it.
 */
using System.Windows.Controls;

namespace Badging.Designer.Controls
{
    public class ToolBoxBase : UserControl
    {
        public virtual void ResetToolBoxChecked()
        {
        }
    }
}
