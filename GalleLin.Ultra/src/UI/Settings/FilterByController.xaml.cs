/*
 * Dialog for picking one controller to filter by, with an extra "Any controller" choice. The
 * constructor puts that placeholder ahead of the given controllers, preselects the entry that
 * matches the incoming selection, and sorts the list view. OK or Cancel sets DialogResult and
 * closes the window, after which the caller reads SelectedController.
 */
using DevExpress.Xpf.Core;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using GalleLin.ClientCommon;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.Common;

namespace GalleLin.Ultra.UI.Settings
{
    /// <summary>
    ///     Interaction logic for FilterByController.xaml
    /// </summary>
    public partial class FilterByController : ThemedWindow
    {
        /// <summary>
        /// Registered as a dependency property so the window's controls can bind to the selection.
        /// </summary>
        public static readonly DependencyProperty SelectedControllerProperty =
            DependencyProperty.Register("SelectedController", 
                typeof(BaseHardwareClass), typeof(FilterByController), 
                new PropertyMetadata(default(BaseHardwareClass)));

        public BaseHardwareClass SelectedController
        {
            get => (BaseHardwareClass)GetValue(SelectedControllerProperty);
            set => SetValue(SelectedControllerProperty, value);
        }

        public CollectionViewSource ControllersSource { get; set; }

        public FilterByController(BaseHardwareClass SelectedController, IEnumerable<BaseHardwareClass> controllers)
        {
            ControllersSource = new CollectionViewSource();
            // Union also drops any controller equal to an earlier entry under the default equality
            // of BaseHardwareClass.
            var controllersList = new ObservableCollection<BaseHardwareClass>(
                new List<BaseHardwareClass>
                {
                    new()
                    {
                        // ID 0 together with ObjectType Undefined marks the "Any controller"
                        // choice, so passing a selection with those values preselects it.
                        ID = 0,
                        Name = "Any controller",
                        ObjectType = ObjectType.Undefined
                    }
                }.Union(controllers));

            // The parameter has the same name as the property, hence this. A match needs both ID
            // and ObjectType: ID 3 of another object type won't match, and no match yields an
            // empty BaseHardwareClass.
            this.SelectedController =
                controllersList.FirstOrDefault(x => x.ID == SelectedController.ID &&
                                                    x.ObjectType == SelectedController.ObjectType) ??
                new BaseHardwareClass();

            ControllersSource.Source = controllersList;
            if (ControllersSource.View is ListCollectionView listCollectionView)
            {
                // ByNameSorter orders every entry, including the placeholder, so where the
                // placeholder appears depends on that comparer.
                listCollectionView.CustomSort = new ByNameSorter();
            }

            InitializeComponent();
        }

        private void OK_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            Close();
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }
    }
}
