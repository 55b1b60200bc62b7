/*
 * Code-behind for the view that assigns floors to intercom cardholders. It holds collection view
 * sources for the cardholders and floors, and a SelectedCardholder dependency property. Changing
 * that property refreshes the floors view and then scrolls the selected floor into sight.
 * FloorsFilter allows a floor only when it belongs to no tenant or to one of the selected
 * cardholder's tenants. GetDataContext collects the cardholder floor records into a new view model
 * for the tree form.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.ClientCommon.WebServiceModels.ExternalSystems;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.ViewModels.ExternalSystems;

namespace GalleLin.Ultra.UI.ExternalSystems.Intercom2N
{
    /// <summary>
    /// Interaction logic for Intercom2NCardholderFloor.xaml
    /// </summary>
    public partial class Intercom2NCardholderFloor : UserControl, IGetDataContext, IUIType
    {
        public System.Windows.Data.CollectionViewSource IntercomCardholders { get; private set; }
        public System.Windows.Data.CollectionViewSource FloorsSourceList { get; private set; }
        /// <summary>
        /// Defaults to null, so FloorsFilter rejects every floor until a cardholder is chosen.
        /// </summary>
        public static readonly DependencyProperty SelectedCardholderProperty =
            DependencyProperty.Register("SelectedCardholder", typeof(GalleLin.ClientCommon.WebServiceModels.ExternalSystems.Intercom2NCardholderFloor), typeof(Intercom2NCardholderFloor), new PropertyMetadata(null));
        public GalleLin.ClientCommon.WebServiceModels.ExternalSystems.Intercom2NCardholderFloor SelectedCardholder
        {
            get => GetValue(SelectedCardholderProperty) as GalleLin.ClientCommon.WebServiceModels.ExternalSystems.Intercom2NCardholderFloor;
            set => SetValue(SelectedCardholderProperty, value);
        }
        public Intercom2NCardholderFloor()
        {
            IntercomCardholders = new System.Windows.Data.CollectionViewSource();
            FloorsSourceList = new System.Windows.Data.CollectionViewSource();
            this.InitializeComponent();
        }

        internal bool FloorsFilter(object obj)
        {
            // Example: if the cardholder's Tenants are {2, 5}, floors with TenantID 5 or 0 pass
            // and a floor with TenantID 3 does not.
            if (!(obj is FloorViewModel Floor) || SelectedCardholder == null) return false;
            return Floor.TenantID == 0 || SelectedCardholder.Tenants.Contains(Floor.TenantID);
        }

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            // Refreshing the view lets it re-apply its filtering for the newly chosen cardholder.
            if (e.Property.Name == nameof(SelectedCardholder))
            {
                (FloorsSourceList?.View as ListCollectionView)?.Refresh();
                // The scroll is queued at ApplicationIdle so it runs after the refresh and layout
                // have finished, when the selected floor's position is known.
                Dispatcher.BeginInvoke(new Action(() => {
                    FloorsList.ScrollIntoView(FloorsList.SelectedItem);
                }), System.Windows.Threading.DispatcherPriority.ApplicationIdle);
            }
        }
        private void WindowControl_Loaded(object sender, RoutedEventArgs e)
        {
            ITreeForm form = this.FindParent<ITreeForm>();
            if (form == null) return;
            form.DeleteButtonControl.Visibility = Visibility.Hidden;
            form.NewButtonControl.Visibility = Visibility.Hidden;
            // Both scroll bars of the form's content holder are turned off for this view.
            form.ContentHolder.VerticalScrollBarVisibility = ScrollBarVisibility.Disabled;
            form.ContentHolder.HorizontalScrollBarVisibility = ScrollBarVisibility.Disabled;
            form.ChangeListControlVisibility(Visibility.Hidden, Visibility.Hidden);
        }

        public GalleLin.Common.UIInterface UIType => GalleLin.Common.UIInterface.Intercom2NCardholderFloors;
        public BaseHardwareClass GetDataContext()
        {
            // The view model is always given ID 1.
            var result = new Intercom2NCardholderFloorViewModel();
            result.ID = 1;
            // If the cardholder source is not set or is not this collection type, the returned
            // view model has no cardholder floors.
            var CardholderFloors = IntercomCardholders.Source as ObservableCollection<GalleLin.ClientCommon.WebServiceModels.ExternalSystems.Intercom2NCardholderFloor>;
            if (CardholderFloors != null)
            {
                foreach (var item in CardholderFloors)
                {
                    result.CardholderFloors.Add(item);
                }
            }
            // EndEdit and InitManually run after the floors are copied, so the copied list is part
            // of the view model's starting state.
            result.EndEdit();
            result.InitManually();
            return result;
        }
    }
}
