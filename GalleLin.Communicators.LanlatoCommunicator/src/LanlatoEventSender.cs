/*
 * Builds HardwareEventMessage objects for the communicator and its locks and passes them to the
 * host through IModulesHolder.SendEvent. Communicator-level events use object ID 0 and tenant 0.
 * Lock events look the lock up in DeviceMap through LanlatoCommunicator.Instance to get its name
 * and tenant, and fall back to the placeholder name and tenant 0 when the lookup returns null.
 * Because of that, every method except Send reads LanlatoCommunicator.Instance and expects
 * StartAsync to have set it. Every path ends in Send, which logs a failure from the host instead
 * of throwing it.
 */
using PelvoMex.DataParser;
using PelvoMex.PDUs;
using System.Numerics;
using GalleLin.Common;
using static GalleLin.Common.EventStateValue.LanlatoConfig;
using static GalleLin.Common.EventStateValue.Cardholder;
using GalleLin.Communicators.LanlatoCommunicator.Common;
using GalleLin.ServerCommon;
using GalleLin.ServerCommon.Interfaces;

namespace GalleLin.Communicators.LanlatoCommunicator
{
    class LanlatoEventSender
    {
        /// <summary>
        /// Used as the object name whenever the lock lookup returns null.
        /// </summary>
        public const string Unkonwn = "<Unkonwn>";

        private IModulesHolder _CommunicatorHolder;

        public LanlatoEventSender(IModulesHolder communicatorHolder) =>
            _CommunicatorHolder = communicatorHolder;

        /// <summary>
        /// An exception from the host is logged and swallowed, so callers, including the
        /// device-notification paths, carry on after a failed delivery.
        /// </summary>
        public void Send(HardwareEventMessage eventMessage)
        {
            try
            {
                _CommunicatorHolder.SendEvent(eventMessage);
            }
            catch (Exception x1)
            {
                CommonLog.Instance.WriteError($"SendEvent unhandled expeption {eventMessage}", x1);
            }
        }

        /// <summary>
        /// Communicator-level event: object ID 0, the object name taken from the Communicator
        /// enum's description attribute, and tenant list {0}.
        /// </summary>
        public void SendCommunicationStatus(GalleLin.Common.EventStateValue.LanlatoConfig.CommunicationStatus.ValueIDs valueID, string? additionalInfo = null)
        {
            var eventMessage = new HardwareEventMessage()
            {
                HardwareTypeID = HardwareType.Lanlato,
                CompanyID = LanlatoCommunicator.Instance.CustomerID,
                ObjectID = 0, // is Communicator boolen
                ObjectTypeID = ObjectType.Communicator,
                ObjectName = ObjectType.Communicator.GetDescriptionAttribute(),
                StateValueID = new GalleLin.Common.EventStateValue.LanlatoConfig.CommunicationStatus(valueID),
                AdditionalInfo = additionalInfo,
                Tenants = new List<int>() { 0, }
            };
            Send(eventMessage);
        }

        /// <summary>
        /// Like SendCommunicationStatus, but the object name is the fixed Lanlato string and
        /// formatArgs are passed on for the message text.
        /// </summary>
        public void SendSynchronizationStatus(GalleLin.Common.EventStateValue.LanlatoConfig.SynchronizationStatus.ValueIDs valueID, string[]? formatArgs = null, string? additionalInfo = null)
        {
            var eventMessage = new HardwareEventMessage()
            {
                HardwareTypeID = HardwareType.Lanlato,
                CompanyID = LanlatoCommunicator.Instance.CustomerID,
                ObjectID = 0, // is Communicator boolen
                ObjectTypeID = ObjectType.Communicator,
                ObjectName = LanlatoCommunicator.Lanlato,
                StateValueID = new GalleLin.Common.EventStateValue.LanlatoConfig.SynchronizationStatus(valueID),
                FormatArgs = formatArgs,
                AdditionalInfo = additionalInfo,
                Tenants = new List<int>() { 0, }
            };
            Send(eventMessage);
        }

