/*
 * Builds the cardholders screen on CardholderWindow. The constructor sets the type and places the
 * injected edit control into ControlHolder, and the overrides map the base's abstract members to
 * this screen's XAML elements.
 */
using System;
using System.Windows.Controls;
using DevExpress.Xpf.Editors;
using GalleLin.Common;
using GalleLin.Ultra.Controls;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Models;

namespace GalleLin.Ultra.UI.Cardholders
{
    /// <summary>
    /// The cardholders screen: the cardholder list and the cardholder control of the selected one.
    /// </summary>
    public partial class Cardholders : CardholderWindow
    {
        public Cardholders(CardholderControl cardholderControl,
            ISystemFreezeDateHelper freezeDateHelper,
            GlobalData globalData,
            IServiceProvider serviceProvider)
            : base(cardholderControl, freezeDateHelper, globalData, serviceProvider)
        {
            // Set first, because LoadCardholders and NewButtonClick both use the type.
            CardholderType = CardholderType.Cardholder;

            InitializeComponent();

            // Must follow InitializeComponent, which creates ControlHolder.
            HoldCardholderControl(cardholderControl, ControlHolder);
        }

        /// <summary>
        /// DevicesList and CardholdersListExternal both return CardholdersList.
        /// </summary>
        public override ListBox DevicesList => CardholdersList;
        protected override Button CopyButtonExternal => CopyButton;
        public override Button NewButtonControl => NewButton;
        public override StackPanel BottomButtonsStackPanel => BottomButtonsStack;
        public override Button SaveButtonControl => SaveButton;
        public override Button DeleteButtonControl => DeleteButton;
        public override Button CancelButtonControl => CancelButton;

        /// <summary>
        /// The setter ignores its value; CloseClick uses this value to find the panel named
        /// "Cardholders".
        /// </summary>
        public override OpenedWindowTypes WindowType
        {
            get { return OpenedWindowTypes.Cardholders; }
            set { }
        }

        /// <summary>
        /// This screen has no batch-add button; the base's null check skips wiring it.
        /// </summary>
        protected override Button BatchAddButtonExternal => null;
        public override BusyIndicator BusyIndicator => IsBusyIndicator;
        protected override Button SearchButtonExternal => SearchButton;
        protected override Button NewButtonExternal => NewButton;
        protected override Button DeleteButtonExternal => DeleteButton;
        protected override Button SaveButtonExternal => SaveButton;
        public override ListBox CardholdersListExternal => CardholdersList;
        public override TextEdit QuickFilterTextBoxControl => QuickFilterTextBox;
        /// <summary>
        /// The letter choices live in the Letters combo box.
        /// </summary>
        public override ComboBox ControllersListComboBoxControl => Letters;
        public override Button CopyButtonControl => CopyButton;
    }
}
