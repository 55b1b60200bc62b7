/*
 * Builds the site's time-zone, holiday and clearing requests. Each one is sent passthru through
 * the site with a SiteGlobal reply and a fixed delay. The time-zone and holiday packets turn their
 * numeric fields into hex or BCD with "-" or ":" separators; the clear packets carry only a
 * command character. ToString lists the field values.
 */
using System;
using System.Text;
using GalleLin.Common.DCD;

namespace GalleLin.Communicators.DcdCommunicator.Driver
{
    class SENDTIMEZONE : IPacket
    {
        /// <summary>
        /// One bit per day, with the holiday bit lowest. MondayFriday is 0x7C and AllDays is 0xFF.
        /// </summary>
        [FlagsAttribute]
        public enum DayOfWeek : byte
        {
            Holiday = 1,
            Sunday = 2,
            Monday = 4,
            Tuesday = 8,
            Wednesday = 16,
            Thursday = 32,
            Friday = 64,
            Saturday = 128,
            MondayFriday = Monday | Tuesday | Wednesday | Thursday | Friday,
            AllDays = Holiday | Sunday | MondayFriday | Saturday
        };

        public ushort wSiteNumber;
        public byte bTimezoneNumber;
        public struct SENDINTERVAL
        {
            public DayOfWeek bDays;
            public byte bStartHour;
            public byte bStartMinute;
            public byte bEndHour;
            public byte bEndMinute;
        };
        /// <summary>
        /// Every entry of this array is sent, including unset entries, which are zero.
        /// </summary>
        public SENDINTERVAL[] aaiIntervals = new SENDINTERVAL[4];
        public byte bVacations;

        public SENDTIMEZONE()
        {
            for (int i = 0; i < aaiIntervals.Length; ++i) aaiIntervals[i] = new SENDINTERVAL();
        }

        public RequestPacket GetRequestPacket()
        {
            RequestPacket request = new RequestPacket(this);
            request.StartPassthru(wSiteNumber, RequestPacket.ReplyMode.SiteGlobal, 100);
            // Layout is SOM14, then ALT, then the zone number in hex. Each interval follows as the
            // day mask in hex and the start and end hour and minute in BCD.
            request.AppendProtocolChar(ProtocolChar.SOM14);
            request.AppendProtocolChar(ProtocolChar.ALT);
            request.AppendHex(bTimezoneNumber, "-");
            foreach (SENDINTERVAL i in aaiIntervals)
            {
                request.AppendHex((byte)i.bDays, "-");
                request.AppendBcd(i.bStartHour, "-");
                request.AppendBcd(i.bStartMinute, ":");
                request.AppendBcd(i.bEndHour, "-");
                request.AppendBcd(i.bEndMinute, ":");
            }
            byte bV = 0;
            // Reverses the bit order, moving bit i to bit 7-i: 0x01 becomes 0x80 and 0x06 becomes
            // 0x60. The bits never overlap, so XOR works like OR here.
            for (int i = 0; i < 8; i++)
            {
                bV ^= (byte)(((bVacations & (1 << i)) >> i) << (7 - i));
            }
            request.AppendHex(bV, "-");
            request.AppendEnd();
            return request;
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("{0}: wSiteNumber={1}\n", GetType().Name, wSiteNumber);
            sb.AppendFormat("\tbTimezoneNumber={0}\n", bTimezoneNumber);
            // Prints the value before the bit reversal.
            sb.AppendFormat("\tbVacations={0:X}\n", bVacations);
            foreach (SENDINTERVAL i in aaiIntervals)
            {
                sb.AppendFormat("\tStart={0:D2}:{1:D2} Stop={2:D2}:{3:D2} bDays={4}\n",
                    i.bStartHour, i.bStartMinute, i.bEndHour, i.bEndMinute, i.bDays
                    );
            }
            return sb.ToString();
        }
    }

    class SITEDCLEARTIMEZONES : IPacket
    {
        public ushort wSiteNumber;

        public RequestPacket GetRequestPacket()
        {
            RequestPacket request = new RequestPacket(this);
            // No payload; it uses a longer 250 delay than the other packets here.
            request.StartPassthru(wSiteNumber, RequestPacket.ReplyMode.SiteGlobal, 250);
            request.AppendProtocolChar(ProtocolChar.SOM34);
            request.AppendEnd();
            return request;
        }

        public override string ToString()
            => string.Format("{0}: wSiteNumber={1}",
                GetType().Name, wSiteNumber
                );
    }

    class SENDHOLIDAY : IPacket
    {
        public ushort wSiteNumber;
        public byte bHolidayNumber;

        public byte bMonth;
        public byte bDay;
        public byte bHour;
        public byte bMinute;

        /// <summary>
        /// Write-only. It copies month, day, hour and minute, and drops the year and seconds.
        /// </summary>
        public DateTime HolidayDate
        {
            set
            {
                bMonth = (byte)value.Month;
                bDay = (byte)value.Day;
                bHour = (byte)value.Hour;
                bMinute = (byte)value.Minute;
            }
        }

        public RequestPacket GetRequestPacket()
        {
            RequestPacket request = new RequestPacket(this);
            request.StartPassthru(wSiteNumber, RequestPacket.ReplyMode.SiteGlobal, 100);
            request.AppendProtocolChar(ProtocolChar.SOM15);
            if (bHolidayNumber >= 20
                && bHour != 0 || bMinute != 0)
            {
                // Long form: ALT, then the holiday number in hex and month, day, hour and minute
                // in BCD.
                request.AppendProtocolChar(ProtocolChar.ALT);
                request.AppendHex(bHolidayNumber, "-");
                request.AppendBcd(bMonth, "-");
                request.AppendBcd(bDay, "-");
                request.AppendBcd(bHour, "-");
                request.AppendBcd(bMinute, ":");
            }
            else
            {
                // Short form: the holiday number, month and day only.
                request.AppendHex(bHolidayNumber, "-");
                request.AppendBcd(bMonth, "-");
                request.AppendBcd(bDay, "-");
            }
            request.AppendEnd();
            return request;
        }

        public override string ToString()
            => string.Format("{0}: wSiteNumber={1}\n\tbHolidayNumber={2}\n\tDay={3} Month={4} Hour={5} Minute={6}",
                GetType().Name, wSiteNumber, bHolidayNumber, bDay, bMonth, bHour, bMinute
                );
    }


    class CLEARHOLIDAYSVACATIONS : IPacket
    {
        public ushort wSiteNumber;

        public RequestPacket GetRequestPacket()
        {
            RequestPacket request = new RequestPacket(this);
            request.StartPassthru(wSiteNumber, RequestPacket.ReplyMode.SiteGlobal, 100);
            // Only the command character is sent, with no payload.
            request.AppendProtocolChar(ProtocolChar.SOM16);
            request.AppendEnd();
            return request;
        }

        public override string ToString()
            => string.Format("{0}: wSiteNumber={1}", GetType().Name, wSiteNumber);
    }
}
