/*
 * Queues hardware event messages for one company in a persisted queue and processes them one at a
 * time on a worker thread, which Init starts and Stop ends. Each event gets its object, type and
 * state names from caches backed by the two databases. Its object status is then updated, and it
 * is written with its tenant rows in one history-log transaction. After that it goes to
 * threat-level, alarm, event-time and card processing. A message stays at the head of the queue
 * only while ProcessEvent reports a lost SQL connection, and callers blocked in WaitMessage are
 * woken after each processed event or alarm.
 */
using Microsoft.EntityFrameworkCore.Storage;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using GalleLin.Common;
using GalleLin.DataProvider.Models.MillenniumLog;
using ObjectType = GalleLin.Common.ObjectType;
using GalleLin.ServerCommon;
using GalleLin.ServerCommon.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;

namespace GalleLin.Services.RoutingManager
{
    class CustomerEventProcessor : ICustomerEventProcessor
    {
        public int CompanyID { get; private set; }
        public RMMillenniumLog MillenniumLog { get; private set; }
        public RMMillenniumNet MillenniumNet { get; private set; }
        public ThreatLevelProcessor ThreatLevel { get; private set; }
        public TimePeriodManager TimePeriodManager { get; private set; }

        private readonly ILoggerFactory loggerFactory;
        private readonly IConfiguration configuration;
        private readonly ILogger logger;

        private readonly IServiceProvider serviceProvider;
        /// <summary>
        /// Marker added in WriteTenant so a single-tenant event gets a second list entry; it is
        /// skipped before any tenant row is written.
        /// </summary>
        private const int fakeAltTenant = -1; // Fake Tenant for EventTime filter into TenantFilter

        /// <summary>
        /// Newest event and alarm-history IDs, loaded from the log database in Init and advanced by
        /// RegistryEvent and AlarmNotify; WaitMessage compares callers' IDs against them.
        /// </summary>
        private int lastEventId;
        private int lastAlarmHistoryID;

        private AlarmProcessor alarmProcessor;

        private PersistQueue<HardwareEventMessage> queueEventMessage;

        private CardProcessor cardProcessor;
        private ParkingProcessor parkingProcessor;

        private bool runningFlag;
        private Thread processEventThread;

        /// <summary>
        /// One handle per call currently blocked in WaitMessage; Notify sets all of them, and every
        /// access locks the list itself.
        /// </summary>
        private List<AutoResetEvent> listEvent = new List<AutoResetEvent>();
        /// <summary>
        /// Created signalled, so the first WaitOne in Run returns at once and drains whatever is
        /// already queued; being auto-reset, each Set releases one wait, after which Run empties
        /// the whole queue.
        /// </summary>
        private EventWaitHandle existMessageEvent = new EventWaitHandle(true, EventResetMode.AutoReset);

        private MemoryCache objectNamesCache;
        /// <summary>
        /// Names stay cached until unused for an hour; deleted objects are given a one-minute
        /// window instead by ResetObjectNamesCache.
        /// </summary>
        private MemoryCacheEntryOptions objectNamesCachePolicy = new MemoryCacheEntryOptions().SetSlidingExpiration(TimeSpan.FromHours(1.0));

        /// <summary>
        /// Filled lazily by GetObjectTypeName and never cleared, so the "Unknown ObjectTypeID"
        /// fallback text also stays for the life of the instance.
        /// </summary>
        protected Dictionary<ObjectType, string> typeNamesCache = new Dictionary<ObjectType, string>();

        private StateValueNamesCache stateValueNamesCache = new StateValueNamesCache();

        public CustomerEventProcessor(ILoggerFactory loggerFactory, IServiceProvider serviceProvider, IConfiguration configuration
            , RMMillenniumNet millenniumNet, RMMillenniumLog millenniumLog)
        {
            MillenniumNet = millenniumNet;
            MillenniumLog = millenniumLog;

            this.loggerFactory = loggerFactory;
            this.configuration = configuration;
            this.serviceProvider = serviceProvider;
            this.logger = loggerFactory.CreateLogger<CustomerEventProcessor>();
        }

        internal AlarmProcessor GetAlarmProcessor()
        {
            return alarmProcessor;
        }

