/*
 * Code-behind for the side-form tool box, whose only behaviour beyond loading its XAML is
 * resetting the tool selection so the pointer button is checked.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Badging.Designer.Controls
{
    /// <summary>
    /// Interaction logic for SideFormToolBox.xaml
    /// </summary>
    public partial class SideFormToolBox : ToolBoxBase
    {
        public SideFormToolBox()
        {
            InitializeComponent();
        }

        #region IToolBox Members

        public override void ResetToolBoxChecked()
        {
            // Checking the pointer button restores pointer selection as the active tool.
            ButtonPonter.IsChecked = true;
        }

        #endregion
    }
}
