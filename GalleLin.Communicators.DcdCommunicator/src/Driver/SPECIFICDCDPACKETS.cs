/*
 * Builds two per-device configuration requests whose layout depends on the device version reported
 * by ControllerObject. One sets access-point relay settings and the other sets the event mask and
 * antipassback. Each packet keeps the ControllerObject from its constructor, compares the target
 * device's version with fixed version strings to decide which optional sections to send, and
 * appends its fields to a passthru RequestPacket that expects a device reply.
 */
using System;
using System.Text;
using GalleLin.Common.DCD;

namespace GalleLin.Communicators.DcdCommunicator.Driver
{
    class SENDACCESSPOINTRELAYS : IPacket
    {
        /// <summary>
        /// Wire numbering for relay modes. The byte sent is a mode's position here, from NoAction 0
        /// to ToggleMode 13. FirstRelayMode and SecondRelayMode values are mapped onto it by name.
        /// </summary>
        private enum RelayMode : int
        {
            NoAction,
            AutoActivate,
            FirstUserAutoActivate,
            ValidUser,
            RejectUser,
            AnyUser,
            SelectedAlarms,
            MirrorSelectedAlarms,
            DualCustody,
            LastPersonOut,
            ConditionalLockdown,
            FullLockdown,
            Lockdown,
            ToggleMode
        }

        /// <summary>
        /// Numbered 0 to 5. The two names below share values 3 and 4 with earlier members.
        /// </summary>
        public enum RexMode : int
        {
            BothRelayActivation,
            ShuntOnRelease,
            ShuntOnActivation,
            FirstRelayActivation,
            SecondRelayActivationShuntOnActivation,
            SecondRelayActivationShuntOnRelease,

            /// <summary>
            /// Names the door download uses for the single-relay modes without shunt.
            /// </summary>
            FirstRelayActivationNoShuntOnRelease = FirstRelayActivation,
            SecondRelayActivationNoShunt = SecondRelayActivationShuntOnActivation
        }

        public ushort wSiteNumber;

        // first switch
        public byte bAccessPointNumber;

        public byte bTimezone1;
        public FirstRelayMode bMode1;
        public byte bTime1;

        // second switch
        public byte bTimezone2;
        public SecondRelayMode bMode2;
        public byte bTime2;

        // input alarm
        public bool bInputAlarm1;
        public bool bInputAlarm2;
        public bool bInputAlarm3;
        public bool bInputAlarm4;
        public bool bInputAlarm5;
        public bool bInputAlarm6;
        public bool bInputAlarm7;
        public bool bInputDoorAjar;
        public RexMode bProhibitRelayOnREX;

        public byte bTimezoneREXHistory;
        public byte bTimezoneAll;
        public bool bElevatorRelay;

        /// <summary>
        /// Used here only for device version lookups.
        /// </summary>
        private ControllerObject controllerObject;
        public SENDACCESSPOINTRELAYS(ControllerObject controllerObject)
        {
            this.controllerObject = controllerObject;
        }

        public RequestPacket GetRequestPacket()
        {
            // Counts the sections to send. A count of 1 sends only the relay fields, 2 adds the
            // input-alarm mask, 3 adds the REX mode and 4 adds the REX history time zone.
            int wCount = 1;
            byte bInputAlarmValue = 0;
            // Alarm 1 takes the highest bit and door ajar the lowest, so alarm 1 plus door ajar
            // gives 0x81.
            if (bInputAlarm1) bInputAlarmValue |= 0x80;
            if (bInputAlarm2) bInputAlarmValue |= 0x40;
            if (bInputAlarm3) bInputAlarmValue |= 0x20;
            if (bInputAlarm4) bInputAlarmValue |= 0x10;
            if (bInputAlarm5) bInputAlarmValue |= 0x08;
            if (bInputAlarm6) bInputAlarmValue |= 0x04;
            if (bInputAlarm7) bInputAlarmValue |= 0x02;
            if (bInputDoorAjar) bInputAlarmValue |= 0x01;

            // Elevator relays keep a count of 1 whatever the version. Others send 2 sections, 3
            // from version "0W" and 4 from "1K".
            if (!bElevatorRelay)
            {
                wCount = 2;
                if (controllerObject.CompareDeviceVersion(bAccessPointNumber, "1K") >= 0)
                {
                    wCount = 4;
                }
                else
                if (controllerObject.CompareDeviceVersion(bAccessPointNumber, "0W") >= 0)
                {
                    wCount = 3;
                }

                // если версия меньше 2K, то DoorAccessInterlock заменяется на DoorRequestToExitInterlock
                if (controllerObject.CompareDeviceVersion(bAccessPointNumber, "2K") < 0 && bMode1 == FirstRelayMode.DoorAccessInterlock)
                {
                    // This assigns the field itself, so the replacement persists on the object and
                    // shows in ToString.
                    bMode1 = FirstRelayMode.DoorRequestToExitInterlock;
                }
            }
            RequestPacket request = new RequestPacket(this);
            request.StartPassthru(wSiteNumber, RequestPacket.ReplyMode.Device, 75);
            request.AppendProtocolChar(ProtocolChar.SOM21);

            request.AppendBoard(bAccessPointNumber);

            request.AppendHex(bTimezone1, "-");
            request.AppendHex(bTime1, "-");
            // Maps by name. A name not defined in RelayMode makes Enum.Parse throw
            // ArgumentException; the byte sent is the RelayMode value.
            RelayMode mode1 = (RelayMode)Enum.Parse(typeof(RelayMode), bMode1.ToString());
            request.AppendSingle((byte)mode1, "-");

            // Each extra section is preceded by ALT and sent between the first relay's fields and
            // the second relay's fields.
            if (wCount > 1)
            {
                request.AppendProtocolChar(ProtocolChar.ALT);
                request.AppendHex(bInputAlarmValue, "-");
            }
            if (wCount > 2)
            {
                request.AppendProtocolChar(ProtocolChar.ALT);
                // The REX mode is sent as its numeric value, so each alias name sends the same
                // byte as the member it shares a value with.
                request.AppendSingle((byte)bProhibitRelayOnREX, "-");
            }
            if (wCount > 3)
            {
                request.AppendProtocolChar(ProtocolChar.ALT);
                request.AppendHex(bTimezoneREXHistory, "-");
            }

            request.AppendHex(bTimezone2, "-");
            request.AppendHex(bTime2, "-");
            RelayMode mode2 = (RelayMode)Enum.Parse(typeof(RelayMode), bMode2.ToString());
            request.AppendSingle((byte)mode2, "-");
            request.AppendEnd();
            return request;
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("{0}: wSiteNumber={1} bAccessPointNumber={2}\n", GetType().Name, wSiteNumber, bAccessPointNumber);
            sb.AppendFormat("\tbTimezone1={0} bMode1={1} bTime1={2}\n", bTimezone1, bMode1, bTime1);
            sb.AppendFormat("\tbTimezone2={0} bMode2={1} bTime2={2}\n", bTimezone2, bMode2, bTime2);
            sb.AppendFormat("\tbInputAlarm1={0} bInputAlarm2={1} bInputAlarm3={2} bInputAlarm4={3} bInputAlarm5={4} bInputAlarm6={5}\n",
                bInputAlarm1, bInputAlarm2, bInputAlarm3, bInputAlarm4, bInputAlarm5, bInputAlarm6
                );
            sb.AppendFormat("\tbInputAlarm7={0} bInputDoorAjar={1}\n", bInputAlarm7, bInputDoorAjar);
            sb.AppendFormat("\tbProhibitRelayOnREX={0} bTimezoneREXHistory={1}\n", bProhibitRelayOnREX, bTimezoneREXHistory);
            sb.AppendFormat("\tbTimezoneAll={0}\n", bTimezoneAll);
            sb.AppendFormat("\tbElevatorRelay={0}\n", bElevatorRelay);
            sb.AppendFormat("\tDCDIssue={0}\n", controllerObject.GetDeviceVersion(bAccessPointNumber));
            return sb.ToString();
        }
    }

