/*
 * Builds region events for the central server and passes them to IModulesHolder.SendEvent after
 * logging them under the controller's Scp. Each overload fills a new HardwareEventMessage with
 * ObjectTypeID MercuryRegion, the event time and the controller's offset for that time. It also
 * adds a controller-then-region parent path, the controller's tenant and the Mercury hardware
 * type. The overloads differ in the status and the origin. A ControlStatus carries an operator
 * origin. A RegionStatus with a caller-given company has no origin. A RegionStatus taking objectID
 * first reads the company from the controller and names the controller as origin.
 */
using System;
using System.Collections.Generic;
using GalleLin.Common;
using static GalleLin.Common.EventStateValue.MercuryRegion;
using GalleLin.ServerCommon;
using GalleLin.ServerCommon.Interfaces;
namespace GalleLin.Communicators.MercuryCommunicator; 
internal sealed partial class Event
{
    /// <summary>
    /// Содержит методы отправки информации о событиях объектов Region Domain (собственные и наследуемые).
    /// </summary>
    internal sealed class Region
    {
        /// <param name="controller"></param>
        /// <param name="objectID">id объекта.</param>
        /// <param name="companyID">id компании.</param>
        /// <param name="msg">Id события.</param>
        /// <param name="communicator">Ссылка на IModulesHolder.</param>
        /// <param name="dt">Время.</param>
        /// <param name="operatorID">id оператора</param>
        public static void Send(GalleLin.Communicators.MercuryCommunicator.Controller controller, int objectID, int companyID, ControlStatus.ValueIDs msg, IModulesHolder communicator, DateTime dt, Int32 operatorID)
        {
            HardwareEventMessage HardwareEventMessage = new HardwareEventMessage();
            HardwareEventMessage.ObjectID = objectID;
            HardwareEventMessage.CompanyID = companyID;
            HardwareEventMessage.ObjectTypeID = ObjectType.MercuryRegion;
            // A control command on the region is paired with the operator who issued it.
            HardwareEventMessage.StateValueID = new ControlStatus(msg);
            HardwareEventMessage.OriginID = operatorID;
            HardwareEventMessage.OriginTypeID = ObjectType.Operator;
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
        /// <param name="companyID">id компании.</param>
        /// <param name="msg">Id события.</param>
        /// <param name="communicator">Ссылка на IModulesHolder.</param>
        /// <param name="dt">Время.</param>
        public static void Send(GalleLin.Communicators.MercuryCommunicator.Controller controller, int objectID, int companyID, RegionStatus.ValueIDs msg, IModulesHolder communicator, DateTime dt)
        {
            HardwareEventMessage HardwareEventMessage = new HardwareEventMessage();
            HardwareEventMessage.ObjectID = objectID;
            HardwareEventMessage.CompanyID = companyID;
            HardwareEventMessage.ObjectTypeID = ObjectType.MercuryRegion;
            // Region state change reported with the company supplied by the caller; no origin
            // fields are assigned.
            HardwareEventMessage.StateValueID = new RegionStatus(msg);
            HardwareEventMessage.Time = dt;
            HardwareEventMessage.TimeOffset = controller.GetTimeOffset(dt);
            HardwareEventMessage.ParentInfo = $"{(int)ObjectType.MercuryController}:{controller.ID},{(int)HardwareEventMessage.ObjectTypeID}:{HardwareEventMessage.ObjectID}";
            HardwareEventMessage.Tenants = new List<int>() { controller.TenantID };
            HardwareEventMessage.HardwareTypeID = HardwareType.Mercury;

            DebugLogger.Write(HardwareEventMessage.ToString(), controller.Scp);
            communicator.SendEvent(HardwareEventMessage);
        }

        /// <param name="objectID">id объекта.</param>
        /// <param name="controller"></param>
        /// <param name="msg">Id события.</param>
        /// <param name="communicator">Ссылка на IModulesHolder.</param>
        /// <param name="dt">Время.</param>
        public static void Send(Int32 objectID, GalleLin.Communicators.MercuryCommunicator.Controller controller, RegionStatus.ValueIDs msg, IModulesHolder communicator, DateTime dt)
        {

            // This overload is told apart from the previous one by its parameter list: objectID
            // comes first and there is no companyID.
            HardwareEventMessage HardwareEventMessage = new HardwareEventMessage();
            HardwareEventMessage.ObjectID = objectID;
            // The company comes from the controller, so the event always belongs to the
            // controller's company.
            HardwareEventMessage.CompanyID = controller.Company;
            HardwareEventMessage.ObjectTypeID = ObjectType.MercuryRegion;
            // The controller that reported the change is recorded as origin, using its own id and
            // the MercuryController type.
            HardwareEventMessage.OriginID = controller.ID;
            HardwareEventMessage.OriginTypeID = ObjectType.MercuryController;
            HardwareEventMessage.StateValueID = new RegionStatus(msg);
            HardwareEventMessage.Time = dt;
            HardwareEventMessage.TimeOffset = controller.GetTimeOffset(dt);
            // Region 11 on controller 6 gives "<MercuryController as int>:6,<MercuryRegion as
            // int>:11". It must follow the ObjectTypeID and ObjectID assignments it reads.
            HardwareEventMessage.ParentInfo = $"{(int)ObjectType.MercuryController}:{controller.ID},{(int)HardwareEventMessage.ObjectTypeID}:{HardwareEventMessage.ObjectID}";
            HardwareEventMessage.Tenants = new List<int>() { controller.TenantID };
            HardwareEventMessage.HardwareTypeID = HardwareType.Mercury;

            DebugLogger.Write(HardwareEventMessage.ToString(), controller.Scp);
            communicator.SendEvent(HardwareEventMessage);
        }
    }
}
