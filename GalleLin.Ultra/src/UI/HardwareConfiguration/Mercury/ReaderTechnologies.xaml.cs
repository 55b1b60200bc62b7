/*
 * WPF control for reader technology setup, tagged with the reader setup UI type; Validate checks
 * only the reader technology name field, through the validation on its text binding.
 */
using System.Windows.Controls;
using DevExpress.Xpf.Editors;
using GalleLin.Common;
using GalleLin.Ultra.Interfaces;

namespace GalleLin.Ultra.UI.HardwareConfiguration.Mercury
{
    public partial class ReaderTechnologies : UserControl, IValidateForm, IUIType
    {
        public UIInterface UIType => UIInterface.HC_Reader_Setup;

        public ReaderTechnologies()
        {
            InitializeComponent();
        }

        public bool Validate()
        {
            bool passed = true;
            var binding = ReaderTechnologyName.GetBindingExpression(TextEdit.TextProperty);
            // Pushing the current text to the source runs the binding's validation even when the
            // field was never edited, so HasError reflects the present value.
            binding.UpdateSource();
            if (binding.HasError)
            {
                passed = false;
            }
            return passed;
        }
    }
}
