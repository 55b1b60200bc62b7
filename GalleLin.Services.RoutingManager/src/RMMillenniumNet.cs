using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;

using GalleLin.Common;
using GalleLin.DataProvider.Interfaces;
using GalleLin.DataProvider.Interfaces.MillenniumNet;
using GalleLin.DataProvider.Models.MillenniumNet;

namespace GalleLin.Services.RoutingManager
{
    /// <summary>
    /// Serializes calls into the MillenniumNet provider with lock (this). Each method casts the
    /// provider to one narrow interface, so a missing implementation throws InvalidCastException at
    /// call time.
    /// </summary>
    internal class RMMillenniumNet
    {
        /// <summary>
        /// Stores the last name passed to ChangeDatabase. No method shown here reads it back.
        /// </summary>
        private string databaseName;
        /// <summary>
        /// Shared by every method. Access from the wrapper methods goes through lock (this).
        /// </summary>
        IMillenniumNet millenniumNet;

        /// <summary>
        /// Registered as transient, so separate resolutions get separate locks over whatever
        /// provider instance they receive.
        /// </summary>
        public RMMillenniumNet(IMillenniumNet millenniumNet)
        {
            this.millenniumNet = millenniumNet;
        }

        /// <summary>
        /// Changes the customer database to operate against using the new connection name. The connection is previously created and stored though this call.
        /// </summary>
        /// <param name="databaseName">The new database/customer record to target. Data returned from calls made after this call with the 'Now' suffix will be </param>
        /// <remarks>This call is not thread safe and must not be called simultaneously with any other. All connnection for any client on any thread will be changed.</remarks>
        public void ChangeDatabase(string databaseName)
        {
            ((ICustomerDatabase)millenniumNet).ChangeDatabase(databaseName);
            // Assigned only after the provider call returns. The method is unlocked, so callers
            // must keep other calls out while it runs.
            this.databaseName = databaseName;
        }

        /// <summary>
        /// Lists hot commands
        /// </summary>
        /// <param name="ID">Filters the list to a matching ID.</param>
        /// <param name="OperatorID">Filters the list to only those records available to the indicated Operator.</param>
        /// <returns>An IList of the matched records.</returns>
        public IList<HotCommand> HotCommands_GetList(int? ID = null, int? OperatorID = null)
        {
            // Null filters are forwarded as null, so they do not restrict the list.
            lock (this)
                return ((IHotCommands)millenniumNet).HotCommands_GetList(ID, OperatorID);
        }

        /// <summary>
        /// Lists alarms.
        /// </summary>
        /// <param name="ID">Filters the list to a matching ID.</param>
        /// <param name="OperatorID">Filters the list to only those records available to the indicated Operator.</param>
        /// <returns>An IList of the matched records.</returns>
        public IList<AlarmEventDefinition> AlarmEventDefinitions_GetList(int? ID = null, int? OperatorID = null)
        {
            // Null filters are forwarded as null.
            lock (this)
                return ((IAlarmEventDefinitions)millenniumNet).AlarmEventDefinitions_GetList(ID, OperatorID);
        }

        /// <summary>
        /// Lists alarm acknowledge templates
        /// </summary>
        /// <param name="ID">Filters the list to a matching ID.</param>
        /// <returns>An IList of the matched records.</returns>
        public IList<AcknowledgementTemplate> AcknowledgementTemplates_GetList(int? ID = null)
        {
            // A null ID lists every template.
            lock (this)
                return ((IAcknowledgementTemplates)millenniumNet).AcknowledgementTemplates_GetList(ID);
        }
        /// <summary>
        /// Lists alarm acknownlegement messages
        /// </summary>
        /// <param name="ID">Allows filtering of messages by a single record ID</param>
        /// <returns>Collection of alarm acknowledement messages records</returns>
        public IList<AlarmAckMessage> AlarmAckMessages_GetList(int? ID = null)
        {
            // A null ID lists every message.
            lock (this)
                return ((IAlarmAckMessages)millenniumNet).AlarmAckMessages_GetList(ID);
        }

