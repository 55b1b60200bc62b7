// Stand-in for DevExpress.Xpf.Grid.TableView, NewItemRowPosition, RowControl, GridColumnHeader and the
// view's events and their data (RowDoubleClickEventArgs, GridMenuEventArgs, GridCellMenuInfo,
// ShowingEditorEventArgs, GridRowValidationEventArgs, GridValidateRowDeletionEventArgs): the table that
// shows a GridControl, built on the WPF DataGrid. Its rows are RowControls and its column headers
// GridColumnHeaders.
using System;
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using DevExpress.Xpf.Bars;

namespace DevExpress.Xpf.Grid
{
    /// <summary>
    /// DevExpress also has a Top value, which puts the new item row above the data; this stub has
    /// only None and Bottom.
    /// </summary>
    public enum NewItemRowPosition
    {
        None,
        Bottom,
    }

    public class RowControl : DataGridRow
    {
    }

    public class GridColumnHeader : DataGridColumnHeader
    {
    }

    /// <summary>The header row of a TableView; it makes GridColumnHeaders.</summary>
    public class GridColumnHeadersPresenter : DataGridColumnHeadersPresenter
    {
        protected override DependencyObject GetContainerForItemOverride() => new GridColumnHeader();

        protected override bool IsItemItsOwnContainerOverride(object item) => item is GridColumnHeader;
    }

    public class TableViewHitInfo
    {
        public TableViewHitInfo(int rowHandle)
        {
            RowHandle = rowHandle;
        }

        public int RowHandle { get; }

        public bool InRow => RowHandle >= 0;
    }

    public delegate void RowDoubleClickEventHandler(object sender, RowDoubleClickEventArgs e);

    public class RowDoubleClickEventArgs : RoutedEventArgs
    {
        public RowDoubleClickEventArgs(TableViewHitInfo hitInfo)
        {
            HitInfo = hitInfo;
        }

        public TableViewHitInfo HitInfo { get; }
    }

    public class GridMenuInfo
    {
        public GridMenuInfo(PopupMenu menu)
        {
            Menu = menu;
        }

        public object Menu { get; }
    }

    public class GridCellMenuInfo : GridMenuInfo
    {
        public GridCellMenuInfo(PopupMenu menu, object originalRow)
            : base(menu)
        {
            OriginalRow = originalRow;
        }

        /// <summary>The row the menu was opened on.</summary>
        public object OriginalRow { get; }
    }

    public delegate void GridMenuEventHandler(object sender, GridMenuEventArgs e);

    /// <summary>Setting Handled keeps the menu from showing.</summary>
    public class GridMenuEventArgs : RoutedEventArgs
    {
        public GridMenuEventArgs(GridMenuInfo menuInfo)
        {
            MenuInfo = menuInfo;
        }

        public GridMenuInfo MenuInfo { get; }
    }

    public delegate void ShowingEditorEventHandler(object sender, ShowingEditorEventArgs e);

    /// <summary>
    /// This stub carries only Cancel, whereas the DevExpress args also give the row handle, column
    /// and cell value, so a handler here cannot tell which cell is about to be edited.
    /// </summary>
    public class ShowingEditorEventArgs : RoutedEventArgs
    {
        public bool Cancel { get; set; }
    }

    public delegate void GridRowValidationEventHandler(object sender, GridRowValidationEventArgs e);

    /// <summary>
    /// Unlike the DevExpress args, these have no IsValid or error content, and OnRowEditEnding
    /// reads nothing back, so a handler cannot reject the row.
    /// </summary>
    public class GridRowValidationEventArgs : RoutedEventArgs
    {
        public GridRowValidationEventArgs(object value, bool isNewItem)
        {
            Value = value;
            IsNewItem = isNewItem;
        }

        /// <summary>The row being committed.</summary>
        public object Value { get; }

        public bool IsNewItem { get; }
    }

    public delegate void GridValidateRowDeletionEventHandler(object sender, GridValidateRowDeletionEventArgs e);

    /// <summary>
    /// The DevExpress args let a handler mark the deletion invalid and so stop it; here
    /// OnExecutedDelete deletes whatever the handler does.
    /// </summary>
    public class GridValidateRowDeletionEventArgs : RoutedEventArgs
    {
        public GridValidateRowDeletionEventArgs(IList rows)
        {
            Rows = rows;
        }

        /// <summary>The rows being deleted.</summary>
        public IList Rows { get; }
    }

    /// <summary>
    /// In DevExpress, TableView is a view that a GridControl shows and is not a DataGrid; this stub
    /// is itself a WPF DataGrid.
    /// </summary>
    public class TableView : DataGrid
    {
        public static readonly DependencyProperty AllowEditingProperty =
            DependencyProperty.Register(nameof(AllowEditing), typeof(bool), typeof(TableView),
                new PropertyMetadata(true, (d, e) => ((TableView)d).IsReadOnly = !(bool)e.NewValue));

        public static readonly DependencyProperty AutoWidthProperty =
            DependencyProperty.Register(nameof(AutoWidth), typeof(bool), typeof(TableView),
                new PropertyMetadata(false, (d, e) => ((TableView)d).ColumnWidth = (bool)e.NewValue ? new DataGridLength(1, DataGridLengthUnitType.Star) : DataGridLength.SizeToHeader));

        public static readonly DependencyProperty ShowGroupPanelProperty =
            DependencyProperty.Register(nameof(ShowGroupPanel), typeof(bool), typeof(TableView), new PropertyMetadata(true));

        public static readonly DependencyProperty NewItemRowPositionProperty =
            DependencyProperty.Register(nameof(NewItemRowPosition), typeof(NewItemRowPosition), typeof(TableView),
                new PropertyMetadata(NewItemRowPosition.None, (d, e) => ((TableView)d).OnNewItemRowPositionChanged()));

