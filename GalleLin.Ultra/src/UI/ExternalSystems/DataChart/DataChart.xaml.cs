/*
 * Code-behind for the DataChart form, which reports itself valid only when both the name and URL
 * editors' text bindings pass validation.
 */
using GalleLin.Ultra.Interfaces;
using Uc = DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid;
using System.Windows;

namespace GalleLin.Ultra.UI.ExternalSystems.DataChart
{
    /// <summary>
    /// Логика взаимодействия для DataChart.xaml
    /// </summary>
    public partial class DataChart : IValidateForm
    {
        public DataChart()
        {
            InitializeComponent();
        }

        public bool Validate()
        {   
            bool valid = true;
            // Each binding is pushed to its source first so its validation runs even on untouched
            // fields, and &= still checks the URL box after the name box fails.
            var expression = NameBox.GetBindingExpression(Uc.TextEditBase.TextProperty);
            expression.UpdateSource();
            valid &= !expression.HasError;
            expression = UrlBox.GetBindingExpression(Uc.TextEditBase.TextProperty);
            expression.UpdateSource();
            valid &= !expression.HasError;
            return valid;
        }
    }
}
