using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using GalleLin.Common;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.ClientCommon.WebServiceModels.Cardholders;
using GalleLin.ClientCommon.WebServiceModels.SystemAdministration;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Models;

namespace GalleLin.Ultra.UI.Cardholders
{
    /// <summary>
    /// One card of the cardholder in the DataContext (the card with the CardNumber of this
    /// control) with its access levels, and the cardholder's tenants.
    /// </summary>
    public partial class Card : UserControl
    {
        public static readonly DependencyProperty BadgeTypeSourceProperty =
            DependencyProperty.Register(nameof(BadgeTypeSource), typeof(CollectionViewSource), typeof(Card));
        public CollectionViewSource BadgeTypeSource
        {
            get { return (CollectionViewSource)GetValue(BadgeTypeSourceProperty); }
            set { SetValue(BadgeTypeSourceProperty, value); }
        }

        public static readonly DependencyProperty CardClassSourceProperty =
            DependencyProperty.Register(nameof(CardClassSource), typeof(CollectionViewSource), typeof(Card));
        public CollectionViewSource CardClassSource
        {
            get { return (CollectionViewSource)GetValue(CardClassSourceProperty); }
            set { SetValue(CardClassSourceProperty, value); }
        }

        public static readonly DependencyProperty CardFormatSourceProperty =
            DependencyProperty.Register(nameof(CardFormatSource), typeof(CollectionViewSource), typeof(Card));
        public CollectionViewSource CardFormatSource
        {
            get { return (CollectionViewSource)GetValue(CardFormatSourceProperty); }
            set { SetValue(CardFormatSourceProperty, value); }
        }

        public static readonly DependencyProperty AccessLevelSourceProperty =
            DependencyProperty.Register(nameof(AccessLevelSource), typeof(CollectionViewSource), typeof(Card));
        public CollectionViewSource AccessLevelSource
        {
            get { return (CollectionViewSource)GetValue(AccessLevelSourceProperty); }
            set { SetValue(AccessLevelSourceProperty, value); }
        }

        public static readonly DependencyProperty TenantsSourceProperty =
            DependencyProperty.Register(nameof(TenantsSource), typeof(List<Tenant>), typeof(Card));
        public List<Tenant> TenantsSource
        {
            get { return (List<Tenant>)GetValue(TenantsSourceProperty); }
            set { SetValue(TenantsSourceProperty, value); }
        }

        public static readonly DependencyProperty CardholderFormLabelFieldsProperty =
            DependencyProperty.Register(nameof(CardholderFormLabelFields), typeof(CardholderFormFields), typeof(Card));
        public CardholderFormFields CardholderFormLabelFields
        {
            get { return (CardholderFormFields)GetValue(CardholderFormLabelFieldsProperty); }
            set { SetValue(CardholderFormLabelFieldsProperty, value); }
        }

        /// <summary>
        /// The number of the card of the cardholder this control shows.
        /// </summary>
        public int CardNumber { get; set; } = 1;
        public bool IsTemplateMode { get; set; }
        public bool IsSearchMode { get; set; }
        public CardholderType CardholderType { get; set; }

        /// <summary>
        /// Set by the host once the tenant list has been loaded.
        /// </summary>
        public bool IsTenantsLoaded { get; set; }

        bool settingSelection;

        public Card(GlobalData globalData)
        {
            InitializeComponent();

            // The card's BioEntry templates are enrolled where BioEntry readers are licensed.
            BioEntryButton.Visibility = globalData.License.IsHardwareEnabled(LicenseFeature.BioEntry) ? Visibility.Visible : Visibility.Collapsed;
        }

        Cardholder Cardholder => DataContext as Cardholder;

        /// <summary>
        /// The card of the cardholder with this control's number; a new card (not yet in the
        /// cardholder's list) when it has none.
        /// </summary>
        ClientCommon.WebServiceModels.Cardholders.Card ShownCard => CardGrid.DataContext as ClientCommon.WebServiceModels.Cardholders.Card;

        private void WindowControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var cardholder = Cardholder;
            CardGrid.DataContext = cardholder == null ? null
                : cardholder.Cards?.FirstOrDefault(x => x.CardNumber == CardNumber)
                  ?? new ClientCommon.WebServiceModels.Cardholders.Card { CardNumber = (byte)CardNumber, CardholderID = cardholder.ID, Active = !IsSearchMode && !IsTemplateMode };

            // A template keeps the card fields it is given (new cardholders take them from it).
            if (IsTemplateMode && cardholder != null && ShownCard is { } templateCard && !(cardholder.Cards?.Contains(templateCard) ?? false))
                (cardholder.Cards ??= []).Add(templateCard);

            settingSelection = true;
            TenantsList.SelectedItems.Clear();
            foreach (var tenant in TenantsSource?.Where(x => cardholder?.Tenants?.Contains(x.ID) ?? false) ?? [])
                TenantsList.SelectedItems.Add(tenant);
            AccessLevelsList.SelectedItems.Clear();
            foreach (var accessLevel in AccessLevelsList.Items.OfType<AccessLevel>().Where(x => ShownCard?.AccessLevels?.Any(a => a.AccessLevelID == x.ID) ?? false))
                AccessLevelsList.SelectedItems.Add(accessLevel);
            settingSelection = false;
        }

        private void TenantsList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (settingSelection || Cardholder is not Cardholder cardholder)
                return;

            cardholder.Tenants = TenantsList.SelectedItems.OfType<Tenant>().Select(x => x.ID).ToList();
        }

        /// <summary>
        /// A checked access level is given to the shown card, an unchecked one taken from it.
        /// </summary>
        private void AccessLevelsList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (settingSelection || ShownCard is not { } card)
                return;

            card.AccessLevels ??= [];
            foreach (var accessLevel in e.AddedItems.OfType<AccessLevel>())
                card.AccessLevels.Add(new CardAccessLevel { AccessLevelID = accessLevel.ID });
            foreach (var accessLevel in e.RemovedItems.OfType<AccessLevel>())
                card.AccessLevels.RemoveAll(x => x.AccessLevelID == accessLevel.ID);
        }

        /// <summary>
        /// Opens the BioEntry template enrolment of the shown card (a saved one of a cardholder).
        /// </summary>
        private void BioEntryButton_Click(object sender, RoutedEventArgs e)
        {
            if (!IsTemplateMode && !IsSearchMode && ShownCard is { ID: > 0 } card)
                Window.GetWindow(this).ShowChildModal(new BioEntry(new BioEntry.BioEntryData(card.ID, card.EncodedCardNumber, card.FacilityCode)));
        }

        /// <summary>
        /// A card with an encoded number joins the cardholder's cards; a card already in the list
        /// must keep its encoded number.
        /// </summary>
        public bool Validate()
        {
            var card = ShownCard;
            var cardholder = Cardholder;
            if (card == null || cardholder == null || IsSearchMode || IsTemplateMode)
                return true;

            cardholder.Cards ??= [];
            if (!cardholder.Cards.Contains(card))
            {
                if (card.EncodedCardNumber > 0)
                    cardholder.Cards.Add(card);
                return true;
            }

            return card.EncodedCardNumber > 0;
        }
    }
}
