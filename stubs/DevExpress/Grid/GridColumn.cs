// Stand-in for DevExpress.Xpf.Grid.GridColumn, GridCellData, EditGridCellData and RowData: a grid column
// showing the row's FieldName (or Binding). With a CellTemplate the template gets an EditGridCellData (Row,
// RowData.Row, VisibleIndex) and an editor named PART_Editor in it edits the field; with ComboBoxEditSettings
// the cell shows the DisplayMember of the ItemsSource entry whose ValueMember equals the field, and edits by
// choosing one.
using System;
using System.Collections;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Editors.Settings;

namespace DevExpress.Xpf.Grid
{
    public class RowData
    {
        public RowData(object row)
        {
            Row = row;
        }

        public object Row { get; }
    }

    public class GridCellData
    {
        public GridCellData(object row, int visibleIndex)
        {
            Row = row;
            RowData = new RowData(row);
            VisibleIndex = visibleIndex;
        }

        public object Row { get; }

        public RowData RowData { get; }

        public int VisibleIndex { get; }
    }

    public class EditGridCellData : GridCellData
    {
        public EditGridCellData(object row, int visibleIndex)
            : base(row, visibleIndex)
        {
        }
    }

    public class GridColumn : DataGridColumn
    {
        public static readonly DependencyProperty FieldNameProperty =
            DependencyProperty.Register(nameof(FieldName), typeof(string), typeof(GridColumn), new PropertyMetadata(null));

        public static readonly DependencyProperty CellTemplateProperty =
            DependencyProperty.Register(nameof(CellTemplate), typeof(DataTemplate), typeof(GridColumn), new PropertyMetadata(null));

        public static readonly DependencyProperty EditSettingsProperty =
            DependencyProperty.Register(nameof(EditSettings), typeof(BaseEditSettings), typeof(GridColumn), new PropertyMetadata(null));

        public static readonly DependencyProperty AllowEditingProperty =
            DependencyProperty.Register(nameof(AllowEditing), typeof(bool), typeof(GridColumn),
                new PropertyMetadata(true, (d, e) => ((GridColumn)d).UpdateReadOnly()));

        public static readonly DependencyProperty ReadOnlyProperty =
            DependencyProperty.Register(nameof(ReadOnly), typeof(bool), typeof(GridColumn),
                new PropertyMetadata(false, (d, e) => ((GridColumn)d).UpdateReadOnly()));

        public static readonly DependencyProperty FixedWidthProperty =
            DependencyProperty.Register(nameof(FixedWidth), typeof(bool), typeof(GridColumn),
                new PropertyMetadata(false, (d, e) => ((GridColumn)d).CanUserResize = !(bool)e.NewValue));

        public string FieldName
        {
            get => (string)GetValue(FieldNameProperty);
            set => SetValue(FieldNameProperty, value);
        }

        /// <summary>Used instead of FieldName when set.</summary>
        public BindingBase Binding { get; set; }

        public DataTemplate CellTemplate
        {
            get => (DataTemplate)GetValue(CellTemplateProperty);
            set => SetValue(CellTemplateProperty, value);
        }

        public BaseEditSettings EditSettings
        {
            get => (BaseEditSettings)GetValue(EditSettingsProperty);
            set => SetValue(EditSettingsProperty, value);
        }

        public bool AllowEditing
        {
            get => (bool)GetValue(AllowEditingProperty);
            set => SetValue(AllowEditingProperty, value);
        }

        public bool ReadOnly
        {
            get => (bool)GetValue(ReadOnlyProperty);
            set => SetValue(ReadOnlyProperty, value);
        }

        public bool FixedWidth
        {
            get => (bool)GetValue(FixedWidthProperty);
            set => SetValue(FixedWidthProperty, value);
        }

        /// <summary>The value type of a column without a field; the stand-in needs no value for it.</summary>
        public Type UnboundDataType { get; set; }

        public bool Visible
        {
            get => Visibility == Visibility.Visible;
            set => Visibility = value ? Visibility.Visible : Visibility.Collapsed;
        }

        protected override FrameworkElement GenerateElement(DataGridCell cell, object dataItem)
        {
            if (CellTemplate != null)
                return GenerateTemplateElement(dataItem);
            var text = new TextBlock { Margin = new Thickness(2, 0, 2, 0) };
            BindingBase binding = CreateBinding(BindingMode.OneWay);
            if (binding is Binding plain && EditSettings is ComboBoxEditSettings combo)
                plain.Converter = new DisplayMemberConverter(combo);
            if (binding != null)
                text.SetBinding(TextBlock.TextProperty, binding);
            return text;
        }

        protected override FrameworkElement GenerateEditingElement(DataGridCell cell, object dataItem)
        {
            if (CellTemplate != null)
                return GenerateTemplateElement(dataItem);
            BindingBase binding = CreateBinding(BindingMode.TwoWay);
            if (EditSettings is ComboBoxEditSettings combo)
            {
                var box = new ComboBox { ItemsSource = combo.ItemsSource, DisplayMemberPath = combo.DisplayMember, SelectedValuePath = combo.ValueMember };
                if (binding != null)
                    box.SetBinding(Selector.SelectedValueProperty, binding);
                return box;
            }
            var edit = new TextBox();
            if (binding != null)
                edit.SetBinding(TextBox.TextProperty, binding);
            return edit;
        }

        private FrameworkElement GenerateTemplateElement(object dataItem)
        {
            int index = DataGridOwner?.Items.IndexOf(dataItem) ?? -1;
            var presenter = new ContentPresenter { Content = new EditGridCellData(dataItem, index), ContentTemplate = CellTemplate };
            presenter.Loaded += (s, e) =>
            {
                // An editor named PART_Editor in the template edits the column's field.
                if (!string.IsNullOrEmpty(FieldName) && CellTemplate.FindName("PART_Editor", presenter) is BaseEdit editor
                    && BindingOperations.GetBindingExpression(editor, BaseEdit.EditValueProperty) == null)
                {
                    editor.SetBinding(BaseEdit.EditValueProperty, new Binding(nameof(GridCellData.Row) + "." + FieldName) { Mode = BindingMode.TwoWay });
                }
            };
            return presenter;
        }

        private BindingBase CreateBinding(BindingMode mode)
        {
            if (Binding != null)
                return Binding;
            if (string.IsNullOrEmpty(FieldName))
                return null;
            return new Binding(FieldName) { Mode = IsReadOnly ? BindingMode.OneWay : mode };
        }

        private void UpdateReadOnly()
        {
            // ReadOnly and AllowEditing false both make the column read-only here; in DevExpress a
            // ReadOnly column still opens its editor, so the user can select and copy the value.
            IsReadOnly = ReadOnly || !AllowEditing;
        }

        private sealed class DisplayMemberConverter : IValueConverter
        {
            private readonly ComboBoxEditSettings settings;

            public DisplayMemberConverter(ComboBoxEditSettings settings)
            {
                this.settings = settings;
            }

            public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            {
                // A CompositeCollection is read through its view, which lists the items of its containers.
                object item = settings.ItemsSource == null ? null : CollectionViewSource.GetDefaultView(settings.ItemsSource).Cast<object>().FirstOrDefault(x => Equals(Member(x, settings.ValueMember), value));
                return item == null ? value : Member(item, settings.DisplayMember);
            }

            public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
            {
                throw new NotSupportedException();
            }

            private static object Member(object item, string member)
            {
                return string.IsNullOrEmpty(member) ? item : TypeDescriptor.GetProperties(item)[member]?.GetValue(item);
            }
        }
    }
}
