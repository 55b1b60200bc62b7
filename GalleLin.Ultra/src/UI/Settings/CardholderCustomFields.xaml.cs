/*
 * Settings control that, once loaded inside a parent tree form, saves that form's state while
 * making it visible and has the form show or hide its buttons, then restores that state on unload.
 * Validation pushes the field name text to its binding source and fails if the binding reports an
 * error.
 */
#pragma warning disable CA1001 // Types that own disposable fields should be disposable

using System.Windows;
using System.Windows.Controls;
using GalleLin.Common;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.ViewModels;
using FENRIVEX.APIModels;

namespace GalleLin.Ultra.UI.Settings
{
    public partial class CardholderCustomFields : UserControl, IValidateForm, IUIType
    {
        /// <summary>
        /// Filled in Control_Loaded. Both fields stay null when no parent form is found, so
        /// unloading then does nothing.
        /// </summary>
        TreeFormState FormState;
        ITreeForm form;

        public UIInterface UIType => UIInterface.EmtMembership;

        public CardholderCustomFields()
        {
            InitializeComponent();
        }

        public bool Validate()
        {
            bool result = true;

            var exp1 = FieldNameBox.GetBindingExpression(DevExpress.Xpf.Editors.TextEdit.TextProperty);
            // Forcing the update runs the binding's validation now, so HasError reflects the
            // current text.
            exp1.UpdateSource();
            if (exp1.HasError)
                result = false;

            return result;
        }

        private void Control_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            form = this.FindParent<ITreeForm>();

            if (form == null)
                return;

            FormState = form.SaveAndSetFormState(Visibility.Visible);
            form.ShowHideButtons(this);
        }

        private void Control_Unloaded(object sender, System.Windows.RoutedEventArgs e)
        {
            if (form == null || FormState == null)
                return;

            form.RestoreFormState(FormState);
        }
    }
}
