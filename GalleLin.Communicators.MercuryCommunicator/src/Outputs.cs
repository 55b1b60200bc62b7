/*
 * Loads a controller's outputs from the database and turns each one into Mercury configuration and
 * control commands sent through Driver.Command. Outputs queries the controller's output list once,
 * then builds an Output per row, and each Output queries its own row again by ID to fill its
 * properties. Output.Download configures the output and then its control point, whose number comes
 * from the DeviceMap entry for the output, and sends the control point command as a child of the
 * output's tag. Activate, DeActivate and Pulse address that same control point number, while the
 * static Remove methods send -1 values in place of the configuration.
 */
using System.Collections.Generic;
using Microsoft.Extensions.Logging;

using GalleLin.Common;
using GalleLin.Common.Mercury;
using DataProvider = GalleLin.DataProvider;

namespace GalleLin.Communicators.MercuryCommunicator
{
    internal sealed class Outputs
    {
        private readonly Controller _controller;
        public int ControllerID { get => _controller.ID; }
        public IEnumerable<Output> Fields { get => _list; }
        public int Count { get => _list.Count; }

        /// <summary>
        /// Linear search by database ID that returns null when no output matches, which IsExist
        /// depends on.
        /// </summary>
        public Output this[int id] => _list.Find(output => { if (output.ID == id) return true; return false; });

        private List<Output> _list = [];

        public Outputs(Controller controller)
        {
            _controller = controller;
            // Loading in the constructor means a missing output row surfaces as an
            // InvalidOperationException from new Outputs, thrown by Output._Load.
            _Load();
        }

        public bool IsExist(int id) => this[id] != null;

        /// <summary>
        /// Clearing first keeps a repeated load from duplicating entries, and each Output
        /// constructor runs its own query by ID.
        /// </summary>
        private void _Load()
        {
            _list.Clear();
            foreach (var current in _controller.SqlConn.MercuryOutputs_GetList(null, _controller.ID))
            {
                _list.Add(new Output(_controller, current.ID));
            }
        }
    }

    /// <summary>
    /// Holds one output's addressing and pulse settings, read once at construction. The properties
    /// have private setters and are not refreshed afterwards.
    /// </summary>
    internal sealed class Output : IHardware
    {
        private readonly int _ID;
        private readonly Controller _controller;

        #region Properties

        /// <summary>
        /// Sio already includes the channel offset computed in _Load, so it goes straight into
        /// command fields.
        /// </summary>
        public short Sio { get; private set; }
        public short Number { get; private set; }
        public Flag Online { get; private set; }
        public Flag FailSafe { get; private set; }
        public PulseType PulseMode { get; private set; }
        public int PulseDuration { get; private set; }
        public int RepeatPulseDuration { get; private set; }

        #endregion

        #region Interface IHardware implementations

        public int ID { get => _ID; }
        public int ControllerID { get => _controller.ID; }
        public short Scp { get => _controller.Scp; }
        public bool IsOnline { get => Online == Flag.On; }

        #endregion

        public Output(Controller controller, int outputID)
        {
            _controller = controller;
            _ID = outputID;

            _Load();
        }

        /// <summary>
        /// Throws when parentTag is null or the driver returns no tag. The returned tag is the
        /// output configuration tag, marked with this output's ID, and the control point tag is
        /// created as its child and not returned.
        /// </summary>
        public Tag Download(Tag parentTag)
        {
            if (parentTag == null)
            {
                throw new ArgumentNullException("Output.Output.Download(): parentTag is null");
            }

            SCP_CMND cmnd = new SCP_CMND();
            cmnd.command = CommandType.OutputCfg;
            cmnd.cu.op.scp_number = Scp;
            cmnd.cu.op.sio_number = Sio;
            cmnd.cu.op.output = Number;
            cmnd.cu.op.mode = FailSafe == Flag.On ? (short)0 : (short)0x0010;

            Tag tag = Driver.Command(ref cmnd, Scp, parentTag);

            if (tag == null)
            {
                throw new InvalidOperationException(string.Format("Download Output is failed. controller:{0}, output:{1}, number:{2}",
                                                        _controller.ID, ID, Number));
            }

            // The control point number is the DeviceNumber stored in the device map for this
            // output, not the output's own Number.
            DeviceMap devMap = DeviceMap.GetItem(_controller, ID, MercuryDeviceType.Output, false);

            ControlPoint controlPoint = new ControlPoint(_controller, this);
            // Parented to the output's tag, so both commands sit in one chain, and the control
            // point's own returned tag is dropped.
            controlPoint.Download((short)devMap.DeviceNumber, tag);

            tag.ObjectID = ID;
            tag.DeviceType = MercuryDeviceType.Output;

            return tag;
        }

