/*
 * Models the inputs of one Mercury controller and sends their configuration, removal and shunt
 * commands. Inputs lists every input row for the controller and builds an Input per row, and each
 * Input reads its own row again in _Load. Input.Download sends the input configuration first.
 * Then, under that command's tag, it sends a monitor point for the same input, whose number comes
 * from DeviceMap. Shunt and UnShunt mask the door's forced-open alarm when the input is a door's
 * contact monitor, and otherwise mask the input's monitor point.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalleLin.Common;
using GalleLin.Common.Mercury;
using GalleLin.DataProvider;

namespace GalleLin.Communicators.MercuryCommunicator
{
    /// <summary>
    /// The list is filled only in the constructor, so later database changes are not reflected
    /// until a new Inputs is built.
    /// </summary>
    internal sealed class Inputs
    {
        private readonly Controller _controller;
        private List<Input> _list = new();

        public int ControllerID => _controller.ID;
        public IEnumerable<Input> Fields => _list;
        public int Count => _list.Count;
        /// <summary>
        /// Linear search by ID. It returns null when no input has that ID, and IsExist relies on
        /// that.
        /// </summary>
        public Input this[int id] => _list.Find(input =>
                                                {
                                                    if (input.ID == id) { return true; }
                                                    return false;
                                                });

        public Inputs(Controller controller)
        {
            _controller = controller;
            _Load();
        }

        public bool IsExist(int id)
        {
            return this[id] != null;
        }


        // Internal functions

        void _Load()
        {
            _list.Clear();

            MercuryMillenniumNet sqlConn = _controller.SqlConn;
            int controllerID = _controller.ID;
            // Each row here supplies only an ID, and the Input constructor reloads its row by that
            // ID.
            foreach (var field in sqlConn.MercuryInputs_GetList(null, controllerID))
            {
                _list.Add(new Input(_controller, field.ID));
            }
        }
    }

    internal sealed class Input : IHardware
    {
        private readonly int _ID;  // Same as Alarm point or MercuryInputs.ID   
        private readonly Controller _controller;

        /// <summary>
        /// Combined SIO number: the address SIO plus 32 per channel, set in _Load.
        /// </summary>
        public short Sio { get; private set; }
        public short Number { get; private set; }
        public Flag Online { get; private set; }
        public int EntryDelay { get; private set; }
        /// <summary>
        /// Always 0 for inputs built by _Load.
        /// </summary>
        public int ExitDelay { get; private set; }
        public Flag Latching { get; private set; }
        public Flag NormalOpen { get; private set; }
        public Flag Supervised { get; private set; }
        public DeviceAddress Address { get; private set; }
        public int ID => _ID;
        public int ControllerID => _controller.ID;
        public short Scp => _controller.Scp;
        public bool IsOnline => Online == Flag.On;



        /// <summary>
        /// Throws from _Load when no row exists for inputID.
        /// </summary>
        public Input(Controller controller, int inputID)
        {
            _controller = controller;
            _ID = inputID;
            _Load();
        }



        // ICommunicator

        public Tag Download(Tag parentTag)
        {
            // The input command is sent first because the monitor point is downloaded under the
            // tag it returns. The input's tag is returned, not the monitor point's.
            if (parentTag == null) { throw new ArgumentNullException("Input.Download(): parentTag is null"); }

            //
            // SCP_IP_CFG command for input configuration
            //

            SCP_CMND cmd = new SCP_CMND();
            cmd.command = CommandType.InputCfg;
            cmd.cu.ip.scp_number = this.Scp;
            cmd.cu.ip.sio_number = this.Sio;
            cmd.cu.ip.input = this.Number;
            cmd.cu.ip.debounce = 4;                         // The controller will convert input to IPCOS_OPEN or IPCOS_CLOSED if signal was stable within 50 mS
            cmd.cu.ip.hold_time = 0;                        // not use for IPCVT_OPN_CLS
            cmd.cu.ip.icvt_num = InputIcvtNum.NormallyClosed;
            // Inputs are sent as normally open only when IsOpen holds.
            if (NormalOpen == Flag.On) { cmd.cu.ip.icvt_num = InputIcvtNum.NormallyOpen; };
            Tag tag = Driver.Command(ref cmd, Scp, parentTag);
            if (tag == null) { throw new InvalidOperationException(string.Format("Input.Download(): Download Input is failed. controller:{0}, input:{1}, sio:{2}, number{3}", ControllerID, ID, this.Sio, this.Number)); }


            //
            // Monitor Point
            //

            MonitorPoint monitorPoint = new MonitorPoint(_controller, this);
            // DeviceMap gives the monitor point number assigned to this input ID.
            DeviceMap deviceMap = DeviceMap.GetItem(_controller, this.ID, MercuryDeviceType.Input);
            monitorPoint.Download((short)deviceMap.DeviceNumber, tag);

            // ObjectID and DeviceType mark the returned tag as belonging to this input.
            tag.ObjectID = this.ID;
            tag.DeviceType = MercuryDeviceType.Input;

            return tag;
        }

        /// <summary>
        /// Works from address values only, with no database read. channel and sio are combined as
        /// in _Load, so channel 1 with sio 3 gives SIO 35. address becomes the monitor point number
        /// for MonitorPoint.Remove, which is sent after the input command and under its tag.
        /// </summary>
        static public Tag Remove(Controller controller, short channel, short sio, short number, Tag parentTag, short address)
        {
            if (controller == null || parentTag == null) { throw new NullReferenceException("Input.Remove(): controller or parentTag is null"); }

            SCP_CMND cmd = new SCP_CMND();
            cmd.command = CommandType.InputCfg;
            cmd.cu.ip.scp_number = controller.Scp;
            cmd.cu.ip.sio_number = (short)(sio + 32 * channel);
            cmd.cu.ip.input = number;
            cmd.cu.ip.debounce = 0;
            cmd.cu.ip.hold_time = 0;
            // Debounce 0 and a converter number of -1 are what this removal sends in place of a
            // configuration.
            cmd.cu.ip.icvt_num = (InputIcvtNum)(-1);
            Tag tag = Driver.Command(ref cmd, controller.Scp, parentTag);
            if (tag == null) { throw new InvalidOperationException(string.Format("Input.Remove(): Remove Input is failed. controller:{0}, sio:{1}, number{2}", controller.ID, sio, number)); }

            MonitorPoint.Remove(controller, sio, number, address, tag);

            return tag;
        }

        public Tag Shunt(Tag parentTag)
        {
            if (parentTag == null) { throw new ArgumentNullException("Input.Shunt(): parentTag is null"); }

            DeviceMap deviceMap = DeviceMap.GetItem(_controller, this.ID, MercuryDeviceType.Input);

            SCP_CMND cmd = new SCP_CMND();
            // A non-negative acr means the input is some door's contact monitor. In that case the
            // door's forced-open alarm is masked instead of the monitor point.
            int acr = this.InputIDToAcr(this.ID);
            if (acr < 0)       // Input isn't connected to a door
            {
                cmd.command = CommandType.MonitorPointMaskCtrl;
                cmd.cu.mp_mask.scp_number = this.Scp;
                // This is the monitor point number from DeviceMap, the same one Input.Download
                // configured.
                cmd.cu.mp_mask.mp_number = (short)deviceMap.DeviceNumber;
                cmd.cu.mp_mask.set_clear = 1;  // 1 = shunt input, 0 = unshunt input
            }
            else
            {
                cmd.command = CommandType.ForcedOpenMaskCtrl;
                cmd.cu.fo_mask.scp_number = this.Scp;
                cmd.cu.fo_mask.acr_number = (short)acr;
                cmd.cu.fo_mask.set_clear = 1;  // 1 = shunt input, 0 = unshunt input
            }
            Tag tag = Driver.Command(ref cmd, this.Scp, parentTag);
            if (tag == null) { throw new InvalidOperationException(string.Format("Input.Shunt(): Input Shunt is failed. controller:{0}, input:{1}, sio:{2}, number{3}", _controller.ID, ID, this.Sio, this.Number)); }

            tag.ObjectID = this.ID;
            tag.DeviceType = MercuryDeviceType.Input;

            return tag;
        }

        /// <summary>
        /// Works like Shunt but sends set_clear 0. Both pick their branch the same way, so an
        /// unshunt targets the same mask that Shunt set.
        /// </summary>
        public Tag UnShunt(Tag parentTag)
        {
            if (parentTag == null) { throw new ArgumentNullException("Input.UnShunt(): parentTag is null"); }

            DeviceMap deviceMap = DeviceMap.GetItem(_controller, this.ID, MercuryDeviceType.Input);

            SCP_CMND cmd = new SCP_CMND();
            int acr = InputIDToAcr(this.ID);
            if (acr < 0)       // Input isn't connected to a door
            {
                cmd.command = CommandType.MonitorPointMaskCtrl;
                cmd.cu.mp_mask.scp_number = this.Scp;
                cmd.cu.mp_mask.mp_number = (short)deviceMap.DeviceNumber;
                cmd.cu.mp_mask.set_clear = 0;  // 1 = shunt input, 0 = unshunt input
            }
            else
            {
                cmd.command = CommandType.ForcedOpenMaskCtrl;
                cmd.cu.fo_mask.scp_number = this.Scp;
                cmd.cu.fo_mask.acr_number = (short)acr;
                cmd.cu.fo_mask.set_clear = 0;  // 1 = shunt input, 0 = unshunt input
            }
            Tag tag = Driver.Command(ref cmd, this.Scp, parentTag);
            if (tag == null) { throw new InvalidOperationException(string.Format("Input.UnShunt(): Input UnShunt is failed. controller:{0}, input:{1}, sio:{2}, number{3}", _controller.ID, ID, this.Sio, this.Number)); }

            tag.ObjectID = this.ID;
            tag.DeviceType = MercuryDeviceType.Input;

            return tag;
        }



        // Internal functions

        internal int InputIDToAcr(int InputID)
        {
            // Scans this controller's doors and returns the DeviceMap door number of the first
            // door whose ContactMonitorID equals InputID, or -1 when none match. Each call runs
            // one database query.
            int acr = -1;
            MercuryMillenniumNet sqlConn = _controller.SqlConn;
            int controllerID = _controller.ID;
            foreach (var sqlModel in sqlConn.MercuryDoors_GetList(null, controllerID))
            {
                if (sqlModel.ContactMonitorID == InputID)
                {
                    acr = DeviceMap.GetItem(_controller, sqlModel.ID, MercuryDeviceType.Door).DeviceNumber;
                    break;
                }
            }
            return acr;
        }

        void _Load()
        {
            var sqlModel = _controller.SqlConn.MercuryInputs_GetList(ID).FirstOrDefault();
            if (sqlModel == null) { throw new InvalidOperationException(string.Format("Input.Input._Load(): Input {0} is not found", ID)); }

            this.Address = new DeviceAddress(sqlModel);
            this.Number = this.Address.Number;
            // Example: Sio 3 on Channel 1 gives 3 + 32 = 35.
            this.Sio = (short)(this.Address.Sio + 32 * this.Address.Channel);
            this.Online = Converter.ToEnum<Flag>(sqlModel.OnLine);
            this.EntryDelay = sqlModel.EntryDelay;
            // No exit delay is read from the row, so MonitorPoint.Download chooses its mode from
            // Latching and EntryDelay alone.
            this.ExitDelay = 0;
            this.Latching = Converter.ToEnum<Flag>(sqlModel.IsLatching);
            this.NormalOpen = Converter.ToEnum<Flag>(sqlModel.IsOpen);
            this.Supervised = Converter.ToEnum<Flag>(sqlModel.IsSupervised);
        }
    }
}