        /// <summary>
        /// Gets one or more FieldObjectByObjectID records
        /// </summary>
        /// <param name="ObjectID">The ID of the Cardholders, Controllers or CustomFields to look up.</param>
        /// <param name="ObjectTypeID">The type of object to look up by, valid options are Cardholders, Controllers or CustomFields.</param>
        /// <param name="HardwareTypeID">Hardware type of object group if it's type is controller or CustomObjects</param>
        /// <returns>The requested records in an IList</returns>
        public IList<GroupObjectByObjectID> GroupObjects_GetByObjectID(int ObjectID, ObjectType ObjectTypeID, HardwareType HardwareTypeID)
        {
            // All three arguments are required, so the hardware type is forwarded even when it may
            // not apply to the object type.
            lock (this)
                return ((IGroupObjects)millenniumNet).GroupObjects_GetByObjectID(ObjectID, ObjectTypeID, HardwareTypeID);
        }

        /// <summary>
        /// Lists routing templates
        /// </summary>
        /// <param name="ID">Filters the selection to a particular template ID.</param>
        /// <returns>A list of RoutingTemplate records matching the request.</returns>
        public IList<RoutingTemplate> RoutingTemplates_GetList(int? ID = null, int? OperatorID = null)
        {
            // Null filters are forwarded as null.
            lock (this)
                return ((IRoutingTemplates)millenniumNet).RoutingTemplates_GetList(ID, OperatorID);
        }

        /// <summary>
        /// Lists RoutingTemplateTargets
        /// </summary>
        /// <param name="TemplateID">Retrieve only those elements for a specific Routing Template.</param>
        /// <returns>A list of RoutingTemplatesTarget records matching the request.</returns>
        public IList<RoutingTemplatesTarget> RoutingTemplatesTargets_GetList(int? TemplateID = null)
        {
            // A null TemplateID lists targets for all templates.
            lock (this)
                return ((IRoutingTemplatesTargets)millenniumNet).RoutingTemplatesTargets_GetList(TemplateID);
        }

        /// <summary>
        /// Updates the status of an object ID.
        /// </summary>
        /// <param name="ObjectID">Identifies the ID of the record to be updated.</param>
        /// <param name="EventCategoryID">Identifies the category to set the current status to.</param>
        /// <param name="ObjectTypeID">Identifies the object type of the ObjectID</param>
        /// <param name="EventTypeID">Identifies the event type of the ObjectID</param>
        /// <param name="Time">Time when the event was occured, default is current time</param>
        /// <param name="CustomStatus">Custom status for the object that need to be updated</param>
        public void ObjectStatus_Update(int ObjectID, EventStateIDs EventCategoryID, ObjectType ObjectTypeID, short EventTypeID, DateTime? Time = null, string CustomStatus = null)
        {
            // A null Time and CustomStatus are forwarded as null. Any default for the time is
            // applied by the provider.
            lock (this)
                ((IObjectStatuses)millenniumNet).ObjectStatus_Update(ObjectID, EventCategoryID, ObjectTypeID, EventTypeID, Time, CustomStatus);
        }

        /// <summary>
        /// If ObjectID is an object type of Camera, CameraGroup, CameraTemplate, Door, Elevator Group, Event Parameter/EventFilter,
        /// Floor, FloorGroup or GroupObject then the result will be a tenant ID, otherwise it will return NULL
        /// </summary>
        /// <param name="ObjectID">ID of the object</param>
        /// <param name="ObjectTypeID">Type of the object</param>
        /// <returns>The tenant ID if ObjectTypeID is one of:
        ///  Camera, CameraGroup, CameraTemplate, Door, ElevatorGroup, EventParameter/EventFilter,
        ///  Floor, FloorGroup or GroupObject otherwise NULL</returns>
        public int? Objects_GetAltTenant(int ObjectID, ObjectType ObjectTypeID)
        {
            // A null return is passed back unchanged to the caller.
            lock (this)
                return ((IObjects)millenniumNet).Objects_GetAltTenant(ObjectID, ObjectTypeID);
        }

