/*
 * Code-behind for a user control that edits the CardFormat held in its DataContext. The
 * constructor builds a filtered list of Assa Abloy format choices, and the filter depends on the
 * bound CardFormat's CardFormatType. Loaded shows or hides the DCD, Assa Abloy and Mercury blocks
 * according to the license. DataContextChanged and Unloaded move a PropertyChanged subscription
 * between CardFormat objects, and PropertyChangedSubscribed records whether one is attached. The
 * PropertyChanged handler keeps the AssaAbloy value consistent with the type. Validate pushes the
 * visible editors' values into their bindings and reports whether every one passed.
 */
using DevExpress.Xpf.Core;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.Common;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Models;
using AssaFormat = GalleLin.Common.AssaAbloy.CardFormat;

namespace GalleLin.Ultra.UI.HardwareConfiguration
{
    /// <summary>
    /// Interaction logic for CardFormats.xaml
    /// </summary>
    public partial class CardFormats : UserControl, IUIType, IValidateForm
    {
        /// <summary>
        /// Holds every AssaFormat value except UNKNOWN, each paired with its description text; the
        /// filtered view below is built over it.
        /// </summary>
        ObservableCollection<UniversalItem<AssaFormat>> AssaAbloyCardFormats;
        /// <summary>
        /// Filtered view over AssaAbloyCardFormats. Its filter is set once in the constructor and
        /// re-run only when Refresh is called.
        /// </summary>
        public CollectionViewSource AssaAbloyCardFormatSource { get; private set; }
        private readonly GlobalData globalData;
        /// <summary>
        /// True while CardFormats_PropertyChanged is attached to a CardFormat. Loaded checks it so
        /// the handler is not attached twice to the same object.
        /// </summary>
        private bool PropertyChangedSubscribed;

        public UIInterface UIType { get { return UIInterface.CardFormatsWindow; } }

        public CardFormats(GlobalData globalData)
        {
            AssaAbloyCardFormats = new ObservableCollection<UniversalItem<AssaFormat>>();
            // Enum.GetValues returns the values in order of their underlying numbers, so the list
            // follows that order.
            foreach (AssaFormat item in Enum.GetValues(typeof(AssaFormat)))
                if (item != AssaFormat.UNKNOWN)
                    AssaAbloyCardFormats.Add(new UniversalItem<AssaFormat>(item, AttributeHelper.GetDescriptionAttribute(item)));

            AssaAbloyCardFormatSource = new CollectionViewSource();
            // Setting Source creates the default view, which is a ListCollectionView for an
            // ObservableCollection, so the cast on the next line holds.
            AssaAbloyCardFormatSource.Source = AssaAbloyCardFormats;
            ((ListCollectionView)AssaAbloyCardFormatSource.View).Filter = AssaAbloyFormatFilter;

            // The view and its filter exist before the controls defined in XAML are created.
            InitializeComponent();

            // globalData is read only in UserControl_Loaded, for the license checks.
            this.globalData = globalData;
        }


        /// <summary>
        /// Filter AssaAbloy card formats depending on card format type
        /// </summary>
        /// <param name="Item"></param>
        /// <returns></returns>
        private bool AssaAbloyFormatFilter(object Item)
        {
            // The cast holds because the view's source contains only UniversalItem<AssaFormat>
            // entries.
            UniversalItem<AssaFormat> itemFormat = (UniversalItem<AssaFormat>)Item;
            CardFormat _cardFormat = DataContext as CardFormat;
            // With no CardFormat bound, every format passes the filter.
            if (_cardFormat == null)
                return true;

            // For a type of AssaAbloy, only the two 88-bit entries pass. For any other type, every
            // entry except those two passes.
            if (_cardFormat.CardFormatType == CardFormatType.AssaAbloy)
                return itemFormat.ID == AssaFormat.DefinedBy88Bits || itemFormat.ID == AssaFormat.SimplifiedDefinedBy88Bits;
            else
                return !(itemFormat.ID == AssaFormat.DefinedBy88Bits || itemFormat.ID == AssaFormat.SimplifiedDefinedBy88Bits);
        }

