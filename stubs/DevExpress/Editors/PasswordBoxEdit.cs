// Stand-in for DevExpress.Xpf.Editors.PasswordBoxEdit: a password box. Password, Text and EditValue all hold
// the password.
using System.Windows;
using System.Windows.Controls;

namespace DevExpress.Xpf.Editors
{
    public class PasswordBoxEdit : TextEditBase
    {
        public static readonly DependencyProperty PasswordProperty =
            DependencyProperty.Register(nameof(Password), typeof(string), typeof(PasswordBoxEdit),
                new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (d, e) => ((PasswordBoxEdit)d).OnPasswordChanged((string)e.NewValue)));

        private PasswordBox box;

        static PasswordBoxEdit()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(PasswordBoxEdit), new FrameworkPropertyMetadata(typeof(PasswordBoxEdit)));
            TextProperty.OverrideMetadata(typeof(PasswordBoxEdit), new FrameworkPropertyMetadata((d, e) => ((PasswordBoxEdit)d).SetCurrentValue(PasswordProperty, e.NewValue ?? string.Empty)));
        }

        public string Password
        {
            get => (string)GetValue(PasswordProperty);
            set => SetValue(PasswordProperty, value);
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            box = GetTemplateChild("PART_Editor") as PasswordBox;
            if (box != null)
            {
                box.Password = Password ?? string.Empty;
                box.PasswordChanged += (s, e) => SetCurrentValue(PasswordProperty, box.Password);
            }
        }

        private void OnPasswordChanged(string password)
        {
            if (Text != password)
                SetCurrentValue(TextProperty, password);
            if (box != null && box.Password != password)
                box.Password = password ?? string.Empty;
        }
    }
}
