/*
 * Turns one access level stored in the database into a Mercury access-level configuration command
 * for a controller. The constructor loads the level's entries once. Download fills the command's
 * per-device time zone table from door, door-group and elevator-floor entries and sends it,
 * returning null when no entry resolved to a device. Elevator floors are gathered in a shared
 * per-floor buffer and written as one entry each time the elevator changes, and once more at the
 * end. Remove sends the command without writing any table entry.
 */
using System;
using System.Collections.Generic;
using GalleLin.Common;
using GalleLin.Common.Mercury;
using GalleLin.DataProvider.Models.MillenniumNet;

namespace GalleLin.Communicators.MercuryCommunicator
{
    internal sealed class AccessLevel : ISystem
    {
        public int ID { get { return _ID; } }
        public IEnumerable<Level> Fields { get { return _listLevels; } }

        readonly int _ID;
        readonly MercuryMillenniumNet _sqlConn;
        /// <summary>
        /// Filled only by _Load, which clears it first; holds entries whose hardware type is None
        /// or MercuryCoreLib.
        /// </summary>
        List<Level> _listLevels = new List<Level>();
        /// <summary>
        /// Set by either helper whenever a table slot is written; Download resets it first and
        /// skips sending while it stays false.
        /// </summary>
        bool downloaded;

        public AccessLevel(MercuryMillenniumNet sqlConn, int accessLevelID)
        {
            _sqlConn = sqlConn;
            _ID = accessLevelID;

            _Load();
        }

        public Tag Download(Controller controller, short number, Tag parentTag)
        {
            if (controller == null || parentTag == null)
            {
                throw new ArgumentNullException("AccessLevel.Download(): controller or parentTag is null");
            }

            // Object ID of the elevator whose floors are being gathered in tz, or -1 before the
            // first floor; updated by _SetElevatorAccessLevel through ref.
            int previousElevatorID = -1;
            // Time zone numbers of the current elevator's floors, indexed by floor Idx; cleared on
            // each elevator change.
            short[] tz = new short[128];
            bool reloadMap = true;

            //Clear the downloaded bool
            downloaded = false;

            SCP_CMND command = new SCP_CMND();
            command.command = CommandType.AccessLevelCfg;
            command.cu.alvl.scp_number = controller.Scp;
            command.cu.alvl.alvl_number = number;

            // Reload flags ask DeviceMap to refresh its cache. The door and map flags are true
            // only for the first lookup, while the time period flag becomes true again after any
            // call that returned false.
            bool reloadTimePeriod = true;
            bool reloadDoor = true;

            foreach (Level field in Fields)
            {
                if (field.ObjType == AccessLevelObjectType.Door)
                {
                    reloadTimePeriod = !_SetDoorTimezone(controller, ref command.cu.alvl, field.ID, field.TimePeriodID, reloadDoor, reloadTimePeriod);
                    reloadDoor = false;
                }
                else if (field.ObjType == AccessLevelObjectType.Group)
                {
                    // A group entry expands into its member objects, each treated as a door with
                    // the group's time period.
                    foreach (GroupObject object1 in _sqlConn.GroupObjects_GetList(field.ID, HardwareType.MercuryCoreLib))
                    {
                        reloadTimePeriod = !_SetDoorTimezone(controller, ref command.cu.alvl, 
                            object1.ObjectID, field.TimePeriodID, reloadDoor, reloadTimePeriod);
                        reloadDoor = false;
                    }
                }
                else
                {
                    reloadTimePeriod = !_SetElevatorAccessLevel(controller, ref command.cu.alvl, field.ID,
                        field.TimePeriodID, reloadMap, reloadTimePeriod, ref previousElevatorID, tz, parentTag);
                    reloadMap = false;
                }
            }

            // The last elevator's floors are still only in tz; a call with floor -1 flushes them
            // into the command.
            if (previousElevatorID > 0)
            {
                _SetElevatorAccessLevel(controller, ref command.cu.alvl, -1, -1, reloadMap, reloadTimePeriod, 
                    ref previousElevatorID, tz, parentTag);
            }

            // No entry resolved to a device, so no command is sent.
            if (!downloaded)
            {
                return null;
            }

            Tag tag = Driver.Command(ref command, controller.Scp, parentTag);

            if (tag == null)
            {
                throw new InvalidOperationException(String.Format(
                    "AccessLevel.Download(): Download AccessLevel is failed. controller:{0}, number:{1}",
                    controller.ID, number));
            }

            // The tag carries the database ID, whereas Remove stores the level number.
            tag.ObjectID = ID;
            tag.DeviceType = MercuryDeviceType.AccessLevel;

            return tag;
        }

        /// <summary>
        /// Writes the time period's device number into the command's tz slot for every device the
        /// door maps to on this controller. Returns false, leaving the command untouched, when the
        /// door has no mapping here.
        /// </summary>
        private unsafe bool _SetDoorTimezone(Controller controller, ref CC_ALVL alvl, int doorObjectID, int timezoneObjectID, bool reloadDoor, bool reloadTimePeriod)
        {
            DeviceMap doorMap = DeviceMap.GetItem(controller, doorObjectID, MercuryDeviceType.Door, reloadDoor);

            if (!doorMap.IsExist)
            {
                return false;
            }

            DeviceMap timezoneMap = DeviceMap.GetItem(controller, timezoneObjectID, MercuryDeviceType.TimePeriod, reloadTimePeriod);

            if (doorMap.DeviceNumber > 64)
            {
                throw new ArgumentException(String.Format("AccessLevel.Download(): ACR is {0}, max is {1}",
                    doorMap.DeviceNumber, 64));
            }

            // One door object can map to several device numbers; each gets the same time zone.
            foreach (DeviceMap DeviceMap in DeviceMap.GetItems(controller.SqlConn, controller, doorObjectID, MercuryDeviceType.Door))
            {
                if (DeviceMap.DeviceNumber < 0 || DeviceMap.DeviceNumber >= 64)
                {
                    //This should never happen, but to be cautious put it here!
                    throw new IndexOutOfRangeException(String.Format("AccessLevel._SetDoorTimezone(): door number is {0}", DeviceMap.DeviceNumber));
                }

                downloaded = true;

                // tz is a fixed-size buffer inside the struct, so it is addressed through a pinned
                // pointer.
                fixed (short* tzptr = &alvl.tz.FixedElementField)
                {
                    tzptr[DeviceMap.DeviceNumber] = (short) timezoneMap.DeviceNumber;
                }
            }

            return true;
        }

