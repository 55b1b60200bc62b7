/*
 * A modal dialog for editing an event filter: the user picks an event category and, for most
 * categories, one object (controller, door, cardholder, operator, camera and so on) to narrow
 * events to. The constructor builds the category list from the allowed hardware types and the CCTV
 * license, keeps a clone of the incoming settings, and prepares the first-letter list before the
 * XAML is created. Once the window has loaded, the object list is filled by a loader chosen by
 * category, and it reloads whenever the category or cardholder letter changes. OK runs validation,
 * copies the selected object into the settings, invokes the callback and closes.
 */
using DevExpress.Xpf.Core;
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using GalleLin;
using GalleLin.Common;
using GalleLin.Ultra.Business;
using GalleLin.Ultra.Business.Interfaces.SystemAdministration;
using GalleLin.Ultra.Business.Interfaces.ExternalSystems;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Helpers;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Models;
using GalleLin.Ultra.ViewModels.Common;
using GalleLin.ClientCommon;
using GalleLin.ClientCommon.WebServiceModels;
using System.Threading.Tasks;
using GalleLin.Ultra.ViewModels.ExternalSystems;

namespace GalleLin.Ultra.UI.ModalWindows
{
    /// <summary>
    /// Interaction logic for EventsFilter.xaml
    /// </summary>
    public partial class EventsFilter : ThemedWindow, ILongTask, ICacheConsumer
    {

        /// <summary>
        /// Registered with no metadata, so there is no default value and no change callback; XAML
        /// bindings see the settings object through this property.
        /// </summary>
        public static readonly DependencyProperty EventFilterSettingsProperty = DependencyProperty.Register("EventFilterSettings", typeof(EventFilterSettings), typeof(EventsFilter), null);

        /// <summary>
        /// Exposed through ILongTask; the loaders receive the window itself as their context.
        /// </summary>
        public LongTaskHelper LongTask { get; private set; } = new LongTaskHelper();

        /// <summary>
        /// Letters offered for narrowing the cardholder list; when blank entries are enabled, this
        /// is a copy with an Empty entry at index 0.
        /// </summary>
        public ObservableCollection<UniversalItem<CardholderFistLetter>> FirstLetterSource { get; private set; }
        /// <summary>
        /// Its Source is replaced on every reload, and each new view gets the name sort and, if
        /// set, the tenant filter.
        /// </summary>
        public CollectionViewSource DeviceListSourceView { get; private set; } = new CollectionViewSource();

        /// <summary>
        /// The categories offered to the user, in display order, built once in the constructor.
        /// </summary>
        public List<CategoryItem> DeviceTypesSource { get; private set; }
        public EventFilterSettings EventFilterSettings
        {
            get { return (EventFilterSettings)GetValue(EventFilterSettingsProperty); }
            set { SetValue(EventFilterSettingsProperty, value); }
        }

        /// <summary>
        /// -1 means no tenant filtering. Any value of 0 or more attaches BaseHardwareClassFilter to
        /// the view, but only on the next reload, so it must be set before the window loads.
        /// </summary>
        public int FilterByTenant { get; set; } = -1;

        /// <summary>
        /// Returns the window itself as a FrameworkElement.
        /// </summary>
        public FrameworkElement FrameworkElement
        {
            get { return this; }
        }

        /// <summary>
        /// When true, most loaders put a blank entry (ID 0) first, meaning "no specific object".
        /// The CCTV, Any and DeviceGroup lists and the Empty-letter cardholder list get a blank
        /// entry regardless of this flag.
        /// </summary>
        private bool EnableEmptyElement;
        private readonly GlobalData globalData;
        /// <summary>
        /// Invoked only from OK with the edited settings; closing by any other route does not call
        /// it.
        /// </summary>
        private Action<EventFilterSettings> callback;

        private IOperatorCommandHelper operatorCommandHelper;
        private IOperators operatorsList;
        /// <summary>
        /// Read once in the constructor; decides whether the Relay and ElevatorCar categories
        /// appear and is handed to every loader.
        /// </summary>
        List<HardwareType> AllowedHardwarwareType;
        /// <summary>
        /// A clone taken before editing. Only its ObjectID is read back, so each reload tries to
        /// reselect the object the dialog opened with.
        /// </summary>
        private EventFilterSettings settingsToRestore;

