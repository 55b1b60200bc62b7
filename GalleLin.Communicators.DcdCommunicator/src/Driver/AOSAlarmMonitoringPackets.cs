using System.Text;

namespace GalleLin.Communicators.DcdCommunicator.Driver
{
    #region AOS Alarm Monitoring Packets////////////////////////////////////////////////////////////////////////////////

    //--------------------------------------------------------------------------
    // REMOTERESET - the AV50 receiver is listening for this Modem Disconnect. After the AV50 receiver receives this on the device connection a serial modem reset is forced.
    // Comment: In practice, this forced the client-apps apps and the receivers to disconnect. The intention is that the client-apps see the disconnect and reconnect to the remote serial device. This unblocks them after an earlier failure attempt to connect.
    //--------------------------------------------------------------------------
    internal class REMOTERESET : IPacket
    {
        public ushort wSiteNumber;
        public byte bDeviceNumber;

        public RequestPacket GetRequestPacket()
        {
            RequestPacket requestPacket = new RequestPacket(this);

            // Site-global reply mode. The device number still goes into the body, so the reset
            // reaches the receiver that serves that board.
            requestPacket.StartPassthru(wSiteNumber, RequestPacket.ReplyMode.SiteGlobal, 100);
            requestPacket.AppendProtocolChar(ProtocolChar.SOM28);
            requestPacket.AppendBoard(bDeviceNumber);
            requestPacket.AppendEnd();

            return requestPacket;
        }

        public override string ToString()
        {
            StringBuilder _buffer = new StringBuilder();

            _buffer.AppendFormat("{0}: wSiteNumber={1} bDeviceNumber={2}\n",
                GetType().Name,
                wSiteNumber,
                bDeviceNumber);

            return _buffer.ToString();
        }
    }

    //--------------------------------------------------------------------------
    //	OVERRIDE
    //--------------------------------------------------------------------------
    internal class OVERRIDE : IPacket
    {
        public enum OverrideMode
        {
            None = 0x00, // Never enabled.
            Unlocked = 0x01, // Device persistently unlocked for bHours hour.
            Locked = 0x02, // Device persistently locked for bHours hour.
        }

        public ushort wSiteNumber;
        public byte bDeviceNumber;
        /// <summary>
        /// A new packet that never sets bMode holds 0, which is None.
        /// </summary>
        public OverrideMode bMode;
        public byte bHours; // In BCD 1-24
        /// <summary>
        /// A new packet that never sets bRelay holds 0, which is Primary.
        /// </summary>
        public Relay bRelay;  // default is primary




        public enum OverrideTime
        {
            Min = 0x01, // Minimum override time in hours. 
            Max = 24, // Maximum override time in hours. 
        }

        public enum Relay
        {
            Primary = 0x00,
            Secondary = 0x01,
        }

        public RequestPacket GetRequestPacket()
        {
            RequestPacket requestPacket = new RequestPacket(this);

            // Uses Device reply mode, unlike REMOTERESET, which uses SiteGlobal.
            requestPacket.StartPassthru(wSiteNumber, RequestPacket.ReplyMode.Device, 100);
            requestPacket.AppendProtocolChar(ProtocolChar.SOM27);
            requestPacket.AppendBoard(bDeviceNumber);
            // The field order is relay, mode, hours, and each value goes out with a "-" argument.
            // The device reads these fields by position, so the order has to stay as it is.
            requestPacket.AppendSingle((byte)bRelay, "-");
            requestPacket.AppendSingle((byte)bMode, "-");
            // bHours goes out as BCD, not binary, so a 12 hour override is sent as 0x12. Nothing
            // here checks it against OverrideTime, so the caller keeps it within Min to Max (1 to
            // 24).
            requestPacket.AppendBcd(bHours, "-");
            requestPacket.AppendEnd();

            return requestPacket;
        }

        public override string ToString()
        {
            StringBuilder _buffer = new StringBuilder();

            _buffer.AppendFormat("{0}: wSiteNumber={1} bDeviceNumber={2}\n",
                GetType().Name,
                wSiteNumber,
                bDeviceNumber);

            _buffer.AppendFormat("\tbMode={0}\n",
                bMode);

            _buffer.AppendFormat("\tbHours={0}\n",
                bHours);

            _buffer.AppendFormat("\tbRelay={0}\n",
                bRelay);

            return _buffer.ToString();
        }
    }

    //--------------------------------------------------------------------------
    //	REMOTEUNLOCK - outbound to reader
    //--------------------------------------------------------------------------
    internal class REMOTEUNLOCK : DeviceCommandPacket
    {
        public REMOTEUNLOCK()
        {
            Command = ProtocolChar.SOM26;
            // Uses the same 100 delay as the other short commands. Only clearing time zones and
            // the final firmware chunk are given longer waits.
            Delay = 100;
        }
    }