        /// <summary>
        /// Checks an encoded card number to see if it has expired or not
        /// </summary>
        /// <param name="EncodedCardNumber">Card number</param>
        /// <param name="FacilityCode">Facility code</param>
        /// <returns>True if Card has expired, false otherwise</returns>
        public bool Cards_CheckExpiration(long EncodedCardNumber, short FacilityCode)
        {
            // Both arguments together identify the card being checked.
            lock (this)
                return ((ICards)millenniumNet).Cards_CheckExpiration(EncodedCardNumber, FacilityCode);
        }
        /// <summary>
        /// Gets the list of the card event expiration records.
        /// </summary>
        /// <returns>CardEventExpiration records list</returns>
        public IList<CardEventExpiration> CardEventExpirations_GetList()
        {
            // Takes no filter, so the whole list is returned.
            lock (this)
                return ((ICardEventExpirations)millenniumNet).CardEventExpirations_GetList();
        }

        /// <summary>
        /// Gets the full list of Cardholder CustomField Data
        /// </summary>
        /// <param name="CardholderID">ID of the cardholder</param>
        /// <returns>IList of CardholderCoustomFieldData records</returns>
        public IList<CardholderCustomFieldData> CardholderCustomFieldDatas_GetFullList(int? CardholderID = null)
        {
            // A null CardholderID is forwarded as null.
            lock (this)
                return ((ICardholderCustomFieldDatas)millenniumNet).CardholderCustomFieldDatas_GetFullList(CardholderID);
        }

        /// <summary>
        /// Gets the list of all time period tenants
        /// </summary>
        /// <param name="TimePeriodID">The time period id</param>
        /// <returns>The list of time period tenants</returns>
        public IList<TimePeriodTenant> TimePeriodTenants_GetList(int TimePeriodID)
        {
            // The TimePeriodID is required, unlike the optional filters on the sibling list
            // methods.
            lock (this)
                return ((ITimePeriodTenants)millenniumNet).TimePeriodTenants_GetList(TimePeriodID);
        }

        /// <summary>
        /// Gets a list of time periods
        /// </summary>
        /// <param name="ID">ID to filter results by a particular ID</param>
        /// <param name="OperatorID">Operator ID to filter results based on operator</param>
        /// <returns>List of time periods matching given arguments</returns>
        public IList<DataProvider.Models.MillenniumNet.TimePeriod> TimePeriods_GetList(int? ID = null, int? OperatorID = null)
        {
            // Null filters are forwarded as null.
            lock (this)
                return ((ITimePeriods)millenniumNet).TimePeriods_GetList(ID, OperatorID);
        }

        /// <summary>
        /// Gets a list of time period items
        /// </summary>
        /// <param name="TimePeriodID">ID to filter results by a particular id</param>
        /// <returns>List of Time Period Items matching given arguments</returns>
        public IList<TimePeriodItem> TimePeriodItems_GetList(int? TimePeriodID = null)
        {
            // A null TimePeriodID is forwarded as null.
            lock (this)
                return ((ITimePeriodItems)millenniumNet).TimePeriodItems_GetList(TimePeriodID);
        }

        /// <summary>
        /// Gets a list of Time Period Item Days.
        /// This table provides the day of the week that a Time Period Item 
        /// applies to
        /// </summary>
        /// <param name="TimePeriodItemID">Allows filtering by a single time period item ID</param>
        /// <returns>List of Time Period Item Days matching given arguments</returns>
        public IList<TimePeriodItemDay> TimePeriodItemDays_GetList(int? TimePeriodItemID = null)
        {
            // A null TimePeriodItemID is forwarded as null.
            lock (this)
                return ((ITimePeriodItemDays)millenniumNet).TimePeriodItemDays_GetList(TimePeriodItemID);
        }

