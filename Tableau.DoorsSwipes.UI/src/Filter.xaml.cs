/*
 * Holds a start-and-end time filter: the constructor opens an edit on a Model and binds it, Cancel
 * rolls that edit back, Validate pushes both date editors into the model and checks them, and
 * GetModelFilter returns both times as text.
 */
using System.Collections.Generic;

namespace Tableau.DoorsSwipes.UI
{
    /// <summary>
    /// Interaction logic for Filter.xaml.
    /// </summary>
    public partial class Filter : GalleLin.ExTasks.Tableau.Common.UI.FilterControl
    {
        private Model Model;

        public Filter()
        {
            this.Model = new Model();
            // The edit begins before binding, so any value typed later can be undone by Cancel.
            Model.BeginEdit();
            this.InitializeComponent();
            this.DataContext = Model;
        }

        public override void Cancel()
        {
            Model.CancelEdit();
        }

        public override Dictionary<string, string> GetModelFilter()
        {
            return new Dictionary<string, string>
            {
                { "StartTime", Model.StartTime.ToString() },
                { "EndTime", Model.EndTime.ToString() }
            };
        }

        public override bool Validate()
        {
            var result = true;
            var binding = this.DateTimeForm.GetBindingExpression(DevExpress.Xpf.Editors.DateEdit.EditValueProperty);
            // The editor's value is pushed into the model first, so HasError reflects what was
            // typed.
            binding.UpdateSource();

            if (binding.HasError)
            {
                result = false;
            }

            // The end editor is pushed even when the start failed, so both editors show their
            // errors.
            var binding2 = this.DateTimeEnd.GetBindingExpression(DevExpress.Xpf.Editors.DateEdit.EditValueProperty);
            binding2.UpdateSource();

            if (binding2.HasError)
            {
                result = false;
            }

            if (!result)
            {
                return false;
            }

            // Equal times pass, and only a start later than the end is rejected.
            if (Model.StartTime > Model.EndTime)
            {
                return false;
            }

            return true;
        }
    }
}
