/*
 * Keeps in memory the text of each event state value, keyed by category id and value id. It also
 * makes sure matching category and type rows exist in both the log database and the net database.
 * Init, or Reset to force a full rewrite, compares the EventStateIDs enum and every ValueIDs enum
 * nested under EventStateValue with the rows already stored. Missing rows are written to both
 * databases, and the cache is replaced by a freshly built one. SetStateValue then fills an event's
 * StateValueName from the cache, adds rows for a pair it has not seen, and formats CustomText when
 * arguments are present. Init must run first because it sets the database accessors.
 */
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using GalleLin.Common;
using GalleLin.DataProvider.Models.MillenniumLog;
using ObjectType = GalleLin.Common.ObjectType;
using GalleLin.DataProvider.Models.MillenniumNet;
using GalleLin.ServerCommon;

using EventCategory_log = GalleLin.DataProvider.Models.MillenniumLog.EventCategory;
using EventCategory_net = GalleLin.DataProvider.Models.MillenniumNet.EventCategory;
using EventType_log = GalleLin.DataProvider.Models.MillenniumLog.EventType;
using EventType_net = GalleLin.DataProvider.Models.MillenniumNet.EventType;

namespace GalleLin.Services.RoutingManager
{
    internal class StateValueNamesCache
    {
        /// <summary>
        /// Maps a category id and a value id (as a short) to the value's text.
        /// </summary>
        private Dictionary<Tuple<EventStateIDs, short>, string> eventTypesCache =
            new Dictionary<Tuple<EventStateIDs, short>, string>();

        /// <summary>
        /// Category ids whose rows are taken to exist in both databases.
        /// </summary>
        private HashSet<EventStateIDs> eventCategiriesCache =
            new HashSet<EventStateIDs>();

        protected ILogger logger;
        private RMMillenniumLog millenniumLog;
        private RMMillenniumNet millenniumNet;

        /// <summary>
        /// When oweeriteDb is true, no existing rows are read, so every category and value is
        /// written again.
        /// </summary>
        public void Init(ILoggerFactory loggerFactory, RMMillenniumNet millenniumNet,
            RMMillenniumLog millenniumLog, bool oweeriteDb)
        {
            this.millenniumLog = millenniumLog;
            this.millenniumNet = millenniumNet;
            logger = loggerFactory.CreateLogger<StateValueNamesCache>();
            InitEventCategoriesCache(oweeriteDb);
            InitEventTypesCache(oweeriteDb);
        }

        public void Reset()
        {
            InitEventCategoriesCache(true);
            InitEventTypesCache(true);
        }

        public void SetStateValue(EventObject fullMessage)
        {
            Tuple<EventStateIDs, short> tupleKey = new Tuple<EventStateIDs, short>(
                fullMessage.StateValueID.StateID,
                Convert.ToInt16(fullMessage.StateValueID.ValueID));
            // TryGetValue writes the cached text straight into the message's field. When the pair
            // is missing, the category is added first if needed, then the type row, and the new
            // text is cached.
            if (!eventTypesCache.TryGetValue(tupleKey, out fullMessage.StateValueName))
            {
                if (!eventCategiriesCache.Contains(fullMessage.StateValueID.StateID))
                {
                    AddEventCategory(fullMessage.StateValueID.StateID);
                    eventCategiriesCache.Add(fullMessage.StateValueID.StateID);
                }

                fullMessage.StateValueName = AddEventType(fullMessage.StateValueID);
                eventTypesCache[tupleKey] = fullMessage.StateValueName;
            }

            // With arguments present, StateValueName acts as the format string, so "{0} failed"
            // with ["Door 5"] gives "Door 5 failed".
            if (fullMessage.FormatArgs?.Length > 0)
            {
                fullMessage.CustomText = string.Format(
                    fullMessage.StateValueName, fullMessage.FormatArgs);
            }
        }

        private void InitEventCategoriesCache(bool owerriteDb)
        {
            HashSet<EventStateIDs> eventCategiriesCache_log =
                new HashSet<EventStateIDs>();
            HashSet<EventStateIDs> eventCategiriesCache_net =
                new HashSet<EventStateIDs>();
            // Existing ids are read only when not overwriting; otherwise both sets stay empty and
            // every category is written.
            if (!owerriteDb)
            {
                foreach (var eventCategory in millenniumLog.EventCategories_GetList())
                {
                    eventCategiriesCache_log.Add(eventCategory.ID);
                }

                foreach (var eventCategory in millenniumNet.EventCategories_GetList())
                {
                    eventCategiriesCache_net.Add(eventCategory.ID);
                }
            }

            foreach (EventStateIDs eventStateID in Enum.GetValues(typeof (EventStateIDs)))
            {
                // The enum member with value 0 is never written as a category.
                if (Convert.ToInt32(eventStateID) == 0)
                {
                    continue;
                }

                // A category missing from either database is written to both by AddEventCategory.
                if (!eventCategiriesCache_log.Contains(eventStateID) ||
                    !eventCategiriesCache_net.Contains(eventStateID))
                {
                    AddEventCategory(eventStateID);
                    // Only the log set is updated, and that set becomes the cache; the net set is
                    // discarded afterwards.
                    eventCategiriesCache_log.Add(eventStateID);
                }
            }

            eventCategiriesCache = eventCategiriesCache_log;
        }

