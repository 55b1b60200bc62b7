using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using GalleLin.ClientCommon.WebServiceModels.Cardholders;

namespace GalleLin.Ultra.UI.Cardholders
{
    /// <summary>
    /// The custom fields of the cardholders (UserFieldsSource), listed by name.
    /// </summary>
    public partial class UserFields : UserControl
    {
        public static readonly DependencyProperty UserFieldsSourceProperty =
            DependencyProperty.Register(nameof(UserFieldsSource), typeof(List<CardholderCustomField>), typeof(UserFields),
                new PropertyMetadata(null, (d, e) => ((UserFields)d).Reload()));
        public List<CardholderCustomField> UserFieldsSource
        {
            get { return (List<CardholderCustomField>)GetValue(UserFieldsSourceProperty); }
            set { SetValue(UserFieldsSourceProperty, value); }
        }

        public CollectionViewSource FieldsSource { get; } = new();

        public UserFields()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Shows the fields again after the list changed (fields added or removed).
        /// </summary>
        public void Reload()
        {
            FieldsSource.Source = null;
            FieldsSource.Source = UserFieldsSource;
        }
    }
}
