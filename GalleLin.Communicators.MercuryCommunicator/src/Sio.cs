/*
 * Builds SIO configuration commands for one SIO module on a controller channel and sends them
 * through Driver.Command: enable 1 to download the module and enable 0 to remove it. A failed send
 * raises an exception instead of returning null. SioType gives the display name of an SIO model.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using GalleLin.Common.Mercury;

namespace GalleLin.Communicators.MercuryCommunicator
{
    /// <summary>
    /// An SIO module on a channel of the controller; it is number sio + 32 * channel on the SCP.
    /// </summary>
    internal sealed class Sio
    {
        private readonly Controller _controller;

        public int Channel { get; private set; }
        public int Address { get; private set; }
        public short Model { get; private set; }
        /// <summary>
        /// For example, channel 2 and address 5 give 5 + 32 * 2 = 69, and the result is cast to
        /// short.
        /// </summary>
        public short Number { get { return (short)(Address + 32 * Channel); } }

        public Sio(Controller controller, int channel, int sio, short model)
        {
            _controller = controller;
            Channel = channel;
            Address = sio;
            Model = model;
        }

        public Tag Download(Tag parentTag)
        {
            return _Send(parentTag, 1);
        }

        public Tag Remove(Tag parentTag)
        {
            return _Send(parentTag, 0);
        }

        /// <summary>
        /// Download and Remove differ only in the enable value. Both send to the controller's SCP
        /// under parentTag.
        /// </summary>
        private Tag _Send(Tag parentTag, short enable)
        {
            SCP_CMND cmnd = new SCP_CMND();
            cmnd.command = CommandType.SioCfg;
            cmnd.cu.sio.scp_number = _controller.Scp;
            cmnd.cu.sio.sio_number = Number;
            cmnd.cu.sio.model = Model;
            cmnd.cu.sio.address = (short)Address;
            cmnd.cu.sio.port = (short)Channel;
            cmnd.cu.sio.enable = enable;

            Tag tag = Driver.Command(ref cmnd, _controller.Scp, parentTag);

            // A null tag means the driver did not take the command. The exception names the
            // controller, channel and sio, so callers never get null back.
            if (tag == null)
            {
                throw new InvalidOperationException(string.Format("Sio: {0} Sio is failed. controller:{1}, channel:{2}, sio:{3}",
                    enable == 1 ? "Download" : "Remove", _controller.ID, Channel, Address));
            }

            // The tag is stamped with this SIO's SCP number and device type before it is returned.
            tag.ObjectID = Number;
            tag.DeviceType = MercuryDeviceType.Sio;

            return tag;
        }
    }

    /// <summary>
    /// Display name of an SIO model: its Description, else the model name.
    /// </summary>
    internal sealed class SioType
    {
        public string PrintName { get; private set; }

        public SioType(MRModel model)
        {
            // GetField returns null when the value has no named member of MRModel, for example an
            // undefined number whose ToString is digits. The name is then that ToString text.
            FieldInfo field = typeof(MRModel).GetField(model.ToString());
            PrintName = field?.GetCustomAttribute<DescriptionAttribute>()?.Description ?? model.ToString();
        }
    }
}
