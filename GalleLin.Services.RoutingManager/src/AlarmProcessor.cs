/*
 * Turns incoming events into alarms and routes those alarms to operators for one customer's event
 * processor. Alarm definitions, acknowledgement settings, hot commands and threat-level triggers
 * are loaded from the database into in-memory lookups. Certain audit events reload those lookups
 * or drop the routing cache instead of being processed. Every other event first resets older
 * alarms on the same object and state category. It is then matched against definitions keyed by
 * event category and type, filtered by object, group, event source, time period and duplicates,
 * and handed to an AlarmObject. Several methods lock the EventProcessor instance around the shared
 * alarm collections.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using GalleLin.Common;
using GalleLin.Common.Integration;
using GalleLin.Common.Messages;
using GalleLin.DataProvider;
using GalleLin.DataProvider.Models.MillenniumNet;

namespace GalleLin.Services.RoutingManager
{
    /// <summary>
    /// Locks are taken on the shared EventProcessor object, so these sections also serialize
    /// against any other code locking that same instance. C# locks are re-entrant, which lets
    /// LoadDefinition call LoadThreatLevelEventTriggers while already holding the lock.
    /// </summary>
    internal class AlarmProcessor
    {
        private readonly ILoggerFactory loggerFactory;
        private ILogger logger;
        private readonly IServiceProvider serviceProvider;
        private readonly IConfiguration configuration;

        // Время активности событий
        private readonly TimePeriodManager timePeriodManager;

        // Шаблоны динамических задач для установки
        private readonly Dictionary<Tuple<EventStateIDs, short>, List<AlarmDefinition>> alarmTemplatesByEventDictionary = new Dictionary<Tuple<EventStateIDs, short>, List<AlarmDefinition>>();
        /// <summary>
        /// Holds only definitions whose IsAlarm is true, keyed by definition ID. When definitions
        /// reload, active alarms are matched back to this map by their AlarmSettingID.
        /// </summary>
        private readonly Dictionary<int, AlarmDefinition> alarmTemplatesByIDDictionary = new Dictionary<int, AlarmDefinition>();

        /// <summary>
        /// Maps an event ID to its threat level. GetEventThreat reads it and yields the default
        /// ThreatLevel for IDs that are not present.
        /// </summary>
        private readonly Dictionary<int, ThreatLevel> ThreatLevelEventTriggers = new Dictionary<int, ThreatLevel>();

        // Точки доступа к данным
        internal ICustomerEventProcessor EventProcessor { get; private set; }

        internal RMMillenniumLog SqlHisLog { get; private set; }

        internal RMMillenniumNet SqlAccess { get; private set; }

        // Активные тревоги

        private readonly Dictionary<int, AlarmObject> activeAlarms = new Dictionary<int, AlarmObject>();

        /// <summary>
        /// Holds alarms that a later event on the same object and state category can still reset.
        /// ResetOldAlarm removes an entry once it is reset, while activeAlarms keeps the alarm
        /// until it is unregistered.
        /// </summary>
        private readonly HashSet<AlarmObject> alarmSet = new HashSet<AlarmObject>();

        internal Dictionary<int, AlarmDefinition> AlarmTemplates
        {
            get { return alarmTemplatesByIDDictionary; }
        }

        // Routing templates
        private Dictionary<int, IList<RoutingTemplatesTarget>> routingTargetCache = new Dictionary<int, IList<RoutingTemplatesTarget>>();
        private readonly SmtpNotify smtpNotify;
        private readonly PushNotify pushNotify;

        /// <summary>
        /// LoadDefinition runs before active alarms are restored from the log, so the template
        /// lookups are already filled when restored alarms are loaded and their timers checked.
        /// </summary>
        internal AlarmProcessor(ILoggerFactory loggerFactory, IServiceProvider serviceProvider, IConfiguration configuration, ICustomerEventProcessor eventProcessor)
        {
            // Инициализируем ссылки на уровень данных
            EventProcessor = eventProcessor;
            SqlHisLog = eventProcessor.MillenniumLog;
            SqlAccess = eventProcessor.MillenniumNet;
            timePeriodManager = eventProcessor.TimePeriodManager;
            this.loggerFactory = loggerFactory;
            this.serviceProvider = serviceProvider;
            this.configuration = configuration;
            logger = loggerFactory.CreateLogger<AlarmProcessor>();

            smtpNotify = new SmtpNotify(loggerFactory, eventProcessor);
            pushNotify = new PushNotify(loggerFactory, eventProcessor, serviceProvider);

            // Загружаем описание из БД
            LoadDefinition();

            var activeAlarmsList = SqlHisLog.Alarms_GetActiveList();
            foreach (var a in activeAlarmsList)
            {
                var alarm = new AlarmObject(loggerFactory, configuration, this);
                alarm.Load(a);
                RegActiveAlarm(alarm);
                // Each restored alarm is registered and its timers are checked once. An alarm that
                // ends up in the Deleted state is erased immediately.
                alarm.CheckTimers();
                if (alarm.AlarmState == AlarmState.Deleted)
                    alarm.Erase();
            }
        }

        // Hotkeys

        private void loadHotCommands(AlarmDefinition alarmDefinition)
        {
            var alarmEventId = alarmDefinition.ID;
            var primaryAlarmHotCommandId = alarmDefinition.HotCommandID;

            // The definition's linked hot commands become its list. When the definition also names
            // a primary hot command (ID above zero), the first command fetched by that ID is
            // inserted at index 0, so it leads the list.
            var primaryAlarmHotKey = SqlAccess.AlarmEventDefinitionHotCommands_GetListDetailed(alarmEventId)
                .Select(d => new HotCommand
                {
                    ID = d.HotCommandID,
                    TenantID = d.TenantID,
                    Name = d.Name,
                    Description = d.Description,
                    GlobalHardwareTypeID = d.GlobalHardwareTypeID,
                    ObjectTypeID = d.ObjectTypeID,
                    ObjectID = d.ObjectID,
                    CommandID = d.CommandID
                }).ToList();

            if (primaryAlarmHotCommandId > 0)
            {
                var primaryCommand = SqlAccess.HotCommands_GetList(primaryAlarmHotCommandId).FirstOrDefault();
                primaryAlarmHotKey.Insert(0, primaryCommand);
            }

            alarmDefinition.HotCommands = primaryAlarmHotKey;
        }

        /// <summary>
        /// Rebuilds the trigger map from scratch under the lock. If several rows share an EventID,
        /// the last one wins, because the indexer overwrites earlier entries.
        /// </summary>
        public void LoadThreatLevelEventTriggers()
        {
            lock (EventProcessor)
            {
                ThreatLevelEventTriggers.Clear();
                var ThreatLevelEventTriggersList = SqlAccess.ThreatLevelEventTriggers_GetList();
                foreach (var elem in ThreatLevelEventTriggersList)
                {
                    int key = elem.EventID;
                    ThreatLevel value = elem.ThreatLevelID;
                    ThreatLevelEventTriggers[key] = value;
                }
            }
        }

        /// <summary>
        /// Rebuilds both template lookups and reattaches active alarms to the new definitions. The
        /// three list reads happen before the lock is taken; hot commands and threat triggers are
        /// still read inside it.
        /// </summary>
        internal void LoadDefinition()
        {
            // Загружаем описание из БД
            var definitions = SqlAccess.AlarmEventDefinitions_GetList();
            var acknowledgements = SqlAccess.AcknowledgementTemplates_GetList();
            var ackMessages = SqlAccess.AlarmAckMessages_GetList();

            lock (EventProcessor)
            {
                alarmTemplatesByEventDictionary.Clear();
                alarmTemplatesByIDDictionary.Clear();

                LoadThreatLevelEventTriggers();

                foreach (var definition in definitions)
                {
                    var alarmDefinition = new AlarmDefinition(definition);

                    var acknowledgementTemplateID = definition.AcknowledgementTemplateID;

                    // A definition with no matching acknowledgement template keeps the settings
                    // the AlarmDefinition constructor gave it. The ack message is looked up only
                    // when a template is found.
                    var template = acknowledgements.Where(item => item.ID == acknowledgementTemplateID).FirstOrDefault();
                    if (template != null)
                    {
                        alarmDefinition.Acknowledgements = template.Acknowledgements;
                        alarmDefinition.PrimaryTime = template.PrimaryTime;
                        alarmDefinition.SecondaryTime = template.SecondaryTime;
                        alarmDefinition.ActiveAlarmClear = template.ActiveAlarmClear;
                        alarmDefinition.AutoAlarmClear = template.AutoAlarmClear;
                        alarmDefinition.CommentRequired = template.CommentRequired;

                        var AlarmAckMessagesID = template.AlarmAckMessagesID;
                        var alarmAckMessage = ackMessages.Where(item => item.ID == AlarmAckMessagesID).FirstOrDefault();
                        if (alarmAckMessage != null)
                        {
                            alarmDefinition.Message = alarmAckMessage.Message;
                        }
                    }

                    // Загружаем горячие клавиши для данного события
                    loadHotCommands(alarmDefinition);

                    // Definitions are grouped by the (event category, event type) pair, the same
                    // pair Process builds from an event's StateID and ValueID. One event can
                    // therefore match several definitions.
                    var key = Tuple.Create(alarmDefinition.EventCategoryID, alarmDefinition.EventTypeID);
                    if (!alarmTemplatesByEventDictionary.TryGetValue(key, out var definitionList))
                    {
                        definitionList = new List<AlarmDefinition>();
                        alarmTemplatesByEventDictionary.Add(key, definitionList);
                    }
                    definitionList.Add(alarmDefinition);

                    // Dictionary.Add throws on a repeated ID, so IDs must be unique among
                    // definitions marked as alarms.
                    if (alarmDefinition.IsAlarm)
                    {
                        alarmTemplatesByIDDictionary.Add(alarmDefinition.ID, alarmDefinition);
                    }
                }

                // A copy of the values is iterated so the loop stays valid even if Erase changes
                // activeAlarms. Alarms whose definition is gone, or is no longer an alarm, are
                // erased; the rest re-parse the new definition.
                foreach (var alarm in new List<AlarmObject>(activeAlarms.Values))
                {
                    if (AlarmTemplates.TryGetValue(alarm.AlarmSettingID, out var definition))
                        alarm.ParseDefinition(definition);
                    else
                        alarm.Erase();
                }
            }
        }

        /// <summary>
        /// Обработка сообщения
        /// </summary>
        internal void Process(EventObject fullMessage)
        {
            // Configuration-type audit values only reload definitions, and user-related ones only
            // drop the routing cache; neither goes on to template matching. Any other audit value,
            // and every non-audit event, falls through to template processing.
            if (fullMessage.StateValueID.StateID == EventStateIDs.Audit)
            {
                switch ((EventStateValue.AuditState.ValueIDs)fullMessage.StateValueID.ValueID)
                {
                    case EventStateValue.AuditState.ValueIDs.ConfigurationChange:
                    case EventStateValue.AuditState.ValueIDs.HardwareChange:
                    case EventStateValue.AuditState.ValueIDs.GroupChange:
                    case EventStateValue.AuditState.ValueIDs.AlarmDefinitionChange:
                    case EventStateValue.AuditState.ValueIDs.CommonConfigChange:
                    case EventStateValue.AuditState.ValueIDs.TimePeriodChange:
                    case EventStateValue.AuditState.ValueIDs.AcknowledgementTemplateChange:
                    case EventStateValue.AuditState.ValueIDs.AlarmAckMessageChange:
                    case EventStateValue.AuditState.ValueIDs.HotCommandChange:
                    case EventStateValue.AuditState.ValueIDs.ThreatLevelChange:
                    case EventStateValue.AuditState.ValueIDs.ScheduleChange:
                    case EventStateValue.AuditState.ValueIDs.TenantChange:
                        LoadDefinition();
                        return;
                    case EventStateValue.AuditState.ValueIDs.UserChange:
                    case EventStateValue.AuditState.ValueIDs.UserGroupChange:
                    case EventStateValue.AuditState.ValueIDs.UserRoleChange:
                        ResetRoutingTargetCache();
                        return;
                }
            }

            ///////////////////////////
            // Обработка по шаблонам //
            ///////////////////////////
            ResetOldAlarm(fullMessage);
            // Older alarms are reset before matching, so a new event first clears alarms for its
            // object and state category and may then raise a fresh one. The value ID is converted
            // to short for the key; Convert.ToInt16 throws OverflowException for values outside
            // the short range.
            var key = Tuple.Create(fullMessage.StateValueID.StateID, Convert.ToInt16(fullMessage.StateValueID.ValueID));
            if (!alarmTemplatesByEventDictionary.TryGetValue(key, out List<AlarmDefinition> eventTemplateList))
                return;

            foreach (var alarmDefinition in eventTemplateList)
            {
                var templObjectType = alarmDefinition.ObjectTypeID;
                var templObjectId = alarmDefinition.ObjectID;
                if (templObjectType == ObjectType.Group)
                {
                    // Group templates match through group membership. The groups containing the
                    // event's object are fetched, with hardware type forced to 0 for controller
                    // events. Each membership whose global object type and group ID equal the
                    // template's triggers processing, with GroupID set on the event first.
                    var hwType = fullMessage.ObjectTypeID == ObjectType.Controller ? 0 : fullMessage.HardwareTypeID;
                    var groups = SqlAccess.GroupObjects_GetByObjectID(fullMessage.ObjectID, fullMessage.ObjectTypeID, hwType);

                    foreach (var g in groups)
                    {
                        if (alarmDefinition.GlobalObjectTypeID != g.GlobalObjectTypeID || templObjectId != g.GroupID) continue;

                        fullMessage.GroupID = templObjectId;
                        Process(fullMessage, alarmDefinition);
                    }
                }
                else
                {
                    if (templObjectType != fullMessage.ObjectTypeID)
                        continue;

                    // A template ObjectID of 0 acts as a wildcard. For example, a template of the
                    // same object type with ObjectID 0 matches events from every such object,
                    // while ObjectID 7 matches only object 7.
                    if (templObjectId == 0 || fullMessage.ObjectID == templObjectId)
                        Process(fullMessage, alarmDefinition);
                }
            }
        }

        /// <summary>
        /// Подтверждение тревоги
        /// </summary>
        internal void AlarmAcknowledge(CommandMessage Message)
        {
            lock (EventProcessor) // параметр "Message" изменяется вне ф-ии и не блокируется здесь
            {
                // The comment is taken by casting the Comment entry of AdditionalParameters to
                // string. An alarm ID that is not active is ignored.
                var comment = (string)Message.AdditionalParameters[CommandMessage.AdditionalParametersEnum.Comment];
                var alarmID = Message.ObjectID;
                var alarm = GetActiveAlarm(alarmID);
                if (alarm != null)
                {
                    alarm.Acknowledge(comment);
                }
            }
        }

        /// <summary>
        /// Удаление тревоги
        /// </summary>
        internal void AlarmDelete(CommandMessage Message)
        {
            lock (EventProcessor) // параметр "Message" изменяется вне ф-ии и не блокируется здесь
            {
                var alarmID = Message.ObjectID;
                // Alarm ID 0 means delete every active alarm. The alarms are first copied into a
                // list so deleting them does not disturb enumeration of activeAlarms, and each is
                // deleted with true; a single alarm is deleted with false.
                if (alarmID == 0)
                {
                    var list = new List<AlarmObject>();
                    foreach (var alarm in activeAlarms)
                        list.Add(alarm.Value);

                    foreach (var alarm in list)
                        alarm.Delete(true);
                }
                else
                {
                    var alarm = GetActiveAlarm(alarmID);
                    if (alarm != null)
                    {
                        alarm.Delete(false);
                    }
                }
            }
        }

        // Регистрация и "разрегистрация" тревоги в очереди на обработку
        internal void RegActiveAlarm(AlarmObject alarmObject)
        {
            lock (EventProcessor)
            {
                // Dictionary.Add throws if an alarm with the same AlarmID is already registered.
                // Every registered alarm also enters alarmSet, so later events can reset it.
                activeAlarms.Add(alarmObject.AlarmID, alarmObject);
                alarmSet.Add(alarmObject);
            }
        }

        internal void UnRegActiveAlarm(AlarmObject alarmObject)
        {
            lock (EventProcessor)
            {
                activeAlarms.Remove(alarmObject.AlarmID);
                alarmSet.Remove(alarmObject);
            }
        }

        internal AlarmObject GetActiveAlarm(int AlarmID)
        {
            lock (EventProcessor)
            {
                if (activeAlarms.TryGetValue(AlarmID, out AlarmObject alarm))
                    return alarm;
                else
                    return null;
            }
        }

        /// <summary>
        /// Returns true only when the event is an alarm message flagged as single and an active
        /// alarm already exists with the same object, object type, state, value and definition ID.
        /// Otherwise duplicates are allowed.
        /// </summary>
        private bool NeedSkipAlarm(EventObject fullMessage, AlarmEventDefinition alarmDefinition)
        {
            var skipTheAlarm = false;
            if (fullMessage.AlarmMessageFlag && fullMessage.NeedSingle) // попадание по тревоге и флаг "только одна тревога" (для того же алгоритма + того же элемента)
            {
                var alarmDefinitionID = alarmDefinition.ID;
                skipTheAlarm = activeAlarms.Values.Any(item => item.ObjectID == fullMessage.ObjectID &&
                                                               item.ObjectTypeID == fullMessage.ObjectTypeID &&
                                                               item.StateValueID.StateID == fullMessage.StateValueID.StateID &&
                                                               item.StateValueID.ValueID == fullMessage.StateValueID.ValueID &&
                                                               item.AlarmSettingID == alarmDefinitionID);
            }
            return skipTheAlarm;
        }

        //Обработка шаблона события
        private void Process(EventObject fullMessage, AlarmDefinition alarmDefinition)
        {
            var eventSourceTypeID = alarmDefinition.EventSourceObjectTypeID;
            var eventSourceID = alarmDefinition.EventSourceID;
            // When the template names an event source (non-zero type), an event from a different
            // origin is still accepted if its comma-separated ParentInfo contains the source
            // written as type:id. For example, source type 5 with ID 12 gives 5:12, which matches
            // ParentInfo 3:1,5:12 but not 5:120.
            if (eventSourceTypeID != 0 && (eventSourceTypeID != fullMessage.OriginTypeID || eventSourceID != fullMessage.OriginID))
            {
                var source = $"{(int)eventSourceTypeID}:{eventSourceID}";
                if (String.IsNullOrEmpty(fullMessage.ParentInfo.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).FirstOrDefault(item => item == source)))
                    return;
            }

            var alarmObject = new AlarmObject(loggerFactory, configuration, this);
            alarmObject.Init(fullMessage, alarmDefinition);

            // Only alarm messages go through the time-period and duplicate checks and are added to
            // alarmSet. A null TimePeriodID is passed as 0, and the period is checked against the
            // event's first tenant.
            if (alarmObject.AlarmMessageFlag)
            {
                if (!timePeriodManager.IsActive(alarmDefinition.TimePeriodID ?? 0, fullMessage.HardwareTypeID, fullMessage.LocalTime, fullMessage.Tenants[0]) || NeedSkipAlarm(fullMessage, alarmDefinition))
                    return; // в данный момент нужно пропустить тревогу

                alarmSet.Add(alarmObject);
            }

            // Non-alarm events reach DoTrigger without the time-period and duplicate checks.
            alarmObject.DoTrigger();
        }

        private void ResetOldAlarm(EventObject Message)
        {
            lock (EventProcessor)
            {
                // A snapshot array is iterated because matching alarms are removed from alarmSet
                // inside the loop. Matching uses object, object type and state category but not
                // the value, so an event with any value in the same category resets the alarm.
                foreach (var alarm in alarmSet.ToArray()) // thread safe
                {
                    var alarmResetCondition = alarm.ObjectID == Message.ObjectID &&
                                              alarm.ObjectTypeID == Message.ObjectTypeID &&
                                              alarm.StateValueID.StateID == Message.StateValueID.StateID;

                    if (alarmResetCondition)
                    {
                        alarm.Reset();
                        alarmSet.Remove(alarm);
                    }
                }
            }
        }

        // Формирование списка диспетчеров для рассылки тревоги
        internal void WriteRouting(AlarmObject fullMessage)
        {
            // Builds one XML fragment without a declaration: a Root element holding one row per
            // AlarmID and OperatorID pair. Email and push notifications are sent for each row
            // written.
            var routingOk = false;

            var sb = new StringBuilder();
            var xmlSettings = new XmlWriterSettings
            {
                OmitXmlDeclaration = true
            };
            var writer = XmlWriter.Create(sb, xmlSettings);

            writer.WriteStartElement("Root");

            if (fullMessage.RoutingTemplate.Count == 0)
            {
                logger.LogWarning("RoutingTemplate not found for {0}", fullMessage);
            }

            // Точек может быть несколько и по каждой из них может быть несколько целей
            foreach (var routingTemplateID in fullMessage.RoutingTemplate)
            {
                // Targets are cached per routing template. An inactive template caches an empty
                // list, so it is not queried again until ResetRoutingTargetCache runs. First()
                // throws if no template has this ID.
                if (!routingTargetCache.TryGetValue(routingTemplateID, out var routingTargetList))
                {
                    var template = SqlAccess.RoutingTemplates_GetList(routingTemplateID).First();

                    routingTargetList = template.IsActive ? SqlAccess.RoutingTemplatesTargets_GetList(routingTemplateID) : new List<RoutingTemplatesTarget>();

                    routingTargetCache.Add(routingTemplateID, routingTargetList);
                }

                foreach (var targetItem in routingTargetList)
                {
                    var timePeriodID = targetItem.TimePeriodID;

                    if (!timePeriodManager.IsActive(timePeriodID, fullMessage.HardwareTypeID, fullMessage.Tenants)) continue; // Если период не активен, то пропускаем запись

                    var operatorID = targetItem.OperatorID;
                    var routingLevel = targetItem.RoutingLevelID;

                    // Если это первичное событие или потерянное (§Ошибка пропуска потерянных значительного события в РМ·)
                    var firstEvent = routingLevel == fullMessage.RoutingLevel && fullMessage.AckCount == 0;
                    // A target is routed only when its level equals the alarm's routing level and
                    // the alarm has no acknowledgements, and the alarm is either Ready or Lost on
                    // a Significant target. For example, a Lost alarm at level Significant with
                    // AckCount 0 reaches Significant targets, but a Lost alarm at any other level
                    // does not.
                    var lostEvent = fullMessage.AlarmState == AlarmState.Lost && routingLevel == RoutingLevel.Significant;
                    var needRouting = firstEvent && (fullMessage.AlarmState == AlarmState.Ready || lostEvent);

                    if (!needRouting)
                        continue;

                    writer.WriteStartElement("row");
                    writer.WriteAttributeString("AlarmID", fullMessage.AlarmID.ToString());
                    writer.WriteAttributeString("OperatorID", operatorID.ToString());
                    writer.WriteEndElement();
                    routingOk = true;

                    // Широковещательная рассылка операторам
                    smtpNotify.Notify(operatorID, fullMessage);
                    pushNotify.Notify(operatorID, fullMessage);
                }
            }

            writer.WriteEndElement();
            writer.Close();
            // The routing log is written only if at least one row was added, so an alarm with no
            // eligible targets leaves no routing record.
            if (routingOk)
            {
                SqlHisLog.Routing_AddXml(sb.ToString());
            }
        }

        public ThreatLevel GetEventThreat(int ID)
        {
            lock (EventProcessor)
            {
                // TryGetValue sets res to the default ThreatLevel when the ID has no trigger.
                ThreatLevelEventTriggers.TryGetValue(ID, out var res);
                return res;
            }
        }

        internal void ResetRoutingTargetCache()
        {
            // A new dictionary is assigned rather than the old one cleared, so the next
            // WriteRouting call reloads targets from the database.
            routingTargetCache = new Dictionary<int, IList<RoutingTemplatesTarget>>();
        }
    }
}
