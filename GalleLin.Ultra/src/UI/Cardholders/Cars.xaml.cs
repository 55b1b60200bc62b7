/*
 * A car cardholder window that places a supplied Card control in its layout grid and binds the
 * card's data sources to the window's own properties. It exposes its XAML buttons, lists and
 * editors to the base CardholderWindow through overrides. Button click handlers forward to the
 * base class operations and await the ones that are asynchronous. Closing finds the main window's
 * docking panel named after the Cars window type and asks the dock controller to close it.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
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
    /// Логика для Cars.xaml
    /// </summary>
    public partial class Cars : CardholderWindow
    {
        /// <summary>
        /// The card editor shown in this window; the same instance is also assigned to the
        /// cardholder control's CardControl.
        /// </summary>
        public readonly Card CardControlBlock;
        public Cars(CardholderControlFake cardholderControl,
            ISystemFreezeDateHelper freezeDateHelper,
            GlobalData globalData,
            IServiceProvider serviceProvider,
            Card card
            )
            : base (
                 cardholderControl, freezeDateHelper, globalData, serviceProvider
            )
        {
            // The card's own CardholderType is also set to Car at the end of the constructor, so
            // the window and the card agree.
            CardholderType = CardholderType.Car;

            cardholderControl.CardControl = card;
            CardControlBlock = card;

            // Named XAML elements such as ControlHolder stay null until InitializeComponent runs,
            // so the layout code below must follow it.
            InitializeComponent();

            // Places the card in row 2 of ControlHolder, spanning seven columns starting at column
            // 0, so it covers columns 0 through 6.
            this.CardControlBlock.Margin = new Thickness(0, 0, 0, 0);
            Grid.SetColumn(this.CardControlBlock, 0);
            Grid.SetColumnSpan(this.CardControlBlock, 7);
            Grid.SetRow(this.CardControlBlock, 2);
            this.ControlHolder.Children.Add(this.CardControlBlock);

            // Each binding uses this window as Source, so the card reads the named property from
            // the window rather than from its DataContext. The card follows later changes only if
            // the window raises change notifications for those properties.
            this.CardControlBlock.SetBinding(Card.BadgeTypeSourceProperty,
                new Binding("BadgeTypeSource")
                {
                    Source = this
                });
            this.CardControlBlock.SetBinding(Card.CardClassSourceProperty,
                new Binding("CardClassSource")
                {
                    Source = this
                }); 
            this.CardControlBlock.SetBinding(Card.CardFormatSourceProperty,
                new Binding("CardFormatSource")
                {
                    Source = this
                });
            this.CardControlBlock.SetBinding(Card.AccessLevelSourceProperty,
                new Binding("AccessLevelSource")
                {
                    Source = this
                });
            this.CardControlBlock.SetBinding(Card.TenantsSourceProperty,
                new Binding("TenantsSource")
                {
                    Source = this
                });
            this.CardControlBlock.SetBinding(Card.CardholderFormLabelFieldsProperty,
                new Binding("CardholderFormLabelFields")
                {
                    Source = this
                });

            // Puts the card into normal editing as card number 1, not as a template or a search
            // form.
            this.CardControlBlock.CardNumber = 1;
            this.CardControlBlock.IsTemplateMode = false;
            this.CardControlBlock.IsSearchMode = false;
            this.CardControlBlock.CardholderType = CardholderType.Car;

        }

        public override ListBox DevicesList { get { return this.CardholdersList; } }
        protected override Button CopyButtonExternal => CopyButton;
        public override Button NewButtonControl { get { return this.NewButton; } }
        public override StackPanel BottomButtonsStackPanel { get { return this.BottomButtonsStack; } }
        public override Button SaveButtonControl { get { return this.SaveButton; } }
        public override Button DeleteButtonControl { get { return this.DeleteButton; } }
        public override Button CancelButtonControl { get { return this.CancelButton; } }

        /// <summary>
        /// The getter always returns Cars, and the setter discards any assigned value.
        /// </summary>
        public override OpenedWindowTypes WindowType
        {
            get { return OpenedWindowTypes.Cars; }
            set { }
        }

        /// <summary>
        /// Returning null gives the base class no batch-add button for this window.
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
        /// The base class's controllers combo box is backed by the Letters element.
        /// </summary>
        public override ComboBox ControllersListComboBoxControl => Letters;
        public override Button CopyButtonControl => CopyButton;


        private void CancelLongOperationButton_Click(object sender, RoutedEventArgs e)
        {
            CancelLongOperationButtonClick();
        }

        /// <summary>
        /// An event handler has to be async void; exceptions from NewButtonClick surface on the
        /// dispatcher rather than to a caller.
        /// </summary>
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

        /// <summary>
        /// Does nothing if there is no main window or no layout panel whose Name equals "Cars", the
        /// string form of OpenedWindowTypes.Cars.
        /// </summary>
        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            var mainWindow = this.GetMainWindow();
            if (mainWindow == null) return;

            var layout = mainWindow.DockManager.GetItems().OfType<DevExpress.Xpf.Docking.LayoutPanel>()
                .FirstOrDefault(x => x.Name == OpenedWindowTypes.Cars.ToString());
            if (layout == null) return;

            mainWindow.DockManager.DockController.Close(layout);
        }
    }
}
