using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using GalleLin.Common;
using GalleLin.Ultra;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.ClientCommon.WebServiceModels.Cardholders;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Models;

namespace GalleLin.Ultra.UI.Cardholders
{
    /// <summary>
    /// Interaction logic for GeneralInformation.xaml
    /// </summary>
    public partial class GeneralInformation : UserControl
    {

        #region Public Static Depenendency Properties

        /// <summary>
        /// Primary Locations
        /// </summary>
        public static readonly DependencyProperty PrimaryLocationSourceProperty =
            DependencyProperty.Register(nameof(PrimaryLocationSource), typeof(CollectionViewSource), typeof(GeneralInformation));

        /// <summary>
        /// Departments
        /// </summary>
        public static readonly DependencyProperty DepartmentSourceProperty =
            DependencyProperty.Register(nameof(DepartmentSource), typeof(CollectionViewSource), typeof(GeneralInformation));

        /// <summary>
        /// Employee Class
        /// </summary>
        public static readonly DependencyProperty EmployeeClassSourceProperty =
            DependencyProperty.Register(nameof(EmployeeClassSource), typeof(CollectionViewSource), typeof(GeneralInformation));

        /// <summary>
        /// Card Holder Form Label Fields/Settings (e.g., ResignationAujourdHui text etc)
        /// </summary>
        public static readonly DependencyProperty CardholderFormLabelFieldsProperty =
            DependencyProperty.Register(nameof(CardholderFormLabelFields), typeof(CardholderFormFields), typeof(GeneralInformation));

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets the card holder form label fields (e.g., ResignationAujourdHui text etc)
        /// </summary>
        public CardholderFormFields? CardholderFormLabelFields
        {
            // Null until a host assigns it; label text bound to it stays empty until then.
            get { return (CardholderFormFields?)GetValue(CardholderFormLabelFieldsProperty); }
            set { SetValue(CardholderFormLabelFieldsProperty, value); }
        }

        /// <summary>
        /// Gets or sets the primary location source.
        /// </summary>
        public CollectionViewSource PrimaryLocationSource
        {
            // The getter does a hard cast with no fallback, so the value is null until a host sets
            // it; ComboBox bindings to its View show nothing until then. The same holds for the
            // department and employee class sources.
            get { return (CollectionViewSource)GetValue(PrimaryLocationSourceProperty); }
            set { SetValue(PrimaryLocationSourceProperty, value); }
        }

        /// <summary>
        /// Gets or sets the department source.
        /// </summary>
        public CollectionViewSource DepartmentSource
        {
            get { return (CollectionViewSource)GetValue(DepartmentSourceProperty); }
            set { SetValue(DepartmentSourceProperty, value); }
        }

        /// <summary>
        /// Gets or sets the employee class source.
        /// </summary>
        public CollectionViewSource EmployeeClassSource
        {
            get { return (CollectionViewSource)GetValue(EmployeeClassSourceProperty); }
            set { SetValue(EmployeeClassSourceProperty, value); }
        }

        /// <summary>
        /// Holds one blank dropdown entry, for use as a list source when no real entries are
        /// loaded.
        /// </summary>
        public ObservableCollection<CardholderDropDownEntity> EmptyList { get; private set; }

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="GeneralInformation" /> class.
        /// </summary>
        public GeneralInformation()
        {
            // Built before InitializeComponent so that XAML bindings to EmptyList find a filled
            // collection at load time.
            this.EmptyList = new ObservableCollection<CardholderDropDownEntity>() {
                new()
                {
                    // ID is int.MinValue so this placeholder entry cannot collide with a real
                    // entry's ID, and an empty Name makes it show as a blank choice.
                    ID = int.MinValue, Name = string.Empty
                }};
            this.InitializeComponent();
        }

        #endregion

    }
}
