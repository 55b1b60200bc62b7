/*
 * Hosts an injected operator-command control inside a tree form and turns that form into a
 * send-only panel. The constructor turns off advanced commands before placing the control in
 * rootHolder, and validation is passed straight to that control. On load, the parent form's
 * buttons and list are rearranged.
 */
using DevExpress.Xpf.Docking.Base;
using System.Windows;
using System.Windows.Controls;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.ViewModels.Common;
using GalleLin.Ultra.Controls;

namespace GalleLin.Ultra.UI.OperatorCommands
{
    public partial class OperatorCommandControl : UserControl, IValidateForm, IUIType
    {
        private readonly Controls.OperatorCommand operatorCtrl;

        public OperatorCommandControl(Controls.OperatorCommand OperatorCtrl)
        {
            OperatorCtrl.AllowAdvancedCommands = false;
            operatorCtrl = OperatorCtrl;
            InitializeComponent();
            rootHolder.Content = operatorCtrl;
        }

        public GalleLin.Common.UIInterface UIType => GalleLin.Common.UIInterface.Empty;

        public bool Validate()
        {
            return operatorCtrl.Validate();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            var treeForm = this.FindParent<ITreeForm>();
            // When the control sits outside a tree form, the form's buttons are left untouched.
            if (treeForm == null)
                return;

            treeForm.DeleteButtonControl.Visibility = Visibility.Collapsed;
            treeForm.NewButtonControl.Visibility = Visibility.Collapsed;
            treeForm.CancelButtonControl.Visibility = Visibility.Collapsed;
            treeForm.ChangeListControlVisibility(Visibility.Collapsed, Visibility.Collapsed);
            // The Save button is relabelled Send and kept enabled and visible, while change
            // checking before save is switched off.
            treeForm.SaveButtonControl.Content = "Send";
            treeForm.SaveButtonControl.IsEnabled = true;
            treeForm.SaveButtonControl.Visibility = Visibility.Visible;
            treeForm.CheckHasChangesBeforSave = false;          
        }
    }
}
