using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using GalleLin.Common;
using GalleLin.Communicators.DcdCommunicator.Driver;

namespace GalleLin.Communicators.DcdCommunicator
{
    /// <summary>
    /// A command while one controller carries it out: its priority, the event that reports it,
    /// the notes gathered on the way (AdditionalInfo) and the packets it sends.
    /// </summary>
    internal class CommandMessageEx : CommandMessageID
    {
        /// <summary>
        /// Six levels, a larger value going first: the controller's priority queue and locks have
        /// one slot per level. Normal and Immediate are the levels of status reads made by a poll
        /// and by an operator.
        /// </summary>
        public enum PriorityEnum
        {
            CardDownload = 0,
            CardsUpdate = 1,
            FullDownload = 2,
            FirmareDownload = 3,
            CardUpdate = 4,
            OperatorCommand = 5,

            Normal = FullDownload,
            Immediate = OperatorCommand,
        }

        private readonly ControllerObject controllerObject;
        private bool startEventEnabled = true;
        private bool startEventSent;
        private bool checkControllerStatus = true;

        /// <summary>
        /// Set by a full download to the controller's polling token, so stopping the polling also
        /// stops the download.
        /// </summary>
        public CancellationToken cancellationToken;

        public CommandMessageEx(CommandMessageID cmnd, ControllerObject controllerObject)
        {
            initCmnd(cmnd);
            ID = cmnd.ID;
            AffectedCardholders = cmnd.AffectedCardholders;
            this.controllerObject = controllerObject;
            Priority = PriorityEnum.FullDownload;

            var now = DateTime.Now;
            eventMessage = new HardwareEventMessage
            {
                CompanyID = cmnd.CompanyID,
                ObjectID = cmnd.ObjectID,
                ObjectTypeID = cmnd.ObjectType,
                OriginID = cmnd.SenderID,
                OriginTypeID = ObjectType.User,
                Time = now,
                TimeOffset = controllerObject.GetTimeOffset(now),
                Tenants = new List<int>(1) { controllerObject.Config.TenantID },
                ParentInfo = string.Format("{0}:{1}", (int)ObjectType.DCDSite, controllerObject.ID),
            };
        }

        public PriorityEnum Priority { get; set; }

        /// <summary>
        /// The event that reports this command. Handlers set its StateValueID to the first value
        /// of the command's triple (Starting/Command = 3k+1); SendEvent moves it to Completed
        /// (3k+2) or Failed (3k+3).
        /// </summary>
        public HardwareEventMessage eventMessage { get; }

        public AdditionalInfo AdditionalInfo { get; } = new AdditionalInfo();

        /// <summary>
        /// For commands the controller makes for itself: no Starting event goes out for them.
        /// </summary>
        public void DisableStartEvent()
        {
            startEventEnabled = false;
        }

        /// <summary>
        /// Site downloads and status reads go on while the site is offline.
        /// </summary>
        public void ClearCheckControllerStatus()
        {
            checkControllerStatus = false;
        }

        /// <summary>
        /// Throws ControllerObjectOffline when the site is not online, unless the check was
        /// cleared. With checkDevice the command's own device must be online too.
        /// </summary>
        public void CheckOnlineStatus(bool checkDevice)
        {
            if (!checkControllerStatus)
            {
                return;
            }
            if (!controllerObject.IsOnline)
            {
                throw new ControllerObjectOffline();
            }
            if (checkDevice && ObjectID > 0 && !controllerObject.IsDeviceOnline(ObjectID, ObjectType))
            {
                throw new DCDObjectException(string.Format("{0} is offline", DcdCommunicator.Instance.DeviceMap.GetObjectName(ObjectID, ObjectType)));
            }
        }

        /// <summary>
        /// Sends the command's event for the given stage. Starting goes out once, with the first
        /// packet or where a handler sends it itself; info, when given, replaces AdditionalInfo.
        /// A command whose handler set no state value (one it does not handle) sends none.
        /// </summary>
        public Task SendEvent(EventType type, string info = null)
        {
            if (eventMessage.StateValueID == null)
            {
                return Task.CompletedTask;
            }
            if (type == EventType.Starting)
            {
                if (!startEventEnabled || startEventSent)
                {
                    return Task.CompletedTask;
                }
                startEventSent = true;
            }
            var em = eventMessage.Clone();
            em.Time = DateTime.Now;
            em.TimeOffset = controllerObject.GetTimeOffset(em.Time);
            if (info != null)
            {
                em.AdditionalInfo = info;
            }
            em.StateValueID = StageValue(eventMessage.StateValueID, type);
            em.SendEvent();
            return Task.CompletedTask;
        }

        public Task SendEvent(HardwareEventMessage.EventType type, string info = null)
        {
            return SendEvent(Enum.Parse<EventType>(type.ToString()), info);
        }

        /// <summary>
        /// Sends one packet for this command and returns the controller's answer. A NAK to a user
        /// update means the device has no room left (NoRoomException); a NAK to anything else
        /// fails the command.
        /// </summary>
        public async Task<AnswerPacket> SendPacket(IPacket packet, PriorityEnum priority)
        {
            cancellationToken.ThrowIfCancellationRequested();
            CheckOnlineStatus(false);
            await SendEvent(EventType.Starting);
            AnswerPacket answer = await controllerObject.controllerChannell.SendRequestPacket(packet, priority);
            if (answer.IsValid && answer.ParseResult == AnswerPacket.ParseRet.NAK)
            {
                if (packet is SITEDUPDATEUSER)
                {
                    throw new NoRoomException();
                }
                throw new DCDObjectException(string.Format("{0} is rejected by DCD Site {1}", packet.GetType().Name, controllerObject.Config.Name));
            }
            return answer;
        }

        /// <summary>
        /// Reads a device's status for this command; see DeviceStatus.RequestDeviceStatus.
        /// </summary>
        public Task RequestDeviceStatus(int objectID, ObjectType objectType, bool operatorCommand = true)
        {
            return new DeviceStatus(controllerObject).RequestDeviceStatus(objectID, objectType, operatorCommand);
        }

        /// <summary>
        /// The value for a stage: Starting keeps the value, Completed and Failed take the next
        /// ones of its triple. A value with no such neighbour is sent as it is.
        /// </summary>
        private static BaseEventValue StageValue(BaseEventValue value, EventType type)
        {
            if (value?.ValueID == null || type == EventType.Starting)
            {
                return value;
            }
            var enumType = value.ValueID.GetType();
            var staged = Enum.ToObject(enumType, Convert.ToInt64(value.ValueID) + (int)type);
            if (!Enum.IsDefined(enumType, staged))
            {
                return value;
            }
            var result = (BaseEventValue)value.Clone();
            result.ValueID = (Enum)staged;
            return result;
        }
    }

    /// <summary>
    /// Priority bounds of the cardholder download: commands above IncremetalDownloadCommand and
    /// below PriorityUpdateRec record the cards they send, so the incremental pass skips them.
    /// </summary>
    internal static class CommandPriority
    {
        public const CommandMessageEx.PriorityEnum IncremetalDownloadCommand = CommandMessageEx.PriorityEnum.CardsUpdate;
        public const CommandMessageEx.PriorityEnum PriorityUpdateRec = CommandMessageEx.PriorityEnum.OperatorCommand;
    }
}