        /// <summary>
        /// Builds a credential event for the lock identified by the PDU's device group ID. A null
        /// PDU produces no event.
        /// </summary>
        public async Task SendLockCredentialNotification(PDUCredentialNotification pdu)
        {
            if (pdu is null)
                return;

            // The parsed group ID serves both as the event's object ID and as the key for the
            // DeviceMap lookup.
            var deviceGroupID = PelvoMex.DeviceGroupID.Parse(pdu.DeviceGroupID);
            var uid = pdu.GetUID();
            var cardType = pdu.CardType();
            List<string> info = new();

            // Only known fields go into AdditionalInfo. A known card type with an unknown door
            // side gives just "Type: …". When both are unknown the list is empty, and String.Join
            // returns an empty string.
            if (cardType != PelvoMex.CardTypeAndDetails.UNKNOWN)
            {
                info.Add($"Type: {cardType}");
            }

            if(pdu.DoorSide != PelvoMex.LanlatoDoorSide.UNKNOWN)
            {
                info.Add($"DoorSide: {pdu.DoorSide}");
            }


            var lanlatoLock = await LanlatoCommunicator.Instance.DeviceMap.GetLock(deviceGroupID.ID);

            // The state value is always CredentialNotification Valid; the PDU contents affect only
            // the card number and the info text.
            var eventMessage = new HardwareEventMessage()
            {
                HardwareTypeID = HardwareType.Lanlato,
                CompanyID = LanlatoCommunicator.Instance.CustomerID,
                ObjectID = deviceGroupID.ID,
                ObjectTypeID = ObjectType.HardwareLock,
                ObjectName = lanlatoLock?.Name ?? Unkonwn,
                StateValueID = new GalleLin.Common.EventStateValue.LanlatoLock.CredentialNotification(GalleLin.Common.EventStateValue.LanlatoLock.CredentialNotification.ValueIDs.Valid),
                AdditionalInfo = String.Join("; ", info),
                CardNumber = (long)uid,
                Tenants = new List<int>() { lanlatoLock?.TenantID ?? 0 }
            };
            Send(eventMessage);
        }

        /// <summary>
        /// Each of these wrappers fixes the state-value type for one kind of lock notification and
        /// passes its enum value to _LockNotification.
        /// </summary>
        public async Task DoorOpeningStatus(GalleLin.Common.EventStateValue.LanlatoLock.DoorOpeningStatus.ValueIDs valueID, int lockId, string? additionalInfo = null)
        {
            await this._LockNotification<GalleLin.Common.EventStateValue.LanlatoLock.DoorOpeningStatus, GalleLin.Common.EventStateValue.LanlatoLock.DoorOpeningStatus.ValueIDs>(valueID, lockId, additionalInfo);
        }

        public async Task DoorStateNotification(GalleLin.Common.EventStateValue.LanlatoLock.DoorStateNotification.ValueIDs valueID, int lockId, string? additionalInfo = null)
        {
            await this._LockNotification<GalleLin.Common.EventStateValue.LanlatoLock.DoorStateNotification, GalleLin.Common.EventStateValue.LanlatoLock.DoorStateNotification.ValueIDs>(valueID, lockId, additionalInfo);
        }

        public async Task LockStateNotification(GalleLin.Common.EventStateValue.LanlatoLock.LockStateNotification.ValueIDs valueID, int lockId, string? additionalInfo = null)
        {
            await this._LockNotification<GalleLin.Common.EventStateValue.LanlatoLock.LockStateNotification, GalleLin.Common.EventStateValue.LanlatoLock.LockStateNotification.ValueIDs>(valueID, lockId, additionalInfo);
        }

        public async Task KeyCylinderStateNotification(GalleLin.Common.EventStateValue.LanlatoLock.KeyCylinderStateNotification.ValueIDs valueID, int lockId, string? additionalInfo = null)
        {
            await this._LockNotification<GalleLin.Common.EventStateValue.LanlatoLock.KeyCylinderStateNotification, GalleLin.Common.EventStateValue.LanlatoLock.KeyCylinderStateNotification.ValueIDs>(valueID, lockId, additionalInfo);
        }

        public async Task HandleStateNotification(GalleLin.Common.EventStateValue.LanlatoLock.HandleStateNotification.ValueIDs valueID, int lockId, string? additionalInfo = null)
        {
            await this._LockNotification<GalleLin.Common.EventStateValue.LanlatoLock.HandleStateNotification, GalleLin.Common.EventStateValue.LanlatoLock.HandleStateNotification.ValueIDs>(valueID, lockId, additionalInfo);
        }

        public async Task TamperStateNotification(GalleLin.Common.EventStateValue.LanlatoLock.TamperStateNotification.ValueIDs valueID, int lockId, string? additionalInfo = null)
        {
            await this._LockNotification<GalleLin.Common.EventStateValue.LanlatoLock.TamperStateNotification, GalleLin.Common.EventStateValue.LanlatoLock.TamperStateNotification.ValueIDs>(valueID, lockId, additionalInfo);
        }