        /// <summary>
        /// Removes an output from raw address parts rather than a loaded Output, so it needs no
        /// database row. sio and channel are combined the same way as in _Load, so sio 2 on channel
        /// 1 gives 2 + 32 * 1 = 34. address is passed as the control point number to
        /// ControlPoint.Remove, and number becomes the tag's ObjectID.
        /// </summary>
        static public Tag Remove(Controller controller, short channel, short sio, short number, Tag parentTag, short address)
        {
            if (controller == null || parentTag == null)
            {
                throw new NullReferenceException("Output.Output.Download(): controller or parentTag is null");
            }

            SCP_CMND cmnd = new SCP_CMND();
            cmnd.command = CommandType.OutputCfg;
            cmnd.cu.op.scp_number = controller.Scp;
            cmnd.cu.op.sio_number = (short)(sio + 32 * channel);
            cmnd.cu.op.output = number;
            // Same command type and fields as Download, and the mode value -1 is the only field
            // that differs.
            cmnd.cu.op.mode = (short)-1;

            Tag tag = Driver.Command(ref cmnd, controller.Scp, parentTag);

            if (tag == null)
            {
                throw new NullReferenceException(string.Format("Remove Output is failed. controller:{0}, sio:{1}, number:{2}",
                                                        controller.ID, sio, number));
            }

            // The raw sio is passed here, and ControlPoint.Remove uses it only in its error
            // message.
            ControlPoint.Remove(controller, sio, number, address, tag);

            tag.ObjectID = number;
            tag.DeviceType = MercuryDeviceType.Output;

            return tag;
        }

        /// <summary>
        /// Sends a control point command for this output's mapped control point. RepeatingPulse
        /// maps to RepeatPulse, Pulse to SinglePulse and any other mode to Activate, and repeat
        /// stays 0. PulseDuration and RepeatPulseDuration are cast to short, so they must fit in 16
        /// bits.
        /// </summary>
        public Tag Activate(Tag parentTag)
        {
            DeviceMap devMap = DeviceMap.GetItem(_controller, ID, MercuryDeviceType.Output, false);

            SCP_CMND tmp = new SCP_CMND();
            tmp.command = CommandType.ControlPointCmnd;
            tmp.cu.cp_ctl.scp_number = Scp;
            tmp.cu.cp_ctl.cp_number = (short)devMap.DeviceNumber;
            tmp.cu.cp_ctl.on_time = (short)PulseDuration;
            tmp.cu.cp_ctl.off_time = (short)RepeatPulseDuration;
            tmp.cu.cp_ctl.repeat = 0;

            if (PulseMode == PulseType.RepeatingPulse)
            {
                tmp.cu.cp_ctl.command = CPCommandType.RepeatPulse;
            }
            else if (PulseMode == PulseType.Pulse)
            {
                tmp.cu.cp_ctl.command = CPCommandType.SinglePulse;
            }
            else
            {
                tmp.cu.cp_ctl.command = CPCommandType.Activate;
            }

            Tag tag = Driver.Command(ref tmp, Scp, parentTag);

            if (tag == null)
            {
                throw new NullReferenceException(string.Format("Output Activate failed. controller:{0}, output:{1}, sio:{2}, number:{3}",
                                                        _controller.ID, ID, Sio, Number));
            }

            return tag;
        }

