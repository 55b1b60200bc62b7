/*
 * Wraps one elevator ACR on a controller. The constructor loads the elevator's reader ID and ACR
 * number from the database and the device map. Each public method builds an SCP_CMND and sends it
 * through Driver.Command as a child of the caller's tag. Download and Remove send an ACR
 * configuration, then a mode command placed under the configuration's own tag, so both commands
 * sit in one subtree. Mode changes and momentary unlocks send a single command. A refused command
 * raises an exception, and the returned tags are stamped with an object ID and device type.
 */
using System;
using System.Linq;
using GalleLin.Common.Mercury;
using GalleLin.DataProvider.Models.MillenniumNet;

namespace GalleLin.Communicators.MercuryCommunicator
{
    /// <summary>
    /// An elevator: an ACR on the controller, read by the elevator's reader, whose floors are
    /// released through its access levels. Its ACR number comes from the device map.
    /// </summary>
    internal sealed class Elevator : IHardware
    {
        /// <summary>
        /// Supplies the SCP address, the SQL connection, the controller ID and the company used by
        /// every command and error message.
        /// </summary>
        private readonly Controller _controller;
        private readonly int _ID;

        public int ID { get { return _ID; } }
        public int ReaderID { get; private set; }
        /// <summary>
        /// ACR number on the controller, taken from the device map in _Load and set once at
        /// construction.
        /// </summary>
        public short Number { get; private set; }
        public short Scp { get { return _controller.Scp; } }

        public Elevator(Controller controller, int elevatorID)
        {
            _controller = controller;
            _ID = elevatorID;

            // Because loading happens in the constructor, an Elevator exists only when its row is
            // found and its ACR is mapped; otherwise construction throws.
            _Load();
        }

        /// <summary>
        /// Configures the ACR with the elevator's reader, then sets the reader's mode.
        /// </summary>
        public Tag Download(Tag parentTag)
        {
            // Builds a Reader for ReaderID to take its SIO, number, modes and card formats; the
            // ACR is configured with the reader's settings.
            Reader reader = new Reader(_controller, ReaderID);

            SCP_CMND command = new SCP_CMND();
            command.command = CommandType.AccessControlReaderCfg;
            command.cu.acr.scp_number = Scp;
            command.cu.acr.acr_number = Number;
            // A single, unpaired ACR; -1 marks each strike, door, REX and alternate reader slot as
            // unused, so only the reader is wired.
            command.cu.acr.access_cfg = AccessCfg.Single;
            command.cu.acr.pair_acr_number = -1;
            command.cu.acr.rdr_sio = reader.Sio;
            command.cu.acr.rdr_number = reader.Number;
            command.cu.acr.strk_sio = -1;
            command.cu.acr.strk_number = -1;
            command.cu.acr.door_sio = -1;
            command.cu.acr.door_number = -1;
            command.cu.acr.rex0_sio = -1;
            command.cu.acr.rex0_number = -1;
            command.cu.acr.rex1_sio = -1;
            command.cu.acr.rex1_number = -1;
            command.cu.acr.altrdr_sio = -1;
            command.cu.acr.default_mode = reader.Mode;
            command.cu.acr.offline_mode = reader.OfflineMode;
            // cd_format is a bitmask with one bit per card format, the bit index being the
            // format's device number on this controller; formats mapped to 0 and 2 give 1 + 4 = 5.
            foreach (int id in reader.CardFormats)
            {
                command.cu.acr.cd_format += (short)Math.Pow(2, DeviceMap.GetItem(_controller, id, MercuryDeviceType.CardFormat).DeviceNumber);
            }

            // Null when the driver refuses the command; the child tag is then already marked
            // failed.
            Tag tag = Driver.Command(ref command, Scp, parentTag);

            if (tag == null)
            {
                throw new InvalidOperationException(string.Format("Elevator.Download(): Download Elevator is failed. controller:{0}, elevator:{1}, number:{2}", _controller.ID, ID, Number));
            }

            // The mode command is sent as a child of the configuration tag rather than parentTag,
            // so the returned tag covers both commands.
            if (_SetMode(reader.Mode, tag) == null)
            {
                throw new InvalidOperationException(string.Format("Elevator.Download(): Download Elevator Mode is failed. controller:{0}, elevator:{1}, number:{2}", _controller.ID, ID, Number));
            }

            // Object ID and device type are stamped only after both commands were accepted.
            tag.ObjectID = ID;
            tag.DeviceType = MercuryDeviceType.Elevator;

            return tag;
        }