    class DEVICEEVENTS : IPacket
    {
        public ushort wSiteNumber;
        public byte bDeviceNumber;

        /// <summary>
        /// 64 flags. The first 32 are always sent, and all 64 go out when apbTimeout is true.
        /// </summary>
        public bool[] bEvents = new bool[64];

        public DoorAntiPassbackMode bAntipassbackMode;
        public byte bDeviceNumberExit;
        public byte bAntipassbackTimeoutMinutes;

        private ControllerObject controllerObject;
        public DEVICEEVENTS(ControllerObject controllerObject)
        {
            this.controllerObject = controllerObject;
        }

        public RequestPacket GetRequestPacket()
        {
            RequestPacket request = new RequestPacket(this);
            request.StartPassthru(wSiteNumber, RequestPacket.ReplyMode.Device, 75);
            request.AppendProtocolChar(ProtocolChar.SOM17);
            request.AppendBoard(bDeviceNumber);

            request.AppendSingle((byte)bAntipassbackMode, "-");

            // apbTimeout is true in TimeTimeout mode with a positive number of minutes. Otherwise
            // it is true when any event from 32 to 63 is set; FindIndex searches from index 32 and
            // returns -1 when none is found.
            bool apbTimeout = (bAntipassbackMode == DoorAntiPassbackMode.TimeTimeout
                            && bAntipassbackTimeoutMinutes > 0);
            if (!apbTimeout)
            {
                apbTimeout = Array.FindIndex(bEvents, 32, item => item) >= 32;
            }
            // On devices at version "1C" or later, a zero followed by ALT marks the extended form.
            if (apbTimeout
                && controllerObject.CompareDeviceVersion(bDeviceNumber, "1C") >= 0)
            {
                request.AppendSingle(0, "-");
                request.AppendProtocolChar(ProtocolChar.ALT);
            }

            // Here a zero and the timeout minutes in BCD take the place of the exit board number.
            // A 1C device in TimeTimeout with 10 minutes gets 0, ALT, 0, BCD 10 and 64 bits. With
            // 0 minutes and no events above 31, it gets the exit board and 32 bits.
            if (apbTimeout
                && bAntipassbackMode == DoorAntiPassbackMode.TimeTimeout
                && controllerObject.CompareDeviceVersion(bDeviceNumber, "1C") >= 0)
            {
                request.AppendSingle(0, "-");
                request.AppendBcd(bAntipassbackTimeoutMinutes, "-");
            }
            else
            {
                request.AppendBoard(bDeviceNumberExit);
            }

            request.AppendBits(bEvents, apbTimeout ? 64 : 32);
            request.AppendEnd();
            return request;
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("{0}: wSiteNumber={1} bDeviceNumber={2}\n", GetType().Name, wSiteNumber, bDeviceNumber);
            sb.AppendFormat("\tbAntipassbackMode={0} bAntipassbackTimeoutMinutes={1}\n", bAntipassbackMode, bAntipassbackTimeoutMinutes);
            sb.AppendFormat("\tbDeviceNumberExit={0}\n", bDeviceNumberExit);
            Util.AppendBoolArray(sb, "\tbEvents=", bEvents);
            sb.AppendFormat("\tDCDIssue={0}\n", controllerObject.GetDeviceVersion(bDeviceNumber));
            return sb.ToString();
        }
    }
}
