using System;
using System.Collections.Generic;
using GalleLin.Common;
using static GalleLin.Common.EventStateValue.MercuryFloor;
using GalleLin.ServerCommon;
using GalleLin.ServerCommon.Interfaces;
namespace GalleLin.Communicators.MercuryCommunicator; 
internal sealed partial class Event
{
    /// <summary>
    /// Содержит методы отправки информации о событиях объектов Floor Domain (собственные и наследованные).
    /// </summary>
    public static class Floor
    {
        /// <summary>
        /// Управление доступом на этаж. Создает событие и отправляет информацию на общий сервер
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
            // Operator control of floor access. additionalInfo is passed through as given, and the
            // parent chain is controller, then floor.
            HardwareEventMessage HardwareEventMessage = new HardwareEventMessage();
            HardwareEventMessage.ObjectID = objectID;
            HardwareEventMessage.CompanyID = companyID;
            HardwareEventMessage.ObjectTypeID = ObjectType.MercuryFloor;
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
    }
}
