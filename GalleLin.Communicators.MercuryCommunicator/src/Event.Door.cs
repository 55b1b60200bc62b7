using System;
using System.Collections.Generic;
using GalleLin.Common;
using static GalleLin.Common.EventStateValue.MercuryDoor;
using GalleLin.ServerCommon;
using GalleLin.ServerCommon.Interfaces;
namespace GalleLin.Communicators.MercuryCommunicator; 
internal sealed partial class Event
{
    /// <summary>
    /// Содержит методы отправки информации о событиях объектов Door Domain (собственные и сервера).
    /// </summary>
    public static class Door
    {
        /// <param name="controller"></param>
        /// <param name="objectID">id объекта.</param>
        /// <param name="cardNumber">Код карты.</param>
        /// <param name="companyID">id компании.</param>
        /// <param name="msg">Id события.</param>
        /// <param name="communicator">Линк базового объекта ControllerBase.</param>
        /// <param name="dt">Дата и время возникновения события.</param>
        public static void Send(GalleLin.Communicators.MercuryCommunicator.Controller controller, int objectID, Int64 cardNumber, int companyID, DoorStatus.ValueIDs msg, IModulesHolder communicator, DateTime dt)
        {
            // Door state record. A card number is included so that events caused by a card can be
            // linked to it.
            HardwareEventMessage HardwareEventMessage = new HardwareEventMessage();
            HardwareEventMessage.ObjectID = objectID;
            HardwareEventMessage.CompanyID = companyID;
            HardwareEventMessage.CardNumber = cardNumber;
            HardwareEventMessage.ObjectTypeID = ObjectType.MercuryDoor;
            HardwareEventMessage.StateValueID = new DoorStatus(msg);
            HardwareEventMessage.Time = dt;
            HardwareEventMessage.TimeOffset = controller.GetTimeOffset(dt);
            HardwareEventMessage.ParentInfo = $"{(int)ObjectType.MercuryController}:{controller.ID},{(int)HardwareEventMessage.ObjectTypeID}:{HardwareEventMessage.ObjectID}";
            HardwareEventMessage.Tenants = new List<int>() { controller.TenantID };
            HardwareEventMessage.HardwareTypeID = HardwareType.Mercury;
            DebugLogger.Write(HardwareEventMessage.ToString(), controller.Scp);
            communicator.SendEvent(HardwareEventMessage);
        }

        /// <param name="controller"></param>
        /// <param name="objectID">id объекта.</param>
        /// <param name="cardNumber">Код карты.</param>
        /// <param name="companyID">id компании.</param>
        /// <param name="msg">Id события.</param>
        /// <param name="communicator">Линк базового объекта ControllerBase.</param>
        /// <param name="dt">Дата и время возникновения события.</param>
        public static void Send(GalleLin.Communicators.MercuryCommunicator.Controller controller, int objectID, Int64 cardNumber, int companyID, DoorOpenStatus.ValueIDs msg, IModulesHolder communicator, DateTime dt)
        {
            // Door-open state record. The fields are the same as for the door-status record, with
            // only the state type differing.
            HardwareEventMessage HardwareEventMessage = new HardwareEventMessage();
            HardwareEventMessage.ObjectID = objectID;
            HardwareEventMessage.CompanyID = companyID;
            HardwareEventMessage.CardNumber = cardNumber;
            HardwareEventMessage.ObjectTypeID = ObjectType.MercuryDoor;
            HardwareEventMessage.StateValueID = new DoorOpenStatus(msg);
            HardwareEventMessage.Time = dt;
            HardwareEventMessage.TimeOffset = controller.GetTimeOffset(dt);
            HardwareEventMessage.ParentInfo = $"{(int)ObjectType.MercuryController}:{controller.ID},{(int)HardwareEventMessage.ObjectTypeID}:{HardwareEventMessage.ObjectID}";
            HardwareEventMessage.Tenants = new List<int>() { controller.TenantID };
            HardwareEventMessage.HardwareTypeID = HardwareType.Mercury;

            DebugLogger.Write(HardwareEventMessage.ToString(), controller.Scp);
            communicator.SendEvent(HardwareEventMessage);
        }

        /// <summary>
        /// Событие управления объектом. Создает событие и отправляет информацию на общий сервер
        /// </summary>
        /// <param name="controller"></param>
        /// <param name="objectID">id объекта.</param>
        /// <param name="companyID">id компании.</param>
        /// <param name="msg">Id события.</param>
        /// <param name="communicator">Линк базового объекта ControllerBase.</param>
        /// <param name="dt">Дата и время возникновения события.</param>
        /// <param name="operatorID">id оператора</param>
        /// <param name="addtionalInfo">дополнительная информация</param>
        public static void Send(GalleLin.Communicators.MercuryCommunicator.Controller controller, int objectID, int companyID, ControlStatus.ValueIDs msg, IModulesHolder communicator, DateTime dt, Int32 operatorID, string? addtionalInfo = null)
        {
            // Operator control of a door. addtionalInfo is optional and is passed through
            // unchanged, including null.
            HardwareEventMessage HardwareEventMessage = new HardwareEventMessage();
            HardwareEventMessage.ObjectID = objectID;
            HardwareEventMessage.CompanyID = companyID;
            HardwareEventMessage.ObjectTypeID = ObjectType.MercuryDoor;
            HardwareEventMessage.StateValueID = new ControlStatus(msg);
            HardwareEventMessage.OriginID = operatorID;
            HardwareEventMessage.OriginTypeID = ObjectType.Operator;
            HardwareEventMessage.AdditionalInfo = addtionalInfo;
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
        /// <param name="communicator">Линк базового объекта ControllerBase.</param>
        /// <param name="dt">Дата и время возникновения события.</param>
        public static void Send(GalleLin.Communicators.MercuryCommunicator.Controller controller, int objectID, int companyID, SecurityMode.ValueIDs msg, IModulesHolder communicator, DateTime dt)
        {
            // Security-mode change on a door. There is no origin and no card.
            HardwareEventMessage HardwareEventMessage = new HardwareEventMessage();
            HardwareEventMessage.ObjectID = objectID;
            HardwareEventMessage.CompanyID = companyID;
            HardwareEventMessage.ObjectTypeID = ObjectType.MercuryDoor;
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
        /// Изменение состояния связи с двери. Создает событие и отправляет информацию на общий сервер
        /// </summary>
        /// <param name="controller"></param>
        /// <param name="objectID">Id объекта</param>
        /// <param name="companyID">id компании</param>
        /// <param name="isOnline">True-связь есть false - потерянна</param>
        /// <param name="communicator">Ссылка на IModulesHolder</param>
        /// <param name="dt">Время</param>
        public static void Send(GalleLin.Communicators.MercuryCommunicator.Controller controller, int objectID, int companyID, bool isOnline, IModulesHolder communicator, DateTime dt)
        {
            // The bool is reduced to exactly two states: true gives Online and false gives
            // Offline.
            var msg = isOnline ? CommunicationStatus.ValueIDs.Online : CommunicationStatus.ValueIDs.Offline;
            HardwareEventMessage HardwareEventMessage = new HardwareEventMessage();
            HardwareEventMessage.ObjectID = objectID;
            HardwareEventMessage.CompanyID = companyID;
            HardwareEventMessage.ObjectTypeID = ObjectType.MercuryDoor;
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