        private void InitEventTypesCache(bool owerriteDb)
        {
            Dictionary<Tuple<EventStateIDs, short>, string> cache =
                new Dictionary<Tuple<EventStateIDs, short>, string>();
            HashSet<Tuple<EventStateIDs, short>> eventValues =
                new HashSet<Tuple<EventStateIDs, short>>();
            if (!owerriteDb)
            {
                foreach (var eventType in millenniumLog.EventTypes_GetList())
                {
                    var tupleKey = new Tuple<EventStateIDs, short>(
                        eventType.EventCategoryID, eventType.EventID);
                    // Texts come from the log database, while the net database only tells which
                    // pairs exist there.
                    cache[tupleKey] = eventType.EventText;
                }

                foreach (EventType_net eventType in
                    millenniumNet.EventTypes_GetList())
                {
                    Tuple < EventStateIDs, short> tupleKey = new Tuple<EventStateIDs, short>(
                        eventType.EventCategoryID, eventType.EventTypeID);
                    eventValues.Add(tupleKey);
                }
            }

            // Starts from EventStateValue and walks its nested types recursively.
            InitStateValueNames(typeof(EventStateValue), cache, eventValues);
            eventTypesCache = cache;
        }

        private void InitStateValueNames(
            Type type,
            Dictionary<Tuple<EventStateIDs, short>, string> cache,
            HashSet<Tuple<EventStateIDs, short>> eventValues)
        {
            // A type with a nested ValueIDs enum is a state-value type: each enum member is built
            // into an instance of it to learn its StateID. A type without one is searched through
            // its own nested types.
            Type nested = type.GetNestedType("ValueIDs");
            if (nested != null)
            {
                foreach (Object stateValue in Enum.GetValues(nested))
                {
                    BaseEventValue stateValueID =
                        (BaseEventValue) Activator.CreateInstance(type, stateValue);
                    Tuple<EventStateIDs, short> tupleKey = new Tuple<EventStateIDs, short>(
                        stateValueID.StateID, Convert.ToInt16(stateValue));
                    // A pair missing from either database is written again, and its cached text
                    // becomes the attribute description instead of the stored log text.
                    if (!cache.ContainsKey(tupleKey) || !eventValues.Contains(tupleKey))
                    {
                        string stateValueName = AddEventType(stateValueID);
                        cache[tupleKey] = stateValueName;
                    }
                }

                return;
            }

            foreach (var nestedType in type.GetNestedTypes())
            {
                InitStateValueNames(nestedType, cache, eventValues);
            }
        }

        private void AddEventCategory(EventStateIDs stateID)
        {
            // The category name comes from the enum member's description attribute.
            string category = stateID.GetDescriptionAttribute();
            millenniumLog.EventCategories_Add(
                new EventCategory_log
                {
                    ID = stateID,
                    Name = category
                });
            // The net row's object type comes from the hardware attribute, or Undefined when the
            // attribute is absent.
            ObjectType objectTypeID =
                stateID.GetHardwareAttribute()?.ObjectTypeID ?? ObjectType.Undefined;
            millenniumNet.EventCategories_Add(new EventCategory_net
            {
                ID = stateID,
                ObjectTypeID = objectTypeID,
                Name = category
            });
        }

        private string AddEventType(BaseEventValue StateValueID)
        {
            // The text comes from the value's description attribute, not from any stored row; it
            // is returned so callers can cache it.
            string eventType = StateValueID.ValueID.GetDescriptionAttribute();
            millenniumLog.EventTypes_Add(
                new EventType_log
                {
                    EventCategoryID = StateValueID.StateID,
                    EventID = Convert.ToInt16(StateValueID.ValueID),
                    EventText = eventType
                });
            // The colour comes from an attribute on the category, not on the value; a category
            // without one gets the attribute's default colours.
            EventGridColorAttribute color =
                StateValueID.StateID.GetEventGridColorAttribute() ?? new EventGridColorAttribute();
            millenniumNet.EventTypes_Add(new EventType_net
            {
                EventCategoryID = StateValueID.StateID,
                EventTypeID = Convert.ToInt16(StateValueID.ValueID),
                EventText = eventType,
                BackgroundColor = color.Background,
                ForegroundColor = color.Foreground
            });
            return eventType;
        }
    }
}