        public async Task ActivatorStateNotification(GalleLin.Common.EventStateValue.LanlatoLock.ActivatorStateNotification.ValueIDs valueID, int lockId, string? additionalInfo = null)
        {
            await this._LockNotification<GalleLin.Common.EventStateValue.LanlatoLock.ActivatorStateNotification, GalleLin.Common.EventStateValue.LanlatoLock.ActivatorStateNotification.ValueIDs>(valueID, lockId, additionalInfo);
        }

        public async Task DoorModeNotification(GalleLin.Common.EventStateValue.LanlatoLock.DoorModeNotification.ValueIDs valueID, int lockId, string? additionalInfo = null)
        {
            await this._LockNotification<GalleLin.Common.EventStateValue.LanlatoLock.DoorModeNotification, GalleLin.Common.EventStateValue.LanlatoLock.DoorModeNotification.ValueIDs>(valueID, lockId, additionalInfo);
        }

        /// <summary>
        /// Creates the state value by reflection, passing valueID to a constructor of
        /// TEventStateValue. That type therefore needs a public constructor accepting the enum,
        /// otherwise Activator.CreateInstance throws before any event is sent.
        /// </summary>
        private async Task _LockNotification<TEventStateValue, TValueIDs>(
            TValueIDs valueID, 
            int lockId, 
            string? additionalInfo = null) 
            where TEventStateValue : BaseEventValue
            where TValueIDs : Enum
        {
            var lanlatoLock = await LanlatoCommunicator.Instance.DeviceMap.GetLock(lockId);

            var eventValue = Activator.CreateInstance(typeof(TEventStateValue), valueID) as BaseEventValue;
            if (eventValue == null)
                throw new ArgumentNullException(nameof(eventValue));

            // When additionalInfo is null, the description attribute of the enum value is used as
            // the text.
            var eventMessage = new HardwareEventMessage()
            {
                HardwareTypeID = HardwareType.Lanlato,
                CompanyID = LanlatoCommunicator.Instance.CustomerID, // свидетельствует о том что объект(см. ниже) принадлежит компании
                ObjectID = lockId,
                ObjectTypeID = ObjectType.HardwareLock,
                ObjectName = lanlatoLock?.Name ?? Unkonwn,
                StateValueID = eventValue,
                AdditionalInfo = additionalInfo ?? valueID.GetDescriptionAttribute(),

                Tenants = new List<int>() { lanlatoLock?.TenantID ?? 0 }
            };
            Send(eventMessage);
        }

        /// <summary>
        /// Builds an access event: the origin is the card's cardholder and the object is the lock.
        /// The card's encoded number and facility code are copied into the event.
        /// </summary>
        public async Task Admitted(
            GalleLin.Common.EventStateValue.Cardholder.AccessStatus.ValueIDs valueID,
            GalleLin.Communicators.LanlatoCommunicator.Models.LanlatoLock @lock,
            GalleLin.DataProvider.Models.MillenniumNet.Card card)
        {
            var dbCardholders = await LanlatoCommunicator.Instance.SqlAccess.Cardholders_GetListAsync(card.CardholderID);
            // Both a null list and an empty list give a null cardholder, which leaves OriginName
            // empty.
            var cardholder = dbCardholders is not null && dbCardholders.Any() ? dbCardholders.FirstOrDefault() : null;
            // The text is always the description attribute of the access status value; there is no
            // caller-supplied text here.
            var eventMessage = new HardwareEventMessage()
            {
                HardwareTypeID = HardwareType.Lanlato,
                CompanyID = LanlatoCommunicator.Instance.CustomerID, // свидетельствует о том что объект(см. ниже) принадлежит компании
                OriginID = card.CardholderID,
                OriginTypeID = ObjectType.Cardholder, // выполнено полномочиями
                OriginName = cardholder?.NameWithParent ?? String.Empty,
                ObjectID = @lock.ID,
                ObjectTypeID = ObjectType.HardwareLock,
                ObjectName = @lock?.Name ?? Unkonwn,
                CardNumber = card.EncodedCardNumber,
                FacilityCode = card.FacilityCode,
                StateValueID = new AccessStatus(valueID),
                AdditionalInfo = valueID.GetDescriptionAttribute(),

                Tenants = new List<int>() { @lock?.TenantID ?? 0 }
            };
            Send(eventMessage);
            await Task.CompletedTask;
        }
    }
}