        /// <summary>
        /// Must run before Send. It points both accessors at the company's databases, builds the
        /// helper processors with this instance, loads the last IDs and opens the queue, and it
        /// starts the worker thread last so Run finds everything in place. The whole setup runs
        /// under lock(this), the lock RegistryEvent also takes.
        /// </summary>
        internal void Init(int companyID, string databaseName, string hisLogName)
        {
            lock (this)
            {
                CompanyID = companyID;

                objectNamesCache = new MemoryCache(new MemoryCacheOptions() { });

                MillenniumNet.ChangeDatabase(databaseName);
                MillenniumLog.ChangeDatabase(hisLogName);

                TimePeriodManager = new TimePeriodManager(this.loggerFactory, MillenniumNet);
                TimePeriodManager.Init();

                alarmProcessor = new AlarmProcessor(loggerFactory, serviceProvider, configuration, this);
                ThreatLevel = new ThreatLevelProcessor(loggerFactory, serviceProvider, this);
                cardProcessor = new CardProcessor(this);
                parkingProcessor = new ParkingProcessor(this);

                lastEventId = GetLastEventID();
                lastAlarmHistoryID = GetLastAlarmID();

                // The file name contains the company ID, so each company keeps its own persisted
                // backlog.
                queueEventMessage = new PersistQueue<HardwareEventMessage>(loggerFactory, $"RalnerixRoutingManager{companyID}.bin");

                stateValueNamesCache.Init(loggerFactory, MillenniumNet, MillenniumLog, false);

                runningFlag = true;
                processEventThread = new Thread(Run);
                processEventThread.Start();
            }
        }

        /// <summary>
        /// Clears the flag before setting the wake event, so a Run blocked in WaitOne wakes, sees
        /// the flag and exits. It waits up to 15 seconds for the thread, then saves the queue to
        /// its file whether or not the thread has ended.
        /// </summary>
        internal void Stop()
        {
            runningFlag = false;

            existMessageEvent.Set();

            if (!processEventThread.Join(15000))
                logger.LogError("Error stop processEventThread");

            queueEventMessage.Serialize();
        }

        /// <summary>
        /// Enqueues under the queue lock and signals afterwards, so the worker either picks the
        /// message up in its current drain or wakes for it; null throws.
        /// </summary>
        public void Send(HardwareEventMessage Message)
        {
            if (Message == null)
                throw new Exception("CustomerEventProcessor.Send(null");

            lock (queueEventMessage)
            {
                queueEventMessage.Enqueue(Message);
            }

            existMessageEvent.Set();
        }

        internal int GetCountMessages()
        {
            return queueEventMessage.Count;
        }