        public static readonly DependencyProperty RowMinHeightProperty =
            DependencyProperty.Register(nameof(RowMinHeight), typeof(double), typeof(TableView),
                new PropertyMetadata(0.0, (d, e) => ((TableView)d).MinRowHeight = (double)e.NewValue));

        private static ControlTemplate template;

        public TableView()
        {
            AutoGenerateColumns = false;
            CanUserAddRows = false;
            CanUserDeleteRows = false;
            Template = template ??= (ControlTemplate)new ResourceDictionary
            {
                Source = new Uri("pack://application:,,,/DevExpress;component/Grid/TableViewTemplate.xaml"),
            }["TableViewTemplate"];
        }

        /// <summary>False makes the whole table read-only.</summary>
        public bool AllowEditing
        {
            get => (bool)GetValue(AllowEditingProperty);
            set => SetValue(AllowEditingProperty, value);
        }

        /// <summary>True shares the width among the columns.</summary>
        public bool AutoWidth
        {
            get => (bool)GetValue(AutoWidthProperty);
            set => SetValue(AutoWidthProperty, value);
        }

        /// <summary>The grouping panel; the stand-in has no grouping, so none is shown.</summary>
        public bool ShowGroupPanel
        {
            get => (bool)GetValue(ShowGroupPanelProperty);
            set => SetValue(ShowGroupPanelProperty, value);
        }

        /// <summary>Bottom shows an empty row at the end for adding one.</summary>
        public NewItemRowPosition NewItemRowPosition
        {
            get => (NewItemRowPosition)GetValue(NewItemRowPositionProperty);
            set => SetValue(NewItemRowPositionProperty, value);
        }

        public double RowMinHeight
        {
            get => (double)GetValue(RowMinHeightProperty);
            set => SetValue(RowMinHeightProperty, value);
        }

        internal GridControl Grid { get; set; }

        /// <summary>The control of the cell being edited, or null.</summary>
        public FrameworkElement ActiveEditor { get; private set; }

        public event RowDoubleClickEventHandler RowDoubleClick;

        public event GridMenuEventHandler ShowGridMenu;

        public event ShowingEditorEventHandler ShowingEditor;

        public event GridRowValidationEventHandler ValidateRow;

        public event GridValidateRowDeletionEventHandler ValidateRowDeletion;

        public void ScrollIntoView(int rowHandle)
        {
            if (rowHandle >= 0 && rowHandle < Items.Count)
                ScrollIntoView(Items[rowHandle]);
        }

        public void CloseEditor()
        {
            CommitEdit(DataGridEditingUnit.Cell, true);
        }

        public void CommitEditing()
        {
            CommitEdit(DataGridEditingUnit.Row, true);
        }

        protected override DependencyObject GetContainerForItemOverride() => new RowControl();

        protected override void OnBeginningEdit(DataGridBeginningEditEventArgs e)
        {
            var args = new ShowingEditorEventArgs();
            ShowingEditor?.Invoke(this, args);
            e.Cancel = args.Cancel;
            base.OnBeginningEdit(e);
        }

        protected override void OnPreparingCellForEdit(DataGridPreparingCellForEditEventArgs e)
        {
            ActiveEditor = e.EditingElement;
            base.OnPreparingCellForEdit(e);
        }

        protected override void OnCellEditEnding(DataGridCellEditEndingEventArgs e)
        {
            ActiveEditor = null;
            base.OnCellEditEnding(e);
        }

        protected override void OnRowEditEnding(DataGridRowEditEndingEventArgs e)
        {
            base.OnRowEditEnding(e);
            if (e.EditAction == DataGridEditAction.Commit)
                ValidateRow?.Invoke(this, new GridRowValidationEventArgs(e.Row.Item, e.Row.IsNewItem));
        }

        protected override void OnExecutedDelete(ExecutedRoutedEventArgs e)
        {
            ValidateRowDeletion?.Invoke(this, new GridValidateRowDeletionEventArgs(new ArrayList(SelectedItems)));
            base.OnExecutedDelete(e);
        }

        protected override void OnMouseDoubleClick(MouseButtonEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            var row = FindParent<DataGridRow>(e.OriginalSource as DependencyObject);
            // The handle here is the row's index in Items, so the empty new item row gets a
            // non-negative handle, whereas DevExpress gives that row its own negative handle.
            var args = new RowDoubleClickEventArgs(new TableViewHitInfo(row == null ? -1 : row.GetIndex()));
            RowDoubleClick?.Invoke(this, args);
        }

        protected override void OnContextMenuOpening(ContextMenuEventArgs e)
        {
            base.OnContextMenuOpening(e);
            var row = FindParent<DataGridRow>(e.OriginalSource as DependencyObject);
            // Only a right click inside a row raises ShowGridMenu here; DevExpress also raises it
            // for its column header, group panel and summary menus.
            if (row == null || ShowGridMenu == null)
                return;
            var menu = new PopupMenu { PlacementTarget = this };
            var args = new GridMenuEventArgs(new GridCellMenuInfo(menu, row.Item));
            ShowGridMenu(this, args);
            e.Handled = true;
            if (!args.Handled && menu.Items.Count > 0)
                menu.IsOpen = true;
        }

        private void OnNewItemRowPositionChanged()
        {
            CanUserAddRows = NewItemRowPosition != NewItemRowPosition.None;
            Grid?.ApplySettings();
        }

        private static T FindParent<T>(DependencyObject element) where T : DependencyObject
        {
            while (element != null && element is not T)
                element = element is Visual || element is System.Windows.Media.Media3D.Visual3D ? VisualTreeHelper.GetParent(element) : LogicalTreeHelper.GetParent(element);
            return element as T;
        }
    }
}
