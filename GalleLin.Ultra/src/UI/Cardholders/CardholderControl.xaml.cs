/*
 * Hosts the tabs of the cardholder edit form. The general, additional, card, user field and
 * identification parts come in through the constructor, are placed in the tabs and bound to this
 * control's lookup sources, so the host sets each source only here. The two mode properties push
 * the template and search state into the parts and switch the name validators. Validate,
 * AcceptChanges and the image methods are for the host to call. Photo and signature travel through
 * ICardholderImages by way of temporary files whose names and pending actions the identification
 * part holds.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using GalleLin.Common;
using GalleLin.ClientCommon;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.ClientCommon.WebServiceModels.BLOB;
using GalleLin.ClientCommon.WebServiceModels.Cardholders;
using GalleLin.Ultra.Interfaces.ServerClient.Cardholders;
using GalleLin.Ultra.Models;

namespace GalleLin.Ultra.UI.Cardholders
{
    /// <summary>
    /// The edit control of a cardholder (the DataContext): the names, then the general and
    /// additional information, the card, the user fields, the photo and signature and the cars.
    /// </summary>
    public partial class CardholderControl : UserControl, ICardholderControl
    {
        /// <summary>
        /// Each lookup source is a dependency property with no default, so it is null until the
        /// host sets it; the constructor forwards it to the part that shows it.
        /// </summary>
        public static readonly DependencyProperty BadgeTypeSourceProperty = DependencyProperty.Register(nameof(BadgeTypeSource), typeof(CollectionViewSource), typeof(CardholderControl));
        public CollectionViewSource BadgeTypeSource { get => (CollectionViewSource)GetValue(BadgeTypeSourceProperty); set => SetValue(BadgeTypeSourceProperty, value); }

        public static readonly DependencyProperty CardClassSourceProperty = DependencyProperty.Register(nameof(CardClassSource), typeof(CollectionViewSource), typeof(CardholderControl));
        public CollectionViewSource CardClassSource { get => (CollectionViewSource)GetValue(CardClassSourceProperty); set => SetValue(CardClassSourceProperty, value); }

        public static readonly DependencyProperty CardFormatSourceProperty = DependencyProperty.Register(nameof(CardFormatSource), typeof(CollectionViewSource), typeof(CardholderControl));
        public CollectionViewSource CardFormatSource { get => (CollectionViewSource)GetValue(CardFormatSourceProperty); set => SetValue(CardFormatSourceProperty, value); }

        public static readonly DependencyProperty ParkingDesignationSourceProperty = DependencyProperty.Register(nameof(ParkingDesignationSource), typeof(CollectionViewSource), typeof(CardholderControl));
        public CollectionViewSource ParkingDesignationSource { get => (CollectionViewSource)GetValue(ParkingDesignationSourceProperty); set => SetValue(ParkingDesignationSourceProperty, value); }

        public static readonly DependencyProperty ParkingAssignmentSourceProperty = DependencyProperty.Register(nameof(ParkingAssignmentSource), typeof(CollectionViewSource), typeof(CardholderControl));
        public CollectionViewSource ParkingAssignmentSource { get => (CollectionViewSource)GetValue(ParkingAssignmentSourceProperty); set => SetValue(ParkingAssignmentSourceProperty, value); }

        public static readonly DependencyProperty PrimaryLocationSourceProperty = DependencyProperty.Register(nameof(PrimaryLocationSource), typeof(CollectionViewSource), typeof(CardholderControl));
        public CollectionViewSource PrimaryLocationSource { get => (CollectionViewSource)GetValue(PrimaryLocationSourceProperty); set => SetValue(PrimaryLocationSourceProperty, value); }

        public static readonly DependencyProperty DepartmentSourceProperty = DependencyProperty.Register(nameof(DepartmentSource), typeof(CollectionViewSource), typeof(CardholderControl));
        public CollectionViewSource DepartmentSource { get => (CollectionViewSource)GetValue(DepartmentSourceProperty); set => SetValue(DepartmentSourceProperty, value); }

        public static readonly DependencyProperty EmployeeClassSourceProperty = DependencyProperty.Register(nameof(EmployeeClassSource), typeof(CollectionViewSource), typeof(CardholderControl));
        public CollectionViewSource EmployeeClassSource { get => (CollectionViewSource)GetValue(EmployeeClassSourceProperty); set => SetValue(EmployeeClassSourceProperty, value); }

        public static readonly DependencyProperty AccessLevelSourceProperty = DependencyProperty.Register(nameof(AccessLevelSource), typeof(CollectionViewSource), typeof(CardholderControl));
        public CollectionViewSource AccessLevelSource { get => (CollectionViewSource)GetValue(AccessLevelSourceProperty); set => SetValue(AccessLevelSourceProperty, value); }

        /// <summary>
        /// A plain list, unlike the other sources: Card selects from it the tenants whose IDs are
        /// in the cardholder's Tenants, and with no list it selects none.
        /// </summary>
        public static readonly DependencyProperty TenantsSourceProperty = DependencyProperty.Register(nameof(TenantsSource), typeof(List<Tenant>), typeof(CardholderControl));
        public List<Tenant> TenantsSource { get => (List<Tenant>)GetValue(TenantsSourceProperty); set => SetValue(TenantsSourceProperty, value); }

        public static readonly DependencyProperty UserFieldsSourceProperty = DependencyProperty.Register(nameof(UserFieldsSource), typeof(List<CardholderCustomField>), typeof(CardholderControl));
        public List<CardholderCustomField> UserFieldsSource { get => (List<CardholderCustomField>)GetValue(UserFieldsSourceProperty); set => SetValue(UserFieldsSourceProperty, value); }

        /// <summary>
        /// One label set shared by the general, additional and card parts.
        /// </summary>
        public static readonly DependencyProperty CardholderFormLabelFieldsProperty = DependencyProperty.Register(nameof(CardholderFormLabelFields), typeof(CardholderFormFields), typeof(CardholderControl));
        public CardholderFormFields CardholderFormLabelFields { get => (CardholderFormFields)GetValue(CardholderFormLabelFieldsProperty); set => SetValue(CardholderFormLabelFieldsProperty, value); }

        /// <summary>
        /// A template leaves fields unset, so nothing is required and the ADA shunt takes three
        /// states.
        /// </summary>
        public static readonly DependencyProperty IsTemplateModeProperty = DependencyProperty.Register(nameof(IsTemplateMode), typeof(bool), typeof(CardholderControl),
            new PropertyMetadata(false, (d, e) => ((CardholderControl)d).ModeChanged()));
        /// <summary>
        /// The changed callback runs only when the value changes, so a control that keeps both
        /// modes false never calls ModeChanged.
        /// </summary>
        public bool IsTemplateMode { get => (bool)GetValue(IsTemplateModeProperty); set => SetValue(IsTemplateModeProperty, value); }

        /// <summary>
        /// The control holds search criteria: nothing is required.
        /// </summary>
        public static readonly DependencyProperty IsSearchModeProperty = DependencyProperty.Register(nameof(IsSearchMode), typeof(bool), typeof(CardholderControl),
            new PropertyMetadata(false, (d, e) => ((CardholderControl)d).ModeChanged()));
        public bool IsSearchMode { get => (bool)GetValue(IsSearchModeProperty); set => SetValue(IsSearchModeProperty, value); }

        /// <summary>
        /// Only the parts that later methods use are kept; the general part is needed only for its
        /// bindings in the constructor.
        /// </summary>
        private readonly ICardholderImages cardholderImages;
        private readonly AdditionalInformation additionalInformation;
        private readonly Card card;
        private readonly UserFields userFields;
        private readonly Identification identification;

        public CardholderControl(GlobalData globalData,
            ICardholderImages cardholderImages,
            GeneralInformation generalInformation,
            AdditionalInformation additionalInformation,
            Card card,
            UserFields userFields,
            Identification identification)
        {
            this.cardholderImages = cardholderImages;
            this.additionalInformation = additionalInformation;
            this.card = card;
            this.userFields = userFields;
            this.identification = identification;

            // The tabs and validators are named elements assigned by InitializeComponent, so they
            // are null before this call.
            InitializeComponent();

            // As tab content each part takes this control's DataContext, the cardholder; Card
            // rebuilds its shown card whenever that changes.
            GeneralTab.Content = generalInformation;
            AdditionalTab.Content = additionalInformation;
            CardTab.Content = card;
            UserFieldsTab.Content = userFields;
            IdentificationTab.Content = identification;

            // The parts take the lookup sources of this control.
            generalInformation.SetBinding(GeneralInformation.PrimaryLocationSourceProperty, new Binding(nameof(PrimaryLocationSource)) { Source = this });
            generalInformation.SetBinding(GeneralInformation.DepartmentSourceProperty, new Binding(nameof(DepartmentSource)) { Source = this });
            generalInformation.SetBinding(GeneralInformation.EmployeeClassSourceProperty, new Binding(nameof(EmployeeClassSource)) { Source = this });
            generalInformation.SetBinding(GeneralInformation.CardholderFormLabelFieldsProperty, new Binding(nameof(CardholderFormLabelFields)) { Source = this });
            additionalInformation.SetBinding(AdditionalInformation.ParkingDesignationSourceProperty, new Binding(nameof(ParkingDesignationSource)) { Source = this });
            additionalInformation.SetBinding(AdditionalInformation.ParkingAssignmentSourceProperty, new Binding(nameof(ParkingAssignmentSource)) { Source = this });
            additionalInformation.SetBinding(AdditionalInformation.CardholderFormLabelFieldsProperty, new Binding(nameof(CardholderFormLabelFields)) { Source = this });
            card.SetBinding(Card.BadgeTypeSourceProperty, new Binding(nameof(BadgeTypeSource)) { Source = this });
            card.SetBinding(Card.CardClassSourceProperty, new Binding(nameof(CardClassSource)) { Source = this });
            card.SetBinding(Card.CardFormatSourceProperty, new Binding(nameof(CardFormatSource)) { Source = this });
            card.SetBinding(Card.AccessLevelSourceProperty, new Binding(nameof(AccessLevelSource)) { Source = this });
            // Card reads TenantsSource when its DataContext changes, so this source should be set
            // before a cardholder is shown or that cardholder's tenants stay unselected.
            card.SetBinding(Card.TenantsSourceProperty, new Binding(nameof(TenantsSource)) { Source = this });
            card.SetBinding(Card.CardholderFormLabelFieldsProperty, new Binding(nameof(CardholderFormLabelFields)) { Source = this });
            userFields.SetBinding(UserFields.UserFieldsSourceProperty, new Binding(nameof(UserFieldsSource)) { Source = this });

            // Cars are assigned only where the Cars feature is licensed (their list is loaded then).
            if (globalData.License.IsFeatureEnabled(OptionalFeatures.Cars))
            {
                // Built here rather than injected; without the feature the tab keeps its declared
                // visibility.
                CarsTab.Content = new CarControl(globalData);
                CarsTab.Visibility = Visibility.Visible;
            }
        }

        void ModeChanged()
        {
            // Card takes both flags because its new card's Active state, its Validate and its
            // BioEntry button depend on both. They are plain properties read when the DataContext
            // changes, so a mode set after the cardholder is shown does not change a card already
            // built.
            additionalInformation.IsTemplateMode = IsTemplateMode;
            card.IsTemplateMode = IsTemplateMode;
            card.IsSearchMode = IsSearchMode;
            // Only in normal editing are the name validators on; in either mode the names are not
            // checked.
            LastNameValidator.IsEnabled = FirstNameValidator.IsEnabled = !IsTemplateMode && !IsSearchMode;
        }

        /// <summary>
        /// The flag is held by the card part.
        /// </summary>
        public bool IsTenantsLoaded { get => card.IsTenantsLoaded; set => card.IsTenantsLoaded = value; }

        public IIdentificationControl IdentificationControl => identification;

        public FrameworkElement Element => this;

        /// <summary>
        /// Clears the file names, pictures and pending actions, so a later SaveImages sends
        /// nothing; files already in the temp folder stay.
        /// </summary>
        public void ResetImages()
        {
            identification.ImageFileName = identification.SignFileName = string.Empty;
            identification.ImageSource = identification.SignSource = null;
            identification.ImageAction = identification.SignAction = ImageAction.None;
        }

        public void Reset()
        {
            ResetImages();
            Tabs.SelectedIndex = 0;
        }

        /// <summary>
        /// The names must be filled (except for templates and search criteria) and the card valid.
        /// </summary>
        public bool Validate()
        {
            var valid = true;
            // TextBox.Text normally updates its source on lost focus, so UpdateSource forces the
            // typed text through the binding and its validation before HasError is read.
            foreach (var box in new[] { LastNameTextBox, FirstNameTextBox })
            {
                var bindExpr = box.GetBindingExpression(TextBox.TextProperty);
                bindExpr?.UpdateSource();
                if (bindExpr?.HasError ?? false)
                    valid = false;
            }

            // card.Validate comes first so it always runs, even with a missing name: it is what
            // adds a new card with an encoded number to the cardholder's cards.
            return card.Validate() && valid;
        }

        public void ReloadUserFields()
        {
            userFields.Reload();
        }

        /// <summary>
        /// Fetches the cardholder's photo or signature into a temporary file and shows it; a
        /// cardholder without one keeps the empty picture.
        /// </summary>
        public async Task LoadImage(CardholderImage image)
        {
            // One fixed name per cardholder and image type: cardholder 12's photo goes to
            // Cardholder_12_CardholderImage.png in the temp folder, and a later load of the same
            // image writes over it.
            var fileName = Path.Combine(Path.GetTempPath(), $"Cardholder_{image.CardholderID}_{image.ImageType}.png");
            try
            {
                // Any failure of the fetch ends the load and leaves the picture as it was.
                await cardholderImages.GetImage(image.CardholderID, fileName, image.ImageType);
            }
            catch (Exception)
            {
                return;
            }

            if (!File.Exists(fileName))
                return;

            // Every type but the signature is shown as the photo.
            if (image.ImageType == ImageType.CardholderSign)
            {
                identification.SignFileName = fileName;
                identification.SignSource = fileName;
            }
            else
            {
                identification.ImageFileName = fileName;
                identification.ImageSource = fileName;
            }
        }

        /// <summary>
        /// Sends the photo and signature chosen (or deleted) since the cardholder was shown.
        /// </summary>
        public async Task SaveImages(int cardholderID)
        {
            // Photo first, then signature, one after the other; an exception from either stops
            // here, so the pending actions stay set.
            await SaveImage(cardholderID, ImageType.CardholderImage, identification.ImageAction, identification.ImageFileName);
            await SaveImage(cardholderID, ImageType.CardholderSign, identification.SignAction, identification.SignFileName);
            // Reset only after both are sent, so saving again does not repeat them.
            identification.ImageAction = identification.SignAction = ImageAction.None;
        }

        async Task SaveImage(int cardholderID, ImageType imageType, ImageAction action, string fileName)
        {
            // None means the picture was not touched since it was shown.
            if (action == ImageAction.None)
                return;

            var image = new CardholderImage { CardholderID = cardholderID, ImageType = imageType, ImageAction = action };
            // A delete, and an add or change whose file is gone, both send the record with an
            // empty stream and the action as set.
            if (action == ImageAction.Delete || !File.Exists(fileName))
            {
                await cardholderImages.UpdateImage(image, Stream.Null);
                return;
            }

            // The using declaration closes the file at the end of the method, after UpdateImage
            // has finished reading it.
            using var stream = File.OpenRead(fileName);
            await cardholderImages.UpdateImage(image, stream);
        }

        /// <summary>
        /// Pushes the names typed into the boxes to the cardholder.
        /// </summary>
        public void AcceptChanges()
        {
            // Unlike Validate this also pushes the middle name and employee ID and reads no
            // errors; a box with no Text binding is skipped.
            foreach (var box in new[] { LastNameTextBox, FirstNameTextBox, MiddleNameTextBox, EmployeeIDTextBox })
                box.GetBindingExpression(TextBox.TextProperty)?.UpdateSource();
        }
    }
}
