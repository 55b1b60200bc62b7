using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Data;
using DevExpress.Xpf.Core;
using GalleLin.Common;
using GalleLin.Ultra.Models;

namespace GalleLin.Ultra.UI.SystemAdministration
{
    /// <summary>
    /// Edits one target of a routing template (operator, time period, routing level); the routing
    /// templates screen opens it for a new or a cloned target.
    /// </summary>
    public partial class RoutingTargets : ThemedWindow
    {
        public CollectionViewSource OperatorsListSource { get; }
        public CollectionViewSource TimePeriodListSource { get; }
        public ObservableCollection<UniversalItem<RoutingLevel>> RoutingLevelSource { get; }

        public RoutingTargets(CollectionViewSource operatorsListSource, CollectionViewSource timePeriodListSource,
            ObservableCollection<UniversalItem<RoutingLevel>> routingLevelSource)
        {
            OperatorsListSource = operatorsListSource;
            TimePeriodListSource = timePeriodListSource;
            RoutingLevelSource = routingLevelSource;
            InitializeComponent();
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