        /// <summary>
        /// The message is only peeked under the lock and dequeued after processing, so a lost SQL
        /// connection keeps it queued and it is retried once a second. logSqlError is true for the
        /// first failed attempt only, so the error is logged and reported once until a message
        /// succeeds. The SQL error event that ProcessEvent puts at the head is the next one peeked.
        /// </summary>
        private void Run()
        {
            bool  logSqlError = true;

            while (runningFlag)
            {
                try
                {
                    existMessageEvent.WaitOne();
                    while (runningFlag)
                    {
                        HardwareEventMessage message = null;
                        lock (queueEventMessage)
                        {
                            // This break leaves only the drain loop; the outer loop then waits for
                            // the next Set.
                            if (queueEventMessage.Count == 0)
                                break;
                            message = queueEventMessage.Peek();
                        }

                        // A null entry can't be processed, so it is dropped and reporting of SQL
                        // errors is re-armed.
                        if (message == null)
                        { // Wrong message to save
                            logger.LogError($"CustomerEventProcessor.Run() gets null message");
                            queueEventMessage.Dequeue();
                            logSqlError = true;
                        }
                        else if (ProcessEvent(message, logSqlError))
                        {
                            // Waiters wake before the dequeue; lastEventId was already advanced if
                            // RegistryEvent was reached.
                            Notify();
                            queueEventMessage.Dequeue();
                            logSqlError = true;
                        }
                        else
                        { // SQL Exception
                            logSqlError = false;
                            // Lost connection: the message stays queued and later failures are not
                            // logged again.
                            Thread.Sleep(1000);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Logs and goes back to WaitOne, so processing resumes at the next Set.
                    logger.LogError(ex, $"Unhandled exception into CustomerEventProcessor.Run()");
                }
            }
        }

        /// <summary>
        /// Each handle is auto-reset and owned by a single WaitMessage call, so each waiting caller
        /// is released once.
        /// </summary>
        internal void Notify()
        {
            lock (listEvent)
            {
                foreach (var wait in listEvent)
                    wait.Set();
            }
        }

        /// <summary>
        /// Writes the alarm ID and wakes waiters under the list lock that WaitMessage reads it
        /// under.
        /// </summary>
        public void AlarmNotify(int AlarmHistoryID)
        {
            lock (listEvent)
            {
                lastAlarmHistoryID = AlarmHistoryID;
                Notify();
            }
        }

        /// <summary>
        /// Long-poll for callers that pass the last event and alarm IDs they saw. If either is
        /// already behind, it returns the current IDs at once; otherwise it blocks until Notify or
        /// the timeout, then returns the current IDs. Example: (100, 7) while lastEventId is 101
        /// returns (101, 7) immediately; (101, 7) waits.
        /// </summary>
        internal LastAlarmEvent WaitMessage(int EventID, int AlarmHistoryID, TimeSpan timeout)
        {
            LastAlarmEvent messageID;

            AutoResetEvent waitHandler;
            lock (listEvent)
            {
                if (EventID<lastEventId || AlarmHistoryID<lastAlarmHistoryID)
                {
                    return new LastAlarmEvent() {EventID = lastEventId, AlarmHistoryID = lastAlarmHistoryID};
                }
                    
                // The handle is registered inside the lock where the IDs were compared, so a
                // Notify after the check can't be missed.
                waitHandler = new AutoResetEvent(false);
                listEvent.Add(waitHandler);
            }

            // Waits outside the lock; holding it would block Notify and AlarmNotify.
            waitHandler.WaitOne(timeout);

            lock (listEvent)
            {
                // Removes the handle whether it was woken or timed out.
                listEvent.Remove(waitHandler);
                messageID = new LastAlarmEvent() { EventID = lastEventId, AlarmHistoryID = lastAlarmHistoryID };
            }

            return messageID;
        }

        /// <summary>
        /// Releases every current waiter early; each returns the IDs as they stand.
        /// </summary>
        internal void CancelWaitMessage()
        {
            Notify();
        }

        /// <summary>
        /// Returns false only when the exception chain holds a SqlException with an error of class
        /// 20 or higher. Every other outcome returns true, other exceptions included, so the
        /// message is dequeued. Steps run in this order: names and details, object status,
        /// registration (which sets EventID), then threat level, alarms, the event-time check and
        /// card processing; CheckEventTime copies the EventID into its events.
        /// </summary>
        protected bool ProcessEvent(HardwareEventMessage Message, bool logSqlError)
        { // return true - process is correct, return false - if SQL Exception
            var SQLConnection = true; // false if SQL connection is lost
            try
            {
                logger.LogInformation("Receive {0}", Message);

                // Builds "type:id", plus ",type:id" for the origin when OriginTypeID is nonzero;
                // e.g. object type 5, ID 12 with origin type 3, ID 4 gives "5:12,3:4", which
                // CheckEventTime parses later.
                if (string.IsNullOrEmpty(Message.ParentInfo))
                {
                    Message.ParentInfo=$"{(int)Message.ObjectTypeID}:{Message.ObjectID}";
                    if (Message.OriginTypeID != 0)
                        Message.ParentInfo += $",{(int)Message.OriginTypeID}:{Message.OriginID}"; 
                }

                var Event = new EventObject();
                Event.Init(Message);
                Event.ObjectTypeName = GetObjectTypeName(Event.ObjectTypeID);

                // A name from the message is kept; otherwise it is looked up by ID, and an ID of 0
                // or less gets "Unknown".
                if (Event.ObjectName == null)
                {
                    if (Event.ObjectID > 0)
                        Event.ObjectName = GetObjectName(Event.ObjectID, Event.ObjectTypeID); 
                    else
                        Event.ObjectName = "Unknown";
                }

                // Runs after this event's own name is resolved; audit-log events for added,
                // updated or deleted objects refresh the cached name for later events.
                UpdateObjectNamesCache(Event);

                if (Event.OriginName == null && Event.OriginID > 0)
                    Event.OriginName = GetObjectName(Event.OriginID, Event.OriginTypeID); 

                stateValueNamesCache.SetStateValue(Event);

                // Cardholder custom fields go into AdditionalInfo, from the object when it is a
                // cardholder and otherwise from the origin.
                if (Event.ObjectTypeID == ObjectType.Cardholder) 
                    Event.AppendDetail(GetCardholderInfo(Event.ObjectID));
                else if (Event.OriginTypeID == ObjectType.Cardholder) 
                    Event.AppendDetail(GetCardholderInfo(Event.OriginID));

                parkingProcessor.RegistryCardInfo(Event);

                // Update State BEFORE RegistryEvent = Event based on new state.
                UpdateObjectStatus(Event, null);
                
                RegistryEvent(MillenniumNet, MillenniumLog, Event);

                ThreatLevel.Check(Event);
                alarmProcessor.Process(Event);
                CheckEventTime(Event);

                cardProcessor.RegistryCardInfo(Event);
            }
            catch (Exception ex)
            {
                // Starts true, so only a severe SqlException found by walking InnerException can
                // turn it false.
                SQLConnection = true;
                Exception exSQL;
                for (exSQL = ex; exSQL != null && !(exSQL is Microsoft.Data.SqlClient.SqlException); exSQL = exSQL.InnerException) { }
                if (exSQL != null)
                    foreach (Microsoft.Data.SqlClient.SqlError sqlError in (exSQL as Microsoft.Data.SqlClient.SqlException).Errors)
                    {
                        // Class 20 and above are fatal SQL Server errors that end the connection.
                        if (sqlError.Class >= 20)
                        {
                            SQLConnection = false;
                            break;
                        }
                    }

                if (SQLConnection==false)
                {
                    // On the first failure, a SystemNT SQL-error event carrying the exception text
                    // is put at the head of the queue, ahead of the failed message.
                    if (logSqlError)
                    {
                        var e = new HardwareEventMessage();
                        e.CompanyID = CompanyID;
                        e.ObjectTypeID = ObjectType.SystemNT;
                        e.ObjectID = 1;
                        e.StateValueID=new GalleLin.Common.EventStateValue.SoftwareConfiguration(GalleLin.Common.EventStateValue.SoftwareConfiguration.ValueIDs.GeneralSQL);
                        e.AdditionalInfo = ex.Message;
                        lock (queueEventMessage)
                        {
                            queueEventMessage.EnqueueFirst(e);
                        }
                    }

                }
                else
                {
                    // Other exceptions are always logged; this value only feeds the logging check
                    // below.
                    logSqlError = true;
                }
                if (logSqlError)
                    logger.LogError(ex, "Unexpected exeption in CustomerEventProcessor for {0}", Message);
            }

            return SQLConnection;
        }

        /// <summary>
        /// Writes the event and its tenant rows in one history-log transaction and sets lastEventId
        /// only after the commit. If a write throws, the transaction is disposed uncommitted and
        /// lastEventId keeps its old value.
        /// </summary>
        public int RegistryEvent(RMMillenniumNet sqlAccess, RMMillenniumLog sqlHisLog, EventObject fullMessage)
        {
            lock (this)
            {
                using (IDbContextTransaction Trans = sqlHisLog.BeginTransaction())
                {
                    var eventID = WriteToHisLog(sqlHisLog, fullMessage);

                    fullMessage.EventID = eventID;
                    WriteTenant(sqlAccess, sqlHisLog, fullMessage);

                    Trans.Commit();

                    lastEventId = eventID;
                    return lastEventId;
                }
            }
        }

        /// <summary>
        /// Audit-log and log events leave object state alone. Other events store the state ID, the
        /// value ID narrowed to short, and the event time; Convert.ToInt16 throws OverflowException
        /// for a value outside the short range.
        /// </summary>
        public void UpdateObjectStatus(EventObject fullMessage, string AdditionalInfo)
        {
            if (fullMessage.StateValueID.StateID == GalleLin.Common.EventStateIDs.AuditLog ||
                 fullMessage.StateValueID.StateID == GalleLin.Common.EventStateIDs.Log)
                return;

            MillenniumNet.ObjectStatus_Update(fullMessage.ObjectID, fullMessage.StateValueID.StateID,
                fullMessage.ObjectTypeID, Convert.ToInt16(fullMessage.StateValueID.ValueID), fullMessage.Time, AdditionalInfo);
        }

        /// <summary>
        /// Maps sentinel values to nulls: an Undefined origin type, an origin ID or card number of
        /// 0 or less, and a facility code below 0. Tenants become a comma list, e.g. [3, 8] gives
        /// "3,8", and null gives "". Events_Add's result becomes the event ID in RegistryEvent.
        /// </summary>
        private int WriteToHisLog(RMMillenniumLog sqlHisLog, EventObject fullMessage)
        {
            var hisLogEvent = new Event
            {
                EventCategoryID = fullMessage.StateValueID.StateID,
                EventID = Convert.ToInt16(fullMessage.StateValueID.ValueID),
                EventName = fullMessage.CustomText,
                OriginTypeID = fullMessage.OriginTypeID == ObjectType.Undefined ? default(ObjectType?) : fullMessage.OriginTypeID,
                OriginID = fullMessage.OriginID <= 0 ? default(int?) : fullMessage.OriginID,
                OriginName = fullMessage.OriginName,
                ObjectTypeID = fullMessage.ObjectTypeID,
                InstanceID = fullMessage.ObjectID,
                InstanceName = fullMessage.ObjectName,
                EncodedCardNumber = fullMessage.CardNumber <= 0 ? default(long?) : fullMessage.CardNumber,
                FacilityCode = fullMessage.FacilityCode < 0 ? default(short?) : fullMessage.FacilityCode,
                ParentInfo = fullMessage.ParentInfo,
                AdditionalInfo = fullMessage.AdditionalInfo,
                HardwareTypeID = fullMessage.HardwareTypeID,
                EventDate = fullMessage.Time,
                EventTimeOffset = fullMessage.TimeOffset,
                Tenants = (fullMessage.Tenants==null)? "": string.Join(",", fullMessage.Tenants)
            };

            return sqlHisLog.Events_Add(hisLogEvent);
        }

        /// <summary>
        /// An empty or null list becomes [0]. A single tenant gets a second entry: the object's
        /// alternate tenant, or the fake -1 when that is missing, 0 or the same tenant. Duplicates
        /// and the fake are skipped, so [5] with alternate 9 writes 5 and 9, while [5] with
        /// alternate 5 writes only 5.
        /// </summary>
        private void WriteTenant(RMMillenniumNet sqlAccess, RMMillenniumLog sqlHisLog, EventObject fullMessage)
        {
            List<int> TenantList = fullMessage.Tenants;
            if (TenantList == null || TenantList.Count == 0)
            {
                // Tenants list is empty. Wrong routingTemplate? Use tenant 0.
                logger.LogWarning("Tenants list is empty {0}", fullMessage);
                TenantList = new List<int>();
                TenantList.Add(0);
            }
            
            if (TenantList.Count == 1)
            { 
                // Add second Tenant for EventTime optimization
                var altTenant = MillenniumNet.Objects_GetAltTenant(fullMessage.ObjectID, fullMessage.ObjectTypeID) ?? 0;
                if (altTenant == 0 || altTenant == TenantList.First())
                    altTenant = fakeAltTenant; // Fake Tenant for EventTime filter into TenantFilter
                // When the event had one tenant, this adds to the event's own Tenants list, which
                // the later processors see.
                TenantList.Add(altTenant);
            }

            foreach (int tenant in TenantList.Distinct())
            {
                if (tenant == fakeAltTenant) 
                    continue;  // Skip fake Tenant for EventTime filter into TenantFilter
                sqlHisLog.Tenants_Add(fullMessage.EventID, tenant);
            }
        }

        /// <summary>
        /// Returns null for IDs of 0 or less, which AppendDetail ignores. Otherwise it joins
        /// "Field=Value" lines with newlines, giving an empty string when there are no custom
        /// fields.
        /// </summary>
        private string GetCardholderInfo(int CardHoderID)
        {
            if (CardHoderID <= 0)
                return null;

            StringBuilder sb = new StringBuilder();
            foreach (GalleLin.DataProvider.Models.MillenniumNet.CardholderCustomFieldData field in MillenniumNet.CardholderCustomFieldDatas_GetFullList(CardHoderID))
            {
                if(sb.Length>0)
                    sb.Append("\n");
                sb.AppendFormat("{0}={1}", field.Field, field.Value);
            }

            return sb.ToString();
        }

        private int GetLastEventID()
        {
            return MillenniumLog.Events_GetLastID();
        }

        /// <summary>
        /// If the event time differs from the local clock by more than
        /// InvalidTimeMinTimeDifference, each "type:id" in ParentInfo whose type has a clock
        /// attribute gets an event copy. The copy is retargeted at that object, given the
        /// attribute's invalid-time state and sent to the alarm processor. A missing or unparsable
        /// setting leaves the threshold at zero, so any nonzero difference triggers. A parse
        /// failure logs once and skips the remaining entries.
        /// </summary>
        private void CheckEventTime(EventObject fullMessage)
        {
            TimeSpan.TryParse(configuration["InvalidTimeMinTimeDifference"], out TimeSpan InvalidTimeMinTimeDifference);

            if (fullMessage.ParentInfo != null)
            {
                if ((DateTime.Now - fullMessage.Time).Duration() > InvalidTimeMinTimeDifference)
                {
                    try
                    {
                        string[] messageParentInfo = fullMessage.ParentInfo.Split(',');
                        foreach (string parentInfo in messageParentInfo)
                        {
                            // Splits on ':' and space, dropping empty parts, so "5:12" and "5: 12"
                            // both give ["5", "12"].
                            string[] pair = parentInfo.Split(": ".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                            ObjectType currentTypeID = (ObjectType)(int.Parse(pair[0]));
                            int ObjectID = int.Parse(pair[1]);

                            var attribute = AttributeHelper.GetClockAttribute(currentTypeID);
                            if (attribute != null)
                            {
                                var Event = new EventObject();
                                Event.Init(fullMessage);
                                Event.NeedSingle = true;

                                // The copy keeps the EventID under which the original was
                                // registered.
                                Event.EventID = fullMessage.EventID;
                                Event.ObjectID = ObjectID;
                                Event.ObjectTypeID = currentTypeID;
                                Event.ObjectTypeName = GetObjectTypeName(Event.ObjectTypeID);
                                Event.ObjectName = GetObjectName(Event.ObjectID, Event.ObjectTypeID);
                                Event.StateValueID = attribute.InvalidTimeStateValue;
                                stateValueNamesCache.SetStateValue(Event);
                                alarmProcessor.Process(Event);
                            }
                        }
                    }
                    catch (Exception)
                    {
                        logger.LogError("Invalid Parent Info in {0}", fullMessage);
                    }
                }
            }
        }

        private int GetLastAlarmID()
        {
            return MillenniumLog.AlarmHistory_GetLastID();
        }

        /// <summary>
        /// Keys are "ObjectID.TypeID", e.g. object 12 of type 5 is "12.5". True removes the entry
        /// at once; false re-sets an existing entry with a one-minute sliding expiry, so it stays
        /// readable briefly.
        /// </summary>
        internal void ResetObjectNamesCache(int ObjectID, ObjectType ObjectTypeID, bool bResetCache)
        {
            string CacheKey = string.Format("{0}.{1}", ObjectID, (int)ObjectTypeID);

            if (!bResetCache)
            {
                if (objectNamesCache.TryGetValue(CacheKey, out string objectName))
                {
                    var cachePolicy = new MemoryCacheEntryOptions().SetSlidingExpiration(TimeSpan.FromMinutes(1.0));
                    objectNamesCache.Set(CacheKey, objectName, cachePolicy);
                }
            }
            else
                objectNamesCache.Remove(CacheKey);
        }

        /// <summary>
        /// Checks the cache before the database. Card types are not cached and are looked up on
        /// every call. A database exception returns "Unknown &lt;type name&gt; ID=&lt;id&gt;"
        /// without caching, so the next call tries again.
        /// </summary>
        internal string GetObjectName(int ObjectID, ObjectType ObjectTypeID)
        {
            string CacheKey = string.Format("{0}.{1}", ObjectID, (int)ObjectTypeID);
            if(! objectNamesCache.TryGetValue(CacheKey, out String objectName))
            {
                try
                {
                    objectName = MillenniumNet.GetObjectName(ObjectID, ObjectTypeID);

                    switch (ObjectTypeID)
                    {
                        case ObjectType.AccessCard:
                        case ObjectType.VisitorAccessCard:
                            break; // Don't cache the names of these object types as callers need to handle the "null" possibility.
                        default:
                            objectNamesCache.Set(CacheKey, objectName, objectNamesCachePolicy);
                            break;
                    }
                }
                catch (Exception ex)
                {
                    objectName = $"Unknown {GetObjectTypeName(ObjectTypeID)} ID={ObjectID}";
                    logger.LogError(ex, "Unhandled exception into GetObjectName({0},{1})", ObjectID, ObjectTypeID);
                }
            }
           
            return objectName;
        }

        /// <summary>
        /// Overwrites the cached name with the one-hour sliding policy without touching the
        /// database.
        /// </summary>
        internal void SetObjectName(int ObjectID, ObjectType ObjectTypeID, String objectName)
        {
            string CacheKey = string.Format("{0}.{1}", ObjectID, (int)ObjectTypeID);
            objectNamesCache.Set(CacheKey, objectName, objectNamesCachePolicy);
        }

        /// <summary>
        /// Only audit-log events count. The value ID's text is matched to the first ObjectType, in
        /// enum order, whose name is a case-insensitive prefix of it, and the rest must be exactly
        /// Added, Updated or Deleted. E.g. "AccessCardDeleted", if AccessCard matches first, leaves
        /// the suffix "Deleted".
        /// </summary>
        internal void UpdateObjectNamesCache(EventObject fullMessage)
        {
            if (fullMessage.StateValueID.StateID != GalleLin.Common.EventStateIDs.AuditLog)
                return;

            string enumValue = fullMessage.StateValueID.ValueID.ToString();
            ObjectType currentTypeID = Array.Find(
                Enum.GetValues(typeof(ObjectType)).Cast<ObjectType>().ToArray(),
                t => enumValue.StartsWith(t.ToString(), StringComparison.OrdinalIgnoreCase));
            
            if(currentTypeID != ObjectType.Undefined)
            {
                string enumPostfix = enumValue.Substring(currentTypeID.ToString().Length);

                switch (enumPostfix)
                {
                    case "Added":
                    case "Updated":
                        if (fullMessage.ObjectName != null)
                        {
                            SetObjectName(fullMessage.ObjectID, currentTypeID, fullMessage.ObjectName);
                        }
                        else
                        {
                            // Added or Updated without a name drops the entry, so the next
                            // GetObjectName reloads it.
                            ResetObjectNamesCache(fullMessage.ObjectID, currentTypeID, true);
                        }
                        break;
                    case "Deleted":
                        // Deleted keeps the name readable for about a minute more.
                        ResetObjectNamesCache(fullMessage.ObjectID, currentTypeID, false);
                        break;
                }
            }
        }

        internal void ResetStateValueNamesCache()
        {
            stateValueNamesCache.Reset();
        }

        /// <summary>
        /// The log database is queried once per type, and the result is stored even when it falls
        /// back to "Unknown ObjectTypeID = &lt;type&gt;".
        /// </summary>
        internal string GetObjectTypeName(ObjectType ObjectTypeID)
        {
            if (!typeNamesCache.TryGetValue(ObjectTypeID, out string objectTypeName))
            {
                objectTypeName = MillenniumLog.ObjectTypes_GetList(ObjectTypeID).FirstOrDefault()?.Name;
                if(string.IsNullOrEmpty(objectTypeName))
                {
                    objectTypeName = $"Unknown ObjectTypeID = {ObjectTypeID}"; 
                }
                typeNamesCache.Add(ObjectTypeID, objectTypeName);
            }
            return objectTypeName;
        }
    }
}
