/*
 * User control for editing an acknowledgement template; Validate pushes the name box and action
 * message combo box values to their binding sources and reports whether either binding rejected
 * them.
 */
using GalleLin.Common;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using GalleLin.Ultra.Interfaces;
using System.Windows.Data;

namespace GalleLin.Ultra.UI.SystemAdministration
{
    /// <summary>
    /// Interaction logic for AcknowledgementTemplates.xaml
    /// </summary>
    public partial class AcknowledgementTemplates : UserControl, IValidateForm, IUIType
    {
        public UIInterface UIType => UIInterface.EmailAckTemplate;

        public CollectionViewSource AlarmAckMessageListSource { get; private set; }

        public AcknowledgementTemplates()
        {
            // Created before InitializeComponent so the markup finds an instance when it loads.
            AlarmAckMessageListSource = new CollectionViewSource();
            InitializeComponent();
        }

        public bool Validate()
        {
            var result = true;

            var nameBoxBindingExpression = TemplateNameBox.GetBindingExpression(DevExpress.Xpf.Editors.TextEditBase.TextProperty);
            // UpdateSource runs the binding's validation now; both fields are checked even if the
            // first fails, so each can show its error.
            nameBoxBindingExpression.UpdateSource();
            if (nameBoxBindingExpression.HasError) result = false;

            var actionMessageBindingExpression = ActionMessageComboBox.GetBindingExpression(Selector.SelectedValueProperty);
            actionMessageBindingExpression.UpdateSource();
            if (actionMessageBindingExpression.HasError) result = false;

            return result;
        }
    }
}
