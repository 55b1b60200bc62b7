using Microsoft.Extensions.DependencyInjection;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using GalleLin.Common;
using GalleLin.DataProvider.Interfaces;
using GalleLin.DataProvider.Interfaces.MillenniumLog;
using GalleLin.DataProvider.Models.MillenniumLog;
using Microsoft.EntityFrameworkCore.Storage;

namespace GalleLin.Services.RoutingManager
{
    /// <summary>
    /// Serializes every call into the MillenniumLog data provider behind a lock on this instance.
    /// The provider is reached only through casts to its narrower interfaces, so the injected
    /// object must implement each of them, or the cast throws InvalidCastException.
    /// </summary>
    public class RMMillenniumLog
    {
        /// <summary>
        /// Records the last name passed to ChangeDatabase. No method shown here reads it back.
        /// </summary>
        private string databaseName;
        /// <summary>
        /// Held for the life of this instance and shared by every method. All access from these
        /// wrappers goes through lock (this).
        /// </summary>
        IMillenniumLog millenniumLog;

        /// <summary>
        /// Registered as transient, so each resolution gets its own wrapper and lock. Two wrappers
        /// over the same provider do not serialize against each other.
        /// </summary>
        public RMMillenniumLog(IMillenniumLog millenniumLog)
        {
            this.millenniumLog = millenniumLog; 
        }

        /// <summary>
        /// Changes the customer database to operate against using the new connection name. The connection is previously created and stored though this call.
        /// </summary>
        /// <param name="databaseName">The new database/customer record to target. Data returned from calls made after this call with the 'Now' suffix will be </param>
        /// <remarks>This call is not thread safe and must not be called simultaneously with any other. All connnection for any client on any thread will be changed.</remarks>
        public void ChangeDatabase(string databaseName)
        {
            ((ICustomerDatabase)millenniumLog).ChangeDatabase(databaseName);
            // Assigned only after the provider call returns, so if ChangeDatabase throws, the
            // stored name keeps its old value. This method takes no lock, so callers must keep
            // other calls out while it runs.
            this.databaseName = databaseName;
        }

        /// <summary>
        /// Reads the last (most current) state for the given Alarm.
        /// </summary>
        /// <param name="AlarmID">ID of the alarm to look up.</param>
        /// <returns>State of the last change for the identified Alarm.</returns>
        public AlarmState AlarmHistory_GetLastState(int AlarmID)
        {
            // Locks on this, so any outside code that locks the same instance also blocks every
            // database call here.
            lock (this)
                return ((IAlarmHistory)millenniumLog).AlarmHistory_GetLastState(AlarmID);
        }

        /// <summary>
        /// Adds a new alarm, including the associated log in the alarm history that the alarm was added.
        /// </summary>
        /// <param name="EventID">ID of the associated event</param>
        /// <param name="AlarmStateID">The current state of the alarm</param>
        /// <param name="AlarmSettingsID">The settings being followed for the alarm</param>
        /// <param name="RoutingLevelID">The routing level (indicating completness of routing) that the alarm is currently at.</param>
        /// <param name="AckCount">The number of acknowledgement left</param>
        /// <param name="Acknowlegements">The number of acknowledgements already completed for this alarm</param>
        /// <param name="Comments">Comments currently set for the alarm</param>
        /// <param name="CameraTemplateID">Camera template the alarm is set to display</param>
        /// <param name="GroupID">Group object ID</param>
        /// <returns>The affected alarm ID</returns>
        public AlarmAdded Alarms_Add(int EventID, AlarmState AlarmStateID, int AlarmSettingsID, RoutingLevel RoutingLevelID, byte AckCount,
            byte Acknowlegements, string Comments, int CameraTemplateID, int? GroupID = null)
        {
            // The add and its history entry run as one provider call inside the lock. No other
            // call on this wrapper can interleave between them.
            lock (this)
                return ((IAlarms)millenniumLog).Alarms_Add(EventID, AlarmStateID, AlarmSettingsID, RoutingLevelID, AckCount, Acknowlegements, Comments, 
                    CameraTemplateID, GroupID);
        }

        /// <summary>
        /// Updates an existing alarm, including the associated log in the alarm history that the alarm was updated.
        /// </summary>
        /// <param name="AlarmID">ID of the alarm to update.</param>
        /// <param name="AlarmStateID">The current state of the alarm</param>
        /// <param name="RoutingLevelID">The routing level (indicating completness of routing) that the alarm is currently at.</param>
        /// <param name="AckCount">The number of acknowledgement left.</param>
        /// <param name="Acknowlegements">The number of acknowledgements already completed for this alarm.</param>
        /// <param name="Comments">Comments currently set for the alarm.</param>
        /// <returns>The affected alarm ID.</returns>
        public int Alarms_Update(int AlarmID, GalleLin.Common.AlarmState AlarmStateID, RoutingLevel RoutingLevelID, byte AckCount,
            byte Acknowlegements, string Comments)
        {
            // Returns the provider's result unchanged.
            lock(this)
                return ((IAlarms)millenniumLog).Alarms_Update(AlarmID, AlarmStateID, RoutingLevelID, AckCount, Acknowlegements, Comments);
        }

        /// <summary>
        /// Lists only the most recent version of alarm records that are considered to be active. This returned 
        /// record list therefore has the the following implications:
        ///   - Alarms that were acknowledged or have automatically returned to normal state will not be listed.
        ///   - Unlike other get calls, if a single alarm is logged with multiple states, this call only returned the last known state.
        /// </summary>
        /// <param name="AlarmSettingsID">Filters the list to the indicated alarm settings.</param>
        /// <returns>An IList of the matching active records.</returns>
        public IList<ActiveAlarm> Alarms_GetActiveList(int? AlarmSettingsID = null)
        {
            // Passing null for AlarmSettingsID forwards null, so no settings filter is applied.
            lock (this)
                return ((IAlarms)millenniumLog).Alarms_GetActiveList(AlarmSettingsID);
        }

