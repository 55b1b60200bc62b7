/*
 * Code-behind for the page that edits cardholder field labels and visibility. The field list is
 * bound through FieldsListSource, which OperatorDefinedFieldsCache fills with the cached fields
 * while it stores clones of them in OriginalValues. Once the list is set, each field's
 * PropertyChanged is hooked so that any edit other than to HasChanges flags the page's data
 * context as changed; the hooks are removed when the control unloads and added again on load.
 * Cancel restores each field from its clone with the same ID. The visitor column is removed when
 * the DataCorrectness feature is not enabled.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Data;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.Common;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Editors;
using System.Windows;
using GalleLin.Ultra.Models;
using System.Collections.ObjectModel;
using System.Globalization;
using GalleLin.ClientCommon;
using CardholderField = GalleLin.ClientCommon.WebServiceModels.CardholderField;

namespace GalleLin.Ultra.UI.Settings
{
    /// <summary>
    /// Interaction logic for OperatorDefinedFields.xaml
    /// </summary>
    public partial class OperatorDefinedFields : UserControl, ICancelForm, IUIType
    {
        /// <summary>
        /// Methods here act on Source only when it is an
        /// ObservableCollection&lt;CardholderField&gt; and skip it otherwise.
        /// </summary>
        public CollectionViewSource FieldsListSource { get; private set; }
        /// <summary>
        /// Clones taken when the list is loaded; Cancel matches them to the live fields by ID.
        /// </summary>
        public List<CardholderField> OriginalValues;
        public UIInterface UIType => UIInterface.CardHolderConfig;

        public OperatorDefinedFields(GlobalData globalData)
        {
            OriginalValues = new List<CardholderField>();
            FieldsListSource = new CollectionViewSource();
            InitializeComponent();
            // Checked once at construction, so enabling the feature later does not add the column
            // to an existing instance.
            if (!globalData.License.OptionalFeatures.Any(item => item.Feature == OptionalFeatures.DataCorrectness && item.IsEnabled))
            {
                FieldsList.Columns.Remove(VisitorColumn);
            }

        }

        /// <summary>
        /// Sets up the host tree form: no delete or new buttons, no outer vertical scrolling, and
        /// the list controls collapsed. If the source is already set, as when the control is loaded
        /// again, the field handlers are hooked once more.
        /// </summary>
        private void ControlLoaded(object sender, RoutedEventArgs e)
        {
            ITreeForm parent = this.FindParent<ITreeForm>();
            if (parent == null)
                return;

            parent.ShowHideButtons(this);
            parent.DeleteButtonControl.Visibility = Visibility.Collapsed;
            parent.NewButtonControl.Visibility = Visibility.Collapsed;
            parent.ContentHolder.VerticalScrollBarVisibility = ScrollBarVisibility.Disabled;
            parent.ChangeListControlVisibility(Visibility.Collapsed, Visibility.Collapsed);
            if (FieldsListSource.Source != null)
            {
                Subscribes();
            }
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            // Unhooking only while subscribed keeps hooks and unhooks paired, so no field carries
            // the handler twice.
            if (FieldsListSource.Source is ObservableCollection<CardholderField> source && PropertyChangedSubscribed)
            {
                foreach (CardholderField field in source)
                {
                    field.PropertyChanged -= CardholderField_PropertyChanged;
                }
                PropertyChangedSubscribed = false;
            }
        }

        /// <summary>
        /// Guards Subscribes against adding the handler a second time; it is reset on unload.
        /// </summary>
        private bool PropertyChangedSubscribed = false;

        public void Subscribes()
        {
            if (PropertyChangedSubscribed)
                return;

            ObservableCollection<CardholderField> source = FieldsListSource.Source as ObservableCollection<CardholderField>;
            if (source == null)
                return;

            foreach (CardholderField field in source)
            {
                field.PropertyChanged += CardholderField_PropertyChanged;
            }
            PropertyChangedSubscribed = true;

        }
        /// <summary>
        /// Marks the control's DataContext as changed, not the field that raised the event;
        /// HasChanges itself is ignored, so setting it here does not trigger the handler again.
        /// </summary>
        private void CardholderField_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName != "HasChanges")
            {
                if (base.DataContext is CardholderField current)
                {
                    current.HasChanges = true;
                }
            }
        }

        /// <summary>
        /// A field without a clone of the same ID is left as it is. The DataContext then gets
        /// CancelEdit and a fresh BeginEdit, and the cast throws if it is not a CardholderField.
        /// </summary>
        public void Cancel()
        {
            ObservableCollection<CardholderField> source = FieldsListSource.Source as ObservableCollection<CardholderField>;
            if (source != null)
            {
                foreach (CardholderField field in source)
                {
                    CardholderField fieldFound = OriginalValues.FirstOrDefault(x => x.ID == field.ID);
                    if (fieldFound != null)
                    {
                        field.Update(fieldFound);
                    }
                }
            }
            ((CardholderField)base.DataContext).CancelEdit();
            ((CardholderField)base.DataContext).BeginEdit();
        }
        /// <summary>
        /// Each field's name goes back to its Description and it is made visible to cardholders and
        /// visitors; nothing reaches the server until Save runs.
        /// </summary>
        private void ResetAllButton_Clicked(object sender, RoutedEventArgs e)
        {
            ObservableCollection<CardholderField> source = FieldsListSource.Source as ObservableCollection<CardholderField>;
            if (source != null)
            {
                foreach (CardholderField field in source)
                {
                    field.Name = field.Description;
                    field.Visibility = true;
                    field.VisitorVisibility = true;
                }
            }
        }

        /// <summary>
        /// Closes the grid's active editor as soon as a checkbox is checked.
        /// </summary>
        private void CheckEdit_Checked(object sender, RoutedEventArgs e)
        {
            this.FieldsListView.CloseEditor();
        }
    }

    /// <summary>
    /// Maps a field ID to a visibility: IDs in PublicConst.AlwaysVisibleCardholderFields give
    /// Hidden, so no checkbox is shown for them; any other value, non-int ones included, gives
    /// Visible.
    /// </summary>
    public class CheckBoxVisibility : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is int && PublicConst.AlwaysVisibleCardholderFields.Contains((int)value))
            {
                return Visibility.Hidden;
            }
            return Visibility.Visible;
        }

        /// <summary>
        /// One-way only; a converted value is never turned back.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
