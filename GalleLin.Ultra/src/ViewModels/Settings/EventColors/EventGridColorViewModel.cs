/*
 * Builds an editable set of event colors, one per event category and type pair, and arranges them
 * as a hardware, category, event tree for a grid. Init wraps the given service colors, adds
 * default entries for listed events that have none, and prunes categories and hardware left empty.
 * FillData unhooks and clears the current data before calling Init again. A Foreground or
 * Background change on any subscribed color sets HasChanges, and Update, CancelEdit and Clone all
 * copy colors matched by their category and type pair.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using Microsoft.Extensions.DependencyInjection;
using GalleLin.ClientCommon;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.Common;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Models;
using ServiceEventColor = GalleLin.ClientCommon.WebServiceModels.EventColor;

namespace GalleLin.Ultra.ViewModels.Settings.EventColors
{
    public class EventGridColorViewModel : BaseHardwareClass
    {
        #region Fields

        private GlobalData globalData;
        private IResourceHelper resourceHelper;

        #endregion

        #region Properties

        /// <summary>
        /// Leaves of this tree hold the same EventColor instances that sit in EventColors, so an
        /// edit in the grid changes the flat list too.
        /// </summary>
        public List<EventGridColorHardware> EventsByHardware { get; private set; }
        /// <summary>
        /// Flat list keyed by EventCategoryID and EventTypeID; it can also hold colors for events
        /// that no licensed hardware shows in the tree.
        /// </summary>
        public ObservableCollection<EventColor> EventColors { get; private set; }

        #endregion

        #region Constructor

        public EventGridColorViewModel() : base()
        {
            // The services come from the running App, so construction requires Application.Current
            // to be that App.
            var serviceProvider = ((App)Application.Current).serviceProvider;
            resourceHelper = serviceProvider.GetService<IResourceHelper>();
            globalData = serviceProvider.GetService<GlobalData>();
            EventsByHardware = new();
            EventColors = new();
        }

        /// <summary>
        /// A BaseClass of any other type is ignored.
        /// </summary>
        public static void InitNew(BaseClass baseClass)
        {
            if (baseClass is EventGridColorViewModel aVm)
                aVm.InitNew();
        }

        private void InitNew()
        {
            ID = int.MaxValue;
            // Entries with EventCategoryID 0 are left out of the initial load.
            Init(globalData.EventColors.Where(x => x.EventCategoryID != 0).Select(x => (ServiceEventColor)x.Clone()));
        }

        #endregion

        #region Methods

        private void Init(IEnumerable<ServiceEventColor> events)
        {

            foreach (var item in events)
            {
                var color = new EventColor(item);
                color.PropertyChanged += color_PropertyChanged;
                EventColors.Add(color);
            }
            

            //Get hardware for hardware type
            List<HardwareType> hardwares = new List<HardwareType>();
            // Distinct keeps one entry per value, because GetValues also returns every enum alias
            // that shares a value.
            foreach (HardwareType type in Enum.GetValues<HardwareType>().Distinct())
            {
                if (globalData.License.IsHardwareEnabled(type))
                {
                    hardwares.Add(type);
                }
            }

            var eventCategories = EventNamesHelper.GetEvents(hardwares, globalData.License.OptionalFeatures.Where(x => x.IsEnabled).Select(x => x.Feature));

            foreach (var hardware in hardwares)
            {
                var hwItem = new EventGridColorHardware(hardware);

                // A category is kept under this hardware only when the attribute check passes for
                // it, and categories and events are listed by name.
                foreach (var category in eventCategories.Where(x => AttributeHelper.GetHardwareTypeAttribute(x.Category, hardware)).OrderBy(x => x.Name))
                {
                    var catItem = new EventCategoryGridColor(category.Category);

                    foreach (var item in category.Events.Where(x => x.Hardware.Contains(hardware)).OrderBy(x => x.Name))
                    {
                        // Looking up an existing color by its category and type pair means an
                        // event shown under two hardware types shares one EventColor.
                        var color = EventColors.FirstOrDefault(x => x.EventCategoryID == category.Category && x.EventTypeID == item.EventTypeID);
                        if (color == null)
                        {
                            // Events with no stored color get fixed default values and are added
                            // to EventColors, so they are kept together with the loaded ones.
                            color = new EventColor
                            {
                                EventCategoryID = category.Category,
                                EventTypeID = (short)item.EventTypeID,
                                ForegroundColor = 0x000000,
                                BackgroundColor = 0xFFFFFF,
                            };

                            color.PropertyChanged += color_PropertyChanged;
                            EventColors.Add(color);
                        }
                        catItem.Events.Add(new EventGridColor(item, color));
                    }

                    if (catItem.Events.Count > 0)
                        hwItem.Categories.Add(catItem);
                }
                if (hwItem.Categories.Count > 0)
                    EventsByHardware.Add(hwItem);

            }
            // Clears the field directly so that loading itself does not count as an edit.
            hasChanges = false;
        }

        public void FillData(IEnumerable<ServiceEventColor> events)
        {

            //Cleanup old info
            if (EventColors.Count > 0)
            {
                // Walking backwards keeps the remaining indexes valid as RemoveAt shifts items,
                // and each handler is removed before its item leaves the list.
                for (int i = EventColors.Count - 1; i >= 0; i--)
                {
                    EventColors[i].PropertyChanged -= color_PropertyChanged;
                    EventColors.RemoveAt(i);
                }
            }

            if (EventsByHardware.Count > 0)
                EventsByHardware.Clear();

            Init(events);
        }

        #endregion

        #region Destructors

        ~EventGridColorViewModel()
        {
            foreach (EventColor color in EventColors)
            {
                color.PropertyChanged -= color_PropertyChanged;
            }
        }

        #endregion

        #region Events

        private void color_PropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            // Only these two property names mark the view model as changed.
            if(e.PropertyName == "Foreground" || e.PropertyName == "Background")
            {
                HasChanges = true;
            }
        }

        #endregion

        #region BaseClass Implementation

        public override void Update(BaseClass source)
        {
            if(source is EventGridColorViewModel viewModel)
            {
                // Snapshot of the source colors; each is matched here by category and type pair.
                var newColors = viewModel.EventColors.ToArray();
                for (int i = 0; i < newColors.Length; i++)
                {
                    var color = newColors[i];
                    var item = EventColors.FirstOrDefault(x=>x.EventCategoryID == color.EventCategoryID && x.EventTypeID == color.EventTypeID);
                    if(item == null)
                    {
                        // A color missing here is added with its handler, but it is not placed in
                        // EventsByHardware, which Update never rebuilds.
                        var newColor = new EventColor()
                        {
                            Background = color.Background,
                            Foreground = color.Foreground,
                            EventCategoryID = color.EventCategoryID,
                            EventTypeID = color.EventTypeID,
                        };
                        newColor.PropertyChanged += color_PropertyChanged;
                        EventColors.Add(newColor);
                    } else
                    {
                        // Setting these on an existing subscribed color can raise PropertyChanged
                        // and so set HasChanges.
                        item.Background = color.Background;
                        item.Foreground = color.Foreground;
                    }
                }
                // After the colors, the remaining value-type properties are copied from the
                // source.
                CommonMapper.ValueTypeMap(viewModel, this);
            }
            base.Update(source);
        }

        public override void CancelEdit()
        {
            if (Original!=null)
            {
                // Reverts the colors by running Update with the stored Original before the base
                // cancel logic.
                Update(Original);
            }
            base.CancelEdit();
        }

        public override BaseClass Clone()
        {
            // The new instance starts with empty lists; Update fills EventColors from this one,
            // and EndEdit closes the edit that the copy began.
            var vm = new EventGridColorViewModel();
            vm.Update(this);
            vm.EndEdit();
            return vm;
        }
        #endregion


    }
}