        /// <summary>
        /// Registers and stores a new routing assignment to an operator, using XML serialization of the IRouting as input.
        /// </summary>
        /// <param name="xml">Serialized XML input string of the IRouting object.</param>
        public void Routing_AddXml(string xml)
        {
            // The XML string is passed through unparsed, so malformed input fails inside the
            // provider.
            lock (this)
                ((IRoutings)millenniumLog).Routing_AddXml(xml);
        }
        /// <summary>
        /// The lock is held only while the transaction is created. Later calls on the returned
        /// transaction run outside it, and the caller owns disposing it.
        /// </summary>
        public IDbContextTransaction BeginTransaction()
        {
            // Takes the same lock as every other call, so opening a transaction waits for any call
            // in progress.
            lock (this)
                return ((ICommonDb)millenniumLog).BeginTransaction();
        }
        /// <summary>
        /// Returns the provider's value unchanged.
        /// </summary>
        public int Events_Add(Event addEvent)
        {
            lock (this)
                return ((IEvents)millenniumLog).Events_Add(addEvent);
        }
        /// <summary>
        /// Forwards the event and tenant pair as given. Any check that the event exists is left to
        /// the provider.
        /// </summary>
        public void Tenants_Add(int EventID, int TenantID)
        {
            lock (this)
                ((ITenants)millenniumLog).Tenants_Add(EventID, TenantID);
        }
        /// <summary>
        /// Returns the last ID of event which is stored in Event table
        /// </summary>
        public int Events_GetLastID()
        {
            // Reading the last ID and then adding an event are separate locked calls, so another
            // add can land between them.
            lock (this)
                return ((IEvents)millenniumLog).Events_GetLastID();
        }
        /// <summary>
        /// Same pattern as Events_GetLastID: the value can be stale by the time the caller uses it.
        /// </summary>
        public int AlarmHistory_GetLastID()
        {
            lock (this)
                return ((IAlarmHistory)millenniumLog).AlarmHistory_GetLastID();
        }

        /// <summary>
        /// Lists object types
        /// </summary>
        /// <param name="ID">Filters the list to an object type, which is stored in ObjectType table.</param>
        /// <returns>An IList of the matching object types.</returns>
        public IList<GalleLin.DataProvider.Models.MillenniumLog.ObjectType> ObjectTypes_GetList(Common.ObjectType? ID = null)
        {
            // A null ID forwards null, so no type filter is applied.
            lock (this)
                return ((IObjectTypes)millenniumLog).ObjectTypes_GetList(ID);
        }

        /// <summary>
        /// Removes a routing assignment from an operator, if the operator had previously lock a certain alarm.
        /// </summary>
        /// <param name="AlarmID">Identifies the alarm to be unlocked.</param>
        /// <param name="OperatorID">Identifies the operator. If the lock on the alarm is held by another operator this method will throw an exception.</param>
        public void Routing_Delete(int AlarmID, int OperatorID)
        {
            // An exception from the provider propagates through the lock statement and the lock is
            // still released.
            lock (this)
                ((IRoutings)millenniumLog).Routing_Delete(AlarmID, OperatorID);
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
            // Negative and duplicate ID rules are enforced by the provider, and its exception
            // passes straight through.
            lock (this)
                ((IEventCategories)millenniumLog).EventCategories_Add(eventCategory);
        }
        /// <summary>  
        /// Lists Routings   
        /// </summary>  
        /// <returns>An IList input of the routing records.</returns>
        public IList<Routing> Routing_GetList()
        {
            // Returns whatever list the provider builds, with no copy made here.
            lock (this)
                return ((IRoutings)millenniumLog).Routing_GetList();   
        }
        /// <summary>
        /// Adds a new custom event to the EventType table.
        /// </summary>
        /// <param name="eventType">The new custom event type to be added.</param>
        public void EventTypes_Add(EventType eventType)
        {
            // Forwards the given event type as is.
            lock (this)
                ((IEventTypes)millenniumLog).EventTypes_Add(eventType);
        }
        /// <summary>
        /// Deletes the last custom event from the ObjectStatus table. Alleriberite from version 8 of Millennium Security, 
        /// all custom event ID always be negative. Releation rule between EventType or ObjectStatus and EventCategoryID will 
        /// be negative is, last custom event ID to be always equal to custome event ID -1. 
        /// Otherwise, this method will give exception.
        /// </summary>
        public void EventTypes_Delete()
        {
            // Takes no argument, so which row is removed is decided entirely by the provider.
            lock (this)
                ((IEventTypes)millenniumLog).EventTypes_Delete();
        }
        /// <summary>
        /// Lists all event types from EventType table
        /// </summary>
        /// <returns>Returns all event types which are defined in the EventTypes table</returns>
        public IList<EventType> EventTypes_GetList()
        {
            // Returns whatever list the provider builds.
            lock (this)
                return ((IEventTypes)millenniumLog).EventTypes_GetList();
        }
        /// <summary>
        /// Deletes last event category from ObjectStatus table.
        /// </summary>
        public void EventCategories_Delete()
        {
            // Takes no argument, so the provider decides which category is removed.
            lock (this)
                ((IEventCategories)millenniumLog).EventCategories_Delete();
        }
        /// <summary>
        /// Lists event categories
        /// </summary>
        /// <returns>Returns all event categories</returns>
        public IList<EventCategory> EventCategories_GetList()
        {
            // Returns whatever list the provider builds.
            lock (this)
                return ((IEventCategories)millenniumLog).EventCategories_GetList();
        }
    }
}
