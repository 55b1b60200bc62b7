/*
 * Builds card events for the central server from a Mercury controller context and hands each one
 * to IModulesHolder.SendEvent. Every Send overload does the same steps. It fills a new
 * HardwareEventMessage with ObjectTypeID Card, a status object wrapping the msg code, the event
 * time and the controller's offset for that time. It then adds a controller-then-card parent path,
 * the controller's tenant and the Mercury hardware type. Finally it writes the message to
 * DebugLogger under the controller's Scp and sends it. The three overloads differ in what they
 * record as the origin: the reporting device, nothing, or the controller itself.
 */
using System;
using System.Collections.Generic;
using GalleLin.Common;
using GalleLin.Common.Mercury;
using static GalleLin.Common.EventStateValue.Cardholder;
using GalleLin.ServerCommon;
using GalleLin.ServerCommon.Interfaces;
namespace GalleLin.Communicators.MercuryCommunicator; 
internal sealed partial class Event
{
    /// <summary>
    /// Содержит методы отправки информации о событиях объектов Cardholder и Card (собственные и наследованные).
    /// </summary>
    public static class CardHolder
    {
        /// <summary>
        /// Событие авторизации объекта. Создает событие и отправляет информацию на общий сервер
        /// </summary>
        /// <param name="controller"></param>
        /// <param name="objectID">id объекта.</param>
        /// <param name="cardNumber">Код карты.</param>
        /// <param name="type">Тип устройства, вызывающего событие.</param>
        /// <param name="id">Id устройства, вызывающего событие.</param>
        /// <param name="companyID">id компании.</param>
        /// <param name="msg">Id события.</param>
        /// <param name="communicator">Линк базового объекта ControllerBase.</param>
        /// <param name="dt">Дата и время возникновения события.</param>
        public static void Send(GalleLin.Communicators.MercuryCommunicator.Controller controller, int objectID, Int64 cardNumber, MercuryDeviceType type, int id, int companyID, AccessStatus.ValueIDs msg, IModulesHolder communicator, DateTime dt)
        {
            // A new message is built on each call, and the static methods keep no state between
            // calls.
            HardwareEventMessage HardwareEventMessage = new HardwareEventMessage();
            HardwareEventMessage.ObjectID = objectID;
            HardwareEventMessage.CardNumber = cardNumber;
            HardwareEventMessage.OriginID = id;
            // The Mercury device type is mapped to the server's object type, so the event records
            // which kind of device raised it next to OriginID.
            HardwareEventMessage.OriginTypeID = DeviceMap.DeviceMapType2ObjectType(type);
            HardwareEventMessage.CompanyID = companyID;
            HardwareEventMessage.ObjectTypeID = ObjectType.Card;
            // This is the only overload here that carries an AccessStatus built from msg rather
            // than a control status.
            HardwareEventMessage.StateValueID = new AccessStatus(msg);
            HardwareEventMessage.Time = dt;
            // The offset is asked of the controller for the event time dt itself, not for the
            // moment of sending.
            HardwareEventMessage.TimeOffset = controller.GetTimeOffset(dt);
            // The parent path is two type:id pairs, controller first and card second; e.g.
            // controller.ID 7 and objectID 1234 give "<MercuryController as int>:7,<Card as
            // int>:1234". The string reads ObjectTypeID and ObjectID back from the message, so
            // both must be assigned above this line.
            HardwareEventMessage.ParentInfo = $"{(int)ObjectType.MercuryController}:{controller.ID},{(int)HardwareEventMessage.ObjectTypeID}:{HardwareEventMessage.ObjectID}";
            HardwareEventMessage.Tenants = new List<int> { controller.TenantID };
            HardwareEventMessage.HardwareTypeID = HardwareType.Mercury;

            // Logging comes before sending, so the message text is already recorded if SendEvent
            // throws.
            DebugLogger.Write(HardwareEventMessage.ToString(), controller.Scp);
            communicator.SendEvent(HardwareEventMessage);
        }

        /// <summary>
        /// Событие управления объектом. Создает событие и отправляет информацию на общий сервер
        /// </summary>
        /// <param name="controller"></param>
        /// <param name="objectID">id объекта.</param>
        /// <param name="cardNumber">Код карты.</param>
        /// <param name="companyID">id компании.</param>
        /// <param name="msg">Id события.</param>
        /// <param name="communicator">Линк базового объекта ControllerBase.</param>
        /// <param name="dt">Дата и время возникновения события.</param>
        public static void Send(GalleLin.Communicators.MercuryCommunicator.Controller controller, int objectID, Int64 cardNumber, int companyID, ControlStatus.ValueIDs msg, IModulesHolder communicator, DateTime dt)
        {
            // Control-status variant with a card number: OriginID and OriginTypeID are not
            // assigned, so they keep whatever HardwareEventMessage starts them with.
            HardwareEventMessage HardwareEventMessage = new HardwareEventMessage();
            HardwareEventMessage.ObjectID = objectID;
            HardwareEventMessage.CardNumber = cardNumber;
            HardwareEventMessage.CompanyID = companyID;
            HardwareEventMessage.ObjectTypeID = ObjectType.Card;
            HardwareEventMessage.StateValueID = new ControlStatus(msg);
            HardwareEventMessage.Time = dt;
            HardwareEventMessage.TimeOffset = controller.GetTimeOffset(dt);
            HardwareEventMessage.ParentInfo = $"{(int)ObjectType.MercuryController}:{controller.ID},{(int)HardwareEventMessage.ObjectTypeID}:{HardwareEventMessage.ObjectID}";
            HardwareEventMessage.Tenants = new List<int>() { controller.TenantID };
            HardwareEventMessage.HardwareTypeID = HardwareType.Mercury;

            DebugLogger.Write(HardwareEventMessage.ToString(), controller.Scp);
            communicator.SendEvent(HardwareEventMessage);
        }

        public static void Send(GalleLin.Communicators.MercuryCommunicator.Controller controller, int cardholder, ControlStatus.ValueIDs msg, IModulesHolder communicator, DateTime dt)
        {
            // Variant without a card number: the cardholder value goes into ObjectID while the
            // type stays Card, and the company is read from the controller instead of being passed
            // in.
            HardwareEventMessage HardwareEventMessage = new HardwareEventMessage();
            HardwareEventMessage.ObjectID = cardholder;
            HardwareEventMessage.CompanyID = controller.Company;
            HardwareEventMessage.ObjectTypeID = ObjectType.Card;
            HardwareEventMessage.StateValueID = new ControlStatus(msg);
            // The controller itself is recorded as the origin, with its own id and the
            // MercuryController type.
            HardwareEventMessage.OriginID = controller.ID;
            HardwareEventMessage.OriginTypeID = ObjectType.MercuryController;
            HardwareEventMessage.Time = dt;
            HardwareEventMessage.TimeOffset = controller.GetTimeOffset(dt);
            HardwareEventMessage.ParentInfo = $"{(int)ObjectType.MercuryController}:{controller.ID},{(int)HardwareEventMessage.ObjectTypeID}:{HardwareEventMessage.ObjectID}";
            HardwareEventMessage.Tenants = new List<int>() { controller.TenantID };
            HardwareEventMessage.HardwareTypeID = HardwareType.Mercury;

            DebugLogger.Write(HardwareEventMessage.ToString(), controller.Scp);
            communicator.SendEvent(HardwareEventMessage);
        }
    }
}
