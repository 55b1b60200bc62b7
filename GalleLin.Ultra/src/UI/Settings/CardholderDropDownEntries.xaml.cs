/*
 * Settings page for editing the drop-down entries of one cardholder field. The field is the
 * `DataContext`, and the entries are the `CardholderDropDownEntity` items in the shared
 * `globalData` cache, filtered to that field's ID. On load it finds its host `ITreeForm`, hides
 * the New and Delete buttons, saves the form state (restored on unload) and sets grid editing from
 * the operator's right for this page. Grid events set the field's `HasChanges` when rows are
 * added, edited or removed, and rows left with blank names are purged later through the
 * dispatcher. `Save` and `Cancel` close and reopen the field's edit, and `Cancel` also asks the
 * selected tree node's `CardholderDropDownEntriesCache` to undo drop-down edits.
 */
using DevExpress.Xpf.Grid;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using GalleLin.Common;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.ClientCommon.WebServiceModels.Cardholders;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Models;
using GalleLin.Ultra.ViewModels;
using System.Linq;
using GalleLin.ClientCommon;
using CardholderField = GalleLin.ClientCommon.WebServiceModels.CardholderField;

namespace GalleLin.Ultra.UI.Settings
{
    public partial class CardholderDropDownEntries : UserControl, ICancelForm, ISaveForm, IUIType
    {
        /// <summary>
        /// The host form, set on load. It stays null when the control isn't inside an `ITreeForm`,
        /// and then load and unload do nothing.
        /// </summary>
        private ITreeForm? form;
        private TreeFormState? FormState;
        private readonly GlobalData globalData;
        public CollectionViewSource DropDownEntriesSource { get; private set; }

        public CardholderDropDownEntries(GlobalData globalData)
        {
            this.globalData = globalData;
            // Created before `InitializeComponent`, because the property raises no change
            // notification, so XAML bindings must find it already set.
            DropDownEntriesSource = new CollectionViewSource();
            InitializeComponent();
        }

        public GalleLin.Common.UIInterface UIType => GalleLin.Common.UIInterface.CardholderDropDown;

        /// <summary>
        /// Stays `NoRight` until `Control_Loaded` reads the operator's actual right.
        /// </summary>
        GalleLin.Common.Rights OperatorRight = Rights.NoRight;

        private void Control_Loaded(object sender, RoutedEventArgs e)
        {
            form = this.FindParent<ITreeForm>();
            if (form == null)
                return;

            form.ShowHideButtons(this);

            form.DeleteButtonControl.Visibility = Visibility.Collapsed;
            form.NewButtonControl.Visibility = Visibility.Collapsed;
            form.ContentHolder.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
            //убираем горизонтальную прокрутку для грида
            form.ContentHolder.HorizontalScrollBarVisibility = ScrollBarVisibility.Auto;
            // The returned state is kept so `Control_Unloaded` can restore the form.
            FormState = form.SaveAndSetFormState(Visibility.Visible);
            
            // A missing rights list or a missing entry for this page falls back to `Read`, not
            // `NoRight`.
            UserRight? right = globalData.OperatorRights?.OperatorRights?.FirstOrDefault(x=>x.Page== UIType);
            OperatorRight = right?.Right ?? Rights.Read;
            switch (OperatorRight) 
            {
                case Rights.Read:
                    // `Read`: no cell editing and no new-item row.
                    RootGidTable.AllowEditing = false;
                    RootGidTable.NewItemRowPosition = NewItemRowPosition.None;
                    break;
                case Rights.Operator:                    
                    // `Operator`: rows can be edited and added, but the Delete key does not remove
                    // them.
                    RootGid.DeleteKeyBehavior = DeleteKeyBehavior.None;
                    break;                
                case Rights.Edit:
                    // `Edit`: no new-item row. `RootGidTable_ShowingEditor` also cancels every
                    // editor for this right.
                    RootGidTable.NewItemRowPosition = NewItemRowPosition.None;
                    break;
            }
            // The second column holds the remove button. It is dropped for any right other than
            // `Edit`, and only when exactly two columns exist, so a repeated load does not remove
            // another column.
            if (OperatorRight != Rights.Edit && RootGid.Columns.Count == 2)
            {
                RootGid.Columns.RemoveAt(1);//remove the 'remove button' column
            }
        }

        private void Control_Unloaded(object sender, RoutedEventArgs e)
        {
            if (form == null)
                return;
            form.ContentHolder.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
            form.ContentHolder.HorizontalScrollBarVisibility = ScrollBarVisibility.Auto;
            
            // Puts back the form state saved on load. The scroll bars are set to `Auto` first.
            form.RestoreFormState(FormState);
        }

