/*
 * Hosts a cardholder editing control in template mode inside a docked panel and feeds it lookup
 * lists through data bindings. The constructor creates empty collection sources and the label
 * field set, builds the XAML tree, then inserts the given control into RootGrid and binds each of
 * its source dependency properties to the same-named property here, found through the element
 * named WindowControl. When the control loads, it looks for an enclosing ITreeForm, which then
 * supplies the busy indicator and long-task helper and has its scroll bars turned off. Title reads
 * and writes the caption of the DevExpress layout panel that holds this control. Validate checks
 * only the template name box.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using DevExpress.Xpf.Docking;
using GalleLin.Common;
using GalleLin.Ultra.Controls;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Helpers;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Models;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.ClientCommon.WebServiceModels.Cardholders;

namespace GalleLin.Ultra.UI.Cardholders 
{
    /// <summary>
    /// Interaction logic for CardholderTemplates.xaml
    /// </summary>
    public partial class CardholderTemplates : UserControl, IUIType, ICardholderWindow, ILongTask, IValidateForm
    {
        /// <summary>
        /// Registered with "Please wait..." as its metadata default, so the text is set before any
        /// caller assigns one.
        /// </summary>
        public static readonly DependencyProperty BusyIndicatorTextProperty = DependencyProperty.Register("BusyIndicatorText", typeof(string), typeof(CardholderTemplates), new PropertyMetadata("Please wait..."));
        public string BusyIndicatorText { get => (string)GetValue(BusyIndicatorTextProperty); set => SetValue(BusyIndicatorTextProperty, value); }
        /// <summary>
        /// Each source below is created empty in the constructor and reaches the cardholder control
        /// only through the bindings set there.
        /// </summary>
        public CollectionViewSource BadgeTypeSource { get; private set; }
        public CollectionViewSource CardClassSource { get; private set; }
        public CollectionViewSource CardFormatSource { get; private set; }
        public CollectionViewSource ParkingAssignmentSource { get; private set; }
        public CollectionViewSource ParkingDesignationSource { get; private set; }
        public CollectionViewSource DepartmentSource { get; private set; }
        public CollectionViewSource EmployeeClassSource { get; private set; }
        public CollectionViewSource PrimaryLocationSource { get; private set; }
        public CollectionViewSource AccessLevelSource { get; private set; }
        public List<Tenant> TenantsSource { get; private set; }
        public List<CardholderCustomField> UserFieldsSource { get; private set; }
        public CollectionViewSource CarsSource { get; private set; }
        public CardholderFormFields CardholderFormLabelFields { get; private set; }
        public bool WindowClosed { get; private set; }
        /// <summary>
        /// Null until WindowControl_Loaded finds an enclosing ITreeForm; until then BusyIndicator
        /// returns null and LongTask returns a new helper.
        /// </summary>
        private ITreeForm form;
        private readonly GlobalData globalData;
        public ICardholderControl CardholderCtrl { get; private set; }
        public UIInterface UIType => UIInterface.UI_ENROLLMENT_TEMPLATES;

        public BusyIndicator BusyIndicator => form?.BusyIndicator;

        public UserControl UIElement => this;

        public Action<ICardholderWindow> CancelLongOperation { get; set; }

        public string Title 
        {
            get
            {
                // When the main window is not an IMainWindow there is no dock manager to search,
                // so the getter falls back to the main window's own title and the setter does
                // nothing.
                if (Application.Current.MainWindow is not IMainWindow mainWindow)
                {
                    return Application.Current.MainWindow.Title;
                }

                // Takes the first layout panel whose Content is this control; returns an empty
                // string if no such panel exists or its caption is null.
                return mainWindow.DockManager.GetItems().OfType<DevExpress.Xpf.Docking.LayoutPanel>().Where(x => x.Content == this).FirstOrDefault()?.Caption?.ToString() ?? string.Empty;
            }
            set
            {
                if (Application.Current.MainWindow is not IMainWindow mainWindow)
                {
                    return;
                }

                var layoutPanel = mainWindow.DockManager.GetItems().OfType<DevExpress.Xpf.Docking.LayoutPanel>().Where(x => x.Content == this).FirstOrDefault();

                if (layoutPanel != null)
                {
                    layoutPanel.Caption = value;
                }
            }
        }

        /// <summary>
        /// Without a form, every read creates a separate LongTaskHelper, so state kept on one of
        /// them is not seen by the next caller.
        /// </summary>
        public LongTaskHelper LongTask => form?.LongTask ?? new LongTaskHelper();

        public CardholderTemplates(GlobalData globalData, CardholderControl cardholderControl)
        {
            this.globalData = globalData;
            CardholderCtrl = cardholderControl;

            // Binding Sources
            this.BadgeTypeSource = new CollectionViewSource();
            this.CardClassSource = new CollectionViewSource();
            this.DepartmentSource = new CollectionViewSource();
            this.EmployeeClassSource = new CollectionViewSource();
            this.ParkingAssignmentSource = new CollectionViewSource();
            this.ParkingDesignationSource = new CollectionViewSource();
            this.PrimaryLocationSource = new CollectionViewSource();
            this.CardFormatSource = new CollectionViewSource();
            this.AccessLevelSource = new CollectionViewSource();
            this.TenantsSource = new List<Tenant>();
            this.UserFieldsSource = new List<CardholderCustomField>();
            this.CarsSource = new CollectionViewSource();
            // Built from a clone of the global cardholder label fields, with visibility combined
            // from the visitor label fields.
            this.CardholderFormLabelFields = globalData.CardholderFormLabelFields.Clone().CombineVisibility(globalData.VisitorFormLabelFields);

            // Must run before the RootGrid lines below, because RootGrid is a named XAML element
            // that only exists once the component is initialized.
            InitializeComponent();

            // Cardholder Control
            cardholderControl.Margin = new Thickness(0, 0, 0, 25);
            // Placed in grid row 2 across two columns; inserting at index 0 makes it the first
            // child, so later siblings with the same z-index draw above it.
            Grid.SetRow(cardholderControl, 2);
            Grid.SetColumnSpan(cardholderControl, 2);
            // Set before the bindings are attached, so the control is already in template mode
            // when the source values arrive.
            cardholderControl.IsTemplateMode = true;
            RootGrid.Children.Insert(0, cardholderControl);

            // Each binding resolves by element name to WindowControl and reads the same-named
            // source property of this class, which the name must match exactly.
            cardholderControl.SetBinding(CardholderControl.BadgeTypeSourceProperty, new Binding(nameof(BadgeTypeSource)) { ElementName = nameof(WindowControl) });
            cardholderControl.SetBinding(CardholderControl.CardClassSourceProperty, new Binding(nameof(CardClassSource)) { ElementName = nameof(WindowControl) });
            cardholderControl.SetBinding(CardholderControl.CardFormatSourceProperty, new Binding(nameof(CardFormatSource)) { ElementName = nameof(WindowControl) });
            cardholderControl.SetBinding(CardholderControl.ParkingDesignationSourceProperty, new Binding(nameof(ParkingDesignationSource)) { ElementName = nameof(WindowControl) });
            cardholderControl.SetBinding(CardholderControl.ParkingAssignmentSourceProperty, new Binding(nameof(ParkingAssignmentSource)) { ElementName = nameof(WindowControl) });
            cardholderControl.SetBinding(CardholderControl.PrimaryLocationSourceProperty, new Binding(nameof(PrimaryLocationSource)) { ElementName = nameof(WindowControl) });
            cardholderControl.SetBinding(CardholderControl.DepartmentSourceProperty, new Binding(nameof(DepartmentSource)) { ElementName = nameof(WindowControl) });
            cardholderControl.SetBinding(CardholderControl.EmployeeClassSourceProperty, new Binding(nameof(EmployeeClassSource)) { ElementName = nameof(WindowControl) });
            cardholderControl.SetBinding(CardholderControl.AccessLevelSourceProperty, new Binding(nameof(AccessLevelSource)) { ElementName = nameof(WindowControl) });
            cardholderControl.SetBinding(CardholderControl.TenantsSourceProperty, new Binding(nameof(TenantsSource)) { ElementName = nameof(WindowControl) });
            cardholderControl.SetBinding(CardholderControl.UserFieldsSourceProperty, new Binding(nameof(UserFieldsSource)) { ElementName = nameof(WindowControl) });
            cardholderControl.SetBinding(CardholderControl.CardholderFormLabelFieldsProperty, new Binding(nameof(CardholderFormLabelFields)) { ElementName = nameof(WindowControl) });
        }

        private void WindowControl_Loaded(object sender, RoutedEventArgs e)
        {
            // If no ITreeForm encloses this control, form stays null and the hosting scroll
            // settings are left unchanged.
            form = this.FindParent<ITreeForm>();

            if(form == null)
            {
                return;
            }

            // Both scroll bars of the form's content holder are disabled, so the holder does not
            // scroll this control in either direction.
            form.ContentHolder.VerticalScrollBarVisibility = ScrollBarVisibility.Disabled;
            form.ContentHolder.HorizontalScrollBarVisibility = ScrollBarVisibility.Disabled;
        }

        public bool Validate()
        {
            var valid = true;
            var bindExpr = TemplateNameBox.GetBindingExpression(DevExpress.Xpf.Editors.TextEditBase.TextProperty);
            // Pushing the current text to the source runs the binding's validation even when the
            // user never edited the box.
            bindExpr.UpdateSource();

            // HasError reflects the validation result of the update just made; any error on the
            // template name makes the whole form invalid.
            if (bindExpr.HasError)
            {
                valid = false;
            }

            return valid;
        }

        public void ReloadUserFields()
        {
            // Does nothing when no cardholder control is set; otherwise the reload is handed to
            // that control.
            CardholderCtrl?.ReloadUserFields();
        }
    }
}
