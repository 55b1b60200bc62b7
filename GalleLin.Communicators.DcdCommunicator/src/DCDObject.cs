using System.Threading.Tasks;
using GalleLin.Common;
using GalleLin.Communicators.DcdCommunicator.Driver;

namespace GalleLin.Communicators.DcdCommunicator
{
    /// <summary>
    /// Base of the per-controller handlers (doors, elevators, cardholders...). A handler keeps the
    /// command it is working on in cmndMsg; SendPacket sends through that command at its priority.
    /// </summary>
    internal abstract class DCDObject
    {
        protected ControllerObject controllerObject;
        protected CommandMessageEx cmndMsg;
        protected DeviceMapObject deviceMap;
        protected DCDMillenniumNet sqlAccess;

        protected DCDObject(ControllerObject controllerObject)
        {
            this.controllerObject = controllerObject;
            deviceMap = DcdCommunicator.Instance.DeviceMap;
            sqlAccess = DcdCommunicator.Instance.SqlAccess;
        }

        /// <summary>
        /// Read through the controller each time: the time-period map is itself a DCDObject and
        /// is made after the controller's other handlers can exist.
        /// </summary>
        protected TimePeriodsMapObject timePeriodMap => controllerObject.TimePeriodsMap;

        public virtual Task ProcessCommand(CommandMessageEx cmndMsg)
        {
            return Task.CompletedTask;
        }

        protected Task SendPacket(IPacket packet)
        {
            return cmndMsg.SendPacket(packet, cmndMsg.Priority);
        }

        /// <summary>
        /// Marks the device as sent in the device map, which clears its updated flag (and writes
        /// the database when the flag was set or the device is removed). downloaded is true after
        /// a whole download of the device and false when a command or a card change touched it;
        /// the map is updated the same way in both cases.
        /// </summary>
        protected Task SetUpdateDevice(int objectID, ObjectType typeID, bool downloaded)
        {
            return deviceMap.Update(controllerObject.ID, objectID, typeID);
        }

        /// <summary>
        /// Marks a device that belongs to an owner (an alarm of a door, an output of an RCD...)
        /// as sent, and its owner with it.
        /// </summary>
        protected async Task SetUpdateDevice(int ownerID, ObjectType ownerTypeID, int objectID, ObjectType typeID)
        {
            await deviceMap.Update(controllerObject.ID, objectID, typeID);
            await deviceMap.Update(controllerObject.ID, ownerID, ownerTypeID);
        }
    }

    /// <summary>
    /// A command that cannot be carried out; the message goes out in the command's Failed event.
    /// </summary>
    internal class DCDObjectException : System.Exception
    {
        public DCDObjectException(string message)
            : base(message)
        {
        }
    }
}