        internal bool FilterDropDownItems(object Item)
        {
            CardholderField? field = DataContext as CardholderField;
            CardholderDropDownEntity entity = Item as CardholderDropDownEntity;
            if (field == null || entity == null)
                return false;
            // `FieldID` is an enum, cast to int so it can be compared with the field's numeric ID.
            return (int)entity.FieldID == field.ID;
        }

        private void WindowControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Re-runs the filter when a different field becomes the `DataContext`, so the grid
            // lists only that field's entries.
            if (DropDownEntriesSource.View is ListCollectionView view)
                view.Refresh();
        }

        public static bool ListFilter(object Item, object OwnerObject)
        {
            // Decides which fields are offered here by passing the field's ID to
            // `Helper.DropDownTypesFilter`.
            return Helper.DropDownTypesFilter(((CardholderField)Item).ID);
        }

        public void Cancel()
        {
            var field = DataContext as CardholderField;
            if (field == null)
                return;

            field.EndEdit();
            field.BeginEdit();
            (form.RootTreeSelectedItem.Cache as CardholderDropDownEntriesCache)?.CancelEditDropDown();
        }

        public void Save()
        {
            var field = DataContext as CardholderField;
            if (field == null)
                return;

            field.EndEdit();
            field.BeginEdit();
        }

        #region funcs

        private void RemoveEmptyItems(int FieldID)
        {
            var field = DataContext as CardholderField;
            if (field == null)
                return;

            // `ToArray` takes a snapshot before removing, so the cache is not changed while it is
            // being enumerated. Names that are null, "" or "  " are removed, while " a " is kept.
            foreach (var item in globalData.Cache.Get<CardholderDropDownEntity>()
                .Where(x => (int)x.FieldID == FieldID && (x.Name == null || x.Name.Trim().Length == 0))
                .ToArray())
            {
                globalData.Cache.Get<CardholderDropDownEntity>().Remove(item);
                field.HasChanges = true;
            }
        }
        #endregion

        #region events
        private void RootGid_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            var view = (TableView)sender;
            // Enter commits the open editor and marks the key as handled, so the grid does not
            // process it again.
            if (e.Key == Key.Enter && view.ActiveEditor != null)
            {
                view.CommitEditing();
                e.Handled = true;
            }
        }

        private void RootGidTable_ValidateRow(object sender, GridRowValidationEventArgs e)
        {
            // A new row gets the field's ID and marks changes only when it has a name. A nameless
            // new row is left as it is.
            if (e.IsNewItem)
            {
                var newItem = e.Value as CardholderDropDownEntity;
                var field = DataContext as CardholderField;
                if (newItem == null || field == null || string.IsNullOrEmpty(newItem.Name))
                    return;

                newItem.FieldID = (Common.CardholderField)field.ID;
                field.HasChanges = true;
            }
            else
            {
                var entity = e.Value as CardholderDropDownEntity;
                if (entity != null)
                {
                    if (this.DataContext is CardholderField field)
                    {
                        if (string.IsNullOrEmpty(entity.Name))
                        {
                            // Queued on the dispatcher, so the removal runs after this validation
                            // handler has returned.
                            this.Dispatcher.BeginInvoke(() => RemoveEmptyItems(field.ID));
                            return;
                        }

                        field.HasChanges = true;
                    }
                }
            }
        }
        #endregion

        private void RootGidTable_ShowingEditor(object sender, ShowingEditorEventArgs e)
        {
            // True only for `Rights.Edit`, so under that right every editor is cancelled.
            e.Cancel = (OperatorRight == Rights.Edit);
        }

        private void RootGidTable_ValidateRowDeletion(object sender, GridValidateRowDeletionEventArgs e)
        {
            var field = DataContext as CardholderField;
            if (field == null)
                return;
            // Any row deletion marks the field as changed.
            field.HasChanges = true;
        }

        private void Remove_Click(object sender, RoutedEventArgs e)
        {
            var button = sender as Button;
            if (button != null)
            {
                var cellData = button.DataContext as EditGridCellData;
                if (cellData != null)
                {
                    var row = cellData.Row as CardholderDropDownEntity;
                    if (row != null)
                    {
                        // The button's cell data gives the row, which is removed from the shared
                        // cache. The field is marked changed only when it is the `DataContext`.
                        globalData.Cache.Get<CardholderDropDownEntity>().Remove(row);
                        var field = DataContext as CardholderField;
                        if (field != null)
                        {
                            field.HasChanges = true;
                        }
                    }
                }
            }
        }
    }
}