        /// <summary>
        ///  Gets a list of Time Period Item Holidays.
        ///  This table provides the holiday of the week that a Time Period Item 
        ///  applies to
        /// </summary>
        /// <param name="TimePeriodItemID">Allows filtering by a single time period ID</param>
        public IList<TimePeriodItemHoliday> TimePeriodItemHolidayLists_GetList(int? TimePeriodItemID = null)
        {
            // The method name carries an extra "Lists" and is forwarded to the provider member of
            // the same name.
            lock (this)
                return ((ITimePeriodItemHolidays)millenniumNet).TimePeriodItemHolidayLists_GetList(TimePeriodItemID);
        }

        /// <summary>
        /// Provides a link between the DCD and Time Period Vacation
        /// </summary>
        /// <param name="TimePeriodID">Allows filtering by a single time period ID</param>
        /// <returns>List of DCD Time Period Vacation records matching given arguments</returns>
        public IList<DCDTimePeriodVacation> DCDTimePeriodVacations_GetList(int? TimePeriodID = null)
        {
            // A null TimePeriodID is forwarded as null.
            lock (this)
                return ((IDCDTimePeriodVacations)millenniumNet).DCDTimePeriodVacations_GetList(TimePeriodID);
        }

        /// <summary>
        /// Gets a list of holidays
        /// </summary>
        /// <param name="ID">Allows filtering of result by a single ID</param>
        /// <param name="OperatorID">Operator ID to filter based on operator login</param>
        /// <returns>List of holidays as given by arguments</returns>
        public IList<DataProvider.Models.MillenniumNet.Holiday> Holidays_GetList(int? ID = null, int? OperatorID = null)
        {
            // Null filters are forwarded as null.
            lock (this)
                return ((IHolidays)millenniumNet).Holidays_GetList(ID, OperatorID);
        }

        /// <summary>
        /// Adds a new custom event to the EventType table.
        /// </summary>
        /// <param name="eventType">The new custom event type to be added.</param>
        public void EventTypes_Add(EventType eventType)
        {
            // Forwards the given event type as is.
            lock (this)
                ((IEventTypes)millenniumNet).EventTypes_Add(eventType);
        }

        /// <summary>
        /// Adds a new row in EventCategory table according to parameter. For being one
        /// row in this table, custom category ID must be negative and equal or bigger than -1 because 
        /// first positive custom category ID must be one and all of the EventCategoryID already exists after the migration from 
        /// Millennium Security 8.0.
        /// </summary>
        /// <param name="eventCategory">Event category will be added to EventCategory table</param>
        /// <exception cref="InvalidOperationException">Throws this exception if custom event category ID same as existed one or not negative</exception>
        public void EventCategories_Add(EventCategory eventCategory)
        {
            // The provider's ID checks and exceptions pass straight through.
            lock (this)
                ((IEventCategories)millenniumNet).EventCategories_Add(eventCategory);
        }

        /// <summary>
        /// Lists customer options.
        /// </summary>
        /// <param name="option">Filters the list to a matching option.</param>
        /// <returns>An IList of the matched records.</returns>
        public IList<GalleLin.DataProvider.Models.MillenniumNet.CustomerOption> CustomerOptions_GetList(GalleLin.Common.CustomerOption? option = null)
        {
            // A null option is forwarded as null.
            lock (this)
                return ((ICustomerOptions)millenniumNet).CustomerOptions_GetList(option);
        }

        /// <summary>
        /// Lists tenants associated with an operator.
        /// </summary>
        /// <param name="OperatorID">Index of the operator to list tenants for.</param>
        /// <returns>An IList of the matched records.</returns>
        public IList<OperatorTenant> OperatorTenants_GetList(int? OperatorID = null)
        {
            // A null OperatorID is forwarded as null.
            lock (this)
                return ((IOperatorTenants)millenniumNet).OperatorTenants_GetList(OperatorID);
        }

