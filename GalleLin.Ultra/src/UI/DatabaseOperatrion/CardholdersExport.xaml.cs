/*
 * Turns the tree form into an export screen. On load it hides New, Delete and the item list, turns
 * off the form's check for changes before Save, and relabels Save as Export. On unload it puts the
 * old label back. The field list shows the cardholder fields from the cache, and every selection
 * change rebuilds the settings' Fields from the selected items.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.ClientCommon.WebServiceModels.DbOperatrion;
using GalleLin.Common;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Models;
using CardholderField = GalleLin.ClientCommon.WebServiceModels.CardholderField;

namespace GalleLin.Ultra.UI.DatabaseOperatrion
{
    /// <summary>
    /// The export settings: file format, images, and the cardholder fields to export (those
    /// CardholdersExportCache.PreLoadCache put in the cache). The form's Save button runs the export.
    /// </summary>
    public partial class CardholdersExport : UserControl, IUIType
    {
        private readonly GlobalData globalData;
        private ITreeForm treeForm;
        private string saveButtonText;

        public UIInterface UIType => UIInterface.CardholdersExport;

        /// <summary>
        /// This is read from the cache on each access. CardholderField here means the
        /// WebServiceModels type, set by the alias above.
        /// </summary>
        public IEnumerable<CardholderField> FieldsSource => globalData.Cache.Get<CardholderField>();

        public CardholdersExport(GlobalData globalData)
        {
            this.globalData = globalData;
            InitializeComponent();
        }

        private void WindowControl_Loaded(object sender, RoutedEventArgs e)
        {
            treeForm = this.FindParent<ITreeForm>();
            if (treeForm == null) return;

            treeForm.DeleteButtonControl.Visibility = Visibility.Collapsed;
            treeForm.NewButtonControl.Visibility = Visibility.Collapsed;
            treeForm.ChangeListControlVisibility(Visibility.Collapsed, Visibility.Collapsed);
            // With this check off, the form does not gate Save on changes to the settings, so the
            // export can run on settings left as they were.
            treeForm.CheckHasChangesBeforSave = false;
            // The old label is kept for Unloaded. Content must be non-null here, because it is
            // converted with ToString.
            saveButtonText = treeForm.SaveButtonControl.Content.ToString();
            treeForm.SaveButtonControl.Content = "Export";
        }

        private void WindowControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // The form sets the settings after its PreLoadCache loaded the fields; a new settings
            // object starts with no field chosen.
            FieldsList.ItemsSource = FieldsSource;
            // If items were selected, UnselectAll raises SelectionChanged, and that handler sets
            // the new settings' Fields to an empty collection. With nothing selected, no event
            // fires and Fields is left as the settings object brought it.
            FieldsList.UnselectAll();
        }

        private void WindowControl_Unloaded(object sender, RoutedEventArgs e)
        {
            if (treeForm == null) return;

            // If the form was never found on load, the label was never changed, so there is
            // nothing to restore.
            treeForm.SaveButtonControl.Content = saveButtonText;
        }

        private void FieldsList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (DataContext is not CardholdersExportSettings settings) return;

            // A new collection replaces Fields on each change. Every map copies only ID, Name and
            // ScreenNumber from a selected field, so selecting two fields yields two maps.
            settings.Fields = new ObservableCollection<CardholderFieldMap>(FieldsList.SelectedItems.OfType<CardholderField>()
                .Select(x => new CardholderFieldMap { ID = x.ID, Name = x.Name, ScreenNumber = x.ScreenNumber }));
        }
    }
}
