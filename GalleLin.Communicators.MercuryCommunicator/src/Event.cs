/*
 * Builds events about a Mercury controller itself and passes each one to IModulesHolder.SendEvent
 * after writing it to DebugLogger. Every overload sets ObjectTypeID MercuryController and the
 * Mercury hardware type. Its parent path is one type:id pair, the controller's own. Overloads
 * taking a Controller read the id, company, tenant, time offset and log key from that instance.
 * The objectID/companyID overloads serve callers without an instance: the caller supplies id and
 * company, the tenant list holds the literal 0, and the log key is derived from objectID. The
 * status kinds are communication, control, download, local monitor, power tamper and cabinet
 * tamper.
 */
using System;
using System.Collections.Generic;
using GalleLin.Common;
using static GalleLin.Common.EventStateValue.MercuryController;
using GalleLin.ServerCommon;
using GalleLin.ServerCommon.Interfaces;
namespace GalleLin.Communicators.MercuryCommunicator; 
/// <summary>
/// Содержит методы отправки информации о событиях контроллера (собственные и наследованные).
/// </summary>
internal sealed partial class Event
{
    /// <summary>
    /// Создает событие контроллера и отправляет его на общий сервер
    /// </summary>
    /// <param name="controller"></param>
    /// <param name="msg">Идентификатор события.</param>
    /// <param name="communicator">Линк базового объекта ControllerBase.</param>
    /// <param name="dt">Дата и время возникновения события.</param>
    public sealed class Controller
    {
        /// <summary>
        /// The controller's communication state is reported from a live instance, so the id,
        /// company, tenant and Scp all come from it.
        /// </summary>
        public static void Send(GalleLin.Communicators.MercuryCommunicator.Controller controller, CommunicationStatus.ValueIDs msg, IModulesHolder communicator, DateTime dt)
        {
            HardwareEventMessage HardwareEventMessage = new HardwareEventMessage();
            HardwareEventMessage.ObjectID = controller.ID;
            HardwareEventMessage.CompanyID = controller.Company;
            HardwareEventMessage.ObjectTypeID = ObjectType.MercuryController;
            HardwareEventMessage.StateValueID = new CommunicationStatus(msg);
            HardwareEventMessage.Time = dt;
            HardwareEventMessage.TimeOffset = controller.GetTimeOffset(dt);
            // A single pair such as "<MercuryController as int>:5" for controller 5, because the
            // controller is the top of the path.
            HardwareEventMessage.ParentInfo = $"{(int)HardwareEventMessage.ObjectTypeID}:{HardwareEventMessage.ObjectID}";
            HardwareEventMessage.Tenants = new List<int> { controller.TenantID };
            HardwareEventMessage.HardwareTypeID = HardwareType.Mercury;

            DebugLogger.Write(HardwareEventMessage.ToString(), controller.Scp);
            communicator.SendEvent(HardwareEventMessage);
        }

        /// <summary>
        /// Communication state for a controller known only by id, e.g. when no Controller instance
        /// is available to the caller.
        /// </summary>
        public static void Send(int objectID, int companyID, CommunicationStatus.ValueIDs msg, IModulesHolder communicator, DateTime dt)
        {
            HardwareEventMessage HardwareEventMessage = new HardwareEventMessage();
            HardwareEventMessage.ObjectID = objectID;
            HardwareEventMessage.CompanyID = companyID;
            HardwareEventMessage.ObjectTypeID = ObjectType.MercuryController;
            HardwareEventMessage.StateValueID = new CommunicationStatus(msg);
            HardwareEventMessage.Time = dt;
            // The offset is in whole minutes from this machine's local zone at dt. For example,
            // UTC+03:00 gives 180 and UTC−05:00 gives −300, and the cast to short drops any
            // fraction.
            HardwareEventMessage.TimeOffset = (short)TimeZoneInfo.Local.GetUtcOffset(dt).TotalMinutes;
            HardwareEventMessage.ParentInfo = $"{(int)HardwareEventMessage.ObjectTypeID}:{HardwareEventMessage.ObjectID}";
            // With no Controller to read TenantID from, the tenant list carries the literal 0.
            HardwareEventMessage.Tenants = new List<int> { 0 };
            HardwareEventMessage.HardwareTypeID = HardwareType.Mercury;
            // No Scp is available here, so objectID is converted by Converter.ToInt16, with -1 as
            // its second argument, to give the log key.
            DebugLogger.Write(HardwareEventMessage.ToString(), Converter.ToInt16(objectID, -1));
            communicator.SendEvent(HardwareEventMessage);
        }

