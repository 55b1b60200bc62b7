// Stand-in for DevExpress.Xpf.Editors.ListBoxEdit, ListBoxEditItem, BaseEditStyleSettings and
// CheckedListBoxEditStyleSettings: a list box editor. DisplayMember names the shown property and
// ValueMember the value property; EditValue is the value of the selected item, or with several selected a
// List<object> of their values, and setting it selects the items with those values. SelectedItems is a
// collection that can be read and changed. The checked style settings select several items by clicking.
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace DevExpress.Xpf.Editors
{
    public abstract class BaseEditStyleSettings
    {
    }

    public class CheckedListBoxEditStyleSettings : BaseEditStyleSettings
    {
    }

    public class ListBoxEditItem : ListBoxItem
    {
    }

    /// <summary>
    /// Unlike DevExpress, where ListBoxEdit derives from BaseEdit, this stub derives from the WPF
    /// ListBox. BaseEdit members such as IsReadOnly and the EditValueChanged event are therefore
    /// not on it, and it only borrows BaseEdit's EditValue property through AddOwner.
    /// </summary>
    public class ListBoxEdit : ListBox
    {
        public static readonly DependencyProperty EditValueProperty =
            BaseEdit.EditValueProperty.AddOwner(typeof(ListBoxEdit),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (d, e) => (d as ListBoxEdit)?.OnEditValueChanged(e.NewValue)));

        public static readonly DependencyProperty DisplayMemberProperty =
            DependencyProperty.Register(nameof(DisplayMember), typeof(string), typeof(ListBoxEdit),
                new PropertyMetadata(null, (d, e) => ((ListBoxEdit)d).DisplayMemberPath = (string)e.NewValue));

        public static readonly DependencyProperty ValueMemberProperty =
            DependencyProperty.Register(nameof(ValueMember), typeof(string), typeof(ListBoxEdit), new PropertyMetadata(null));

        private BaseEditStyleSettings styleSettings;
        private bool syncing;

        public ListBoxEdit()
        {
            SelectedItems.CollectionChanged += OnSelectedItemsCollectionChanged;
        }

        public object EditValue
        {
            get => GetValue(EditValueProperty);
            set => SetValue(EditValueProperty, value);
        }

        public string DisplayMember
        {
            get => (string)GetValue(DisplayMemberProperty);
            set => SetValue(DisplayMemberProperty, value);
        }

        public string ValueMember
        {
            get => (string)GetValue(ValueMemberProperty);
            set => SetValue(ValueMemberProperty, value);
        }

        public BaseEditStyleSettings StyleSettings
        {
            get => styleSettings;
            set
            {
                styleSettings = value;
                if (value is CheckedListBoxEditStyleSettings)
                    SelectionMode = SelectionMode.Multiple;
            }
        }

        public new ObservableCollection<object> SelectedItems { get; } = new ObservableCollection<object>();

        protected override DependencyObject GetContainerForItemOverride() => new ListBoxEditItem();

        protected override bool IsItemItsOwnContainerOverride(object item) => item is ListBoxEditItem;

        protected override void OnItemsChanged(NotifyCollectionChangedEventArgs e)
        {
            base.OnItemsChanged(e);
            // Items that arrive after EditValue are selected by it too.
            if (EditValue != null && SelectedItems.Count == 0)
                OnEditValueChanged(EditValue);
        }

        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);
            if (syncing)
                return;
            syncing = true;
            SelectedItems.Clear();
            foreach (object item in base.SelectedItems)
                SelectedItems.Add(item);
            SetCurrentValue(EditValueProperty, ValuesOfSelection());
            syncing = false;
        }

        private void OnSelectedItemsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (syncing)
                return;
            syncing = true;
            Select(SelectedItems.ToList());
            SetCurrentValue(EditValueProperty, ValuesOfSelection());
            syncing = false;
        }

        private void OnEditValueChanged(object value)
        {
            if (syncing)
                return;
            syncing = true;
            var values = value is IEnumerable list && value is not string ? list.Cast<object>().ToList() : new List<object> { value };
            var items = Items.Cast<object>().Where(item => values.Any(v => Equals(ValueOf(item), v))).ToList();
            Select(items);
            SelectedItems.Clear();
            foreach (object item in items)
                SelectedItems.Add(item);
            syncing = false;
        }

        private void Select(IList<object> items)
        {
            if (SelectionMode == SelectionMode.Single)
            {
                SelectedItem = items.FirstOrDefault();
                return;
            }
            base.SelectedItems.Clear();
            foreach (object item in items)
                base.SelectedItems.Add(item);
        }

        private object ValuesOfSelection()
        {
            if (SelectionMode == SelectionMode.Single)
                return SelectedItem == null ? null : ValueOf(SelectedItem);
            return SelectedItems.Select(ValueOf).ToList();
        }

        private object ValueOf(object item)
        {
            if (item == null || string.IsNullOrEmpty(ValueMember))
                return item;
            return TypeDescriptor.GetProperties(item)[ValueMember]?.GetValue(item);
        }
    }
}
