/*
 * Code-behind for the Intercom 2N cardholder-field settings view. It exposes four collection view
 * sources and a one-entry empty list for the XAML to bind, and
 * Intercom2NCardholderFieldsCache.PreLoadCache later fills them. Its data context comes from the
 * settings held by the selected tree item's cache, and on load it hides the tree form's New and
 * Delete buttons and its list.
 */
using System.Windows.Controls;
using GalleLin.Ultra.Extentions;
using GalleLin.ClientCommon.WebServiceModels;
using System.Windows;
using GalleLin.Ultra.ViewModels.ExternalSystems;
using GalleLin.Ultra.Interfaces;
using GalleLin.ClientCommon.WebServiceModels.ExternalSystems;
using System.Collections.ObjectModel;
using System.Windows.Data;

namespace GalleLin.Ultra.UI.ExternalSystems.Intercom2N
{
    /// <summary>
    /// Interaction logic for Intercom2NCardholderFields.xaml
    /// </summary>
    public partial class Intercom2NCardholderFields : UserControl, IGetDataContext, IUIType
    {
        /// <summary>
        /// These sources start without data. Intercom2NCardholderFieldsCache.PreLoadCache gives all
        /// four the same filtered field list.
        /// </summary>
        public System.Windows.Data.CollectionViewSource PinFieldsSource { get; private set; }
        public System.Windows.Data.CollectionViewSource PhoneFieldsSource { get; private set; }
        public System.Windows.Data.CollectionViewSource EmailFieldsSource { get; private set; }
        public System.Windows.Data.CollectionViewSource LicensePlateNoSource { get; private set; }
        public System.Collections.ObjectModel.ObservableCollection<GalleLin.ClientCommon.WebServiceModels.BaseHardwareClass> EmptySrc { get; private set; }
        /// <summary>
        /// The properties are created before InitializeComponent so they already exist when the
        /// XAML is built and its bindings resolve.
        /// </summary>
        public Intercom2NCardholderFields()
        {
            this.PinFieldsSource = new System.Windows.Data.CollectionViewSource();
            this.PhoneFieldsSource = new System.Windows.Data.CollectionViewSource();
            this.EmailFieldsSource = new System.Windows.Data.CollectionViewSource();
            this.LicensePlateNoSource = new System.Windows.Data.CollectionViewSource();
            // Holds a single entry with ID 0 and an empty name.
            this.EmptySrc = new System.Collections.ObjectModel.ObservableCollection<GalleLin.ClientCommon.WebServiceModels.BaseHardwareClass>() { new GalleLin.ClientCommon.WebServiceModels.BaseHardwareClass() { ID = 0, Name = string.Empty } };
            this.InitializeComponent();
        }
        public GalleLin.Common.UIInterface UIType => GalleLin.Common.UIInterface.Intercom2NCardholderFields;
        /// <summary>
        /// With no parent form, it returns a bare BaseHardwareClass. When the selected item's cache
        /// is not an Intercom2NCardholderFieldsCache, it returns a new, empty
        /// Intercom2N_CardholderFields.
        /// </summary>
        public GalleLin.ClientCommon.WebServiceModels.BaseHardwareClass GetDataContext()
        {
            ITreeForm form = this.FindParent<ITreeForm>();
            if (form == null) return new GalleLin.ClientCommon.WebServiceModels.BaseHardwareClass();
            return (form.RootTreeSelectedItem.Cache as Intercom2NCardholderFieldsCache)?.CardholderFieldsSettings ?? new GalleLin.ClientCommon.WebServiceModels.ExternalSystems.Intercom2N_CardholderFields();
        }
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            ITreeForm? form = this.FindParent<ITreeForm>();
            if (form == null) return;
            form.DeleteButtonControl.Visibility = Visibility.Hidden;
            form.NewButtonControl.Visibility = Visibility.Hidden;
            // The view edits one settings record, so the New and Delete buttons and the item list
            // are hidden.
            form.ChangeListControlVisibility(Visibility.Hidden, Visibility.Hidden);
        }
    }
}
