// Stand-in for DevExpress.Xpf.Grid.DataControlBase, GridControl, MultiSelectMode, AutoGenerateColumnsMode,
// DeleteKeyBehavior, SelectedItemChangedEventArgs and SelectedItemChangedEventHandler: a grid of the rows of
// ItemsSource. GridControl holds the data settings and the columns; its View (a TableView, a WPF DataGrid)
// shows them. A row handle is the row's index in the view.
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace DevExpress.Xpf.Grid
{
    public enum MultiSelectMode
    {
        None,
        Row,
    }

    public enum AutoGenerateColumnsMode
    {
        None,
        AddNew,
    }

    public enum DeleteKeyBehavior
    {
        Default,
        None,
    }

    public delegate void SelectedItemChangedEventHandler(object sender, SelectedItemChangedEventArgs e);

    public class SelectedItemChangedEventArgs : RoutedEventArgs
    {
        public SelectedItemChangedEventArgs(object oldItem, object newItem)
        {
            OldItem = oldItem;
            NewItem = newItem;
        }

        public object OldItem { get; }

        public object NewItem { get; }
    }

    public abstract class DataControlBase : ContentControl
    {
        public abstract int VisibleRowCount { get; }
    }

    [ContentProperty(nameof(Columns))]
    public class GridControl : DataControlBase
    {
        public static readonly DependencyProperty ItemsSourceProperty =
            DependencyProperty.Register(nameof(ItemsSource), typeof(object), typeof(GridControl),
                new PropertyMetadata(null, (d, e) => ((GridControl)d).OnItemsSourceChanged()));

        public static readonly DependencyProperty SelectedItemProperty =
            DependencyProperty.Register(nameof(SelectedItem), typeof(object), typeof(GridControl),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (d, e) => ((GridControl)d).OnSelectedItemChanged(e.OldValue, e.NewValue)));

        public static readonly DependencyProperty ViewProperty =
            DependencyProperty.Register(nameof(View), typeof(TableView), typeof(GridControl),
                new PropertyMetadata(null, (d, e) => ((GridControl)d).OnViewChanged((TableView)e.OldValue, (TableView)e.NewValue)));

        public static readonly DependencyProperty SelectionModeProperty =
            DependencyProperty.Register(nameof(SelectionMode), typeof(MultiSelectMode), typeof(GridControl),
                new PropertyMetadata(MultiSelectMode.None, (d, e) => ((GridControl)d).ApplySettings()));

        public static readonly DependencyProperty AutoGenerateColumnsProperty =
            DependencyProperty.Register(nameof(AutoGenerateColumns), typeof(AutoGenerateColumnsMode), typeof(GridControl),
                new PropertyMetadata(AutoGenerateColumnsMode.None, (d, e) => ((GridControl)d).GenerateColumns()));

        public static readonly DependencyProperty DeleteKeyBehaviorProperty =
            DependencyProperty.Register(nameof(DeleteKeyBehavior), typeof(DeleteKeyBehavior), typeof(GridControl),
                new PropertyMetadata(DeleteKeyBehavior.Default, (d, e) => ((GridControl)d).ApplySettings()));

        public GridControl()
        {
            Columns.CollectionChanged += OnColumnsChanged;
            View = new TableView();
        }

        public object ItemsSource
        {
            get => GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        public object SelectedItem
        {
            get => GetValue(SelectedItemProperty);
            set => SetValue(SelectedItemProperty, value);
        }

        public TableView View
        {
            get => (TableView)GetValue(ViewProperty);
            set => SetValue(ViewProperty, value);
        }

        /// <summary>Row selects several rows (Ctrl/Shift click); None selects one.</summary>
        public MultiSelectMode SelectionMode
        {
            get => (MultiSelectMode)GetValue(SelectionModeProperty);
            set => SetValue(SelectionModeProperty, value);
        }

        /// <summary>AddNew adds a column for each property of the rows that no column shows yet.</summary>
        public AutoGenerateColumnsMode AutoGenerateColumns
        {
            get => (AutoGenerateColumnsMode)GetValue(AutoGenerateColumnsProperty);
            set => SetValue(AutoGenerateColumnsProperty, value);
        }

        /// <summary>None stops the Delete key from removing rows.</summary>
        public DeleteKeyBehavior DeleteKeyBehavior
        {
            get => (DeleteKeyBehavior)GetValue(DeleteKeyBehaviorProperty);
            set => SetValue(DeleteKeyBehaviorProperty, value);
        }

        public ObservableCollection<GridColumn> Columns { get; } = new ObservableCollection<GridColumn>();

        public object CurrentItem
        {
            get => View.CurrentItem;
            set => View.CurrentItem = value;
        }

        public IList SelectedItems => View.SelectedItems;

        /// <summary>The rows as shown (sorted and filtered).</summary>
        public IList VisibleItems => View.Items;

        public override int VisibleRowCount => View.Items.Count;

        public event SelectedItemChangedEventHandler SelectedItemChanged;

        public object GetRow(int rowHandle)
        {
            return rowHandle >= 0 && rowHandle < View.Items.Count ? View.Items[rowHandle] : null;
        }

        public int GetRowHandleByVisibleIndex(int visibleIndex)
        {
            // Here the handle is the visible index itself; DevExpress keeps the two apart and
            // gives group rows negative handles, which this stub never makes because it has no
            // grouping.
            return visibleIndex;
        }

        public void SelectItem(int rowHandle)
        {
            object row = GetRow(rowHandle);
            if (row == null)
                return;
            if (View.SelectionMode == DataGridSelectionMode.Single)
                View.SelectedItem = row;
            else
                View.SelectedItems.Add(row);
        }

        public void UnselectAll()
        {
            View.UnselectAll();
        }

        private void OnViewChanged(TableView oldView, TableView newView)
        {
            if (oldView != null)
            {
                oldView.SelectionChanged -= OnViewSelectionChanged;
                oldView.ItemsSource = null;
                oldView.Columns.Clear();
                oldView.Grid = null;
            }
            Content = newView;
            if (newView != null)
            {
                newView.Grid = this;
                foreach (GridColumn column in Columns)
                    newView.Columns.Add(column);
                newView.ItemsSource = ItemsSource as IEnumerable;
                newView.SelectedItem = SelectedItem;
                newView.SelectionChanged += OnViewSelectionChanged;
                ApplySettings();
            }
        }

        internal void ApplySettings()
        {
            if (View == null)
                return;
            View.SelectionMode = SelectionMode == MultiSelectMode.Row ? DataGridSelectionMode.Extended : DataGridSelectionMode.Single;
            View.CanUserDeleteRows = DeleteKeyBehavior != DeleteKeyBehavior.None && View.NewItemRowPosition != NewItemRowPosition.None;
        }

        private void OnItemsSourceChanged()
        {
            if (View != null)
                View.ItemsSource = ItemsSource as IEnumerable;
            GenerateColumns();
        }

        private void GenerateColumns()
        {
            var properties = (View?.Items as IItemProperties)?.ItemProperties;
            if (AutoGenerateColumns != AutoGenerateColumnsMode.AddNew || properties == null)
                return;
            foreach (ItemPropertyInfo property in properties)
            {
                if (Columns.Any(c => c.FieldName == property.Name))
                    continue;
                Columns.Add(new GridColumn { FieldName = property.Name, Header = property.Name });
            }
        }

        private void OnColumnsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (View == null)
                return;
            View.Columns.Clear();
            foreach (GridColumn column in Columns)
                View.Columns.Add(column);
        }

        private void OnViewSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.OriginalSource == View)
                SetCurrentValue(SelectedItemProperty, View.SelectedItem);
        }

        private void OnSelectedItemChanged(object oldItem, object newItem)
        {
            if (View != null && View.SelectedItem != newItem)
                View.SelectedItem = newItem;
            SelectedItemChanged?.Invoke(this, new SelectedItemChangedEventArgs(oldItem, newItem));
        }
    }
}