        public bool Validate()
        {
            // Starts true and is cleared on any failure, so a return value of true means every
            // checked field is valid.
            bool HasErrors = true;
            var bindingExpression = CardFormatName.GetBindingExpression(DevExpress.Xpf.Editors.TextEditBase.TextProperty);
            // UpdateSource writes the editor's current value to the source now, so validation runs
            // and HasError reflects the latest input whatever the binding's update trigger is.
            bindingExpression.UpdateSource();
            if (bindingExpression.HasError)
                HasErrors = false;

            // The DCD fields are checked only when their block is shown. Loaded sets that block's
            // visibility from the ENGAGE license.
            if (DCDCardFormatBlock.Visibility == Visibility.Visible)
            {
                var bindingExpression1 = DCDFacilitySize.GetBindingExpression(DevExpress.Xpf.Editors.SpinEdit.EditValueProperty);
                bindingExpression1.UpdateSource();
                if (bindingExpression1.HasError)
                    HasErrors = false;
                var bindingExpression2 = DCDUserSize.GetBindingExpression(DevExpress.Xpf.Editors.SpinEdit.EditValueProperty);
                bindingExpression2.UpdateSource();
                if (bindingExpression2.HasError)
                    HasErrors = false;
                var bindingExpression3 = DCDCardFormat.GetBindingExpression(DevExpress.Xpf.Editors.TextEditBase.TextProperty);
                bindingExpression3.UpdateSource();
                if (bindingExpression3.HasError)
                    HasErrors = false;
                // For example, 128 + 128 = 256 passes, while 128 + 129 = 257 fails and shows the
                // message below.
                if (DCDFacilitySize.Value + DCDUserSize.Value > 256)
                {
                    HasErrors = false;
                    // The message box is owned by the window that hosts this control and comes in
                    // addition to any binding errors already set.
                    ThemedMessageBox.Show("DCD Card Format Validation", "Combination of DCD facility ID and user ID is wrong",
                        MessageBoxButton.OK, MessageBoxResult.OK,
                        new ThemedMessageBoxParameters(MessageBoxImage.Error, false)
                        {
                            Owner = Window.GetWindow(this),
                            ShowActivated = true,
                            AllowTextSelection = true,
                            WindowStartupLocation = WindowStartupLocation.CenterScreen
                        });

                }
            }
            
            // The Mercury block's visibility comes from the Omnia license. All fifteen editors are
            // checked without stopping at the first error, so every invalid field gets its error
            // state.
            if (MercuryCardFormatBlock.Visibility == Visibility.Visible)
            {
                var bindingExpression10 = MercuryFacilityCode.GetBindingExpression(DevExpress.Xpf.Editors.SpinEdit.EditValueProperty);
                bindingExpression10.UpdateSource();
                if (bindingExpression10.HasError)
                    HasErrors = false;
                var bindingExpression11 = MercuryIDOffset.GetBindingExpression(DevExpress.Xpf.Editors.SpinEdit.EditValueProperty);
                bindingExpression11.UpdateSource();
                if (bindingExpression11.HasError)
                    HasErrors = false;
                var bindingExpression12 = MercuryFlagByte.GetBindingExpression(DevExpress.Xpf.Editors.SpinEdit.EditValueProperty);
                bindingExpression12.UpdateSource();
                if (bindingExpression12.HasError)
                    HasErrors = false;
                var bindingExpression13 = MercuryMinimumBits.GetBindingExpression(DevExpress.Xpf.Editors.SpinEdit.EditValueProperty);
                bindingExpression13.UpdateSource();
                if (bindingExpression13.HasError)
                    HasErrors = false;
                var bindingExpression14 = MercuryMaximumBits.GetBindingExpression(DevExpress.Xpf.Editors.SpinEdit.EditValueProperty);
                bindingExpression14.UpdateSource();
                if (bindingExpression14.HasError)
                    HasErrors = false;
                var bindingExpression15 = MercuryEvenParityLength.GetBindingExpression(DevExpress.Xpf.Editors.SpinEdit.EditValueProperty);
                bindingExpression15.UpdateSource();
                if (bindingExpression15.HasError)
                    HasErrors = false;
                var bindingExpression16 = MercuryEvenParityStart.GetBindingExpression(DevExpress.Xpf.Editors.SpinEdit.EditValueProperty);
                bindingExpression16.UpdateSource();
                if (bindingExpression16.HasError)
                    HasErrors = false;
                var bindingExpression17 = MercuryOddParityLength.GetBindingExpression(DevExpress.Xpf.Editors.SpinEdit.EditValueProperty);
                bindingExpression17.UpdateSource();
                if (bindingExpression17.HasError)
                    HasErrors = false;
                var bindingExpression18 = MercuryOddParityStart.GetBindingExpression(DevExpress.Xpf.Editors.SpinEdit.EditValueProperty);
                bindingExpression18.UpdateSource();
                if (bindingExpression18.HasError)
                    HasErrors = false;
                var bindingExpression19 = MercuryFacilityCodeLength.GetBindingExpression(DevExpress.Xpf.Editors.SpinEdit.EditValueProperty);
                bindingExpression19.UpdateSource();
                if (bindingExpression19.HasError)
                    HasErrors = false;
                var bindingExpression20 = MercuryFacilityCodeStart.GetBindingExpression(DevExpress.Xpf.Editors.SpinEdit.EditValueProperty);
                bindingExpression20.UpdateSource();
                if (bindingExpression20.HasError)
                    HasErrors = false;
                var bindingExpression21 = MercuryCardCodeLength.GetBindingExpression(DevExpress.Xpf.Editors.SpinEdit.EditValueProperty);
                bindingExpression21.UpdateSource();
                if (bindingExpression21.HasError)
                    HasErrors = false;
                var bindingExpression22 = MercuryCardCodeStart.GetBindingExpression(DevExpress.Xpf.Editors.SpinEdit.EditValueProperty);
                bindingExpression22.UpdateSource();
                if (bindingExpression22.HasError)
                    HasErrors = false;
                var bindingExpression23 = MercuryIssueCodeLength.GetBindingExpression(DevExpress.Xpf.Editors.SpinEdit.EditValueProperty);
                bindingExpression23.UpdateSource();
                if (bindingExpression23.HasError)
                    HasErrors = false;
                var bindingExpression24 = MercuryIssueCodeStart.GetBindingExpression(DevExpress.Xpf.Editors.SpinEdit.EditValueProperty);
                bindingExpression24.UpdateSource();
                if (bindingExpression24.HasError)
                    HasErrors = false;
            }
            // Only binding errors and the DCD size sum can make this false.
            return HasErrors;
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // DataContextChanged reads DCDCardFormatBlock.Visibility, so its reassignment of DCD
            // types depends on the visibility set here.
            DCDCardFormatBlock.Visibility = globalData.License.IsHardwareEnabled(HardwareType.ENGAGE) ? Visibility.Visible : Visibility.Collapsed;
            AssaAbloyCardFormatBlock.Visibility = globalData.License.IsHardwareEnabled(HardwareType.Impro) ? Visibility.Visible : Visibility.Collapsed;
            MercuryCardFormatBlock.Visibility = globalData.License.IsHardwareEnabled(HardwareType.Omnia) ? Visibility.Visible : Visibility.Collapsed;
            // The two Wiegand BCD buttons are hidden whenever the DCD block is hidden.
            if (DCDCardFormatBlock.Visibility != Visibility.Visible)
            {
                WiegandButtonBcdLsb.Visibility = Visibility.Collapsed;
                WiegandButtonBcdMsb.Visibility = Visibility.Collapsed;
            }
            // DataContextChanged may already have subscribed this object, and the flag prevents a
            // second attachment.
            if (DataContext is CardFormat _newCardFormat && !PropertyChangedSubscribed)
            {
                _newCardFormat.PropertyChanged += CardFormats_PropertyChanged;
                PropertyChangedSubscribed = true;
            }
        }