        /// <summary>
        /// Same as the full constructor with blank entries enabled.
        /// </summary>
        public EventsFilter(EventFilterSettings settings, Action<EventFilterSettings> callback, GlobalData globalData) : this(settings, callback, true, globalData)
        { }

        /// <summary>
        /// The dialog edits the passed settings object itself, not a copy. Settings and
        /// FirstLetterSource are assigned before InitializeComponent so the XAML bindings find them
        /// when they are first evaluated.
        /// </summary>
        public EventsFilter(EventFilterSettings settings, Action<EventFilterSettings> callback, bool EnableEmptyElement, GlobalData globalData)
        {
            this.callback = callback;
            this.EnableEmptyElement = EnableEmptyElement;
            this.globalData = globalData;
            var serviceProvider = ((App)Application.Current).serviceProvider;

            operatorCommandHelper = serviceProvider.GetService<IOperatorCommandHelper>();
            operatorsList = serviceProvider.GetService<IOperators>();

            // Allowed hardware types come from the operator command helper and stay fixed for the
            // life of the window.
            AllowedHardwarwareType = operatorCommandHelper.GetAllowedHardwareTypes();


            // The third argument is a per-category text; it is empty for Any, and the CCTV and
            // DeviceGroup entries added later also pass an empty text.
            DeviceTypesSource = new List<CategoryItem>()
            {
                new CategoryItem(FilterCategory.Any, AttributeHelper.GetDescriptionAttribute(FilterCategory.Any), ""),
                new CategoryItem(FilterCategory.Controller, AttributeHelper.GetDescriptionAttribute(FilterCategory.Controller), "Controller:"),
                new CategoryItem(FilterCategory.Door, AttributeHelper.GetDescriptionAttribute(FilterCategory.Door), "Door:"),
                new CategoryItem(FilterCategory.Elevator, AttributeHelper.GetDescriptionAttribute(FilterCategory.Elevator), "Elevator:"),
                new CategoryItem(FilterCategory.Output, AttributeHelper.GetDescriptionAttribute(FilterCategory.Output), "Output:"),
                new CategoryItem(FilterCategory.Input, AttributeHelper.GetDescriptionAttribute(FilterCategory.Input), "Input:"),
            };

            // Relay and ElevatorCar are offered only when PAC2 hardware is allowed, and they are
            // inserted before Cardholder and Operator.
            if (AllowedHardwarwareType.Contains(HardwareType.PAC2))
            {
                DeviceTypesSource.Add(new CategoryItem(FilterCategory.Relay, AttributeHelper.GetDescriptionAttribute(FilterCategory.Relay), "RCD:"));
                DeviceTypesSource.Add(new CategoryItem(FilterCategory.ElevatorCar, AttributeHelper.GetDescriptionAttribute(FilterCategory.ElevatorCar), "Elevator Car:"));
            }

            DeviceTypesSource.Add(new CategoryItem(FilterCategory.Cardholder, AttributeHelper.GetDescriptionAttribute(FilterCategory.Cardholder), "Cardholder:"));
            DeviceTypesSource.Add(new CategoryItem(FilterCategory.Operator, AttributeHelper.GetDescriptionAttribute(FilterCategory.Operator), "Operator:"));

            // The camera category keeps the same enum value but changes its label to "System or
            // CCTV Cameras" when the license allows at least one CCTV system.
            if (globalData.License.GetAllowedCCTV().Count > 0)
            {
                DeviceTypesSource.Add(new CategoryItem(FilterCategory.CctvCamera, "System or CCTV Cameras", ""));
            }
            else
            {
                DeviceTypesSource.Add(new CategoryItem(FilterCategory.CctvCamera, AttributeHelper.GetDescriptionAttribute(FilterCategory.CctvCamera), ""));
            }
            DeviceTypesSource.Add(new CategoryItem(FilterCategory.DeviceGroup, AttributeHelper.GetDescriptionAttribute(FilterCategory.DeviceGroup), ""));

            // The clone is taken before the settings are bound, so later edits made through the
            // bindings do not reach it.
            settingsToRestore = settings.Clone();
            EventFilterSettings = settings;

            // With blank entries enabled, the shared XamlDataSources list is copied first so
            // inserting Empty does not change it for other users; otherwise the shared instance is
            // bound directly.
            if (EnableEmptyElement)
            {
                FirstLetterSource = new ObservableCollection<UniversalItem<CardholderFistLetter>>(XamlDataSources.FirstLetterSource);
                FirstLetterSource.Insert(0, new UniversalItem<CardholderFistLetter>(CardholderFistLetter.Empty, ""));
            }
            else
                FirstLetterSource = XamlDataSources.FirstLetterSource;

            InitializeComponent();

            // In multi-customer mode the XAML title becomes "<CompanyName> - <Title>".
            if (globalData.MultiCustomerMode)
                Title = globalData.Operator.CompanyName + " - " + Title;

        }


