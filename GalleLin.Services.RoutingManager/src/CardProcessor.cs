/*
 * Handles card events for one customer. A card number on a controller event can trigger a reload
 * of enrollment device cards. A card number from any other object is stored as that object's
 * status and queued as a registry command for it. The set of event kinds that count as
 * card-expiration events is loaded lazily from the database and cached until a matching audit
 * event clears it.
 */
using System;
using System.Collections.Generic;
using Microsoft.Extensions.Logging;
using GalleLin.Common;
using GalleLin.Common.Messages;
using GalleLin.DataProvider;
using GalleLin.DataProvider.Models.MillenniumNet;

namespace GalleLin.Services.RoutingManager
{
    internal class CardProcessor
    {
        protected readonly RMMillenniumNet ElvetiaNet;
        protected readonly int CompanyID;
        protected readonly CustomerEventProcessor EventProcessor;
        /// <summary>
        /// Null means not loaded yet; IsExpirationEvent fills it on first use.
        /// </summary>
        private HashSet<KeyValuePair<EventStateIDs, short>> expirationEventsCache;

        public CardProcessor(CustomerEventProcessor customerEventProcessor)
        {
            EventProcessor = customerEventProcessor;
            ElvetiaNet = customerEventProcessor.MillenniumNet;
            CompanyID = customerEventProcessor.CompanyID;
        }

        /// <summary>
        /// Регистрация карты в БЗ Считывателей
        /// </summary>
        /// <param name="fullMessage"></param>
        public void RegistryCardInfo(EventObject fullMessage)
        {
            // если это регистр/перестановка карты
            if (fullMessage.CardNumber > 0) // Link = { 193, ObjectType.Contoller, 0, ObjectType.Reader, 0, 0, 0, 0 },
            {
                // если событие с Контроллера, то нам нужно разослать НВ карты
                if (fullMessage.ObjectTypeID == ObjectType.Controller)
                {
                    // проверяем - у нас с такой картой уже было событие UpdateCardExpiration?
                    if (IsExpirationEvent(fullMessage) && ElvetiaNet.Cards_CheckExpiration(fullMessage.CardNumber, fullMessage.FacilityCode))
                    {
                        // The reload is requested only when the event kind is a configured
                        // expiration event and the database check for this card number and
                        // facility code returns true.
                        var enrollDevicesToReloadCards = new CommandMessage
                        {
                            CompanyID = CompanyID,
                            CommandID = HardwareCommands.EnrollDeviceCardsReload,
                            ObjectID = 0,
                            ObjectType = ObjectType.Controller,
                            SenderID = 0
                        };
                        CommandProcessor.Instance.SendCommandMessage(enrollDevicesToReloadCards);
                    }
                }
                else // инфу о новом номере карты положим в объект
                {
                    var statusMessage = new EventObject();
                    statusMessage.ObjectID = fullMessage.ObjectID;
                    statusMessage.ObjectTypeID = fullMessage.ObjectTypeID;
                    // The status is set to Idle with the card number as text. The registry command
                    // carries the facility code and card number joined by a dash, e.g. facility 10
                    // and card 4521 give 10-4521.
                    statusMessage.StateValueID = new EventStateValue.EnrollDevice.ControlStatus(EventStateValue.EnrollDevice.ControlStatus.ValueIDs.Idle);
                    EventProcessor.UpdateObjectStatus(statusMessage, fullMessage.CardNumber.ToString());

                    //добавляем команду для обновления номера карты в Считывателе
                    ElvetiaNet.OperatorCommandResult_Add(null, HardwareCommands.EnrollDeviceRegistry, fullMessage.ObjectID, fullMessage.ObjectTypeID, $"{fullMessage.FacilityCode}-{fullMessage.CardNumber}");
                }
            }
            else
            {
                // Events without a positive card number are only checked for the audit value that
                // invalidates the expiration cache.
                ResetCardExpirationEventsCache(fullMessage);
            }
        }

        internal void ResetCardExpirationEventsCache(EventObject fullMessage)
        {
            if (fullMessage.StateValueID.StateID == EventStateIDs.Audit
                && Convert.ToInt32(fullMessage.StateValueID.ValueID) == (int)EventStateValue.AuditState.ValueIDs.EventsForCardExpirationConfigurationUpdated)
            {
                expirationEventsCache = null;
            }
        }

        private bool IsExpirationEvent(EventObject fullMessage)
        {
            if (expirationEventsCache == null)
            {
                // The set is built fully before being assigned to the field, keyed by (event
                // category, event type) pairs.
                var loadedEvents = new HashSet<KeyValuePair<EventStateIDs, short>>();
                foreach (var expirationEvent in ElvetiaNet.CardEventExpirations_GetList())
                {
                    loadedEvents.Add(new KeyValuePair<EventStateIDs, short>(expirationEvent.EventCategoryID, expirationEvent.EventTypeID));
                }
                expirationEventsCache = loadedEvents;
            }

            // The event's state and value IDs form the lookup pair; Convert.ToInt16 throws
            // OverflowException for a value outside the short range.
            return expirationEventsCache.Contains(new KeyValuePair<EventStateIDs, short>(fullMessage.StateValueID.StateID, Convert.ToInt16(fullMessage.StateValueID.ValueID)));
        }
    }
}
