/*
 * Applies threat-level changes and pushes their effects out. Check looks up a card and, on a
 * match, changes level with the cardholder as the cause; Switch changes to a chosen level with an
 * operator as the cause. Both go through Update, which stores the level, sends a card-refresh
 * command, then each door-group command set for that level, notifies user sessions and publishes a
 * threat-level status event. Every command send blocks until it completes, so the commands go out
 * one after another in that order.
 */
using System;
using System.Linq;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using GalleLin.Common;
using GalleLin.DataProvider.Models.MillenniumNet;
using GalleLin.ServerCommon;
using GalleLin.ServerCommon.Interfaces;
using GalleLin.ServerCommon.Models;

namespace GalleLin.Services.RoutingManager
{
    internal class ThreatLevelProcessor
    {
        private RMMillenniumNet millenniumNet;
        private IServiceProvider serviceProvider;
        private ILogger logger;
        private ICustomerEventProcessor eventProcessor;

        internal ThreatLevelProcessor(ILoggerFactory loggerFactory,
            IServiceProvider serviceProvider, ICustomerEventProcessor eventProcessor)
        {
            this.serviceProvider = serviceProvider;
            this.eventProcessor = eventProcessor;
            this.millenniumNet = eventProcessor.MillenniumNet;
            logger = loggerFactory.CreateLogger<ThreatLevelProcessor>();
        }

        internal void Check(EventObject fullMessage)
        {
            if (fullMessage.CardNumber == -1)
            {
                // A card number of -1 means a PIN is being requested, so no card lookup is done.
                return; //requestPIN state
            }

            // A facility code of zero or less is passed as null instead of the code, so
            // FacilityCode 0 sends only the card number to the lookup.
            ThreatLevelCheckCard row = millenniumNet.ThreatLevels_CheckCard(
                fullMessage.CardNumber,
                (fullMessage.FacilityCode > 0)
                    ? (short?)fullMessage.FacilityCode
                    : null);
            if (row != null)
            {
                // The cardholder ID, not an operator, becomes the origin of the status event
                // Update publishes.
                int objectID = row.CardholderID;
                Update(row, objectID, ObjectType.Cardholder);
            }
        }

        public void Switch(ThreatLevel threatLevel, int operatorID,
            ObjectType objectTypeID)
        {
            ThreatLevelCurrent row =
                millenniumNet.ThreatLevels_GetList(threatLevel).FirstOrDefault();
            // Switching to the level that is already current does nothing, so no commands are sent
            // again.
            if (row != null && !row.IsCurrent)
            {
                Update(row, operatorID, objectTypeID);
            }
        }

        /// <summary>
        /// ObjectID and ObjectTypeID name whoever caused the change: the cardholder from Check or
        /// the operator from Switch. They are used only as the event's origin and parent info.
        /// </summary>
        private void Update(ThreatLevelBase threatRow, int ObjectID,
            ObjectType ObjectTypeID)
        {
            ThreatLevel tlID = threatRow.ID;
            string tlName = threatRow.Name;
            bool logoffAll = threatRow.LogoffAll;
            logger.LogInformation("Changed thread level to {0}", tlName);
            // The new level is stored before card refresh and door commands are sent, so the
            // controllers reload against it.
            millenniumNet.ThreatLevels_Update(tlID, null, true);
            // Wait blocks here, so if the refresh command throws, Update stops before any door
            // command, session notice or status event.
            sendUpdateAccessLevelsCommand();
            // Each configured command is sent to its door group in the order the list returns,
            // waiting for each one before the next.
            foreach (ThreatLevelCommand command in
                millenniumNet.ThreatLevelCommands_GetList(tlID))
            {
                HardwareCommands doorCmd = command.CommandID;
                sendDoorCommand(doorCmd, command.GroupID);
            }

            try
            {
                IUserSession us =
                    serviceProvider.GetService(typeof(IUserSession)) as IUserSession;
                // The returned task is not awaited, so failures inside it are not caught here; the
                // catch only covers a missing service or a synchronous throw.
                us.ThreadLevelChanged(new ThreadLevelChanged
                {
                    CompanyID = eventProcessor.CompanyID,
                    CurrentLevel = tlID,
                    LogoffAll = logoffAll
                }).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                logger.LogError(e, "this.GetFullName() UserSession interface is failed");
            }

            // ParentInfo joins the numeric object type and ID, so a type value of 5 and ID 42 give
            // "5:42". The status value is the threat level ID cast by number to
            // ThreatLevelStatus.ValueIDs.
            HardwareEventMessage fullMessage =
                new HardwareEventMessage
                {
                    CompanyID = eventProcessor.CompanyID,
                    StateValueID = new EventStateValue.ThreatLevelStatus((EventStateValue.ThreatLevelStatus.ValueIDs)tlID),
                    ObjectID = 1,
                    ObjectTypeID = ObjectType.Version,
                    ParentInfo = $"{(int)ObjectTypeID}:{ObjectID}",
                    OriginID = ObjectID,
                    OriginTypeID = ObjectTypeID,
                    Tenants = new System.Collections.Generic.List<int> { 0 }
                };
            eventProcessor.Send(fullMessage);
        }

        private void sendUpdateAccessLevelsCommand()
        {
            CommandMessage message = new CommandMessage
            {
                CompanyID = eventProcessor.CompanyID,
                CommandID = HardwareCommands.RefreshCards,
                ObjectID = 0,
                ObjectType = ObjectType.Controller,
                SenderID = 0
            };
            // The command processor is resolved from the service provider on each send rather than
            // kept in a field.
            var commandProcessor = serviceProvider.GetService<ICommandProcessor>();
            commandProcessor.SendCommandMessage(message).Wait();
        }

        private void sendDoorCommand(HardwareCommands doorCmd, int doorGroupID)
        {
            CommandMessage message = new CommandMessage
            {
                CommandID = doorCmd,
                CompanyID = eventProcessor.CompanyID,
                GroupType = GlobalHardwareType.ObjectGroup,
                ObjectID = doorGroupID,
                ObjectType = ObjectType.Door,
                SenderID = 0
            };
            var commandProcessor = serviceProvider.GetService<ICommandProcessor>();
            commandProcessor.SendCommandMessage(message).Wait();
        }
    }
}
