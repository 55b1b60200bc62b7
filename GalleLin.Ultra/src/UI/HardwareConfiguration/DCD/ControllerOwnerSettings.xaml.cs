/*
 * Provides the dial controller owner settings form: it reports its UI kind, validates its one text
 * box through its binding, and on first load inside a tree form hides that form's list, delete and
 * new controls.
 */
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Docking;
using GalleLin.Common;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces;

namespace GalleLin.Ultra.UI.HardwareConfiguration.DCD
{
    /**
     * <summary>
     * Interaction logic for ControllerOwnerSettings.xaml
     * </summary>
     */
    public partial class ControllerOwnerSettings : UserControl, IUIType, IValidateForm
    {
        /// <summary>
        /// Enclosing tree form, kept after the first successful lookup so later Loaded events skip
        /// the hiding.
        /// </summary>
        private ITreeForm parentWindow = null;

        public ControllerOwnerSettings()
        {
            InitializeComponent();
        }

        public UIInterface UIType => UIInterface.DialControllerOwner;

        public bool Validate()
        {
            var valid = true;
            var bindingExpression = ControllerOwnerBox.GetBindingExpression(DevExpress.Xpf.Editors.TextEditBase.TextProperty!);
            // Pushing the current text to the source runs the binding's validation now, so
            // HasError reflects what is typed.
            bindingExpression!.UpdateSource();
            if (bindingExpression.HasError)
            {
                valid = false;
            }

            return valid;
        }

        private void Control_Loaded(object sender, RoutedEventArgs e)
        {
            if (parentWindow != null) return;
            parentWindow = this.FindParent<ITreeForm>();
            // With no tree form found the field stays null, so the lookup is tried again on the
            // next load.
            if (parentWindow == null) return;

            parentWindow.ChangeListControlVisibility(Visibility.Hidden, Visibility.Hidden);
            parentWindow.DeleteButtonControl.Visibility = Visibility.Hidden;
            parentWindow.NewButtonControl.Visibility = Visibility.Hidden;
        }
    }
}
