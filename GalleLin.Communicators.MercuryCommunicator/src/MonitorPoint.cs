/*
 * Sends the monitor point configuration that links an input to a monitor point number on a Mercury
 * controller, and the matching removal. An instance wraps one Input of the same controller.
 * Download reads that input's SIO, number, delays and latching flag when it builds the command,
 * while the static Remove works from numbers alone. Both send through Driver.Command under the
 * caller's tag, throw when no tag comes back, and stamp the returned tag as a monitor point.
 */
using System;
using GalleLin.Common;
using GalleLin.Common.Mercury;

namespace GalleLin.Communicators.MercuryCommunicator
{
    internal sealed class MonitorPoint
    {
        readonly Controller _controller;
        readonly Input _input;

        public int ID => _input.ID;
        public int ControllerID => _controller.ID;
        public short Scp => _controller.Scp;
        public bool IsOnline => _input.IsOnline;
        public short Sio => _input.Sio;



        // ICommunicator

        public MonitorPoint(Controller controller, Input input)
        {
            // The input must belong to the same controller, because Download sends to this
            // controller's Scp using the input's SIO and number.
            if (controller == null || input == null) { throw new ArgumentNullException("Input.MonitorPoint.MonitorPoint(): controller or input is null"); }
            if (controller.ID != input.ControllerID) { throw new ArgumentException(string.Format("Input.MonitorPoint.MonitorPoint(): input {0} not in controller {1}", input.ID, controller.ID)); }

            _controller = controller;
            _input = input;
        }

        /// <summary>
        /// number is the monitor point number chosen by the caller. Input.Download passes the
        /// number it got from DeviceMap.
        /// </summary>
        public Tag Download(short number, Tag parentTag)
        {
            if (parentTag == null) { throw new ArgumentNullException("Input.MonitorPoint.Download(): parentTag is null"); }

            SCP_CMND cmd = new SCP_CMND();
            cmd.command = CommandType.MonitorPointCfg;
            cmd.cu.mp.scp_number = this.Scp;
            cmd.cu.mp.mp_number = number;
            cmd.cu.mp.sio_number = _input.Sio;
            cmd.cu.mp.ip_number = _input.Number;
            cmd.cu.mp.lf_code = LfCode.MPLG_0;
            cmd.cu.mp.delay_entry = (short)_input.EntryDelay;
            cmd.cu.mp.delay_exit = (short)_input.ExitDelay;
            // Latching takes precedence; otherwise any entry or exit delay selects NonLatching.
            // Example: not latching with EntryDelay 30 gives NonLatching, and not latching with
            // both delays 0 gives Normal.
            if (_input.Latching == Flag.On) { cmd.cu.mp.mode = MPCMode.Latching; }
            else if (_input.EntryDelay > 0 || _input.ExitDelay > 0) { cmd.cu.mp.mode = MPCMode.NonLatching; }
            else { cmd.cu.mp.mode = MPCMode.Normal; }
            Tag tag = Driver.Command(ref cmd, this.Scp, parentTag);
            if (tag == null) { throw new ArgumentException(string.Format("Input.MonitorPoint.Download(): Download Monitor Point is failed. controller:{0}, input:{1}, sio:{2}, number:{3}", ControllerID, _input.ID, _input.Sio, number)); }

            // ObjectID is the input ID here, whereas Remove stamps the monitor point number
            // instead.
            tag.ObjectID = this.ID;
            tag.DeviceType = MercuryDeviceType.MonitorPoint;

            return tag;
        }

        static public Tag Remove(Controller controller, short inputSio, short inputNumber, short number, Tag parentTag)
        {
            if (controller == null || parentTag == null) { throw new NullReferenceException("Input.MonitorPoint.Remove(): controller or parentTag is null"); }

            SCP_CMND cmd = new SCP_CMND();
            cmd.command = CommandType.MonitorPointCfg;
            cmd.cu.mp.scp_number = controller.Scp;
            cmd.cu.mp.mp_number = number;
            // Remove sends SIO -1 with zero delays and Normal mode. inputSio appears only in the
            // failure message.
            cmd.cu.mp.sio_number = -1;
            cmd.cu.mp.ip_number = inputNumber;
            cmd.cu.mp.lf_code = LfCode.MPLG_2;
            cmd.cu.mp.delay_entry = 0;
            cmd.cu.mp.delay_exit = 0;
            cmd.cu.mp.mode = MPCMode.Normal;
            Tag tag = Driver.Command(ref cmd, controller.Scp, parentTag);
            if (tag == null) { throw new ArgumentException(string.Format("Input.MonitorPoint.Remove(): Remove Monitor Point is failed. controller:{0}, inputSio:{1}, inputNumber:{2}, number:{3}", controller.ID, inputSio, inputNumber, number)); }

            tag.ObjectID = number;
            tag.DeviceType = MercuryDeviceType.MonitorPoint;

            return tag;
        }
    }
}