        /// <summary>
        /// Sends Deactivate for the mapped control point whatever PulseMode holds, though the pulse
        /// timings are still filled in from the stored settings.
        /// </summary>
        public Tag DeActivate(Tag parentTag)
        {
            DeviceMap devMap = DeviceMap.GetItem(_controller, ID, MercuryDeviceType.Output, false);

            SCP_CMND tmp = new SCP_CMND();
            tmp.command = CommandType.ControlPointCmnd;
            tmp.cu.cp_ctl.scp_number = Scp;
            tmp.cu.cp_ctl.cp_number = (short)devMap.DeviceNumber;
            tmp.cu.cp_ctl.command = CPCommandType.Deactivate;
            tmp.cu.cp_ctl.on_time = (short)PulseDuration;
            tmp.cu.cp_ctl.off_time = (short)RepeatPulseDuration;
            tmp.cu.cp_ctl.repeat = 0;

            Tag tag = Driver.Command(ref tmp, Scp, parentTag);

            if (tag == null)
            {
                throw new NullReferenceException(string.Format("Output Activate failed. controller:{0}, output:{1}, sio:{2}, number:{3}",
                                                        _controller.ID, ID, Sio, Number));
            }

            return tag;
        }

        /// <summary>
        /// Like Activate but with repeat 1 and no Activate branch, so every mode other than
        /// RepeatingPulse sends SinglePulse. A mode equal to default(PulseType) has on_time forced
        /// to 1 below, whatever PulseDuration holds.
        /// </summary>
        public Tag Pulse(Tag parentTag)
        {
            DeviceMap devMap = DeviceMap.GetItem(_controller, ID, MercuryDeviceType.Output, false);

            SCP_CMND tmp = new SCP_CMND();
            tmp.command = CommandType.ControlPointCmnd;
            tmp.cu.cp_ctl.scp_number = Scp;
            tmp.cu.cp_ctl.cp_number = (short)devMap.DeviceNumber;
            tmp.cu.cp_ctl.on_time = (short)PulseDuration;
            tmp.cu.cp_ctl.off_time = (short)RepeatPulseDuration;
            tmp.cu.cp_ctl.repeat = 1;

            if (PulseMode == PulseType.RepeatingPulse)
            {
                tmp.cu.cp_ctl.command = CPCommandType.RepeatPulse;
            }
            else
            {
                tmp.cu.cp_ctl.command = CPCommandType.SinglePulse;
            }

            if (PulseMode == default(PulseType))
            {
                tmp.cu.cp_ctl.on_time = 1; // on_time = 0 is used for Activate Energized Output which turns the relay on indefinitely until the output is manually deactivated
            }

            Tag tag = Driver.Command(ref tmp, Scp, parentTag);

            if (tag == null)
            {
                throw new NullReferenceException(string.Format("Output Activate failed. controller:{0}, output:{1}, sio:{2}, number:{3}",
                                                        _controller.ID, ID, Sio, Number));
            }

            return tag;
        }

        /// <summary>
        /// Throws when the row is missing, which also aborts the Outputs load that created this
        /// object. Sio folds the channel into one number as 32 times the channel plus the SIO, so
        /// channel 0 SIO 5 gives 5 and channel 2 SIO 5 gives 69.
        /// </summary>
        private void _Load()
        {
            var mercuryOutput = _controller.SqlConn.MercuryOutputs_GetList(ID).FirstOrDefault();

            if (mercuryOutput == null)
                throw new InvalidOperationException(string.Format("Output.Output._Load(): Output {0} is not found", ID));

            DeviceAddress address = new DeviceAddress(mercuryOutput);

            Number = address.Number;
            Sio = (short)(address.Sio + 32 * address.Channel);
            Online = Converter.ToEnum<Flag>(mercuryOutput.OnLine);
            FailSafe = Converter.ToEnum<Flag>(mercuryOutput.IsFailSafe);
            PulseMode = Converter.ToEnum<PulseType>(mercuryOutput.PulseType);
            PulseDuration = mercuryOutput.PulseDuration;
            RepeatPulseDuration = mercuryOutput.RepeatPulseDuration;
        }
    }

