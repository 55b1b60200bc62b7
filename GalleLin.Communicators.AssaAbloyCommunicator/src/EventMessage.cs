/*
 * Turns Assa Abloy controller, door, reader and cardholder state changes into HardwareEventMessage
 * objects and passes each one to AssaAbloyCommunicator.Instance.ModulesHolder.SendEvent.
 * EventMessage is created for one Dsr and builds one helper per object kind. Each helper fills a
 * template event once in its constructor with company, hardware type, tenant list and object type.
 * Each helper Send then clones that template and adds the object ID, state value, ParentInfo, time
 * and text. Every ParentInfo is a list of "type:id" pairs that starts with the controller, so
 * receivers can place the event under its Dsr. All constructors read
 * AssaAbloyCommunicator.Instance, so that singleton must be set up before any of these objects are
 * built.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using GalleLin.Common;
using static GalleLin.Common.EventStateValue.AssaAbloyController;
using static GalleLin.Common.EventStateValue.AssaAbloyReader;
using static GalleLin.Common.EventStateValue.Cardholder;
using GalleLin.ServerCommon;
using static GalleLin.Common.EventStateValue.AssaAbloyDoor;

namespace GalleLin.Communicators.AssaAbloyCommunicator
{
    /// <summary>
    /// Holds one helper per object kind for a single Dsr, reachable through Dsr, Door, Reader and
    /// Card. It also offers a general Send that picks the object and origin from its arguments.
    /// </summary>
    internal class EventMessage : IDsrEvents
    {
        private readonly AssaAbloyDb sqlAccess;
        private readonly Dsr                         _dsr;

        public EventMessage(Dsr dsr)
        {
            sqlAccess     = AssaAbloyCommunicator.Instance.SqlAccess;
            _dsr          = dsr;
            // Each helper copies the communicator's CustomerID and the Dsr's TenantID into its
            // template here. A later change to either value is therefore not seen by events built
            // from these helpers.
            _dsrEvent     = new DsrEvent(dsr);
            _readerEvent  = new ReaderEvent(dsr);
            _doorEvent    = new DoorEvent(dsr);
            _cardholderEvent = new CardholderEvent(dsr);
        }

        private readonly DsrEvent          _dsrEvent;
        public DsrEvent Dsr { get { return _dsrEvent; } }

        private readonly DoorEvent         _doorEvent;
        public DoorEvent Door { get { return _doorEvent; } }

        private readonly ReaderEvent       _readerEvent;
        public ReaderEvent Reader { get { return _readerEvent; } }

        private readonly CardholderEvent   _cardholderEvent;
        public CardholderEvent Card { get { return _cardholderEvent; } }

        /// <summary>
        /// Unlike the helpers, this builds the event from scratch on every call and takes the Dsr
        /// as an argument instead of using _dsr. A Cardholder event always has the door as its
        /// origin. Any other object type is treated as the door itself, with the cardholder as
        /// origin only when cardholderID is positive.
        /// </summary>
        public void Send(Dsr dsr, ObjectType objectType, int doorID, int cardholderID, long cardNumber, BaseEventValue stateValueID, DateTime timeStamp)
        {
            var evnt = new HardwareEventMessage();
            evnt.CompanyID = AssaAbloyCommunicator.Instance.CustomerID;
            evnt.HardwareTypeID = HardwareType.AssaAbloy;
            evnt.Tenants = new List<int>() { dsr.TenantID };
            evnt.CardNumber = cardNumber;
            evnt.ObjectTypeID = objectType;
            // Example: objectType Cardholder, cardholderID 42 and doorID 7 give ObjectID 42 with
            // origin door 7. A non-cardholder type with cardholderID 0 gives ObjectID 7 and leaves
            // the origin fields as created.
            if (evnt.ObjectTypeID == ObjectType.Cardholder)
            {
                evnt.ObjectID     = cardholderID;
                evnt.OriginTypeID = ObjectType.AssaAbloyDoor;
                evnt.OriginID     = doorID;
            }
            else
            {
                evnt.ObjectID = doorID;
                if (cardholderID > 0)
                {
                    evnt.OriginID     = cardholderID;
                    evnt.OriginTypeID = ObjectType.Cardholder;
                }
            }
            evnt.Time         = timeStamp;
            evnt.StateValueID = stateValueID;
            // ParentInfo is "type:id,type:id" with the Dsr first and the door second, so cardholder
            // events too sit under Dsr and door in the hierarchy.
            evnt.ParentInfo   = string.Format("{0}:{1},{2}:{3}", (int)ObjectType.AssaAbloyController, dsr.ID, (int)ObjectType.AssaAbloyDoor, doorID);
            // Events whose ObjectID is zero or negative are built but not sent. For a cardholder
            // event that means cardholderID must be positive; for any other type, doorID must be.
            if (evnt.ObjectID > 0)
                AssaAbloyCommunicator.Instance.ModulesHolder.SendEvent(evnt);
        }
        
        public class DsrEvent
        {
            private readonly AssaAbloyDb sqlAccess;
            private readonly Dsr _dsr;
            /// <summary>
            /// Template filled in the constructor. Each Send sets its per-event fields on the
            /// result of Clone rather than on _defEvent directly.
            /// </summary>
            private readonly HardwareEventMessage _defEvent;
            
            public DsrEvent(Dsr dsr)
            {
                sqlAccess = AssaAbloyCommunicator.Instance.SqlAccess;
                _dsr      = dsr;
                _defEvent = new HardwareEventMessage();
                _defEvent.CompanyID = AssaAbloyCommunicator.Instance.CustomerID;
                _defEvent.HardwareTypeID = HardwareType.AssaAbloy;
                _defEvent.Tenants = new List<int>() { _dsr.TenantID };
                _defEvent.ObjectTypeID = ObjectType.AssaAbloyController;
            }

            /// <summary>
            /// Communication status of the controller itself. The status passes through
            /// Util.ToMillenium before it becomes the state value, and the event is stamped with
            /// the current local time, not a device time.
            /// </summary>
            public void Send(Dsr.CommunicationStatus status, string detail="")
            {
                var evnt = _defEvent.Clone();
                evnt.ObjectID = _dsr.ID;
                evnt.StateValueID = new Common.EventStateValue.AssaAbloyController.CommunicationStatus(Util.ToMillenium(status));
                evnt.ParentInfo   = string.Format("{0}:{1}", (int) ObjectType.AssaAbloyController, _dsr.ID);
                evnt.AdditionalInfo = detail;
                evnt.Time = DateTime.Now;
                AssaAbloyCommunicator.Instance.ModulesHolder.SendEvent(evnt);
            }

            /// <summary>
            /// Download status for a command. AdditionalInfo starts with "Operator &lt;name&gt;"
            /// when the command has a positive SenderID, and the detail follows after a separating
            /// space. Example: a SenderID resolving to name N with detail "done" gives "Operator N
            /// done". FormatArgs carries name as its only element, and only when name is not empty.
            /// </summary>
            public void Send(CommandMessage cmd, EventStateValue.AssaAbloyController.DownloadStatus.ValueIDs status, string detail="", string name = "")
            {
                var evnt = _defEvent.Clone();
                evnt.ObjectID    = _dsr.ID;
                evnt.StateValueID = new EventStateValue.AssaAbloyController.DownloadStatus(status);
                evnt.ParentInfo   = string.Format("{0}:{1}", (int)ObjectType.AssaAbloyController, _dsr.ID);
                evnt.Time = DateTime.Now;
                if (cmd.SenderID > 0)
                    evnt.AdditionalInfo = "Operator " + Util.DB.GetOperatorName(cmd.SenderID);
                if (detail != "")
                {
                    if (evnt.AdditionalInfo != "")
                        evnt.AdditionalInfo += " ";
                    evnt.AdditionalInfo += detail;
                }

                if (name != "")
                    evnt.FormatArgs = [name];

                AssaAbloyCommunicator.Instance.ModulesHolder.SendEvent(evnt);
            }

            /// <summary>
            /// Static variant for when only a controller ID is known and there is no Dsr instance.
            /// The event is built from scratch, so its tenant list holds 0 instead of a Dsr's
            /// TenantID, and no FormatArgs are set. The operator and detail text follows the same
            /// rules as the instance overload.
            /// </summary>
            public static void Send(CommandMessage cmd, int dsrID, EventStateValue.AssaAbloyController.DownloadStatus.ValueIDs status, string detail = "")
            {
                HardwareEventMessage evnt = new HardwareEventMessage();
                evnt.CompanyID = AssaAbloyCommunicator.Instance.CustomerID;
                evnt.HardwareTypeID = HardwareType.AssaAbloy;
                evnt.Tenants = new List<int>() { 0 };
                evnt.ObjectID = dsrID;
                evnt.ObjectTypeID = ObjectType.AssaAbloyController;
                evnt.StateValueID = new EventStateValue.AssaAbloyController.DownloadStatus(status);
                evnt.ParentInfo = string.Format("{0}:{1}", (int)ObjectType.AssaAbloyController, dsrID);
                evnt.Time = DateTime.Now;
                if (cmd.SenderID > 0)
                    evnt.AdditionalInfo = "Operator " + Util.DB.GetOperatorName(cmd.SenderID);
                if (detail != "")
                {
                    if (evnt.AdditionalInfo != "")
                        evnt.AdditionalInfo += " ";
                    evnt.AdditionalInfo += detail;
                }

                AssaAbloyCommunicator.Instance.ModulesHolder.SendEvent(evnt);
            }
        }

        /// <summary>
        /// Events for readers under this Dsr. ParentInfo names the controller and then the reader;
        /// for example, controller 5 and reader 9 give "&lt;controller type&gt;:5,&lt;reader
        /// type&gt;:9".
        /// </summary>
        public class ReaderEvent
        {
            private readonly AssaAbloyDb sqlAccess;
            private readonly Dsr _dsr;
            private readonly HardwareEventMessage _defEvent;

            public ReaderEvent(Dsr dsr)
            {
                sqlAccess = AssaAbloyCommunicator.Instance.SqlAccess;
                _dsr      = dsr;
                _defEvent = new HardwareEventMessage();
                _defEvent.CompanyID = AssaAbloyCommunicator.Instance.CustomerID;
                _defEvent.HardwareTypeID = HardwareType.AssaAbloy;
                _defEvent.Tenants = new List<int>() { _dsr.TenantID };
                _defEvent.ObjectTypeID = ObjectType.AssaAbloyReader;
            }

            public void Send(int id, Common.EventStateValue.AssaAbloyReader.CommunicationStatus.ValueIDs status, string detail="")
            {
                var evnt          = _defEvent.Clone();
                evnt.ObjectID     = id;
                evnt.StateValueID = new Common.EventStateValue.AssaAbloyReader.CommunicationStatus(status);
                evnt.ParentInfo   = string.Format("{0}:{1},{2}:{3}", (int)ObjectType.AssaAbloyController, _dsr.ID, (int)ObjectType.AssaAbloyReader, id);
                // detail is appended with +=, so the text comes after whatever the cloned template
                // holds in AdditionalInfo.
                evnt.AdditionalInfo += detail;
                evnt.Time = DateTime.Now;
                AssaAbloyCommunicator.Instance.ModulesHolder.SendEvent(evnt);
            }

            public void Send(int id, Common.EventStateValue.AssaAbloyReader.SynchronizationStatus.ValueIDs status, string detail="")
            {
                var evnt          = _defEvent.Clone();
                evnt.ObjectID     = id;
                evnt.StateValueID = new Common.EventStateValue.AssaAbloyReader.SynchronizationStatus(status);
                evnt.ParentInfo   = string.Format("{0}:{1},{2}:{3}", (int)ObjectType.AssaAbloyController, _dsr.ID, (int)ObjectType.AssaAbloyReader, id);
                evnt.AdditionalInfo += detail;
                evnt.Time = DateTime.Now;
                AssaAbloyCommunicator.Instance.ModulesHolder.SendEvent(evnt);
            }
            
            /// <summary>
            /// The operator prefix, set when SenderID is positive, is assigned with a trailing
            /// space and the detail is then appended, giving "Operator N detail". With no sender,
            /// only the detail is added.
            /// </summary>
            public void Send(int id, CommandMessage cmd, Common.EventStateValue.AssaAbloyReader.ControlStatus.ValueIDs status, string detail = "")
            {
                var evnt = _defEvent.Clone();
                evnt.ObjectID = id;
                evnt.StateValueID = new Common.EventStateValue.AssaAbloyReader.ControlStatus(status);
                evnt.ParentInfo = string.Format("{0}:{1},{2}:{3}", (int)ObjectType.AssaAbloyController, _dsr.ID, (int)ObjectType.AssaAbloyReader, id);
                evnt.Time = DateTime.Now;
                if (cmd.SenderID > 0)
                    evnt.AdditionalInfo = "Operator " + Util.DB.GetOperatorName(cmd.SenderID) + " ";
                evnt.AdditionalInfo += detail;
                AssaAbloyCommunicator.Instance.ModulesHolder.SendEvent(evnt);
            }
        }

        /// <summary>
        /// Events for doors under this Dsr. The battery, security mode and access overloads take
        /// the event time from the caller. The control, lock and contact overloads stamp the
        /// current local time instead.
        /// </summary>
        public class DoorEvent
        {
            private readonly AssaAbloyDb sqlAccess;
            private readonly Dsr _dsr;
            private readonly HardwareEventMessage _defEvent;

            public DoorEvent(Dsr dsr)
            {
                sqlAccess = AssaAbloyCommunicator.Instance.SqlAccess;
                _dsr      = dsr;
                _defEvent = new HardwareEventMessage();
                _defEvent.CompanyID = AssaAbloyCommunicator.Instance.CustomerID;
                _defEvent.HardwareTypeID = HardwareType.AssaAbloy;
                _defEvent.Tenants = new List<int>() { _dsr.TenantID };
                _defEvent.ObjectTypeID = ObjectType.AssaAbloyDoor;
            }

            /// <summary>
            /// The order here differs from the reader control event: detail comes first and "
            /// Operator N" is appended after it, so the text reads "detail Operator N".
            /// </summary>
            public void Send(int id, CommandMessage cmd, Common.EventStateValue.AssaAbloyDoor.ControlStatus.ValueIDs status, string detail = "")
            {
                var evnt = _defEvent.Clone();
                evnt.ObjectID = id;
                evnt.StateValueID = new Common.EventStateValue.AssaAbloyDoor.ControlStatus(status);
                evnt.ParentInfo = string.Format("{0}:{1},{2}:{3}", (int)ObjectType.AssaAbloyController, _dsr.ID, (int)ObjectType.AssaAbloyDoor, id);
                evnt.AdditionalInfo += detail;
                evnt.Time = DateTime.Now;
                if (cmd.SenderID > 0)
                    evnt.AdditionalInfo += " Operator " + Util.DB.GetOperatorName(cmd.SenderID);
                AssaAbloyCommunicator.Instance.ModulesHolder.SendEvent(evnt);
            }

            public void Send(int id, LockStatus.ValueIDs status, string detail="")
            {
                var evnt          = _defEvent.Clone();
                evnt.ObjectID     = id;
                evnt.StateValueID = new LockStatus(status);
                evnt.ParentInfo   = string.Format("{0}:{1},{2}:{3}", (int)ObjectType.AssaAbloyController, _dsr.ID, (int)ObjectType.AssaAbloyDoor, id);
                evnt.AdditionalInfo += detail;
                evnt.Time = DateTime.Now;
                AssaAbloyCommunicator.Instance.ModulesHolder.SendEvent(evnt);
            }
            
            public void Send(int id, ContactStatus.ValueIDs status, string detail="")
            {
                var evnt          = _defEvent.Clone();
                evnt.ObjectID     = id;
                evnt.StateValueID = new ContactStatus(status);
                evnt.ParentInfo   = string.Format("{0}:{1},{2}:{3}", (int)ObjectType.AssaAbloyController, _dsr.ID, (int)ObjectType.AssaAbloyDoor, id);
                evnt.AdditionalInfo += detail;
                evnt.Time = DateTime.Now;
                AssaAbloyCommunicator.Instance.ModulesHolder.SendEvent(evnt);
            }
            
            /// <summary>
            /// BatteryStatus and SecurityMode arrive as ready state values and are stored as given,
            /// instead of being built from a ValueIDs.
            /// </summary>
            public void Send(int id, BatteryStatus status, DateTime dtTime, string detail="")
            {
                var evnt          = _defEvent.Clone();
                evnt.ObjectID     = id;
                evnt.StateValueID = status;
                evnt.ParentInfo   = string.Format("{0}:{1},{2}:{3}", (int)ObjectType.AssaAbloyController, _dsr.ID, (int)ObjectType.AssaAbloyDoor, id);
                evnt.AdditionalInfo += detail;
                evnt.Time = dtTime;
                AssaAbloyCommunicator.Instance.ModulesHolder.SendEvent(evnt);
            }

            public void Send(int id, SecurityMode status, DateTime dtTime, string detail="")
            {
                var evnt          = _defEvent.Clone();
                evnt.ObjectID     = id;
                evnt.StateValueID = status;
                evnt.ParentInfo   = string.Format("{0}:{1},{2}:{3}", (int)ObjectType.AssaAbloyController, _dsr.ID, (int)ObjectType.AssaAbloyDoor, id);
                evnt.AdditionalInfo += detail;
                evnt.Time = dtTime;
                AssaAbloyCommunicator.Instance.ModulesHolder.SendEvent(evnt);
            }

            /// <summary>
            /// Door-side access event. The door is the object, and the cardholder becomes the
            /// origin only when cardholderID is positive, as in the general Send.
            /// </summary>
            public void Send(int id, int cardholderID, Common.EventStateValue.AssaAbloyDoor.AccessStatus status, DateTime dtTime, string detail="")
            {
                var evnt          = _defEvent.Clone();
                evnt.ObjectID     = id;
                if(cardholderID > 0)
                {
                    evnt.OriginID     = cardholderID;
                    evnt.OriginTypeID = ObjectType.Cardholder;
                }
                evnt.StateValueID = status;
                evnt.ParentInfo   = string.Format("{0}:{1},{2}:{3}", (int)ObjectType.AssaAbloyController, _dsr.ID, (int)ObjectType.AssaAbloyDoor, id);
                evnt.AdditionalInfo += detail;
                evnt.Time = dtTime;
                AssaAbloyCommunicator.Instance.ModulesHolder.SendEvent(evnt);
            }
        }

        /// <summary>
        /// Access events seen from the cardholder's side, with the door as origin and the
        /// controller and door as parents.
        /// </summary>
        public class CardholderEvent
        {
            private readonly AssaAbloyDb sqlAccess;
            private readonly Dsr _dsr;
            private readonly HardwareEventMessage _defEvent;

            public CardholderEvent(Dsr dsr)
            {
                sqlAccess = AssaAbloyCommunicator.Instance.SqlAccess;
                _dsr      = dsr;
                _defEvent = new HardwareEventMessage();
                _defEvent.CompanyID = AssaAbloyCommunicator.Instance.CustomerID;
                _defEvent.HardwareTypeID = HardwareType.AssaAbloy;
                _defEvent.Tenants = new List<int>() { _dsr.TenantID };
                _defEvent.ObjectTypeID = ObjectType.Cardholder;
            }

            public void Send(int cardholderID, int doorID, Common.EventStateValue.Cardholder.AccessStatus status, DateTime dtTime, string detail="")
            {
                var evnt          = _defEvent.Clone();
                evnt.ObjectID     = cardholderID;
                evnt.OriginID     = doorID;
                evnt.OriginTypeID = ObjectType.AssaAbloyDoor;
                evnt.StateValueID = status;
                // AdditionalInfo is assigned here rather than appended, so detail replaces
                // anything the template held there.
                evnt.AdditionalInfo = detail;
                evnt.Time         = dtTime;
                // ParentInfo uses the door ID, not the cardholder ID, so the event sits under the
                // door where the access happened.
                evnt.ParentInfo   = string.Format("{0}:{1},{2}:{3}", (int)ObjectType.AssaAbloyController, _dsr.ID, (int)ObjectType.AssaAbloyDoor, doorID);
                AssaAbloyCommunicator.Instance.ModulesHolder.SendEvent(evnt);
            }
        }
    }
}
