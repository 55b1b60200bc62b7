using System;
using System.Collections.Generic;
using GalleLin.Common;
using static GalleLin.Common.EventStateValue.MercuryElevator;
using GalleLin.ServerCommon;
using GalleLin.ServerCommon.Interfaces;
namespace GalleLin.Communicators.MercuryCommunicator; 
internal sealed partial class Event
{
    /// <summary>
    /// Содержит методы отправки информации о событиях объектов Elevator Domain (собственные и наследуемые).
    /// </summary>
    public static class Elevator
    {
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
        /// <param name="additionalInfo">Дополнительная информация</param>
        public static void Send(GalleLin.Communicators.MercuryCommunicator.Controller controller, int objectID, int companyID, ControlStatus.ValueIDs msg, IModulesHolder communicator, DateTime dt, Int32 operatorID, string? additionalInfo = null)
        {
            // Operator control of an elevator. additionalInfo may be null.
            HardwareEventMessage HardwareEventMessage = new HardwareEventMessage();
            HardwareEventMessage.ObjectID = objectID;
            HardwareEventMessage.CompanyID = companyID;
            HardwareEventMessage.ObjectTypeID = ObjectType.MercuryElevator;
            HardwareEventMessage.StateValueID = new ControlStatus(msg);
            HardwareEventMessage.OriginID = operatorID;
            HardwareEventMessage.OriginTypeID = ObjectType.Operator;
            HardwareEventMessage.AdditionalInfo = additionalInfo;
            HardwareEventMessage.Time = dt;
            HardwareEventMessage.TimeOffset = controller.GetTimeOffset(dt);
            HardwareEventMessage.ParentInfo = $"{(int)ObjectType.MercuryController}:{controller.ID},{(int)HardwareEventMessage.ObjectTypeID}:{HardwareEventMessage.ObjectID}";
            HardwareEventMessage.Tenants = new List<int>() { controller.TenantID };
            HardwareEventMessage.HardwareTypeID = HardwareType.Mercury;

            DebugLogger.Write(HardwareEventMessage.ToString(), controller.Scp);
            communicator.SendEvent(HardwareEventMessage);
        }

        /// <summary>
        /// Событие системы управления. Создает событие и отправляет информацию на общий сервер
        /// </summary>
        /// <param name="controller"></param>
        /// <param name="objectID">id объекта.</param>
        /// <param name="companyID">id компании.</param>
        /// <param name="msg">Id события.</param>
        /// <param name="communicator">Ссылка на IModulesHolder.</param>
        /// <param name="dt">Время.</param>
        public static void Send(GalleLin.Communicators.MercuryCommunicator.Controller controller, int objectID, int companyID, SecurityMode.ValueIDs msg, IModulesHolder communicator, DateTime dt)
        {
            // Security-mode change on an elevator, with the parent chain controller, then
            // elevator.
            HardwareEventMessage HardwareEventMessage = new HardwareEventMessage();
            HardwareEventMessage.ObjectID = objectID;
            HardwareEventMessage.CompanyID = companyID;
            HardwareEventMessage.ObjectTypeID = ObjectType.MercuryElevator;
            HardwareEventMessage.StateValueID = new SecurityMode(msg);
            HardwareEventMessage.Time = dt;
            HardwareEventMessage.TimeOffset = controller.GetTimeOffset(dt);
            HardwareEventMessage.ParentInfo = $"{(int)ObjectType.MercuryController}:{controller.ID},{(int)HardwareEventMessage.ObjectTypeID}:{HardwareEventMessage.ObjectID}";
            HardwareEventMessage.Tenants = new List<int>() { controller.TenantID };
            HardwareEventMessage.HardwareTypeID = HardwareType.Mercury;
            DebugLogger.Write(HardwareEventMessage.ToString(), controller.Scp);
            communicator.SendEvent(HardwareEventMessage);
        }

        /// <summary>
        /// Событие состояния лифта. Создает событие и отправляет информацию на общий сервер
        /// </summary>
        /// <param name="controller"></param>
        /// <param name="objectID">id объекта.</param>
        /// <param name="companyID">id компании.</param>
        /// <param name="msg">Id события.</param>
        /// <param name="communicator">Ссылка на IModulesHolder.</param>
        /// <param name="dt">Время.</param>
        public static void Send(GalleLin.Communicators.MercuryCommunicator.Controller controller, int objectID, int companyID, ElevatorStatus.ValueIDs msg, IModulesHolder communicator, DateTime dt)
        {
            // Elevator state record. There is no origin.
            HardwareEventMessage HardwareEventMessage = new HardwareEventMessage();
            HardwareEventMessage.ObjectID = objectID;
            HardwareEventMessage.CompanyID = companyID;
            HardwareEventMessage.ObjectTypeID = ObjectType.MercuryElevator;
            HardwareEventMessage.StateValueID = new ElevatorStatus(msg);
            HardwareEventMessage.Time = dt;
            HardwareEventMessage.TimeOffset = controller.GetTimeOffset(dt);
            HardwareEventMessage.ParentInfo = $"{(int)ObjectType.MercuryController}:{controller.ID},{(int)HardwareEventMessage.ObjectTypeID}:{HardwareEventMessage.ObjectID}";
            HardwareEventMessage.Tenants = new List<int>() { controller.TenantID };
            HardwareEventMessage.HardwareTypeID = HardwareType.Mercury;

            DebugLogger.Write(HardwareEventMessage.ToString(), controller.Scp);
            communicator.SendEvent(HardwareEventMessage);
        }

        /// <summary>
        /// Изменение состояния связи с УК. Создает событие и отправляет информацию на общий сервер
        /// </summary>
        /// <param name="controller"></param>
        /// <param name="objectID">Id объекта</param>
        /// <param name="companyID">id компании</param>
        /// <param name="isOnline">True-связь есть false - потерянна</param>
        /// <param name="communicator"></param>
        /// <param name="dt">Время</param>
        public static void Send(GalleLin.Communicators.MercuryCommunicator.Controller controller, int objectID, int companyID, bool isOnline, IModulesHolder communicator, DateTime dt)
        {
            // True maps to Online and false to Offline, the same mapping the door overload uses.
            var msg = isOnline ? CommunicationStatus.ValueIDs.Online : CommunicationStatus.ValueIDs.Offline;
            HardwareEventMessage HardwareEventMessage = new HardwareEventMessage();
            HardwareEventMessage.ObjectID = objectID;
            HardwareEventMessage.CompanyID = companyID;
            HardwareEventMessage.ObjectTypeID = ObjectType.MercuryElevator;
            HardwareEventMessage.StateValueID = new CommunicationStatus(msg);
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