        /// <summary>
        /// Removes the handler added in Loaded; the settings object belongs to the caller, so
        /// without this it would keep the window referenced and keep triggering reloads.
        /// </summary>
        private void WindowControl_Closed(object sender, EventArgs e)
        {
            EventFilterSettings.PropertyChanged -= EventFilterSettings_PropertyChanged;
        }        

        /// <summary>
        /// Only the category and cardholder letter affect which objects are listed; other property
        /// changes do not reload.
        /// </summary>
        private async void EventFilterSettings_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "EventCategory" || e.PropertyName == "CardholderLetter")
            {
                await LoadDevices();
            }
        }
        /// <summary>
        /// Subscribing here, not in the constructor, keeps it paired with the unsubscribe in Closed
        /// and means the list first loads once the controls exist.
        /// </summary>
        private async void WindowControl_Loaded(object sender, RoutedEventArgs e)
        {
            EventFilterSettings.PropertyChanged += EventFilterSettings_PropertyChanged;
            await LoadDevices();
        }

        /// <summary>
        /// Swaps in a new list, then restores ObjectID from the clone so the list's binding can
        /// select it again. If that ID is not in the new list, selection stays null and the first
        /// item's ID (or 0 for an empty list) is used. Example: opened on Doors with ObjectID 17
        /// and switched to Inputs with no ID 17 and blank entries on: the first sorted item,
        /// usually the blank one, gives ID 0.
        /// </summary>
        async Task LoadDevices()
        {
            DeviceListSourceView.Source = await Load_Devices();
            // The cast relies on WPF creating a ListCollectionView for IList sources such as
            // ObservableCollection.
            ListCollectionView view = (ListCollectionView)DeviceListSourceView.View;
            view.CustomSort = new ByNameWithParentSorter();
            EventFilterSettings.ObjectID = settingsToRestore.ObjectID;
            if (ObjectsList.SelectedItem == null)
            {
                if (ObjectsList.Items.Count > 0)
                {
                    EventFilterSettings.ObjectID = ((BaseHardwareClass)ObjectsList.Items[0]).ID;
                }
                else
                {
                    EventFilterSettings.ObjectID = 0;
                }
            }
            // The filter is reattached to each new view because replacing Source creates a new
            // view.
            if (FilterByTenant > -1)
            {
                view.Filter = BaseHardwareClassFilter;
            }
        }

        /// <summary>
        /// Non-hardware items always pass. Hardware items pass when their TenantID matches
        /// FilterByTenant or is 0. Example: with FilterByTenant 3, tenant 3 and tenant 0 items show
        /// and a tenant 5 item is hidden.
        /// </summary>
        private bool BaseHardwareClassFilter(object o)
        {
            if (o is BaseHardwareClass bh)
            {
                return FilterByTenant == bh.TenantID || bh.TenantID == 0;
            }
            return true;
        }

        /// <summary>
        /// The selected object's name, type and ID are written into the settings only after
        /// validation passes; with nothing selected they become "", NA and 0.
        /// </summary>
        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            if (Validate())
            {
                // The cast uses as, so a selection that is not a BaseHardwareClass counts as no
                // selection.
                var obj = ObjectsList.SelectedItem as BaseHardwareClass;
                EventFilterSettings.ObjectName = obj == null ? "" : obj.NameWithParent;
                EventFilterSettings.ObjectType = obj == null ? ObjectType.NA : obj.ObjectType;
                EventFilterSettings.ObjectID = obj == null ? 0 : obj.ID;
                if (callback != null)
                {
                    callback.Invoke(EventFilterSettings);
                }
                Close();
            }
        }

        /// <summary>
        /// Closes without the callback; edits already pushed through bindings remain on the
        /// caller's settings object.
        /// </summary>
        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Returns true when valid: the flag starts true and becomes false only if the visible
        /// object list's SelectedValue binding reports an error. When the list is hidden, it always
        /// returns true.
        /// </summary>
        private bool Validate()
        {
            bool hasErrors = true;

            if (ObjectsList.Visibility == Visibility.Visible)
            {
                // UpdateSource pushes the current SelectedValue to the settings so the binding's
                // validation runs before HasError is read.
                BindingExpression bexp = ObjectsList.GetBindingExpression(Selector.SelectedValueProperty);
                bexp.UpdateSource();

                if (bexp.HasError)
                {
                    hasErrors = false;
                }
            }

            return hasErrors;

        }

        /// <summary>
        /// Returns the loader's task without awaiting it; LoadDevices awaits it. Any, DeviceGroup
        /// and unlisted categories get a one-item list holding only a blank entry, whatever
        /// EnableEmptyElement says.
        /// </summary>
        private Task<ObservableCollection<BaseHardwareClass>> Load_Devices()
        {
            Task<ObservableCollection<BaseHardwareClass>> tt = null;

            switch (EventFilterSettings.EventCategory)
            {
                case FilterCategory.Controller:
                    {
                        tt = Load_Controllers();
                        break;
                    }
                case FilterCategory.Door:
                    {
                        tt = Load_Doors();
                        break;
                    }
                case FilterCategory.Reader:
                    {
                        tt = Load_Readers();
                        break;
                    }
                case FilterCategory.Elevator:
                    {
                        tt = Load_Elevators();
                        break;
                    }
                case FilterCategory.Output:
                    {
                        tt = Load_Outputs();
                        break;
                    }
                case FilterCategory.Input:
                    {
                        tt = Load_Inputs();
                        break;
                    }
                case FilterCategory.Relay:
                    {
                        tt = Load_RCDs();
                        break;
                    }
                case FilterCategory.ElevatorCar:
                    {
                        tt = Load_ElevatorCars();
                        break;
                    }
                case FilterCategory.Cardholder:
                    {
                        tt = Load_Cardholders();
                        break;
                    }
                case FilterCategory.Operator:
                    {
                        tt = Load_Operators();
                        break;
                    }
                case FilterCategory.CctvCamera:
                    {
                        tt = Load_CctvCameras();
                        break;
                    }

                case FilterCategory.Any:
                case FilterCategory.DeviceGroup:
                default:
                    {
                        ObservableCollection<BaseHardwareClass> list = new ObservableCollection<BaseHardwareClass>(
                            new ObservableCollection<BaseHardwareClass>()
                            {
                                new BaseHardwareClass()
                                {
                                    ID = 0,
                                    Name = "",
                                    HardwareType = HardwareType.NA,
                                    ObjectType = ObjectType.NA
                                }
                            });

                        tt = Task.FromResult(list);
                        break;
                    }
            }
            return tt;
        }

        /// <summary>
        /// Always starts with a blank entry, then adds the cameras sorted by name. Union drops
        /// duplicates under the type's default equality.
        /// </summary>
        private async Task<ObservableCollection<BaseHardwareClass>> Load_CctvCameras()
        {
            var allCameras = new List<BaseHardwareClass>();
            allCameras.Add(new BaseHardwareClass()
            {
                ID = 0,
                Name = "",
                HardwareType = HardwareType.NA,
                ObjectType = ObjectType.NA
            });
            ObservableCollection<CctvCamera> devices = await ((App)Application.Current).serviceProvider.GetRequiredService<ICctvCameras>().GetList(Window.GetWindow(this), null);

            return new ObservableCollection<BaseHardwareClass>(
                allCameras.Union(devices.OrderBy(x => x.Name).Cast<BaseHardwareClass>())
            );
        }

        /// <summary>
        /// The prepared list holds a blank entry or nothing. The helper gets it along with the
        /// allowed hardware types and the window, which is passed for both context arguments.
        /// </summary>
        private Task<ObservableCollection<BaseHardwareClass>> Load_Controllers()
        {
            List<BaseHardwareClass> allControllers = new List<BaseHardwareClass>();
            if (EnableEmptyElement)
            {
                allControllers.Add(new BaseHardwareClass()
                {
                    ID = 0,
                    Name = "",
                    HardwareType = HardwareType.NA,
                    ObjectType = ObjectType.NA
                });
            }

            return operatorCommandHelper.Load_Controllers(AllowedHardwarwareType, this, this, allControllers);
        }

        /// <summary>
        /// Same pattern as Load_Controllers, for doors.
        /// </summary>
        private Task<ObservableCollection<BaseHardwareClass>> Load_Doors()
        {
            List<BaseHardwareClass> addedItems = new List<BaseHardwareClass>();

            if (EnableEmptyElement)
            {
                addedItems.Add(new BaseHardwareClass()
                {
                    ID = 0,
                    Name = "",
                    HardwareType = HardwareType.NA,
                    ObjectType = ObjectType.NA
                });
            }

            return operatorCommandHelper.Load_Doors(AllowedHardwarwareType, this, this, addedItems);
        }

        /// <summary>
        /// Same pattern as Load_Controllers, for elevators.
        /// </summary>
        private Task<ObservableCollection<BaseHardwareClass>> Load_Elevators()
        {
            List<BaseHardwareClass> addedItems = new List<BaseHardwareClass>();

            if (EnableEmptyElement)
            {
                addedItems.Add(new BaseHardwareClass()
                {
                    ID = 0,
                    Name = "",
                    HardwareType = HardwareType.NA,
                    ObjectType = ObjectType.NA
                });
            }

            return operatorCommandHelper.Load_Elevators(AllowedHardwarwareType, this, this, addedItems);
        }

        /// <summary>
        /// Same pattern as Load_Controllers, for readers.
        /// </summary>
        private Task<ObservableCollection<BaseHardwareClass>> Load_Readers()
        {
            List<BaseHardwareClass> addedReaders = new List<BaseHardwareClass>();
            if (EnableEmptyElement)
            {
                addedReaders.Add(new BaseHardwareClass()
                {
                    ID = 0,
                    Name = "",
                    HardwareType = HardwareType.NA,
                    ObjectType = ObjectType.NA
                });
            }
            return operatorCommandHelper.Load_Readers(AllowedHardwarwareType, this, this, addedReaders);
        }

        /// <summary>
        /// Same pattern as Load_Controllers, for inputs.
        /// </summary>
        private Task<ObservableCollection<BaseHardwareClass>> Load_Inputs()
        {
            List<BaseHardwareClass> addedItems = new List<BaseHardwareClass>();
            if (EnableEmptyElement)
            {
                addedItems.Add(new BaseHardwareClass()
                {
                    ID = 0,
                    Name = "",
                    HardwareType = HardwareType.NA,
                    ObjectType = ObjectType.NA
                });
            }

            return operatorCommandHelper.Load_Inputs(AllowedHardwarwareType, this, this, addedItems);
        }

        /// <summary>
        /// Same pattern as Load_Controllers, for outputs.
        /// </summary>
        private Task<ObservableCollection<BaseHardwareClass>> Load_Outputs()
        {
            List<BaseHardwareClass> addedItems = new List<BaseHardwareClass>();
            if (EnableEmptyElement)
            {
                addedItems.Add(new BaseHardwareClass()
                {
                    ID = 0,
                    Name = "",
                    HardwareType = HardwareType.NA,
                    ObjectType = ObjectType.NA
                });
            }

            return operatorCommandHelper.Load_Outputs(AllowedHardwarwareType, this, this, addedItems);
        }

        /// <summary>
        /// Ignores EnableEmptyElement and instead adds an "all floors" entry for each allowed floor
        /// hardware family. Both entries use ID 0 and differ only in HardwareType and ObjectType,
        /// so ID alone cannot tell them apart.
        /// </summary>
        private Task<ObservableCollection<BaseHardwareClass>> Load_Floors()
        {
            List<BaseHardwareClass> addedItems = new List<BaseHardwareClass>();

            if (AllowedHardwarwareType.Contains(HardwareType.PAC2))
            {
                addedItems.Add(new BaseHardwareClass()
                {
                    ID = 0,
                    Name = "All DCD Floors",
                    ObjectType = ObjectType.Floor,
                    HardwareType = HardwareType.PAC2
                });
            }
            if (AllowedHardwarwareType.Contains(HardwareType.PAC3))
            {
                addedItems.Add(new BaseHardwareClass()
                {
                    ID = 0,
                    Name = "All Mercury Floors",
                    HardwareType = HardwareType.PAC3,
                    ObjectType = ObjectType.MercuryFloor,
                });
            }
            return operatorCommandHelper.Load_Floors(AllowedHardwarwareType, this, this, addedItems);
        }

        /// <summary>
        /// The blank entry carries ObjectType RCD, not NA, so choosing it still records the
        /// category's object type with ID 0.
        /// </summary>
        private Task<ObservableCollection<BaseHardwareClass>> Load_RCDs()
        {
            List<BaseHardwareClass> addedItems = new List<BaseHardwareClass>();

            if (EnableEmptyElement)
            {
                addedItems.Add(new BaseHardwareClass()
                {
                    ID = 0,
                    Name = "",
                    HardwareType = HardwareType.NA,
                    ObjectType = ObjectType.RCD
                });
            }
            return operatorCommandHelper.Load_Rcd(AllowedHardwarwareType, this, this, addedItems);
        }

        /// <summary>
        /// The blank entry here carries ObjectType ElevatorGroup, which is what OK writes into the
        /// settings if it is chosen.
        /// </summary>
        private Task<ObservableCollection<BaseHardwareClass>> Load_ElevatorCars()
        {
            List<BaseHardwareClass> addedItems = new List<BaseHardwareClass>();

            if (EnableEmptyElement)
            {
                addedItems.Add(new BaseHardwareClass()
                {
                    ID = 0,
                    Name = "",
                    HardwareType = HardwareType.NA,
                    ObjectType = ObjectType.ElevatorGroup
                });
            }
            return operatorCommandHelper.Load_ElevatorCars(AllowedHardwarwareType, this, this, addedItems);
        }

        /// <summary>
        /// Operators come from the shared cache. When the cache is empty, they are fetched from the
        /// server first and the cache is read again afterwards, falling back to no operators if it
        /// is still empty.
        /// </summary>
        private Task<ObservableCollection<BaseHardwareClass>> Load_Operators()
        {
            List<BaseHardwareClass> addedItems = new List<BaseHardwareClass>();

            if (EnableEmptyElement)
            {
                addedItems.Add(new BaseHardwareClass()
                {
                    ID = 0,
                    Name = "",
                    HardwareType = HardwareType.NA,
                    ObjectType = ObjectType.Operator
                });
            }

            if (globalData.Cache.Get<Operator>() == null)
            {
                return this.GetServerData<Operator>(this, globalData,
                    () => operatorsList.GetList(this, this))
                    .ContinueWith(t =>
                    {
                        // Rethrows any failure from the fetch, so the returned task faults instead
                        // of quietly yielding only the blank entry.
                        t.GetAwaiter().GetResult();
                        return new ObservableCollection<BaseHardwareClass>(
                            addedItems.Union(
                                globalData.Cache.Get<Operator>()?.Cast<BaseHardwareClass>() ?? Enumerable.Empty<BaseHardwareClass>()
                            )
                        );
                    });
            }
            else
            {
                return Task.FromResult<ObservableCollection<BaseHardwareClass>>(new ObservableCollection<BaseHardwareClass>(
                        addedItems.Union(
                        globalData.Cache.Get<Operator>().Cast<BaseHardwareClass>()
                    )));
            }

        }

        /// <summary>
        /// With the Empty letter, no load happens and the list is a single blank Cardholder entry,
        /// whatever EnableEmptyElement says. Otherwise, cardholders for that letter are loaded with
        /// no blank entry, so LoadDevices falls back to the first cardholder if the saved ID is
        /// missing.
        /// </summary>
        private Task<ObservableCollection<BaseHardwareClass>> Load_Cardholders()
        {
            if (EventFilterSettings.CardholderLetter == CardholderFistLetter.Empty)
            {
                ObservableCollection<BaseHardwareClass> emptyList = new ObservableCollection<BaseHardwareClass>()
                {
                    new BaseHardwareClass()
                    {
                        ID = 0,
                        Name = "",
                        HardwareType = HardwareType.NA,
                        ObjectType = ObjectType.Cardholder
                    }
                };

                return Task.FromResult(emptyList);
            }

            List<BaseHardwareClass> addedItems = new List<BaseHardwareClass>();

            return operatorCommandHelper.Load_Cardholders(EventFilterSettings.CardholderLetter, AllowedHardwarwareType, this, this, addedItems);
        }
    }
}