    //--------------------------------------------------------------------------
    //	FORGIVE
    //--------------------------------------------------------------------------
    internal class FORGIVE : DeviceCommandPacket
    {
        public FORGIVE()
        {
            Command = ProtocolChar.SOM29;
            Delay = 100;
        }
    }
#endregion

    #region Networked Biometric Firmware Set Up Packets///////////////////////////////////////////////////////////////
    //--------------------------------------------------------------------------
    //	DeviceClearTimeZones - delete all 256 time zones in the INTELLIREAD device
    //  # Value  ASCII  SOM  MSB  EOF  LSB  BrdNum 
    //  #Binary   23h
    //--------------------------------------------------------------------------
    internal class DEVICECLEARTIMEZONES : DeviceCommandPacket
    {
        public DEVICECLEARTIMEZONES()
        {
            Command = ProtocolChar.SOM35;
            // Waits 250 rather than 100, since the device deletes every stored time zone before it
            // replies.
            Delay = 250;
        }
    }

    //--------------------------------------------------------------------------
    //	Firmware<SET-UP> - This command is used to set the up firmware image in the receiver.
    //
    //# Commands:
    //  #Cmd +Address <FS> <CheckSum>
    //  # Value  ASCII  SOM  MSB  EOF  LSB  EOT FS  CheckSum 
    //  #Binary   29h
    //  #
    //  # Value  ASCII  SOM  MSB  EOF  LSB   <Buffer of Ones and Zeros>  <eon>
    //  #Binary    29h  00h       FFh      172 Bytes                   0Dh  
    //  #           or
    //  #Binary    29h  3Fh      F000h     504 Bytes                   0Dh
    //--------------------------------------------------------------------------
    internal class FIRMWARESETUP : IPacket
    {
        public enum BufSize
        {
            SCU = 40,   // Buffer size in bytes for SCU
            eSCU = 1024 // Buffer size in bytes for eSCU
        }

        /// <summary>
        /// Sentinel offset for the final chunk. It is 24 bits wide, matching the six hex digits the
        /// offset is logged with.
        /// </summary>
        public const int Eof = 0xFFFFFF;

        public ushort wSiteNumber;
        public byte bDeviceNumber;
        public byte[] achData;		// firmware buffer = 512 bytes max
        public uint offset;		// address to update

        public RequestPacket GetRequestPacket()
        {
            RequestPacket requestPacket = new RequestPacket(this);

            // Offset Eof marks the final chunk, and only that one waits 120000 instead of 50 for
            // the reply, so keep Eof out of the range of real chunk addresses or a normal chunk
            // will take the long wait.
            requestPacket.StartPassthru(wSiteNumber, RequestPacket.ReplyMode.Device, (offset == Eof) ? 120000 : 50);
            requestPacket.AppendProtocolChar(ProtocolChar.SOM41);
            requestPacket.AppendBoard(bDeviceNumber);
            // The chunk address goes ahead of the data, so the device knows where to write the
            // buffer that follows.
            requestPacket.AppendCode(offset);
            // Whatever achData holds is appended with no length check in this method, so the chunk
            // size from BufSize has to be applied by the caller.
            requestPacket.AppendBuffer(achData);
            // FS closes the data field ahead of the packet end, as the command layout above shows.
            requestPacket.AppendProtocolChar(ProtocolChar.FS);
            requestPacket.AppendEnd();

            return requestPacket;
        }

        public override string ToString()
        {
            StringBuilder _buffer = new StringBuilder();

            _buffer.AppendFormat("{0}: wSiteNumber={1} bDeviceNumber={2}\n",
                GetType().Name,
                wSiteNumber,
                bDeviceNumber);

            _buffer.AppendFormat("\toffset={0}(0x{0:X6})\n",
                offset);

            // achData is dereferenced here without a null check, so a packet with no buffer throws
            // when it is logged.
            _buffer.AppendFormat("\tbuffsize={0}(0x{0:X})\n",
                achData.Length);

            return _buffer.ToString();
        }
    }

    //--------------------------------------------------------------------------
    //	ENABLENETDCD2 - Enables NETDCD2 For DC660xx BIO  boards manufactured after 2002
    //--------------------------------------------------------------------------
    internal class ENABLENETDCD2 : IPacket
    {
        public ushort wSiteNumber;

        public RequestPacket GetRequestPacket()
        {
            RequestPacket requestPacket = new RequestPacket(this);

            // Carries no board number, so the command applies to the site as a whole.
            requestPacket.StartPassthru(wSiteNumber, RequestPacket.ReplyMode.SiteGlobal, 100);
            requestPacket.AppendProtocolChar(ProtocolChar.SOM46);
            requestPacket.AppendEnd();

            return requestPacket;
        }

        public override string ToString()
        {
            StringBuilder _buffer = new StringBuilder();

            // There is no trailing newline here, unlike the other packets' ToString output.
            _buffer.AppendFormat("{0}: wSiteNumber={1}",
                GetType().Name,
                wSiteNumber);

            return _buffer.ToString();
        }
    }
    #endregion
}