        /// <summary>
        /// Lists operators.
        /// </summary>
        /// <param name="ID">Filters the list to a matching ID.</param>
        /// <param name="OperatorID">Filters the list to only those records available to the indicated Operator.</param>
        /// <returns>An IList of the matched records.</returns>
        public IList<Operator> Operators_GetList(int? ID = null, int? OperatorID = null)
        {
            // Null filters are forwarded as null.
            lock (this)
                return ((IOperators)millenniumNet).Operators_GetList(ID, OperatorID);
        }

        /// <summary>
        /// Checks the passed card for a card/clearance threat selection and resultingly returns a threat level if one would be applied.
        /// If no card is supplied then the current global threat levels will be considered
        /// </summary>
        /// <param name="EncodedCardNumber">If nulled assumes the global threat level, otherwise the test is based on the supplied card values.</param>
        /// <param name="FacilityCode">If nulled assumes the global threat level, otherwise the test is based on the supplied card values.</param>
        /// <returns>new ThreatLevelCheckCard records based on internal selection comparisons.</returns>
        public ThreatLevelCheckCard ThreatLevels_CheckCard(long? EncodedCardNumber = null, short? FacilityCode = null)
        {
            // Either argument may be null, and both are forwarded as given.
            lock (this)
                return ((IThreatLevels)millenniumNet).ThreatLevels_CheckCard(EncodedCardNumber, FacilityCode);
        }

        /// <summary>
        /// Lists threat levels
        /// </summary>
        /// <param name="ID">Filters the list to a threat level type.</param>
        /// <returns>An IList of the matched records.</returns>
        public IList<ThreatLevelCurrent> ThreatLevels_GetList(ThreatLevel? ID = null)
        {
            // A null ID is forwarded as null.
            lock (this)
                return ((IThreatLevels)millenniumNet).ThreatLevels_GetList(ID);
        }

        /// <summary>
        /// Updates the referenced threat level based on the parameters supplied.#
        /// Warning: Calling this method will have the effect of also applying the appropriate hardware related commands to the controllers.
        /// </summary>
        /// <param name="ID">Identifies the threat level to change.</param>
        /// <param name="LogoffAll">(optional) Forces a logoff of all cardholders from the system as a result of raising the alarm level.</param>
        /// <param name="IsCurrent">(optional) The new threat level is active assuming a condition is raised to warrant it.</param>
        public void ThreatLevels_Update(ThreatLevel ID, bool? LogoffAll = null, bool? IsCurrent = null)
        {
            // The call may issue controller commands, and those run while this wrapper's lock is
            // held.
            lock (this)
                ((IThreatLevels)millenniumNet).ThreatLevels_Update(ID, LogoffAll, IsCurrent);
        }

        /// <summary>
        /// Registers a result for OperatorCommand executed by an operator
        /// This table will always contains 1000 records which are latest added ones. On each insertion, 
        /// records which are older than 1000 will be deleted.
        /// </summary>
        /// <param name="OperatorID">ID of the logged on operator.</param>
        /// <param name="command">Hardware command ID that is different from -50000.</param>
        /// <param name="ObjectID">Object ID of the object that command apply to</param>
        /// <param name="ObjectTypeID">Object type ID of the object that command apply to</param>
        /// <param name="Result">The result of command. When the Reponse property of command is already HardwareResponses.CommandCompleted, 
        /// this value will be HardwareResponseResults.ResultCommandCompleted. Otherwise, value shall be returning value of the HardwareResultString method.</param>
        public void OperatorCommandResult_Add(int? OperatorID, HardwareCommands command, int ObjectID, ObjectType ObjectTypeID, string Result)
        {
            // The record is built from the arguments while inside the lock. Fields not set here
            // keep their defaults.
            lock (this)
                ((IOperatorCommandResult)millenniumNet).OperatorCommandResult_Add(new OperatorCommandResult()
                {
                    CommandID = command,
                    ObjectID = ObjectID,
                    ObjectTypeID = ObjectTypeID,
                    OperatorID = OperatorID,
                    Result = Result
                });
        }