        /// <summary>
        /// Control command on the controller. The operatorID default of -1 means a call without an
        /// operator still sets OriginID to -1 with OriginTypeID Operator.
        /// </summary>
        public static void Send(GalleLin.Communicators.MercuryCommunicator.Controller controller, ControlStatus.ValueIDs msg, IModulesHolder communicator, DateTime dt, Int32 operatorID = -1)
        {
            HardwareEventMessage HardwareEventMessage = new HardwareEventMessage();
            HardwareEventMessage.ObjectID = controller.ID;
            HardwareEventMessage.CompanyID = controller.Company;
            HardwareEventMessage.ObjectTypeID = ObjectType.MercuryController;
            HardwareEventMessage.StateValueID = new ControlStatus(msg);
            HardwareEventMessage.OriginID = operatorID;
            HardwareEventMessage.OriginTypeID = ObjectType.Operator;
            HardwareEventMessage.Time = dt;
            HardwareEventMessage.TimeOffset = controller.GetTimeOffset(dt);
            HardwareEventMessage.ParentInfo = $"{(int)HardwareEventMessage.ObjectTypeID}:{HardwareEventMessage.ObjectID}";
            HardwareEventMessage.Tenants = new List<int> { controller.TenantID };
            HardwareEventMessage.HardwareTypeID = HardwareType.Mercury;

            DebugLogger.Write(HardwareEventMessage.ToString(), controller.Scp);
            communicator.SendEvent(HardwareEventMessage);
        }

        /// <summary>
        /// ID-only control-status overload: the caller gives the id and company, the tenant is 0,
        /// the log key comes from objectID, and no origin is assigned.
        /// </summary>
        public static void Send(int objectID, int companyID, ControlStatus.ValueIDs msg, IModulesHolder communicator, DateTime dt)
        {
            HardwareEventMessage HardwareEventMessage = new HardwareEventMessage();
            HardwareEventMessage.ObjectID = objectID;
            HardwareEventMessage.CompanyID = companyID;
            HardwareEventMessage.ObjectTypeID = ObjectType.MercuryController;
            HardwareEventMessage.StateValueID = new ControlStatus(msg);
            HardwareEventMessage.Time = dt;
            HardwareEventMessage.ParentInfo = $"{(int)HardwareEventMessage.ObjectTypeID}:{HardwareEventMessage.ObjectID}";
            HardwareEventMessage.Tenants = new List<int> { 0 };
            HardwareEventMessage.HardwareTypeID = HardwareType.Mercury;
            DebugLogger.Write(HardwareEventMessage.ToString(), Converter.ToInt16(objectID, -1));
            communicator.SendEvent(HardwareEventMessage);
        }

        /// <summary>
        /// Download status for a live controller, with the same operator-origin rule and -1 default
        /// as the control overload.
        /// </summary>
        public static void Send(GalleLin.Communicators.MercuryCommunicator.Controller controller, DownloadStatus.ValueIDs msg, IModulesHolder communicator, DateTime dt, Int32 operatorID = -1)
        {
            HardwareEventMessage HardwareEventMessage = new HardwareEventMessage();
            HardwareEventMessage.ObjectID = controller.ID;
            HardwareEventMessage.CompanyID = controller.Company;
            HardwareEventMessage.ObjectTypeID = ObjectType.MercuryController;
            HardwareEventMessage.StateValueID = new DownloadStatus(msg);
            HardwareEventMessage.OriginID = operatorID;
            HardwareEventMessage.OriginTypeID = ObjectType.Operator;
            HardwareEventMessage.Time = dt;
            HardwareEventMessage.TimeOffset = controller.GetTimeOffset(dt);
            HardwareEventMessage.ParentInfo = $"{(int)HardwareEventMessage.ObjectTypeID}:{HardwareEventMessage.ObjectID}";
            HardwareEventMessage.Tenants = new List<int> { controller.TenantID };
            HardwareEventMessage.HardwareTypeID = HardwareType.Mercury;
            DebugLogger.Write(HardwareEventMessage.ToString(), controller.Scp);
            communicator.SendEvent(HardwareEventMessage);
        }