        /// <summary>
        /// Gathers floor time zones for one elevator and, when the elevator changes or
        /// FloorObjectID is negative, stores the finished floor set as an elevator access level
        /// index in the command. Example: floors at Idx 2 and 7 of elevator 5 fill tz[2] and tz[7];
        /// a floor of elevator 9 then flushes elevator 5's buffer via GetElalvlID into alvl.tz at
        /// elevator 5's device number, clears tz and starts on elevator 9.
        /// </summary>
        private unsafe bool _SetElevatorAccessLevel(Controller controller, ref CC_ALVL alvl, int FloorObjectID, int timezoneObjectID, bool reloadMap,
            bool reloadTimePeriod, ref int ElevatorID, short[] tz, Tag parentTag)
        {
            ElevatorAccessLevel elevatorAccessLevel = ElevatorAccessLevel.GetInstance(controller);
            int newElevatorID = ElevatorID;
            int floorIndex = 0;

            // A negative FloorObjectID keeps newElevatorID equal to ElevatorID, so the flush below
            // targets the elevator already being gathered.
            if (FloorObjectID > 0)
            {
                MercuryElevatorFloor elevatorFloor = elevatorAccessLevel.GetFloor(FloorObjectID);

                if (elevatorFloor == null)
                {
                    return false;
                }

                newElevatorID = elevatorFloor.ElevatorID;
                floorIndex = elevatorFloor.Idx;
            }

            DeviceMap elevatorMap = DeviceMap.GetItem(controller, newElevatorID, MercuryDeviceType.Elevator, reloadMap);

            if(!elevatorMap.IsExist)
            {
                return false;
            }

            if (ElevatorID != newElevatorID || FloorObjectID < 0)
            {
                // -1 means no floors were gathered yet, so the first floor has nothing to flush.
                if (ElevatorID != -1)
                {
                    short tzIndex = elevatorAccessLevel.GetElalvlID(tz, parentTag);

                    downloaded = true;

                    // Fetched again for the previous elevator, since elevatorMap above belongs to
                    // newElevatorID.
                    elevatorMap = DeviceMap.GetItem(controller, ElevatorID, MercuryDeviceType.Elevator, reloadMap);

                    fixed (short* tzptr = &alvl.tz.FixedElementField)
                    {
                        tzptr[elevatorMap.DeviceNumber] = tzIndex;
                    }
                }

                ElevatorID = newElevatorID;
                Array.Clear(tz, 0, tz.Length);
            }

            DeviceMap timezoneMap = 
                DeviceMap.GetItem(controller, timezoneObjectID, MercuryDeviceType.TimePeriod, reloadTimePeriod);

            tz[floorIndex] = (short) timezoneMap.DeviceNumber;
            
            return true;
        }

        /// <summary>
        /// Sends the configuration command for this level number without writing any tz entry, and
        /// throws when the driver returns no tag.
        /// </summary>
        public static Tag Remove(Controller controller, short number, Tag parentTag)
        {
            if (controller == null || parentTag == null)
            {
                throw new ArgumentNullException("AccessLevel.Remove(): controller or parentTag is null");
            }

            SCP_CMND command = new SCP_CMND();
            command.command = CommandType.AccessLevelCfg;
            command.cu.alvl.scp_number = controller.Scp;
            command.cu.alvl.alvl_number = number;

            Tag tag = Driver.Command(ref command, controller.Scp, parentTag);

            if (tag == null)
            {
                throw new InvalidOperationException(String.Format(
                    "AccessLevel.Remove(): Remove AccessLevel is failed. controller:{0}, number:{1}",
                    controller.ID, number));
            }

            tag.ObjectID = number;
            tag.DeviceType = MercuryDeviceType.AccessLevel;

            return tag;
        }

        /// <summary>
        /// Rebuilds the entry list from the database for ID, dropping entries for other hardware
        /// types.
        /// </summary>
        private void _Load()
        {
            _listLevels.Clear();

            foreach (AccessLevelObject obj in _sqlConn.AccessLevelObjects_GetList(ID))
            {
                HardwareType hwType = obj.HardwareTypeID;

                if (HardwareType.None == hwType || hwType == HardwareType.MercuryCoreLib)
                {
                    _listLevels.Add(new Level(obj.ObjectID, obj.TimePeriodID,
                        Converter.ToEnum<AccessLevelObjectType>(obj.ObjectTypeID)));
                }
            }
        }

        internal sealed class Level
        {
            public int ID { get; private set; }

            public int TimePeriodID { get; private set; }

            public AccessLevelObjectType ObjType { get; private set; }

            public Level(int id, int timePeriodID, AccessLevelObjectType objType)
            {
                ID = id;
                TimePeriodID = timePeriodID;
                ObjType = objType;
            }
        }
    }
}