        /// <summary>
        /// Lists threat level command id.
        /// </summary>
        /// <param name="ThreatLevelID">(Optional)Filters the list to ID of a threat level that command will be executed when correct threat level applied.</param>
        /// <param name="OperatorID">(Optional) Filters the list to list of the ID of Operator which is assigned to relevant threat level.</param>
        /// <returns>An IList of the matched ThreatLevelCommand objects in list.</returns>
        public IList<ThreatLevelCommand> ThreatLevelCommands_GetList(ThreatLevel? ThreatLevelID = null, int? OperatorID = null)
        {
            // Null filters are forwarded as null.
            lock (this)
                return ((IThreatLevelCommands)millenniumNet).ThreatLevelCommands_GetList(ThreatLevelID, OperatorID);
        }

        /// <summary>
        /// Finds a display name by reflection. It calls the provider method named after the object
        /// type, then reads Login for operators and Name for other types. Returns "Unknown" when no
        /// such method or property exists.
        /// </summary>
        public string GetObjectName(int ObjectID, ObjectType ObjectTypeID)
        {
            // System events are answered without any database call.
            if (ObjectTypeID == ObjectType.SystemEvents)
                return "System";

            // Returned when no matching record or property is found.
            string typeName = "Unknown";
            // The enum name is tried as is first, e.g. ObjectType.Intercom2N gives
            // "Intercom2N_GetList". If no such method exists, an "s" is appended, e.g.
            // ObjectType.Operator gives "Operators_GetList".
            string callName = string.Format("{0}_GetList", ObjectTypeID);
            // GetMethod by name alone throws AmbiguousMatchException if the provider type has
            // overloads with this name.
            MethodInfo methodInfo = millenniumNet.GetType().GetMethod(callName)
                ?? millenniumNet.GetType().GetMethod(string.Format("{0}s_GetList", ObjectTypeID));
            if (methodInfo != null)
            {
                // Fills every parameter with its declared default, so the target method's
                // parameters are expected to all be optional.
                object[] parametersArray = methodInfo.GetParameters().Select(p => p.DefaultValue).ToArray();
                // Overwrites the first argument, so the target's first parameter is expected to
                // take the object's ID.
                parametersArray[0] = ObjectID;
                ICollection objectList;
                // Only the reflective call is locked. Iterating the result afterwards runs outside
                // the lock.
                lock (this) objectList = methodInfo.Invoke(millenniumNet, parametersArray) as ICollection;
                // If the call returns something that is not an ICollection, objectList is null and
                // the foreach throws NullReferenceException.
                foreach (object ob in objectList)
                {
                    // The property is looked up on each item's runtime type.
                    PropertyInfo name = ob.GetType().GetProperty(ObjectTypeID == ObjectType.Operator ? "Login" : "Name");
                    // Leaves typeName as "Unknown" when the item has no such property.
                    if (name == null)
                        break;
                    // Only the first item is used. A non-string or null property value makes
                    // typeName null.
                    typeName = name.GetValue(ob) as string;
                    break;
                }
            }
            return typeName;
        }

        /// <summary>
        /// Lists threat level event triggers records.
        /// </summary>
        /// <returns>An IList of the matched ThreatLevelEventTrigger objects in list.</returns>
        public IList<ThreatLevelEventTrigger> ThreatLevelEventTriggers_GetList()
        {
            // Takes no filter, so the whole list is returned.
            lock (this)
                return ((IThreatLevelEventTriggers)millenniumNet).ThreatLevelEventTriggers_GetList();
        }

        /// <summary>
        /// Lists AlarmEventDefinitionHotCommands table data.
        /// </summary>
        /// <param name="AlarmID">Optional property. If AlarmID specified, the retult will list all alarm definitions which assigned to parammeter of AlarmID property, 
        /// if not result will contains all AlarmEventDefinitionHotCommand records in the table</param>
        /// <returns>Result will contains list of AlarmEventDefinitionHotCommandDetailed records</returns>
        public IList<AlarmEventDefinitionHotCommandDetailed> AlarmEventDefinitionHotCommands_GetListDetailed(int? AlarmID = null)
        {
            // A null AlarmID lists every record.
            lock (this)
                return ((IAlarmEventDefinitionHotCommands)millenniumNet).AlarmEventDefinitionHotCommands_GetListDetailed(AlarmID);
        }

