/*
 * Builds and sends the MSP1 serial-port configuration command for a controller through
 * Driver.Command, mapping the controller type and an internal or external choice to an MSP1 number
 * and a port number. The two-argument Download is the entry point. For EP1502 and EP2500 it sends
 * the internal configuration first and passes the tag that call returns as the parent of the
 * external one, so the two commands are chained. Other types get only the external call. Baud rate
 * 38400 and reply time 50 are the same for every type.
 */
using GalleLin.Common.Mercury;
using DataProvider = GalleLin.DataProvider;

namespace GalleLin.Communicators.MercuryCommunicator
{
    internal sealed class Msp1
    {
        public static Tag Download(Controller controller, Tag parentTag)
        {
            if (controller.Type == ControllerType.EP1502 || controller.Type == ControllerType.EP2500)
            {
                // Reassigning parentTag makes the external command sent below a child of this
                // internal one.
                parentTag = Download(controller, true, parentTag);
            }

            return Download(controller, false, parentTag);
        }

        /// <summary>
        /// Throws on a null controller or parent tag, on a controller type other than the four
        /// listed, and when the driver returns no tag. internalMsp changes the result only for
        /// EP2500 and EP1502.
        /// </summary>
        public static Tag Download(Controller controller, bool internalMsp, Tag parentTag)
        {
            if (controller == null || parentTag == null)
            {
                throw new NullReferenceException("Msp1 Download is failed. controller or parentTag is null");
            }

            SCP_CMND cmdMsp1 = new SCP_CMND();
            cmdMsp1.command = CommandType.Msp1Cfg;
            cmdMsp1.cu.msp1.scp_number = controller.Scp;
            cmdMsp1.cu.msp1.baud_rate = 38400;
            cmdMsp1.cu.msp1.reply_time = 50;

            switch (controller.Type)
            {
                case ControllerType.SCP512:
                case ControllerType.SCP1024:
                    cmdMsp1.cu.msp1.msp1_number = 0;
                    cmdMsp1.cu.msp1.port_number = 1;
                    break;
                case ControllerType.EP2500:
                    if (internalMsp == true)
                    {
                        cmdMsp1.cu.msp1.msp1_number = 0;
                        cmdMsp1.cu.msp1.port_number = 1;
                    }
                    else
                    {
                        cmdMsp1.cu.msp1.msp1_number = 1;
                        cmdMsp1.cu.msp1.port_number = 2;
                    }
                    break;
                case ControllerType.EP1502:
                    if (internalMsp == true)
                    {
                        cmdMsp1.cu.msp1.msp1_number = 0;
                        cmdMsp1.cu.msp1.port_number = 3;
                    }
                    else
                    {
                        cmdMsp1.cu.msp1.msp1_number = 1;
                        cmdMsp1.cu.msp1.port_number = 1;
                    }
                    break;
                default:
                    throw new NotSupportedException(string.Format("not supported controller type {0}", controller.Type));
            }

            Tag tag = Driver.Command(ref cmdMsp1, controller.Scp, parentTag);

            if (tag == null)
            {
                throw new ArgumentException(string.Format("Msp1 Download is failed. Channel:{0}, Scp:{1}",
                                                        controller.Channel, controller.Scp));
            }

            return tag;
        }
    }
}