    /// <summary>
    /// Wraps the control point that drives an Output and takes its SIO, output number, default
    /// pulse and online state from that Output.
    /// </summary>
    internal sealed class ControlPoint
    {
        private readonly Controller _controller;
        private readonly Output _output;
        public int ID { get => _output.ID; }
        public int ControllerID { get => _controller.ID; }
        public short Scp { get => _controller.Scp; }
        public bool IsOnline { get => _output.IsOnline; }

        public ControlPoint(Controller controller, Output output)
        {
            if (controller == null || output == null)
            {
                throw new ArgumentNullException("Output.ControlPoint.ControlPoint(): controller or output is null");
            }

            // Rejecting an output from another controller keeps the command's scp_number and the
            // output's SIO belonging to the same controller.
            if (controller.ID != output.ControllerID)
            {
                throw new ArgumentException(string.Format("Output.ControlPoint.ControlPoint(): output {0} not in controller {1}", output.ID, controller.ID));
            }

            _controller = controller;
            _output = output;
        }

        public Tag Download(short number, Tag parentTag)
        {
            if (parentTag == null)
            {
                throw new ArgumentNullException("Output.ControlPoint.Download(): parentTag is null");
            }

            SCP_CMND cmnd = new SCP_CMND();
            cmnd.command = CommandType.ControlPointCfg;
            cmnd.cu.cp.scp_number = _controller.Scp;
            cmnd.cu.cp.cp_number = number;
            cmnd.cu.cp.sio_number = _output.Sio;
            cmnd.cu.cp.op_number = _output.Number;
            cmnd.cu.cp.dflt_pulse = (short)_output.PulseDuration;

            Tag tag = Driver.Command(ref cmnd, Scp, parentTag);

            if (tag == null)
            {
                throw new ArgumentException(string.Format("Download Control Point is failed. controller:{0}, output:{1}, number:{2}",
                                                        _controller.ID, _output.ID, number));
            }

            // ID is the output's ID, so the control point tag carries the same ObjectID as its
            // parent output tag.
            tag.ObjectID = ID;
            tag.DeviceType = MercuryDeviceType.ControlPoint;

            return tag;
        }

        /// <summary>
        /// Sends ControlPointCfg with sio_number and dflt_pulse set to -1 for control point number.
        /// outputSio appears only in the error message, and the tag's ObjectID is the control point
        /// number.
        /// </summary>
        static public Tag Remove(Controller controller, short outputSio, short outputNumber, short number, Tag parentTag)
        {
            if (controller == null || parentTag == null)
            {
                throw new ArgumentNullException("Output.ControlPoint.Remove(): controller or parentTag is null");
            }

            SCP_CMND cmnd = new SCP_CMND();
            cmnd.command = CommandType.ControlPointCfg;
            cmnd.cu.cp.scp_number = controller.Scp;
            cmnd.cu.cp.cp_number = number;
            cmnd.cu.cp.sio_number = (short)-1;
            cmnd.cu.cp.op_number = outputNumber;
            cmnd.cu.cp.dflt_pulse = (short)-1;

            Tag tag = Driver.Command(ref cmnd, controller.Scp, parentTag);

            if (tag == null)
            {
                throw new ArgumentException(string.Format("Download Control Point is failed. controller:{0}, outputSio:{1}, outputNumber:{2}, number:{3}",
                                                        controller.ID, outputSio, outputNumber, number));
            }

            tag.ObjectID = number;
            tag.DeviceType = MercuryDeviceType.ControlPoint;

            return tag;
        }
    }
}
