using GalleLin.Common;
using GalleLin.DataProvider.Models.MillenniumNet;

namespace GalleLin.Communicators.DcdCommunicator
{
    /// <summary>
    /// One row of the DCD device map: where a configured object sits on its controller. A device
    /// with no owner is its own owner (owner address and type are its own).
    /// </summary>
    internal class DeviceMapItem
    {
        /// <summary>
        /// The row's StateID. States below NotExist are present on the controller; Offline and
        /// Deleted devices wait to be cleared from it.
        /// </summary>
        public enum DeviceState : byte
        {
            Exist = 0,
            NotExist = 1,
            Offline = 2,
            Deleted = 3,
        }

        public DeviceMapItem(DCDDeviceMap data)
        {
            ObjectID = data.ObjectID;
            ObjectTypeID = data.ObjectTypeID;
            ControllerID = data.ControllerID;
            DeviceAddress = data.DeviceAddr;
            OwnerAddress = data.OwnerAddr ?? data.DeviceAddr;
            OwnerType = data.OwnerTypeID ?? data.ObjectTypeID;
            State = (DeviceState)data.StateID;
            // Changed since it was last sent to the controller.
            Updated = data.DateDownload == null || data.DateUpdate > data.DateDownload;
            Name = data.Name;
        }

        public int ObjectID { get; }
        public ObjectType ObjectTypeID { get; }
        public int ControllerID { get; }
        public int DeviceAddress { get; }
        public int OwnerAddress { get; }
        public ObjectType OwnerType { get; }
        public string Name { get; }
        public DeviceState State { get; private set; }
        public bool Updated { get; private set; }

        /// <summary>
        /// The device has been sent: it is no longer updated, and an offline device is now off
        /// the controller, so it goes as a deleted one does.
        /// </summary>
        public void Update()
        {
            if (State == DeviceState.Offline && Updated)
            {
                State = DeviceState.Deleted;
            }
            Updated = false;
        }
    }
}
