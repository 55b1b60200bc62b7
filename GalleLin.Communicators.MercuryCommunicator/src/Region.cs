/*
 * Loads one region's policy and its in and out readers from the database and turns them into SCP
 * area commands. The constructor reads everything at once through _Load, so Download needs no
 * further queries. The static Remove, ResetOccupancyCount and SetMaxOccupancyCount act on an area
 * number alone. Each command goes through Driver.Command as a child of the caller's tag, and a
 * refusal becomes an InvalidOperationException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalleLin.Common;
using GalleLin.Common.Mercury;
using GalleLin.DataProvider.Models.MillenniumNet;

namespace GalleLin.Communicators.MercuryCommunicator
{
    /// <summary>
    /// Direction in which a reader leads with respect to a region: In enters it, Out leaves it
    /// (MercuryRegionReader.IsOut).
    /// </summary>
    internal enum AcrReaderType
    {
        /// <summary>
        /// These are the values IsOut is converted to in _Load.
        /// </summary>
        In = 0,
        Out = 1,
    }

    /// <summary>
    /// A region (anti-passback area) with its policy and the readers that lead in and out of it.
    /// On the controller it is an area whose occupancy limits come from the policy.
    /// </summary>
    internal sealed class Region : ISystem
    {
        /// <summary>
        /// A reader bordering the region, with the direction it leads.
        /// </summary>
        internal sealed class Reader
        {
            public int ReaderID { get; private set; }
            public AcrReaderType Mode { get; private set; }

            public Reader(int readerID, AcrReaderType mode)
            {
                ReaderID = readerID;
                Mode = mode;
            }
        }

        readonly int _ID;
        readonly MercuryMillenniumNet _sqlConn;

        public int ID { get { return _ID; } }
        public Policy Policy { get; private set; }
        /// <summary>
        /// Filled once in _Load; it is empty, not null, when the region has no readers.
        /// </summary>
        public Reader[] Readers { get; private set; }

        public Region(MercuryMillenniumNet sqlConn, int regionID)
        {
            _sqlConn = sqlConn;
            _ID = regionID;

            // Policy and readers are loaded at construction, so a Region holds the database state
            // as of that moment.
            _Load();
        }

        /// <summary>
        /// The region marked default, or null when none is.
        /// </summary>
        public static Region GetDefault(MercuryMillenniumNet sqlConn)
        {
            // Picks the first region flagged default; that match is then loaded again by ID
            // through the constructor.
            MercuryRegion region = sqlConn.MercuryRegions_GetList().FirstOrDefault(r => r.IsDefault);
            return region != null ? new Region(sqlConn, region.ID) : null;
        }

        /// <summary>
        /// Configures area number with the occupancy limits of the policy.
        /// </summary>
        public Tag Download(Controller controller, short number, Tag parentTag)
        {
            // Checked first, so no command is sent with a missing controller or parent tag.
            if (controller == null || parentTag == null)
            {
                throw new ArgumentNullException("Region.Download(): controller or parentTag is null");
            }

            SCP_CMND command = new SCP_CMND();
            command.command = CommandType.AreaCfg;
            command.cu.area.scp_number = controller.Scp;
            command.cu.area.area_number = number;
            // Occupancy limits are narrowed to short for the area record.
            command.cu.area.occ_max = (short)Policy.MaximumOccupancy;
            command.cu.area.occ_up = (short)Policy.UpperOccupancy;
            command.cu.area.occ_down = (short)Policy.LowerOccupancy;
            // Enabled is always set; the upper and lower occupancy events are added only when the
            // policy turns them on. For example, with both on the flags are 0x01 | 0x02 | 0x04 =
            // 0x07.
            command.cu.area.flags = AreaFlags.Enabled;
            if (Policy.UpperOccupancyEvent == Flag.On)
            {
                command.cu.area.flags |= AreaFlags.UpperEvent;
            }
            if (Policy.LowerOccupancyEvent == Flag.On)
            {
                command.cu.area.flags |= AreaFlags.LowerEvent;
            }

            Tag tag = Driver.Command(ref command, controller.Scp, parentTag);

            if (tag == null)
            {
                throw new InvalidOperationException(String.Format(
                    "Region.Download(): Download Region is failed. controller:{0}, number:{1}", controller.ID, number));
            }

            // The tag carries the region ID, not the area number.
            tag.ObjectID = ID;
            tag.DeviceType = MercuryDeviceType.Region;

            return tag;
        }

        /// <summary>
        /// Configures area number as disabled, with no limits.
        /// </summary>
        public static Tag Remove(Controller controller, short number, Tag parentTag)
        {
            if (controller == null || parentTag == null)
            {
                throw new ArgumentNullException("Region.Remove(): controller or parentTag is null");
            }

            SCP_CMND command = new SCP_CMND();
            command.command = CommandType.AreaCfg;
            command.cu.area.scp_number = controller.Scp;
            command.cu.area.area_number = number;
            // Flags None disables the area; the occupancy fields stay at zero.
            command.cu.area.flags = AreaFlags.None;

            Tag tag = Driver.Command(ref command, controller.Scp, parentTag);

            if (tag == null)
            {
                throw new InvalidOperationException(String.Format(
                    "Region.Remove(): Remove Region is failed. controller:{0}, number:{1}", controller.ID, number));
            }

            // Remove has no region loaded, so the area number stands as the object ID.
            tag.ObjectID = number;
            tag.DeviceType = MercuryDeviceType.Region;

            return tag;
        }

        /// <summary>
        /// Sets the occupancy count of area number back to zero.
        /// </summary>
        public static Tag ResetOccupancyCount(Controller controller, short number, Tag parentTag)
        {
            // SetOccupancy with value 0 clears the count.
            return _AreaControl(controller, number, AreaCommand.SetOccupancy, 0, parentTag);
        }

        /// <summary>
        /// Sets the maximum occupancy of area number.
        /// </summary>
        public static Tag SetMaxOccupancyCount(Controller controller, short number, int maxOccupancy, Tag parentTag)
        {
            return _AreaControl(controller, number, AreaCommand.SetMaxOccupancy, maxOccupancy, parentTag);
        }

        /// <summary>
        /// Common sender of AreaCtrl commands; value is narrowed to short before sending.
        /// </summary>
        private static Tag _AreaControl(Controller controller, short number, AreaCommand areaCommand, int value, Tag parentTag)
        {
            SCP_CMND command = new SCP_CMND();
            command.command = CommandType.AreaCtrl;
            command.cu.area_ctl.scp_number = controller.Scp;
            command.cu.area_ctl.area_number = number;
            command.cu.area_ctl.command = areaCommand;
            command.cu.area_ctl.value = (short)value;

            Tag tag = Driver.Command(ref command, controller.Scp, parentTag);

            if (tag == null)
            {
                throw new InvalidOperationException(String.Format(
                    "Region.{0}: Area command is failed. controller:{1}, number:{2}", areaCommand, controller.ID, number));
            }

            // Only the device type is stamped; ObjectID is left as the tag had it.
            tag.DeviceType = MercuryDeviceType.Region;

            return tag;
        }

        private void _Load()
        {
            // The policy is loaded by the region's own ID.
            Policy = new Policy(_sqlConn, ID);

            List<Reader> readers = new List<Reader>();
            foreach (MercuryRegionReader reader in _sqlConn.MercuryRegionReaders_GetList(ID))
            {
                // IsOut is converted to In or Out through Converter.ToEnum.
                readers.Add(new Reader(reader.ReaderID, Converter.ToEnum<AcrReaderType>(reader.IsOut)));
            }
            Readers = readers.ToArray();
        }
    }
}
