using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using GalleLin.DataProvider.Models.MillenniumNet;

namespace GalleLin.Communicators.MercuryCommunicator
{
    /// <summary>
    /// The elevator access levels of one controller: each distinct floor-to-time-zone table gets one
    /// level number, downloaded once. Number 0 is the table with no floor. Reset forgets the tables
    /// before an access level download builds them again.
    /// </summary>
    internal sealed class ElevatorAccessLevel
    {
        private static readonly ConcurrentDictionary<int, ElevatorAccessLevel> _instances = new ConcurrentDictionary<int, ElevatorAccessLevel>();

        private readonly Controller _controller;
        private readonly object _sync = new object();
        private readonly List<short[]> _levels = new List<short[]>();
        private IList<MercuryElevatorFloor> _floors;

        private ElevatorAccessLevel(Controller controller)
        {
            _controller = controller;
        }

        public static ElevatorAccessLevel GetInstance(Controller controller)
        {
            ElevatorAccessLevel instance = _instances.GetOrAdd(controller.ID, _ => new ElevatorAccessLevel(controller));
            // A controller object built again for the same ID starts its own tables.
            if (instance._controller != controller)
            {
                instance = new ElevatorAccessLevel(controller);
                _instances[controller.ID] = instance;
            }
            return instance;
        }

        public void Reset()
        {
            lock (_sync)
            {
                _levels.Clear();
                _floors = null;
            }
        }

        /// <summary>
        /// The elevator floor with this ID on the controller, or null.
        /// </summary>
        public MercuryElevatorFloor GetFloor(int floorObjectID)
        {
            lock (_sync)
            {
                _floors ??= _controller.SqlConn.MercuryElevatorFloors_GetList(null, _controller.ID);
                return _floors.FirstOrDefault(floor => floor.ID == floorObjectID);
            }
        }

        /// <summary>
        /// Level number of the table tz (time zone per floor index). A table not seen since the last
        /// Reset is downloaded under the next number, as a child of parentTag.
        /// </summary>
        public unsafe short GetElalvlID(short[] tz, Tag parentTag)
        {
            lock (_sync)
            {
                if (tz.All(value => value == 0))
                {
                    return 0;
                }

                int index = _levels.FindIndex(level => level.SequenceEqual(tz));
                if (index >= 0)
                {
                    return (short)(index + 1);
                }

                short number = (short)(_levels.Count + 1);
                if (number >= Settings.System.MaxElalvl)
                {
                    throw new InvalidOperationException(string.Format("ElevatorAccessLevel.GetElalvlID(): more than {0} elevator access levels on controller {1}", Settings.System.MaxElalvl - 1, _controller.ID));
                }

                SCP_CMND command = new SCP_CMND();
                command.command = CommandType.ElevatorAccessLevelCfg;
                command.cu.elalvl.scp_number = _controller.Scp;
                command.cu.elalvl.number = number;
                for (int i = 0; i < tz.Length && i < Settings.System.MaxFloorsPerAcr; i++)
                {
                    command.cu.elalvl.tz[i] = tz[i];
                }

                Tag tag = Driver.Command(ref command, _controller.Scp, parentTag);
                if (tag == null)
                {
                    throw new InvalidOperationException(string.Format("ElevatorAccessLevel.GetElalvlID(): Download elevator access level {0} is failed. controller:{1}", number, _controller.ID));
                }
                tag.ObjectID = number;
                tag.DeviceType = GalleLin.Common.Mercury.MercuryDeviceType.ElevatorAccessLevel;

                _levels.Add((short[])tz.Clone());
                return number;
            }
        }
    }
}
