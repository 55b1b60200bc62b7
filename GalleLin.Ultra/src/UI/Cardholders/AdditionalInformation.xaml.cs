/*
 * Provides the additional-information panel of a cardholder form. It exposes bindable label
 * fields, two parking view sources and a template-mode flag. The constructor builds the ADA shunt
 * choices and a one-item placeholder list before InitializeComponent runs. A change to
 * IsTemplateMode goes through a static callback to an instance method, which swaps which of two
 * named elements is shown. Clicking the label flips AdaShunt on the bound Cardholder.
 */
using System.Collections.ObjectModel;
using GalleLin.ClientCommon.WebServiceModels.Cardholders;
using GalleLin.Ultra.Interfaces.ServerClient.Cardholders;
using GalleLin.Ultra.Models;
using System;
using System.Runtime.Intrinsics.X86;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;

namespace GalleLin.Ultra.UI.Cardholders
{
    /// <summary>
    /// Логика взаимодействия для AdditionalInformation.xaml
    /// </summary>
    public partial class AdditionalInformation : UserControl
    {
        public static readonly DependencyProperty CardholderFormLabelFieldsProperty =
            DependencyProperty.Register("CardholderFormLabelFields", typeof(CardholderFormFields), typeof(AdditionalInformation), new PropertyMetadata(null));
        public CardholderFormFields CardholderFormLabelFields
        {
            get { return (CardholderFormFields)GetValue(CardholderFormLabelFieldsProperty); }
            set { SetValue(CardholderFormLabelFieldsProperty, value); }
        }

        public static readonly DependencyProperty ParkingDesignationSourceProperty =
            DependencyProperty.Register("ParkingDesignationSource", typeof(CollectionViewSource), typeof(AdditionalInformation), new PropertyMetadata(null));
        public CollectionViewSource ParkingDesignationSource
        {
            get { return (CollectionViewSource)GetValue(ParkingDesignationSourceProperty); }
            set { SetValue(ParkingDesignationSourceProperty, value); }
        }

        public static readonly DependencyProperty ParkingAssignmentSourceProperty =
            DependencyProperty.Register("ParkingAssignmentSource", typeof(CollectionViewSource), typeof(AdditionalInformation), new PropertyMetadata(null));
        public CollectionViewSource ParkingAssignmentSource
        {
            get { return (CollectionViewSource)GetValue(ParkingAssignmentSourceProperty); }
            set { SetValue(ParkingAssignmentSourceProperty, value); }
        }

        /// <summary>
        /// Defaults to false, so the normal ADA shunt block is visible until a caller turns
        /// template mode on.
        /// </summary>
        public static readonly DependencyProperty IsTemplateModeProperty =
            DependencyProperty.Register("IsTemplateMode", typeof(bool), typeof(AdditionalInformation),
            new PropertyMetadata(false, new PropertyChangedCallback(IsTemplateModeChanged)));
        public bool IsTemplateMode
        {
            get { return (bool)GetValue(IsTemplateModeProperty); }
            set { SetValue(IsTemplateModeProperty, value); }
        }

        /// <summary>
        /// The callback is static, so it casts the sender back to this control and forwards to the
        /// instance overload of the same name; other sender types are ignored.
        /// </summary>
        private static void IsTemplateModeChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            if (source is AdditionalInformation controls)
            {
                controls.IsTemplateModeChanged();
            }
        }

        /// <summary>
        /// Holds three choices: null shown as blank, true as "Checked" and false as "Unchecked", so
        /// a template can also leave the value unset.
        /// </summary>
        public ObservableCollection<Tuple<bool?, string>> AdaShuntComboSource { get; set; }

        /// <summary>
        /// Holds one entry with ID int.MinValue and an empty name, which works as a blank
        /// placeholder row for drop-downs.
        /// </summary>
        public ObservableCollection<CardholderDropDownEntity> EmptyList { get; private set; }

        /// <summary>
        /// Both collections are plain properties without change notification, so they are filled
        /// here before InitializeComponent rather than replaced later.
        /// </summary>
        public AdditionalInformation()
        {
            EmptyList = new ObservableCollection<CardholderDropDownEntity>()
            {
                new CardholderDropDownEntity(){ ID = int.MinValue, Name = string.Empty }
            };

            AdaShuntComboSource= new ObservableCollection<Tuple<bool?, string>>();
            AdaShuntComboSource.Add(new Tuple<bool?, string>(null, ""));
            AdaShuntComboSource.Add(new Tuple<bool?, string>(true, "Checked"));
            AdaShuntComboSource.Add(new Tuple<bool?, string>(false, "Unchecked"));

            InitializeComponent();
        }

        /// <summary>
        /// Exactly one of the two elements is visible at a time: AdaShuntTemplateMode in template
        /// mode, AdaShuntBlock otherwise.
        /// </summary>
        private void IsTemplateModeChanged()
        {
            if (IsTemplateMode)
            {
                AdaShuntBlock.Visibility = Visibility.Collapsed;
                AdaShuntTemplateMode.Visibility = Visibility.Visible;
            }
            else
            {
                AdaShuntBlock.Visibility = Visibility.Visible;
                AdaShuntTemplateMode.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Does nothing when DataContext is not a Cardholder, for example while the control is not
        /// yet bound.
        /// </summary>
        private void Label_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            Cardholder cardholder = DataContext as Cardholder;
            if (cardholder is null)
                return;

            cardholder.AdaShunt = !cardholder.AdaShunt;
        }
    }
}
