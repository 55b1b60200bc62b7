/*
 * Window that holds a list of hardware objects in ObjectItems. A caller passes a collection to
 * SetContentList, which refills the list sorted by NameWithParent, and the close button shuts the
 * window.
 */
using System.Linq;

using DevExpress.Xpf.Core;
using GalleLin.ClientCommon.WebServiceModels;
using System.Collections.ObjectModel;
using MessageBox = System.Windows.MessageBox;
using MessageBoxButton = System.Windows.MessageBoxButton;

namespace GalleLin.Ultra.UI.SystemAdministration
{
    public partial class AccessLevelGroupContent : ThemedWindow
    {
        public ObservableCollection<BaseHardwareClass> ObjectItems { get; private set; }

        public AccessLevelGroupContent()
        {
            ObjectItems = new ObservableCollection<BaseHardwareClass>();

            InitializeComponent();
        }

        void CloseButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            Close();
        }

        internal void SetContentList(ObservableCollection<BaseHardwareClass> objects)
        {
            // Clearing and refilling keeps the one instance created in the constructor, so
            // anything holding ObjectItems sees the change through its notifications.
            ObjectItems.Clear();
            foreach (var o in objects.OrderBy(x => x.NameWithParent))
            {
                ObjectItems.Add(o);
            }
        }
    }
}