        /// <summary>
        /// ID-only download-status overload: the caller gives the id and company, the tenant is 0,
        /// and the log key comes from objectID.
        /// </summary>
        public static void Send(int objectID, int companyID, DownloadStatus.ValueIDs msg, IModulesHolder communicator, DateTime dt)
        {
            HardwareEventMessage HardwareEventMessage = new HardwareEventMessage();
            HardwareEventMessage.ObjectID = objectID;
            HardwareEventMessage.CompanyID = companyID;
            HardwareEventMessage.ObjectTypeID = ObjectType.MercuryController;
            HardwareEventMessage.StateValueID = new DownloadStatus(msg);
            HardwareEventMessage.Time = dt;
            HardwareEventMessage.ParentInfo = $"{(int)HardwareEventMessage.ObjectTypeID}:{HardwareEventMessage.ObjectID}";
            HardwareEventMessage.Tenants = new List<int> { 0 };
            HardwareEventMessage.HardwareTypeID = HardwareType.Mercury;

            DebugLogger.Write(HardwareEventMessage.ToString(), Converter.ToInt16(objectID, -1));
            communicator.SendEvent(HardwareEventMessage);
        }

        /// <summary>
        /// Local monitor state of a live controller; no origin is assigned.
        /// </summary>
        public static void Send(GalleLin.Communicators.MercuryCommunicator.Controller controller, LocalMonitor.ValueIDs msg, IModulesHolder communicator, DateTime dt)
        {
            HardwareEventMessage HardwareEventMessage = new HardwareEventMessage();
            HardwareEventMessage.ObjectID = controller.ID;
            HardwareEventMessage.CompanyID = controller.Company;
            HardwareEventMessage.ObjectTypeID = ObjectType.MercuryController;
            HardwareEventMessage.StateValueID = new LocalMonitor(msg);
            HardwareEventMessage.Time = dt;
            HardwareEventMessage.TimeOffset = controller.GetTimeOffset(dt);
            HardwareEventMessage.ParentInfo = $"{(int)HardwareEventMessage.ObjectTypeID}:{HardwareEventMessage.ObjectID}";
            HardwareEventMessage.Tenants = new List<int> { controller.TenantID };
            HardwareEventMessage.HardwareTypeID = HardwareType.Mercury;

            DebugLogger.Write(HardwareEventMessage.ToString(), controller.Scp);
            communicator.SendEvent(HardwareEventMessage);
        }

        /// <summary>
        /// Power tamper state of a live controller, built the same way as the local monitor event
        /// with a PowerTamper status.
        /// </summary>
        public static void Send(GalleLin.Communicators.MercuryCommunicator.Controller controller, PowerTamper.ValueIDs msg, IModulesHolder communicator, DateTime dt)
        {
            HardwareEventMessage HardwareEventMessage = new HardwareEventMessage();
            HardwareEventMessage.ObjectID = controller.ID;
            HardwareEventMessage.CompanyID = controller.Company;
            HardwareEventMessage.ObjectTypeID = ObjectType.MercuryController;
            HardwareEventMessage.StateValueID = new PowerTamper(msg);
            HardwareEventMessage.Time = dt;
            HardwareEventMessage.TimeOffset = controller.GetTimeOffset(dt);
            HardwareEventMessage.ParentInfo = $"{(int)HardwareEventMessage.ObjectTypeID}:{HardwareEventMessage.ObjectID}";
            HardwareEventMessage.Tenants = new List<int> { controller.TenantID };
            HardwareEventMessage.HardwareTypeID = HardwareType.Mercury;

            DebugLogger.Write(HardwareEventMessage.ToString(), controller.Scp);
            communicator.SendEvent(HardwareEventMessage);
        }

        /// <summary>
        /// Cabinet tamper state of a live controller, built the same way with a CabinetTamper
        /// status.
        /// </summary>
        public static void Send(GalleLin.Communicators.MercuryCommunicator.Controller controller, CabinetTamper.ValueIDs msg, IModulesHolder communicator, DateTime dt)
        {
            HardwareEventMessage HardwareEventMessage = new HardwareEventMessage();
            HardwareEventMessage.ObjectID = controller.ID;
            HardwareEventMessage.CompanyID = controller.Company;
            HardwareEventMessage.ObjectTypeID = ObjectType.MercuryController;
            HardwareEventMessage.StateValueID = new CabinetTamper(msg);
            HardwareEventMessage.Time = dt;
            HardwareEventMessage.TimeOffset = controller.GetTimeOffset(dt);
            HardwareEventMessage.ParentInfo = $"{(int)HardwareEventMessage.ObjectTypeID}:{HardwareEventMessage.ObjectID}";
            HardwareEventMessage.Tenants = new List<int> { controller.TenantID };
            HardwareEventMessage.HardwareTypeID = HardwareType.Mercury;

            DebugLogger.Write(HardwareEventMessage.ToString(), controller.Scp);
            communicator.SendEvent(HardwareEventMessage);
        }
    }
}
