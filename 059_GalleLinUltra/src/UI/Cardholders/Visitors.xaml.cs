using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Docking;
using DevExpress.Xpf.Editors;
using GalleLin.Common;
using GalleLin.Ultra.Controls;
using GalleLin.Ultra.Extentions;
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

            // The control takes the lookup sources of this window, as in the cardholders screen.
            cardholderControl.BadgeTypeSource = BadgeTypeSource;
            cardholderControl.CardClassSource = CardClassSource;
            cardholderControl.CardFormatSource = CardFormatSource;
            cardholderControl.ParkingDesignationSource = ParkingDesignationSource;
            cardholderControl.ParkingAssignmentSource = ParkingAssignmentSource;
            cardholderControl.PrimaryLocationSource = PrimaryLocationSource;
            cardholderControl.DepartmentSource = DepartmentSource;
            cardholderControl.EmployeeClassSource = EmployeeClassSource;
            cardholderControl.AccessLevelSource = AccessLevelSource;
            cardholderControl.TenantsSource = TenantsSource;
            cardholderControl.UserFieldsSource = UserFieldsSource;
            cardholderControl.CardholderFormLabelFields = CardholderFormLabelFields;
            cardholderControl.IsTemplateMode = false;
            ControlHolder.Children.Add(cardholderControl);
        }

        public UIInterface UIType => UIInterface.Visitors;

        public override ListBox DevicesList => CardholdersList;
        protected override Button CopyButtonExternal => CopyButton;
        public override Button NewButtonControl => NewButton;
        public override StackPanel BottomButtonsStackPanel => BottomButtonsStack;
        public override Button SaveButtonControl => SaveButton;
        public override Button DeleteButtonControl => DeleteButton;
        public override Button CancelButtonControl => CancelButton;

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
        public override ComboBox ControllersListComboBoxControl => Letters;
        public override Button CopyButtonControl => CopyButton;

        public Task OpenObject(ObjectToOpen openObject)
        {
            return SelectCardholder(openObject.ID);
        }

        private async void NewButton_Click(object sender, RoutedEventArgs e)
        {
            await NewButtonClick();
        }

        private void CopyButton_Click(object sender, RoutedEventArgs e)
        {
            CopyButtonClick();
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            CancelButtonClick();
        }

        private async void SaveButton_Click(object sender, RoutedEventArgs e)
        {
            await SaveButtonClick();
        }

        private async void DeleteButton_Click(object sender, RoutedEventArgs e)
        {
            await DeleteButtonClick();
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            var mainWindow = this.GetMainWindow();
            if (mainWindow == null) return;

            var layout = mainWindow.DockManager.GetItems().OfType<LayoutPanel>()
                .FirstOrDefault(x => x.Name == OpenedWindowTypes.Visitors.ToString());
            if (layout == null) return;

            mainWindow.DockManager.DockController.Close(layout);
        }
    }
}