        /// <summary>
        /// Frees ACR number: no reader and mode None.
        /// </summary>
        public static Tag Remove(Controller controller, short number, Tag parentTag)
        {
            // Static: it works from the controller and ACR number alone, without loading an
            // elevator row.
            SCP_CMND command = new SCP_CMND();
            command.command = CommandType.AccessControlReaderCfg;
            command.cu.acr.scp_number = controller.Scp;
            command.cu.acr.acr_number = number;
            // Setting each SIO to -1 detaches the reader, strike, door, REX and alternate reader;
            // the numbers stay at their zero defaults.
            command.cu.acr.rdr_sio = -1;
            command.cu.acr.strk_sio = -1;
            command.cu.acr.door_sio = -1;
            command.cu.acr.rex0_sio = -1;
            command.cu.acr.rex1_sio = -1;
            command.cu.acr.altrdr_sio = -1;

            Tag tag = Driver.Command(ref command, controller.Scp, parentTag);

            if (tag == null)
            {
                throw new ArgumentException(string.Format("Remove Elevator is failed. controller:{0}, number:{1}", controller.ID, number));
            }

            // Second step: the ACR mode is set to None, sent under the configuration tag as in
            // Download.
            SCP_CMND modeCommand = new SCP_CMND();
            modeCommand.command = CommandType.ACRCmnd;
            modeCommand.cu.acr_mode.scp_number = controller.Scp;
            modeCommand.cu.acr_mode.acr_number = number;
            modeCommand.cu.acr_mode.acr_mode = ACRMode.None;

            if (Driver.Command(ref modeCommand, controller.Scp, tag) == null)
            {
                throw new ArgumentException(string.Format("Elevator.Remove(): Remove Elevator Mode is failed. controller:{0}, number:{1}", controller.ID, number));
            }

            // With no elevator loaded, the ACR number serves as the tag's object ID.
            tag.ObjectID = number;
            tag.DeviceType = MercuryDeviceType.Elevator;

            return tag;
        }

        /// <summary>
        /// Back to the reader's own mode.
        /// </summary>
        public Tag Normal(Tag parentTag)
        {
            // The mode is read from a Reader built for ReaderID, so it is looked up again on each
            // call.
            return _Command(new Reader(_controller, ReaderID).Mode, parentTag);
        }

        public Tag Lock(Tag parentTag)
        {
            return _Command(ACRMode.Locked, parentTag);
        }

        public Tag LockOut(Tag parentTag)
        {
            return _Command(ACRMode.Disable, parentTag);
        }

        public Tag Unlock(Tag parentTag)
        {
            return _Command(ACRMode.Unlock, parentTag);
        }

        /// <summary>
        /// Releases one floor (floor of floor object floorObjectID) once, or the elevator itself when
        /// floorObjectID is 0.
        /// </summary>
        public Tag MomentaryUnlock(Tag parentTag, int floorObjectID, int floor)
        {
            SCP_CMND command = new SCP_CMND();
            command.command = CommandType.MomentaryUnlock;
            command.cu.unlock.scp_number = Scp;
            command.cu.unlock.acr_number = Number;
            // The floor is narrowed to short to fit the command field.
            command.cu.unlock.floor = (short)floor;

            Tag tag = Driver.Command(ref command, Scp, parentTag);

            if (tag == null)
            {
                throw new ArgumentException(string.Format("Elevator.MomentaryUnlock(): Elevator Momentary Unlock is failed. controller:{0}, elevator:{1}, floor:{2}", _controller.ID, ID, floor));
            }

            // A positive floorObjectID credits the tag to that floor, and 0 or less credits it to
            // the elevator. For example, floorObjectID 12 gives ObjectID 12 with type Floor, while
            // 0 gives the elevator's ID with type Elevator.
            tag.ObjectID = floorObjectID > 0 ? floorObjectID : ID;
            tag.DeviceType = floorObjectID > 0 ? MercuryDeviceType.Floor : MercuryDeviceType.Elevator;
            tag.CompanyID = _controller.Company;

            return tag;
        }

        /// <summary>
        /// Shared path of Normal, Lock, LockOut and Unlock: sends the mode, turns a refusal into an
        /// ArgumentException and stamps the tag with the controller's company.
        /// </summary>
        private Tag _Command(ACRMode mode, Tag parentTag)
        {
            Tag tag = _SetMode(mode, parentTag);

            if (tag == null)
            {
                throw new ArgumentException(string.Format("Elevator: Elevator mode {0} is failed. controller:{1}, elevator:{2}, number:{3}", mode, _controller.ID, ID, Number));
            }

            tag.ObjectID = ID;
            tag.DeviceType = MercuryDeviceType.Elevator;
            tag.CompanyID = _controller.Company;

            return tag;
        }

        /// <summary>
        /// Sends only the ACRCmnd for this ACR and returns Driver.Command's result, null on
        /// refusal, leaving error handling and tag stamping to the caller.
        /// </summary>
        private Tag _SetMode(ACRMode mode, Tag parentTag)
        {
            SCP_CMND command = new SCP_CMND();
            command.command = CommandType.ACRCmnd;
            command.cu.acr_mode.scp_number = Scp;
            command.cu.acr_mode.acr_number = Number;
            command.cu.acr_mode.acr_mode = mode;

            return Driver.Command(ref command, Scp, parentTag);
        }

        private void _Load()
        {
            // Only the first row returned for the ID is used; no row means construction fails.
            MercuryElevator elevator = _controller.SqlConn.MercuryElevators_GetList(ID).FirstOrDefault();

            if (elevator == null)
            {
                throw new InvalidOperationException(string.Format("Elevator._Load(): Elevator {0} is not found", ID));
            }

            // ReaderID is set before the device map check, but a failing check still aborts
            // construction.
            ReaderID = elevator.ReaderID;

            DeviceMap map = DeviceMap.GetItem(_controller, ID, MercuryDeviceType.Elevator);
            if (!map.IsExist)
            {
                throw new InvalidOperationException(string.Format("Elevator._Load(): Elevator {0} has no ACR on controller {1}", ID, _controller.ID));
            }

            // The device number is this controller's ACR number, narrowed to short.
            Number = (short)map.DeviceNumber;
        }
    }
}
