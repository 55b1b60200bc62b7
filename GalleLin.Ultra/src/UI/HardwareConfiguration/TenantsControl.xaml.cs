/*
 * Tenant settings panel that identifies itself as the tenant control and checks its tenant name
 * input through the field's data binding before the form is accepted.
 */
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Ribbon;
using GalleLin.Common;
using System.Windows;
using System.Windows.Controls;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.UI.HardwareConfiguration;

namespace GalleLin.Ultra.UI.HardwareConfiguration
{
    public partial class TenantsControl : UserControl, IUIType, IValidateForm
    {
        public TenantsControl()
        {
            InitializeComponent();
        }

        public UIInterface UIType
        {
            get { return UIInterface.tenantControl; }
        }

        public bool Validate()
        {
            var valid = true; ;
            var binding = TenantNameText.GetBindingExpression(DevExpress.Xpf.Editors.TextEdit.TextProperty);

            // Pushing the text to the source runs binding validation immediately, so HasError
            // below reflects the current input.
            binding.UpdateSource(); // Forces validation now
            if (binding.HasError)
            {
                valid = false;
            }

            return valid;
        }
    }
}