        /// <summary>
        /// Checks whether the referred card is valid to use for the requested action with multiple parking controllers
        /// </summary>
        /// <param name="carID">Cardholder ID of the associated car whose clearance information will be checked</param>
        /// <param name="doorID">Door ID of the parking control door where the clearance information of the car will be checked</param>
        /// <param name="doorTypeID">Door Type of the parking control door where the clearance information of the car will be checked</param>
        /// <returns>True if card can open the door, false otherwise</returns>
        public bool CardholderParking_ValidCard(int carID, int doorID, ObjectType doorTypeID)
        {
            // All three arguments are forwarded unchanged.
            lock (this)
                return ((ICardholderParking)millenniumNet).CardholderParking_ValidCard(carID, doorID, doorTypeID);
        }

        /// <summary>
        /// Gets a list of the event categories for changable state events. 
        /// This function will get all EventCategory records where the Editable flag is true.
        /// </summary>
        /// <returns>Returns a list of all of the event categories that can be changed</returns>
        public IList<EventCategory> EventCategories_GetList()
        {
            // Returns whatever list the provider builds.
            lock (this)
                return ((IEventCategories)millenniumNet).EventCategories_GetList();
        }

        /// <summary>
        /// Lists all event types from EventType table
        /// </summary>
        /// <returns>Returns all event types which are defined in the EventTypes table</returns>
        public IList<EventType> EventTypes_GetList()
        {
            // Returns whatever list the provider builds.
            lock (this)
                return ((IEventTypes)millenniumNet).EventTypes_GetList();
        }

        /// <summary>
        /// Adds a new row in OperatorDeviceToken table according to uniq index (OperatorID, DeviceToken).
        /// If there is record which is same with given data on uniq index section, this method will return without throwing any exception.
        /// </summary>
        /// <param name="tokem">OperatorDeviceToken to store</param>
        /// <exception cref="InvalidOperationException">Throws this exception if any wrong data provided on the token</exception>
        public void OperatorDeviceTokens_Add(OperatorDeviceToken tokem)
        {
            // Duplicate handling is left to the provider.
            lock (this)
                ((IOperatorDeviceTokens)millenniumNet).OperatorDeviceTokens_Add(tokem);
        }
        /// <summary>
        /// Gets OperatorDetvideTokens from table for specific operatorID and/or deviceToken
        /// </summary>
        /// <param name="operatorID">Filter Operator ID, default value for this is null and no effect from operator</param>
        /// <param name="deviceToken">Device token filter token, default value for this is null and no effect from device token</param>
        /// <returns>Return IList of records. All records may be assigned to same Operator or NULL for operator. NULL means "for all Operators"</returns>
        public IList<OperatorDeviceToken> OperatorDeviceTokens_GetList(int? operatorID = null, string deviceToken = null)
        {
            // Both filters are optional, and a null filter does not restrict the list.
            lock (this)
                return ((IOperatorDeviceTokens)millenniumNet).OperatorDeviceTokens_GetList(operatorID, deviceToken);
        }
        /// <summary>
        /// Delete OperatorDeviceTokens from table for specific operatorID and/or deviceToken
        /// </summary>
        /// <param name="operatorID">Filter Operator ID, default value for this is null and no effect from operator</param>
        /// <param name="deviceToken">Device token filter token, default value for this is null and no effect from device token</param>
        public void OperatorDeviceTokens_Delete(int? operatorID = null, string deviceToken = null)
        {
            // With both filters null, what gets deleted is decided by the provider.
            lock (this)
                ((IOperatorDeviceTokens)millenniumNet).OperatorDeviceTokens_Delete(operatorID, deviceToken);
        }
    }
}
