/*
 * A WPF form section that validates itself by pushing the MagCardFieldName editor's text into its
 * bound source and reporting whether that binding then has an error.
 */
using GalleLin.Common;
using GalleLin.Ultra.Interfaces;
using System.Windows.Controls;
using DevExpress.Xpf.Editors;
using System.Windows.Data;

namespace GalleLin.Ultra.UI.HardwareConfiguration.AssaAbloy
{
    /// <summary>
    /// Interaction logic for MagCardFields.xaml
    /// </summary>
    public partial class MagCardFields : UserControl, IValidateForm
    {
        public MagCardFields()
        {
            InitializeComponent();
        }

        public UIInterface UIType => UIInterface.MagCardFields;

        public bool Validate()
        {
            bool valid = true;

           
            BindingExpression bindingExpression = MagCardFieldName.GetBindingExpression(TextEdit.TextProperty);
            // Forces the current text into the source now, so validation runs before the result is
            // read.
            bindingExpression.UpdateSource();

            // HasError reflects the validation raised by the update just made.
            if (bindingExpression.HasError)
            {
                valid = false;
            }

            return valid;
        }
    }
}
