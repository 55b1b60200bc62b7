/*
 * Builds requests for a command to a whole site, a command to one device reached through a site,
 * and the site's owner name and clock settings. Each GetRequestPacket starts a RequestPacket with
 * a reply mode and a delay, appends the fields in a fixed order and closes it with AppendEnd.
 * ToString gives a readable dump of the fields.
 */
using System;
using GalleLin.Common.DCD;

namespace GalleLin.Communicators.DcdCommunicator.Driver
{
    class SiteCommandPacket : IPacket
    {
        public ushort wSiteNumber;
        public ProtocolChar Command;
        /// <summary>
        /// Passed to Start along with the reply mode; it is 50 unless the caller changes it.
        /// </summary>
        public int Delay = 50;

        /// <summary>
        /// Site-level form: a plain Start rather than passthru, then the command character, then
        /// the site number.
        /// </summary>
        public RequestPacket GetRequestPacket()
        {
            RequestPacket request = new RequestPacket(this);
            request.Start(RequestPacket.ReplyMode.Site, Delay);
            request.AppendProtocolChar(Command);
            request.AppendSite(wSiteNumber);
            request.AppendEnd();
            return request;
        }

        public override string ToString()
            => string.Format("{0}: wSiteNumber={1}\n", GetType().Name, wSiteNumber);
    }

    class DeviceCommandPacket : IPacket
    {
        public ushort wSiteNumber;
        public byte bDeviceNumber;
        public ProtocolChar Command;
        public int Delay = 50;

        public RequestPacket GetRequestPacket()
        {
            RequestPacket request = new RequestPacket(this);
            // Passthru to the site with a device-level reply; the board number follows the command
            // character.
            request.StartPassthru(wSiteNumber, RequestPacket.ReplyMode.Device, Delay);
            request.AppendProtocolChar(Command);
            request.AppendBoard(bDeviceNumber);
            request.AppendEnd();
            return request;
        }

        public override string ToString()
            => string.Format("{0}: wSiteNumber={1} bDeviceNumber={2}\n", GetType().Name, wSiteNumber, bDeviceNumber);
    }

    class SYSTEMNAMEPACKET : IPacket
    {
        public enum ClockSourceEnym : byte
        {
            Crystal = 0,
            _50Hz,
            _60Hz
        };

        public ushort wSiteNumber;
        public string OwnerName;
        public ClockSourceEnym ClockSource;
        public int ClockOffset;

        public RequestPacket GetRequestPacket()
        {
            RequestPacket request = new RequestPacket(this);
            request.Start(RequestPacket.ReplyMode.Site, 50);
            request.AppendProtocolChar(ProtocolChar.MSOM1);
            request.AppendSite(wSiteNumber);
            // The clock source goes out as a single value. Next comes a sign flag, 1 for a zero or
            // positive offset and 0 for a negative one, and then the magnitude in BCD. So -15
            // sends 0 then 15, and 0 sends 1 then 0.
            request.AppendSingle((byte)ClockSource, "-");
            request.AppendSingle(ClockOffset >= 0 ? (byte)1 : (byte)0, "-");
            request.AppendBcd(Math.Abs(ClockOffset), "-");
            // The owner name is left-aligned and padded to at least 80 characters. A longer name
            // is not cut, and null becomes 80 spaces.
            request.AppendString(string.Format("{0,-80}", OwnerName));
            request.AppendEnd();
            return request;
        }

        public override string ToString()
            => string.Format("{0}: wSiteNumber={1}\n\tClockSource={2} ClockOffset={3}\n\tOwnerName=\"{4}\"",
                GetType().Name, wSiteNumber, ClockSource, ClockOffset, OwnerName
                );
    }
}
