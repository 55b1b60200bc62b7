using GalleLin.Common;

namespace GalleLin.Communicators.MercuryCommunicator
{
    /// <summary>
    /// Controller ID that Objects.GetController returns for an object it cannot place.
    /// </summary>
    internal enum MercuryControllerIDs
    {
        Unknown = 0,
    }

    /// <summary>
    /// Door ID of a group command meant for every online door.
    /// </summary>
    internal enum MercuryDoorIDs
    {
        All = -1,
    }

    /// <summary>
    /// Object status keys of a Mercury door.
    /// </summary>
    internal static class DoorMercury
    {
        /// <summary>
        /// The door sensor supervision, stored as a MercuryDoor.DoorOpenStatus value.
        /// </summary>
        internal static class SensorSupervisory
        {
            public const int ID = (int)EventStateIDs.MercuryDoorOpenStatus;
        }
    }
}