        private void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {

            //Fixing only of DCD card format is not available 
            if ((DCDCardFormatBlock.Visibility != Visibility.Visible) &&
                (e.NewValue is CardFormat))
            {
                //cardformat type DCD - 3 and DCDExtended - 4 is not available  
                CardFormat _cardFormat = e.NewValue as CardFormat;
                // For example, a CardFormat of type DCD or DCDExtended arriving while the DCD
                // block is hidden is switched to WiegandBcdMsb.
                if ((_cardFormat != null && _cardFormat.CardFormatType == CardFormatType.DCD)
                    || (_cardFormat != null && _cardFormat.CardFormatType == CardFormatType.DCDExtended))
                {
                    // This control's handler is not yet attached to the new object here, so
                    // CardFormats_PropertyChanged does not run for this assignment.
                    _cardFormat.CardFormatType = CardFormatType.WiegandBcdMsb;
                    // EndEdit commits the reassigned type, and BeginEdit immediately opens a new
                    // edit on the object.
                    _cardFormat.EndEdit();
                    _cardFormat.BeginEdit();
                }
            }

            if (e.NewValue is CardFormat)
            {
                if (e.NewValue is CardFormat _newCardFormat)
                {
                    // The subscription and the refresh that follows make the Assa Abloy list match
                    // the new object's type right away.
                    _newCardFormat.PropertyChanged += CardFormats_PropertyChanged;
                    PropertyChangedSubscribed = true;
                    ((ListCollectionView)AssaAbloyCardFormatSource.View).Refresh();
                }
            }

            //Remove subscription for previous memory block; the bool value stays true if the new one was subscribed above
            if (e.OldValue is CardFormat)
            {
                // Detaches from the previous object so that it no longer drives this control's
                // list.
                if (e.OldValue is CardFormat _oldCardFormat)
                {
                    _oldCardFormat.PropertyChanged -= CardFormats_PropertyChanged;
                    // The flag stays true only when the new DataContext is a CardFormat, which was
                    // subscribed above.
                    PropertyChangedSubscribed = e.NewValue is CardFormat;
                }
            }
        }

