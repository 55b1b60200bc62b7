/*
 * Builds input-point events for the central server and passes them to IModulesHolder.SendEvent.
 * Both Send overloads fill a new HardwareEventMessage with ObjectTypeID MercuryInput, the event
 * time and the controller's offset for that time. They also add a controller-then-input parent
 * path, the controller's tenant and the Mercury hardware type. The InputStatus overload reports a
 * state of the input itself with no origin assigned. The ControlStatus overload records the
 * operator who issued the command as the origin.
 */
using System;
using System.Collections.Generic;
using GalleLin.Common;
using static GalleLin.Common.EventStateValue.MercuryInput;
using GalleLin.ServerCommon;
using GalleLin.ServerCommon.Interfaces;
namespace GalleLin.Communicators.MercuryCommunicator; 
internal sealed partial class Event
{
    /// <summary>
    /// Содержит методы отправки информации о событиях объектов Input Domain (собственные и наследованные).
    /// </summary>
    internal sealed class Input
    {
        /// <param name="controller"></param>
        /// <param name="objectID">id объекта.</param>
        /// <param name="companyID">id компании.</param>
        /// <param name="msg">Id события.</param>
        /// <param name="communicator">Ссылка на IModulesHolder.</param>
        /// <param name="dt">Время.</param>
        public static void Send(GalleLin.Communicators.MercuryCommunicator.Controller controller, int objectID, int companyID, InputStatus.ValueIDs msg, IModulesHolder communicator, DateTime dt)
        {
            HardwareEventMessage HardwareEventMessage = new HardwareEventMessage();
            HardwareEventMessage.ObjectID = objectID;
            HardwareEventMessage.CompanyID = companyID;
            HardwareEventMessage.ObjectTypeID = ObjectType.MercuryInput;
            // InputStatus wraps the state code from msg, whose enum comes from the MercuryInput
            // state values imported by the static using.
            HardwareEventMessage.StateValueID = new InputStatus(msg);
            HardwareEventMessage.Time = dt;
            // The offset is taken from the controller for dt, not from this machine's time zone.
            HardwareEventMessage.TimeOffset = controller.GetTimeOffset(dt);
            // The parent path is two type:id pairs; e.g. controller 3 and input 17 give
            // "<MercuryController as int>:3,<MercuryInput as int>:17". It reads ObjectTypeID and
            // ObjectID from the message, so those must be set first.
            HardwareEventMessage.ParentInfo = $"{(int)ObjectType.MercuryController}:{controller.ID},{(int)HardwareEventMessage.ObjectTypeID}:{HardwareEventMessage.ObjectID}";
            HardwareEventMessage.Tenants = new List<int>() { controller.TenantID };
            HardwareEventMessage.HardwareTypeID = HardwareType.Mercury;

            communicator.SendEvent(HardwareEventMessage);
        }

        /// <summary>
        /// Событие управления объектом. Создает событие и отправляет информацию на общий сервер
        /// </summary>
        /// <param name="controller"></param>
        /// <param name="objectID">id объекта.</param>
        /// <param name="companyID">id компании.</param>
        /// <param name="msg">Id события.</param>
        /// <param name="communicator">Ссылка на IModulesHolder.</param>
        /// <param name="dt">Время.</param>
        /// <param name="operatorID">id оператора</param>
        public static void Send(GalleLin.Communicators.MercuryCommunicator.Controller controller, int objectID, int companyID, ControlStatus.ValueIDs msg, IModulesHolder communicator, DateTime dt, Int32 operatorID)
        {
            // Operator command on an input: the same fields as the status overload, plus an
            // operator origin.
            HardwareEventMessage HardwareEventMessage = new HardwareEventMessage();
            HardwareEventMessage.ObjectID = objectID;
            HardwareEventMessage.CompanyID = companyID;
            HardwareEventMessage.ObjectTypeID = ObjectType.MercuryInput;
            HardwareEventMessage.StateValueID = new ControlStatus(msg);
            // OriginID holds the operator id exactly as passed; nothing here checks it.
            HardwareEventMessage.OriginID = operatorID;
            HardwareEventMessage.OriginTypeID = ObjectType.Operator;
            HardwareEventMessage.Time = dt;
            HardwareEventMessage.TimeOffset = controller.GetTimeOffset(dt);
            HardwareEventMessage.ParentInfo = $"{(int)ObjectType.MercuryController}:{controller.ID},{(int)HardwareEventMessage.ObjectTypeID}:{HardwareEventMessage.ObjectID}";
            HardwareEventMessage.Tenants = new List<int>() { controller.TenantID };
            HardwareEventMessage.HardwareTypeID = HardwareType.Mercury;
            // Written to DebugLogger under the controller's Scp before being handed to the
            // communicator.
            DebugLogger.Write(HardwareEventMessage.ToString(), controller.Scp);
            communicator.SendEvent(HardwareEventMessage);
        }
    }
}
