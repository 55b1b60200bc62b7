/*
 * Sends the configuration and mode commands for one door to an access controller, using door
 * settings read from SQL when the object is constructed. Download first sends the main reader
 * configuration and its mode. When an out reader exists, it also sends a paired reader
 * configuration and mode. Each command is chained to the tag returned by the previous one. Unlock,
 * Lock, MomentaryUnlock and LockOut each send one mode command, and the static Remove clears an
 * ACR number without needing a Door instance. Whenever the driver returns a null tag, the method
 * throws.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using System;
using GalleLin.Common;
using GalleLin.DataProvider.Models.MillenniumNet;
using System.Linq;

namespace GalleLin.Communicators.MercuryCommunicator
{
    internal sealed class Door : IHardware
    {
        #region Properties

        /// <summary>
        /// Combined SIO index, computed in _Load as Address.Sio + 32 * Address.Channel and sent as
        /// this door's lock and door points when they share that encoding.
        /// </summary>
        public short Sio { get; private set; }

        /// <summary>
        /// ACR number on the controller, taken from the device map entry for this door's ID; every
        /// command built here addresses the door by this number and Scp.
        /// </summary>
        public short Number { get; private set; }

        public int InReaderID { get; private set; }

        /// <summary>
        /// Zero when the door row has no out reader; Download treats any positive value as a second
        /// reader and configures a master/slave pair.
        /// </summary>
        public int OutReaderID { get; private set; }

        public int DoorLockRelayID { get; private set; }

        public int DoorContactMonitorID { get; private set; }

        public int RexID { get; private set; }

        public int EgressID { get; private set; }

        public int MinimumUnlockTime { get; private set; }
        /// <summary>
        /// Sent as both strike_t_max and strk_t2 in Download; MinimumUnlockTime is sent as
        /// strike_t_min.
        /// </summary>
        public int UnlockTime { get; private set; }

        /// <summary>
        /// Only used to derive dc_held, which also becomes pre_alarm; SecondaryShuntTime derives
        /// dc_held2.
        /// </summary>
        public int ShuntTime { get; private set; }

        public int SecondaryShuntTime { get; private set; }

        public int AutoUnlockTimePeriodID { get; private set; }

        /// <summary>
        /// Download compares this with the zero value of Flag to decide whether to add
        /// ACRFlags.QEXIT when a REX or egress input is wired.
        /// </summary>
        public Flag RexOrEgress { get; private set; }

        public Flag REX { get; private set; }

        public Flag Egress { get; private set; }

        public Flag RelockAfterOpen { get; private set; }

        public Flag Online { get; private set; }

        public Flag FirstPersonInID { get; private set; }
        
        public DeviceAddress Address { get; private set; }

        public int ToggleTimePeriodID { get; private set; }

        #endregion


        #region Implementation of IHardware

        /// <summary>
        /// Database ID of the door; distinct from Number, which is the controller-side ACR number.
        /// </summary>
        private readonly int _ID;
        public int ID { get { return _ID; } }

        /// <summary>
        /// Supplies the Scp, SqlConn and Company used by every command, and the ID reported in
        /// error messages.
        /// </summary>
        private readonly Controller _controller;
        public int ControllerID { get { return _controller.ID; } }

        public short Scp { get { return _controller.Scp; } }

        public bool IsOnline { get { return this.Online == Flag.On; } }

        #endregion

        /// <summary>
        /// Only used in _SetAntiPassBack, to log an unknown policy mode instead of throwing.
        /// </summary>
        private readonly Microsoft.Extensions.Logging.ILogger<Door> _logger = CommunicatorSettings.Default.GetLogger<Door>();

        public Door(Controller controller, int doorID)
        {
            this._controller = controller;
            this._ID = doorID;
            // Loading happens eagerly, so constructing a Door for an ID with no database row
            // throws InvalidOperationException from _Load.
            _Load();
        }

        /// <summary>
        /// Returns the tag of the first configuration command, stamped with this door's ID; the
        /// mode and slave commands are sent with that tag as their parent.
        /// </summary>
        public Tag Download(Tag parentTag)
        {
            bool isMaster = false;

            //send AccessControlReaderCfg command to controller
            SCP_CMND command = new SCP_CMND()
            {
                command = CommandType.AccessControlReaderCfg,
                cu =
                {
                    acr =
                    {
                        lastModified = 0,
                        scp_number = this.Scp,
                        acr_number = this.Number
                    }
                }
            };

            // An in reader is required because its mode, offline mode and card formats drive both
            // configuration and the mode command.
            if (this.InReaderID == 0)
                throw new ArgumentNullException(string.Format("Door.Door.Download(): Download Door is failed, inReadder is 0. controller:{0}, door:{1}", this.ControllerID, this.ID));

            Reader inReader = new Reader(this._controller, this.InReaderID);
            command.cu.acr.default_mode = inReader.Mode;
            command.cu.acr.offline_mode = inReader.OfflineMode;

            // A null outReader means a single-reader door; any positive OutReaderID switches the
            // command to master mode below.
            Reader outReader = this.OutReaderID > 0 ? new Reader(this._controller, this.OutReaderID) : null;
            Reader sqlReader = null;

            command.cu.acr.access_cfg = AccessCfg.Single;
            if (inReader != null && outReader != null)
            {
                isMaster = true;

                command.cu.acr.access_cfg = AccessCfg.Master;
                sqlReader = inReader;
                // May allocate and record a new ACR number for the slave reader; that number is
                // reused as the slave's acr_number further down.
                command.cu.acr.pair_acr_number = (short)this.getPairAcrNumber();
            }
            else
            {
                command.cu.acr.access_cfg = AccessCfg.Single;
                // In single mode the pair number is set to -1 and the configured reader is the in
                // reader whenever one exists.
                command.cu.acr.pair_acr_number = -1;

                if (inReader != null)
                    sqlReader = inReader;
                else if (outReader != null)
                    sqlReader = outReader;
                else
                    throw new ArgumentException("InReader and OutReader is null");
            }

            command.cu.acr.rdr_sio = sqlReader.Sio;
            command.cu.acr.rdr_number = sqlReader.Number;

            // Every point starts as -1 (unassigned) and is overwritten below only when the door
            // has that device configured.
            command.cu.acr.strk_sio = -1;
            command.cu.acr.strk_number = -1;
            command.cu.acr.door_sio = -1;
            command.cu.acr.door_number = -1;
            command.cu.acr.rex0_sio = -1;
            command.cu.acr.rex0_number = -1;
            command.cu.acr.rex1_sio = -1;
            command.cu.acr.rex1_number = -1;

            if (command.cu.acr.access_cfg != AccessCfg.Slave)
            {
                if (this.DoorLockRelayID != 0)
                {
                    var addr = new DeviceAddress(_controller.SqlConn, this.DoorLockRelayID, Common.Mercury.MercuryDeviceType.LOCK_RELAY);
                    // Points use the same encoding as Sio: for example, a relay at Sio 2 on
                    // Channel 1 gives strk_sio 2 + 32 * 1 = 34.
                    command.cu.acr.strk_sio = (short)(addr.Sio + 32 * addr.Channel);
                    command.cu.acr.strk_number = addr.Number;
                }

                if (this.DoorContactMonitorID != 0)
                {
                    var addr = new DeviceAddress(_controller.SqlConn, this.DoorContactMonitorID, Common.Mercury.MercuryDeviceType.SENSOR_MONITOR);
                    command.cu.acr.door_sio = (short)(addr.Sio + 32 * addr.Channel);
                    command.cu.acr.door_number = addr.Number;
                }

                bool isEnabledRex = false;
                // A REX input needs both the REX flag on and a positive RexID; either alone leaves
                // rex0 at -1.
                if (this.REX == Flag.On && this.RexID > 0)
                {
                    var addr = new DeviceAddress(_controller.SqlConn, this.RexID, Common.Mercury.MercuryDeviceType.SENSOR_MONITOR);
                    command.cu.acr.rex0_sio = (short)(addr.Sio + 32 * addr.Channel);
                    command.cu.acr.rex0_number = addr.Number;
                    isEnabledRex = true;
                }

                // The egress input uses the second REX slot, rex1, with the same rule as REX.
                if (this.Egress == Flag.On && this.EgressID > 0)
                {
                    var addr = new DeviceAddress(_controller.SqlConn, this.EgressID, Common.Mercury.MercuryDeviceType.SENSOR_MONITOR);
                    command.cu.acr.rex1_sio = (short)(addr.Sio + 32 * addr.Channel);
                    command.cu.acr.rex1_number = addr.Number;
                    isEnabledRex = true;
                }

                // QEXIT is only added when at least one of the two exit inputs was actually wired
                // above.
                if (isEnabledRex && this.RexOrEgress == 0)
                    command.cu.acr.actl_flags |= ACRFlags.QEXIT;
            }

            bool isFirstFormat = true;
            command.cu.acr.cd_format = 0;
            // Card formats are combined as a bitmask of their device numbers: formats mapped to 0
            // and 3 give 1 + 8 = 9.
            foreach (int id in inReader.CardFormats)
            {
                // The last argument is true only for the first format; later calls pass false.
                var devmap = DeviceMap.GetItem(_controller, id, Common.Mercury.MercuryDeviceType.CardFormat, isFirstFormat);
                command.cu.acr.cd_format += (short)Math.Pow(2, devmap.DeviceNumber);
                isFirstFormat = false;
            }

            command.cu.acr.strike_t_min = (short)this.MinimumUnlockTime;
            command.cu.acr.strike_t_max = (short)this.UnlockTime;
            command.cu.acr.strk_t2 = (short)this.UnlockTime;
            command.cu.acr.strike_mode = this.RelockAfterOpen == Flag.On ? StrikeMode.Open : StrikeMode.Close;
            // Integer halving with a floor of 1: ShuntTime 10 gives 5, while 2 or 3 both give 1.
            command.cu.acr.dc_held = (short)(this.ShuntTime > 2 ? this.ShuntTime / 2 : 1); //deprecated - use dc_held2
            command.cu.acr.dc_held2 = (short)(this.SecondaryShuntTime > 2 ? this.SecondaryShuntTime / 2 : 1); //value / 2 - in seconds

            // Fills apb_mode, apb_delay, apb_in and apb_to from the regions of the two readers,
            // and may add ACRFlags.TWOCARD; it throws if a region has no area mapping.
            this._SetAntiPassBack(ref command, inReader, outReader);

            command.cu.acr.altrdr_sio = -1;
            command.cu.acr.altrdr_number = 0;
            command.cu.acr.altrdr_spec = AlternateReader.None;
            command.cu.acr.spare = Spare.None;
            command.cu.acr.actl_flags |= ACRFlags.ALLUSED;
            command.cu.acr.default_led_mode = 1;
            // Must stay after dc_held is computed, since pre_alarm copies its final value.
            command.cu.acr.pre_alarm = command.cu.acr.dc_held; //In SDU, pre_alarm set ShuntTime

            // The returned tag becomes the parent of every later command in this download, so the
            // mode and slave commands follow this one.
            Tag tag = Driver.Command(ref command, this.Scp, parentTag);

            if (tag == null)
                throw new ArgumentException(string.Format("Download Door is failed. controller:{0}, door:{1}, number:{2}", this.ControllerID, this.ID, Number));

            //send ACRCmnd command to controller
            SCP_CMND modeCmnd = new SCP_CMND()
            {
                command = CommandType.ACRCmnd,
                cu =
                {
                    acr_mode =
                    {
                        scp_number = this.Scp,
                        acr_number = this.Number,
                        acr_mode = inReader.Mode
                    }
                }
            };

            // Sets the running mode to the in reader's default mode right after configuration.
            if (Driver.Command(ref modeCmnd, this.Scp, tag) == null)
                throw new ArgumentException(string.Format("Door.Download(): Download Door Mode is failed. controller:{0}, door:{1}, number:{2}", this.ControllerID, this.ID, Number));


            // Only a door with both readers reaches here; the out reader becomes a slave ACR
            // linked back to this door's number.
            if (isMaster)
            {
                // The slave has no lock, door contact or exit points of its own; all of them stay
                // -1 and only its reader is attached.
                SCP_CMND slaveCommand = new SCP_CMND()
                {
                    command = CommandType.AccessControlReaderCfg,
                    cu =
                    {
                        acr =
                        {
                            lastModified = 0,
                            access_cfg = AccessCfg.Slave,

                            scp_number = command.cu.acr.scp_number,
                            acr_number = command.cu.acr.pair_acr_number,
                            pair_acr_number = this.Number,

                            rdr_sio = outReader.Sio,
                            rdr_number = outReader.Number,

                            default_mode = outReader.Mode,
                            offline_mode = outReader.OfflineMode,

                            strk_sio = -1,
                            strk_number = -1,
                            door_sio = -1,
                            door_number = -1,
                            rex0_sio = -1,
                            rex0_number = -1,
                            rex1_sio = -1,
                            rex1_number = -1,
                        }
                    }
                };

                // Timing values are copied from the master so both directions of the door share
                // the same strike and held-open behaviour.
                slaveCommand.cu.acr.cd_format = command.cu.acr.cd_format;
                slaveCommand.cu.acr.strike_t_min = command.cu.acr.strike_t_min;
                slaveCommand.cu.acr.strike_t_max = command.cu.acr.strike_t_max;
                slaveCommand.cu.acr.strk_t2 = command.cu.acr.strk_t2;
                slaveCommand.cu.acr.strike_mode = command.cu.acr.strike_mode;
                slaveCommand.cu.acr.dc_held = command.cu.acr.dc_held;
                slaveCommand.cu.acr.dc_held2 = command.cu.acr.dc_held2;
                // The mask is rebuilt from the out reader's own card formats, the same way as for
                // the in reader.
                slaveCommand.cu.acr.cd_format = 0;
                foreach (int id in outReader.CardFormats)
                {
                    var devmap = DeviceMap.GetItem(_controller, id, Common.Mercury.MercuryDeviceType.CardFormat, false); //lock not nessesary (already locked)
                    slaveCommand.cu.acr.cd_format += (short)Math.Pow(2, devmap.DeviceNumber);
                    isFirstFormat = false;
                }

                slaveCommand.cu.acr.altrdr_sio = -1;
                slaveCommand.cu.acr.altrdr_number = 0;
                slaveCommand.cu.acr.altrdr_spec = AlternateReader.None;
                slaveCommand.cu.acr.spare = Spare.None;
                slaveCommand.cu.acr.actl_flags |= ACRFlags.ALLUSED;
                slaveCommand.cu.acr.default_led_mode = 1;
                slaveCommand.cu.acr.pre_alarm = slaveCommand.cu.acr.dc_held; //In SDU, pre_alarm set ShuntTime

                //send SCP_CMND command to controller
                if (Driver.Command(ref slaveCommand, this.Scp, tag) == null)
                    throw new ArgumentException(string.Format("Download Door is failed. controller:{0}, door:{1}, number:{2}", this.ControllerID, this.ID, slaveCommand.cu.acr.acr_number));

                //set slave mode
                var sModeCmnd = new SCP_CMND()
                {
                    command = CommandType.ACRCmnd,
                    cu =
                    {
                            acr_mode =
                            {
                                scp_number = this.Scp,
                                acr_number = slaveCommand.cu.acr.acr_number,
                                acr_mode = outReader.Mode
                            }
                    }
                };

                // Puts the slave ACR into the out reader's default mode; a null tag here fails the
                // whole download after the master is already configured.
                if (Driver.Command(ref sModeCmnd, this.Scp, tag) == null)
                    throw new ArgumentException(string.Format("Door.Download(): Download Door Mode is failed. controller:{0}, door:{1}, number:{2}", this.ControllerID, this.ID, sModeCmnd.cu.acr_mode.acr_number));
            }

            // The tag is stamped with the door's database ID, not its ACR number.
            tag.ObjectID = this.ID;
            tag.DeviceType = Common.Mercury.MercuryDeviceType.Door;

            return tag;
        }

        /// <summary>
        /// Clears an ACR on the controller by number. It needs no database row, so it can be used
        /// after the door record is gone.
        /// </summary>
        static public Tag Remove(Controller controller, short number, Tag parentTag)
        {
            // Both arguments are required because the command needs controller.Scp and is chained
            // to parentTag.
            if (controller == null || parentTag == null)
                throw new System.NullReferenceException("Door.Door.Remove(): controller or parentTag is null");

            // Setting every SIO to -1 detaches the reader, strike, door contact, exit and
            // alternate reader points from this ACR number.
            SCP_CMND removeCommand = new SCP_CMND()
            {
                command = CommandType.AccessControlReaderCfg,
                cu =
                {
                    acr =
                    {
                        lastModified = 0,
                        scp_number = controller.Scp,
                        acr_number = number,

                        rdr_sio = -1,
                        strk_sio = -1,
                        door_sio = -1,
                        rex0_sio = -1,
                        rex1_sio = -1,
                        altrdr_sio = -1
                    }
                }
            };

            Tag removeTag = Driver.Command(ref removeCommand, controller.Scp, parentTag);

            if (removeTag == null)
                throw new ArgumentException(string.Format("Remove Door is failed. controller:{0}, number:{1}", controller.ID, number));


            // After the configuration is cleared, the ACR mode is set to None.
            SCP_CMND modeCmnd = new SCP_CMND()
            {
                command = CommandType.ACRCmnd,
                cu =
                {
                    acr_mode =
                    {
                            scp_number = controller.Scp,
                            acr_number = number,

                            acr_mode = ACRMode.None
                    }
                }
            };

            if (Driver.Command(ref modeCmnd, controller.Scp, removeTag) == null)
                throw new ArgumentException(string.Format("Door.Remove(): Remove Door Mode is failed. controller:{0}, number:{1}", controller.ID, number));


            // Unlike the instance methods, ObjectID here is the ACR number passed in, because no
            // door ID is available.
            removeTag.ObjectID = number;
            removeTag.DeviceType = Common.Mercury.MercuryDeviceType.Door;
            return removeTag;
        }

        /// <summary>
        /// Holds the door unlocked through ACRMode.Unlock until another mode command, for example
        /// from Lock, changes it.
        /// </summary>
        public Tag Unlock(Tag parentTag)
        {
            SCP_CMND unlockCommand = new SCP_CMND()
            {
                command = CommandType.ACRCmnd,
                cu =
                {
                    acr_mode =
                    {
                            scp_number = this.Scp,
                            acr_number = this.Number,
                            acr_mode = ACRMode.Unlock
                    }
                }
            };

            Tag unlockTag = Driver.Command(ref unlockCommand, this.Scp, parentTag);

            if (unlockTag == null)
                throw new ArgumentException(string.Format("Door.Unlock(): Door Unlock is failed. controller:{0}, objectID:{1}, number:{2}", this.ControllerID, this.ID, this.Number));

            unlockTag.ObjectID = this.ID;
            unlockTag.DeviceType = Common.Mercury.MercuryDeviceType.Door;
            // Mode changes carry the controller's company on the tag, which Download and Remove do
            // not set.
            unlockTag.CompanyID = this._controller.Company;

            return unlockTag;
        }

        /// <summary>
        /// Ends an unlock or lockout by restoring the in reader's default mode, the same mode
        /// Download sets. It falls back to ACRMode.None when the door has no in reader.
        /// </summary>
        public Tag Lock(Tag parentTag)
        {
            SCP_CMND lockCommand = new SCP_CMND()
            {
                command = CommandType.ACRCmnd,
                cu =
                {
                    acr_mode =
                    {
                            scp_number = this.Scp,
                            acr_number = this.Number
                    }
                }
            };

            var mode = ACRMode.None;
            if (this.InReaderID != 0)
            {
                // Reading the reader again from the database means the mode reflects its current
                // settings, not the settings at construction.
                Reader inReader = new Reader(this._controller, this.InReaderID);
                mode = inReader.Mode;
            }

            lockCommand.cu.acr_mode.acr_mode = mode;

            Tag unlockTag = Driver.Command(ref lockCommand, this.Scp, parentTag);

            if (unlockTag == null)
                throw new ArgumentException(string.Format("Door.Lock(): Door Lock is failed. controller:{0}, objectID:{1}, number:{2}", this.ControllerID, this.ID, Number));

            unlockTag.ObjectID = this.ID;
            unlockTag.DeviceType = Common.Mercury.MercuryDeviceType.Door;
            unlockTag.CompanyID = this._controller.Company;

            return unlockTag;
        }

        /// <summary>
        /// Uses the separate MomentaryUnlock command type rather than an ACR mode, so the ACR's
        /// mode setting is not changed.
        /// </summary>
        public Tag MomentaryUnlock(Tag parentTag)
        {
            SCP_CMND unlockCommand = new SCP_CMND()
            {
                command = CommandType.MomentaryUnlock,
                cu =
                {
                    unlock =
                    {
                            scp_number = this.Scp,
                            acr_number = this.Number
                    }
                }
            };

            Tag unlockTag = Driver.Command(ref unlockCommand, this.Scp, parentTag);
            if (unlockTag == null)
                throw new ArgumentException(string.Format("Door.MomentaryUnlock(): Door MomentaryUnlock is failed. controller:{0}, objectID:{1}, number:{2}", this.ControllerID, this.ID, this.Number));

            unlockTag.ObjectID = this.ID;
            unlockTag.DeviceType = Common.Mercury.MercuryDeviceType.Door;
            unlockTag.CompanyID = this._controller.Company;

            return unlockTag;
        }

        /// <summary>
        /// Disables the ACR through ACRMode.Disable; Lock restores normal operation afterwards.
        /// </summary>
        public Tag LockOut(Tag parentTag)
        {
            SCP_CMND lockOutCommand = new SCP_CMND()
            {
                command = CommandType.ACRCmnd,
                cu =
                {
                    acr_mode =
                    {
                            scp_number = this.Scp,
                            acr_number = this.Number,
                            acr_mode = ACRMode.Disable
                    }
                }
            };

            Tag lockOutTag = Driver.Command(ref lockOutCommand, this.Scp, parentTag);

            if (lockOutTag == null)
                throw new ArgumentException(string.Format("Door.LockOut(): Door LockOut is failed. controller:{0}, objectID:{1}, number:{2}", this.ControllerID, this.ID, this.Number));

            lockOutTag.ObjectID = this.ID;
            lockOutTag.DeviceType = Common.Mercury.MercuryDeviceType.Door;
            lockOutTag.CompanyID = this._controller.Company;

            return lockOutTag;
        }


        private void _Load()
        {
            // Only the first row returned for this ID is used.
            var doors = this._controller.SqlConn.MercuryDoors_GetList(this.ID, null, null);
            var door = doors.FirstOrDefault();

            if (door == null)
                throw new InvalidOperationException(string.Format("Door.Door._Load(): Door {0} is not found", this.ID));

            this.Address = new DeviceAddress(door);

            // The ACR number comes from the device map for this door ID, not from the door row.
            var md = DeviceMap.GetItem(_controller, this.ID, Common.Mercury.MercuryDeviceType.Door, true);
            this.Number = (short)md.DeviceNumber;
            // Example: Address.Sio 1 on Channel 2 gives Sio 1 + 32 * 2 = 65, truncated to short.
            this.Sio = (short)(this.Address.Sio + 32 * this.Address.Channel);

            this.Online = Converter.ToEnum<Flag>(door.OnLine);

            this.InReaderID = door.InReaderID;
            // Nullable IDs in the row become 0, which Download reads as "not present".
            this.OutReaderID = door.OutReaderID ?? 0;

            this.DoorLockRelayID = door.LockRelayID;
            this.DoorContactMonitorID = door.ContactMonitorID;

            this.RexOrEgress = Converter.ToEnum<Flag>(door.UnlockOnRex);
            this.REX = Converter.ToEnum<Flag>(door.IsHasRex);
            this.RexID = door.RexID ?? 0;
            this.Egress = Converter.ToEnum<Flag>(door.IsHasEgress);
            this.EgressID = door.EgressID ?? 0;

            this.MinimumUnlockTime = door.MinimumUnlockTime;
            this.UnlockTime = door.UnlockTime;
            this.RelockAfterOpen = Converter.ToEnum<Flag>(door.ReLockAfterOpen);
            this.ShuntTime = door.ShuntTime;
            this.SecondaryShuntTime = door.SecondaryShuntTime;
            this.AutoUnlockTimePeriodID = door.AutoUnlockTimePeriodID;

            this.FirstPersonInID = Converter.ToEnum<Flag>(door.FirstManIn);
            this.ToggleTimePeriodID = door.ToggleTimePeriodID;
        }

        /// <summary>
        /// Looks up the region entered through the in reader and the region entered through the out
        /// reader. It maps each to its area number on the controller and writes the anti-passback
        /// fields of the configuration command. Values left at -1 mean no region.
        /// </summary>
        private void _SetAntiPassBack(ref SCP_CMND cmnd, Reader inReader, Reader outReader)
        {
            int to = -1, from = -1;
            short delay = 0;
            APBProcessingMode mode = APBProcessingMode.None;

            var regions = new Regions(_controller.SqlConn);
            var inRegion = regions.Find(inReader.ID, AcrReaderType.In);
            Region outRegion = null;
            if (outReader != null)
                outRegion = regions.Find(outReader.ID, AcrReaderType.Out);

            if (inRegion != null)
            {
                // A region that exists in SQL but has no area number on this controller is an
                // error rather than a silent skip.
                var devID = DeviceMap.GetItem(_controller, inRegion.ID, Common.Mercury.MercuryDeviceType.AREA, true);
                if (!devID.IsExist)
                    throw new InvalidOperationException(string.Format("Door._SetAntiPassBack(): Cannot find In Region:{0} in Controller:{1}", inRegion.ID, this._controller.ID));
                to = devID.DeviceNumber;

                // Only the in region's policy chooses the processing mode; the out region
                // contributes only its area number.
                switch (inRegion.Policy.Mode)
                {
                    case Policy.ModeType.Undefined:
                        break;

                    case Policy.ModeType.AntipassBack:
                        // Soft antipassback maps to Any, hard antipassback to Check.
                        if (inRegion.Policy.AntiSoftPass == Flag.On)
                            mode = APBProcessingMode.Any;
                        else
                            mode = APBProcessingMode.Check;
                        break;

                    case Policy.ModeType.OccupancyRestrictions:
                        mode = APBProcessingMode.Check;
                        break;

                    // Timed antipassback also takes its delay from the policy; soft gives DLY_A,
                    // hard gives DLY_R.
                    case Policy.ModeType.TimedAntipassBack:
                        if (inRegion.Policy.TimedAntiSoftPass == Flag.On)
                            mode = APBProcessingMode.DLY_A;
                        else
                            mode = APBProcessingMode.DLY_R;

                        delay = (short)inRegion.Policy.TimedCardholderOutTimer;
                        break;

                    // The two-person rule uses the TWOCARD access flag instead of an antipassback
                    // mode.
                    case Policy.ModeType.TwoManRule:
                        mode = APBProcessingMode.None;
                        cmnd.cu.acr.actl_flags |= ACRFlags.TWOCARD;
                        break;

                    default:
                        // An unknown mode is logged and leaves the mode at None, so the download
                        // still continues.
                        _logger.LogError(string.Format("Door._SetAntiPassBack(): policy.Mode {0} is unknown", inRegion.Policy.Mode));
                        break;
                }
            }

            if (outRegion != null)
            {
                var devID = DeviceMap.GetItem(_controller, outRegion.ID, Common.Mercury.MercuryDeviceType.AREA, true);
                if (!devID.IsExist)
                    throw new InvalidOperationException(string.Format("Door._SetAntiPassBack(): Cannot find Out Region:{0} in Controller:{1}", outRegion.ID, this._controller.ID));
                from = devID.DeviceNumber;
            }

            // The out region number goes to apb_in and the in region number to apb_to: an in area
            // mapped to 3 and an out area mapped to 5 give apb_in 5 and apb_to 3.
            cmnd.cu.acr.apb_mode = mode;
            cmnd.cu.acr.apb_delay = delay;
            cmnd.cu.acr.apb_in = (short)from;
            cmnd.cu.acr.apb_to = (short)to;
        }

        /// <summary>
        /// Chooses the ACR number used for the slave reader of a paired door. It first reuses a
        /// device map entry already recorded for this door.
        /// </summary>
        private int getPairAcrNumber()
        {
            int acrNr = -1;

            // Lists the device map entries recorded for this door ID. One of them is the master's
            // own number, which has a real address.
            var dm = DeviceMap.GetItems(_controller.SqlConn, this._controller, this.ID, Common.Mercury.MercuryDeviceType.Door);

            // Look for a free ID
            bool isFree = false;
            foreach (var deviceMap in dm)
            {
                // An entry with Sio and Channel at -1 and SioModel 0 has no address. That marks a
                // number reserved for the slave, so it is reused and not allocated again on each
                // download.
                if (deviceMap.Sio == -1 && deviceMap.Channel == -1 && deviceMap.SioModel == 0)
                {
                    isFree = true;
                    acrNr = deviceMap.DeviceNumber;
                    break;
                }
            }

            if (!isFree)
            {
                // If none is found, the first index whose busy marker is 0 is taken and recorded
                // with an empty address. When no index is free, the download fails.
                acrNr = Array.FindIndex(DeviceMap._GetBusyDeviceNumbers(_controller.SqlConn, _controller.ID, Common.Mercury.MercuryDeviceType.Door), item => item == 0);
                if (acrNr == -1)
                    throw new IndexOutOfRangeException(string.Format("Door.getPairAcrNumber(): All addresses busy. Controller:{0}, Door:{1}", this._controller.ID, this.ID));
                // Recording the number under this door ID reserves it against other allocations
                // for this controller's doors.
                DeviceMap._Add(_controller.SqlConn, this._controller.ID, this.ID, Common.Mercury.MercuryDeviceType.Door, acrNr, new DeviceAddress());
            }

            return acrNr;
        }
    }
}