        /// <summary>
        /// Keeps the AssaAbloy value within the range the filter allows for the current type.
        /// Setting AssaAbloy raises PropertyChanged with a different property name, which the check
        /// below ignores, so the handler does not recurse.
        /// </summary>
        private void CardFormats_PropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            // Only changes to the type affect which Assa Abloy values are allowed.
            if (e.PropertyName == "CardFormatType")
            {
                CardFormat _cardFormat = DataContext as CardFormat;
                if (_cardFormat == null)
                    return;
                // When the type switches to AssaAbloy, the view is refreshed first so the 88-bit
                // entries are present in the list before the value is set to one of them.
                if (_cardFormat.CardFormatType == CardFormatType.AssaAbloy)
                {
                    if (_cardFormat.AssaAbloy != AssaFormat.DefinedBy88Bits &&
                        _cardFormat.AssaAbloy != AssaFormat.SimplifiedDefinedBy88Bits)
                    {
                        ((ListCollectionView)AssaAbloyCardFormatSource.View).Refresh();
                        // Any value outside the two 88-bit formats is replaced with
                        // DefinedBy88Bits. A value already inside that pair is kept.
                        _cardFormat.AssaAbloy = AssaFormat.DefinedBy88Bits;
                    }
                }
                else
                {
                    //to change back from Defined by 88 bits, when Assa is no needed anymore
                    if (_cardFormat.AssaAbloy == AssaFormat.DefinedBy88Bits ||
                        _cardFormat.AssaAbloy == AssaFormat.SimplifiedDefinedBy88Bits)
                    {
                        ((ListCollectionView)AssaAbloyCardFormatSource.View).Refresh();
                        // When the type leaves AssaAbloy, an 88-bit value is replaced with
                        // CommonFormat44H00001, which the refreshed filter allows.
                        _cardFormat.AssaAbloy = AssaFormat.CommonFormat44H00001;
                    }
                }
            }
        }

        /// <summary>
        /// Detaches the handler when the control unloads. If the control loads again, Loaded
        /// re-subscribes because the flag is false.
        /// </summary>
        private void ControlWindow_Unloaded(object sender, RoutedEventArgs e)
        {
            if (PropertyChangedSubscribed)
            {
                // The flag is cleared only when the DataContext is still a CardFormat to detach
                // from. Otherwise it stays true.
                if (DataContext is CardFormat _newCardFormat)
                {
                    _newCardFormat.PropertyChanged -= CardFormats_PropertyChanged;
                    PropertyChangedSubscribed = false;
                }
            }
        }
    }
}
