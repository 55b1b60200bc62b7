/*
 * Builds the visitors screen on CardholderWindow. The constructor marks the cardholder type as
 * Visitor and places the shared cardholder control in this screen's ControlHolder. The overrides
 * hand the base class this screen's own buttons, list, filter box, picker and busy indicator.
 * Several base members resolve to the same control: NewButton, SaveButton, DeleteButton and
 * CopyButton are each returned by two overrides, and CardholdersList serves both as DevicesList
 * and as CardholdersListExternal.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Controls;
using DevExpress.Xpf.Editors;
using GalleLin.Common;
using GalleLin.Ultra.Controls;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Models;

namespace GalleLin.Ultra.UI.Cardholders
{
    /// <summary>
    /// The visitors screen: the cardholder window of the visitors (with the batch add of visitors);
    /// OpenObject selects the visitor of the ID it is given.
    /// </summary>
    public partial class Visitors : CardholderWindow, IUIType, IOpenObject
    {
        public Visitors(CardholderControl cardholderControl,
            ISystemFreezeDateHelper freezeDateHelper,
            GlobalData globalData,
            IServiceProvider serviceProvider)
            : base(cardholderControl, freezeDateHelper, globalData, serviceProvider)
        {
            CardholderType = CardholderType.Visitor;

            InitializeComponent();

            // This has to follow InitializeComponent, because ControlHolder is only assigned once
            // the XAML has loaded.
            HoldCardholderControl(cardholderControl, ControlHolder);
        }

        public UIInterface UIType => UIInterface.Visitors;

        public override ListBox DevicesList => CardholdersList;
        protected override Button CopyButtonExternal => CopyButton;
        public override Button NewButtonControl => NewButton;
        public override StackPanel BottomButtonsStackPanel => BottomButtonsStack;
        public override Button SaveButtonControl => SaveButton;
        public override Button DeleteButtonControl => DeleteButton;
        public override Button CancelButtonControl => CancelButton;

        /// <summary>
        /// The setter discards its value, so WindowType always reads Visitors.
        /// </summary>
        public override OpenedWindowTypes WindowType
        {
            get { return OpenedWindowTypes.Visitors; }
            set { }
        }

        protected override Button BatchAddButtonExternal => BatchAddButton;
        public override BusyIndicator BusyIndicator => IsBusyIndicator;
        protected override Button SearchButtonExternal => SearchButton;
        protected override Button NewButtonExternal => NewButton;
        protected override Button DeleteButtonExternal => DeleteButton;
        protected override Button SaveButtonExternal => SaveButton;
        public override ListBox CardholdersListExternal => CardholdersList;
        public override TextEdit QuickFilterTextBoxControl => QuickFilterTextBox;
        /// <summary>
        /// The base class's controllers picker role is filled by the Letters combo box.
        /// </summary>
        public override ComboBox ControllersListComboBoxControl => Letters;
        public override Button CopyButtonControl => CopyButton;

        public Task OpenObject(ObjectToOpen openObject)
        {
            // Only the ID of the ObjectToOpen is used; its type is ignored here.
            return SelectCardholder(openObject.ID);
        }
    }
}
