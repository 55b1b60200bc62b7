/*
 * Converts received PDUs into typed PDU objects and builds new command PDUs to send. Parse looks
 * at PDUID and hands the PDU to one reader method. Each reader walks pdu.Data from offset 3 with a
 * cursor passed through the helpers' out nextIndex parameter, so fields must be read in the order
 * they appear on the wire. When the data runs short, the helpers return a fallback value (0,
 * false, an empty string or array, a zero-filled ID, or the caller's enum default) and still move
 * the cursor forward. Only the hello-request length check and the item-count check throw
 * InvalidDataException; the Create methods just fill properties on new command objects.
 */
using PelvoMex.PDUs;
using System;
using System.Text;

namespace PelvoMex
{
    public class PDUFactory
    {
        /// <summary>
        /// Backing field for the shared instance; it is created lazily by the Instance getter and
        /// kept for the life of the process.
        /// </summary>
        private static PDUFactory _Instance;
        public static PDUFactory Instance
        {
            get
            {
                // The first access creates the factory and later accesses return the same object.
                // All parsing state lives in locals and arguments, so callers share nothing
                // through this instance except the object itself.
                return _Instance ?? (_Instance = new PDUFactory());
            }
        }

        /// <summary>
        /// Parse and convert to correct PDU-class for recieved PDU
        /// </summary>
        /// <param name="pdu"></param>
        /// <returns></returns>
        public PDUs.PDU Parse(PDUs.PDU pdu)
        {
            // A null input gives a null result instead of an exception, so callers can pass
            // through a read that produced nothing.
            if(pdu == null)
            {
                return null;
            }

            // Each Result ID and its matching Notification ID below fall through to the same
            // reader, because both carry the same layout of an ID followed by one state byte.
            switch (pdu.PDUID)
            {
                case PDUID.HelloRequest: return _ReadHelloRequest(pdu);
                case PDUID.DeviceGroupInfoNotification: return _ReadDeviceGroupInfoNotification(pdu);
                case PDUID.CredentialNotification: return _ReadCredentialNotification(pdu);
                case PDUID.IndicationResult: return _ReadIndicationResult(pdu);
                case PDUID.GetSupportedDoorModesResult: return _ReadGetSupportedDoorModesResult(pdu);
                case PDUID.DoorOpeningResult: return _ReadDoorOpeningResult(pdu);
                case PDUID.SetDoorModeResult: return _ReadPDUSetDoorModeResult(pdu);
                case PDUID.StatusRequest: return _ReadStatusRequest(pdu);
                case PDUID.DtcNotification: return _ReadDtcNotification(pdu);
                case PDUID.GetDeviceListResult: return _ReadGetDeviceListResult(pdu);
                case PDUID.GetAuditTrailResult: return _ReadGetAuditTrailResult(pdu);
                case PDUID.AuditTrailNotification: return _ReadAuditTrailNotification(pdu);
                case PDUID.TimeNotification: return _ReadTimeNotification(pdu);
                case PDUID.GetTimeResult: return _ReadGetTimeResult(pdu);
                case PDUID.DeviceParameterNotification: return _ReadDeviceParameterNotification(pdu);
                case PDUID.DoorStateResult:
                case PDUID.DoorStateNotification: return _ReadDoorState(pdu);
                case PDUID.LockStateResult:
                case PDUID.LockStateNotification: return _ReadLockState(pdu);
                case PDUID.KeyCylinderStateResult:
                case PDUID.KeyCylinderStateNotification: return _ReadKeyCylinderState(pdu);
                case PDUID.HandleStateResult:
                case PDUID.HandleStateNotification: return _ReadHandleState(pdu);
                case PDUID.TamperStateResult:
                case PDUID.TamperStateNotification: return _ReadTamperState(pdu);
                case PDUID.ActivatorStateResult:
                case PDUID.ActivatorStateNotification: return _ReadActivatorState(pdu);
                case PDUID.GetDoorModeResult:
                case PDUID.DoorModeNotification: return _ReadDoorMode(pdu);
            }

            // IDs not listed in the switch come back as the same untyped PDU object. Callers must
            // therefore check the returned type rather than assume that parsing happened.
            return pdu;
        }

        #region Parse
        private PDUHelloRequest _ReadHelloRequest(PDU pdu)
        {
            // This is the only reader that checks its input before reading. It needs at least 6
            // data bytes, because the version occupies offsets 3, 4 and 5.
            if(pdu.PDULength < 3 || pdu.Data == null || pdu.Data.Length < 6)
            {
                throw new System.IO.InvalidDataException("PDU has wrong Data length");
            }

            // The three version bytes become major, minor and build, so bytes 1, 2, 0 at offsets 3
            // to 5 give Version 1.2.0.
            return new PDUHelloRequest
            {
                PDUID = pdu.PDUID,
                Length = pdu.PDULength,
                Version = new Version(pdu.Data[3], pdu.Data[4], pdu.Data[5])
            };
        }

        /// <summary>
        /// Reads the status straight from Data[3] by casting one byte, without going through the
        /// bounds-checked helpers that the other readers use.
        /// </summary>
        private PDUStatusRequest _ReadStatusRequest(PDU pdu)
        {
            return new PDUStatusRequest
            {
                PDUID = pdu.PDUID,
                Length = pdu.Length,
                Status = (Status)pdu.Data[3]
            };
        }

        private PDUDeviceGroupInfoNotification _ReadDeviceGroupInfoNotification(PDU pdu)
        {
            // Every reader below starts its cursor at offset 3, and none of them reads bytes 0 to
            // 2 of Data.
            int nextIndex = 3;

            // Layout: a length-prefixed ASCII group ID, then a UTF-8 name and a UTF-8 location,
            // each with its own length prefix.
            string deviceGroupID = _ReadID(pdu.Data, nextIndex, out nextIndex);
            string name = _ReadString(pdu.Data, nextIndex, out nextIndex);
            string location = _ReadString(pdu.Data, nextIndex, out nextIndex);
            // If the data ends before the type byte, the reader reports EXISTING rather than
            // failing.
            DeviceGroupInfoNotificationType type = _ReadEnum<DeviceGroupInfoNotificationType>(pdu.Data, nextIndex, out nextIndex, DeviceGroupInfoNotificationType.EXISTING);

            return new PDUDeviceGroupInfoNotification
            {
                PDUID = pdu.PDUID,
                Length = pdu.PDULength,
                DeviceGroupID = deviceGroupID,
                Name = name,
                Location = location,
                Type = type
            };
        }
        
        private PDUCredentialNotification _ReadCredentialNotification(PDU pdu)
        {
            int nextIndex = 3;

            string deviceGroupID = _ReadID(pdu.Data, nextIndex, out nextIndex);
            // One byte gives the door side, with UNKNOWN used when the data has run out.
            LanlatoDoorSide doorSide = _ReadEnum<LanlatoDoorSide>(pdu.Data, nextIndex, out nextIndex, LanlatoDoorSide.UNKNOWN);

            // The block count uses the variable-length integer format, so counts above 127 take
            // two or more bytes.
            int credentialBlockCount = _ReadUintVar(pdu.Data, nextIndex, out nextIndex);
            // This must run before the array is allocated, so that a corrupt count cannot request
            // a huge array. The check assumes only one byte per block, while each block actually
            // needs at least five bytes (2 type, 2 length, 1 valid bits) plus its payload.
            _CheckItemCount(pdu.Data, nextIndex, credentialBlockCount);
            var credentialBlocks = new CredentialBlock[credentialBlockCount];
            for (int i = 0; i < credentialBlockCount; ++i)
            {
                var credentialBlock = new CredentialBlock();
                // The two-byte type is read by a method on the PDU object itself, not by one of
                // this class's helpers. It still advances the same nextIndex cursor.
                credentialBlock.Type = pdu.ReadEnum2Bytes<CredentialBlockType>(pdu.Data, nextIndex, out nextIndex, CredentialBlockType.UNKNOWN);
                // The block length is a big-endian 16-bit value, and it decides how many payload
                // bytes _ReadBytes takes on the next line but one.
                credentialBlock.Length = _ReadInt16(pdu.Data, nextIndex, out nextIndex);
                credentialBlock.ValidBits = _ReadByte(pdu.Data, nextIndex, out nextIndex);
                // If the declared length goes past the end of the data, Data becomes an empty
                // array. The cursor still moves by the declared length, so the blocks that follow
                // read as defaults.
                credentialBlock.Data = _ReadBytes(pdu.Data, nextIndex, credentialBlock.Length, out nextIndex);
                credentialBlocks[i] = credentialBlock;
            }

            return new PDUCredentialNotification
            {
                PDUID = pdu.PDUID,
                Length = pdu.Length,
                DeviceGroupID = deviceGroupID,
                DoorSide = doorSide,
                Credential = credentialBlocks
            };
        }

        private PDUIndicationResult _ReadIndicationResult(PDU pdu)
        {
            int nextIndex = 3;

            var deviceGroupID = _ReadID(pdu.Data, nextIndex, out nextIndex);
            // The result byte is cast to Status, with UNKNOWN used when it is missing.
            var result = _ReadEnum<Status>(pdu.Data, nextIndex, out nextIndex, Status.UNKNOWN);

            return new PDUIndicationResult
            {
                PDUID = pdu.PDUID,
                Length = pdu.Length,
                DeviceGroupID = deviceGroupID,
                Result = result
            };
        }

        private PDUGetSupportedDoorModesResult _ReadGetSupportedDoorModesResult(PDU pdu)
        {
            int nextIndex = 3;

            var deviceGroupID = _ReadID(pdu.Data, nextIndex, out nextIndex);

            // The mode count is variable-length, and each mode then takes exactly one byte, so the
            // count check below matches this layout exactly.
            var doorModeCount = _ReadUintVar(pdu.Data, nextIndex, out nextIndex);
            _CheckItemCount(pdu.Data, nextIndex, doorModeCount);
            LanlatoDoorMode[] doorModes = new LanlatoDoorMode[doorModeCount];
            for (int i = 0; i < doorModeCount; ++ i)
            {
                // Each door mode is one byte. Modes past the end of the data become UNKNOWN, but a
                // count larger than the remaining bytes has already been rejected.
                doorModes[i] = _ReadEnum<LanlatoDoorMode>(pdu.Data, nextIndex, out nextIndex, LanlatoDoorMode.UNKNOWN);
            }

            return new PDUGetSupportedDoorModesResult
            {
                PDUID = pdu.PDUID,
                Length = pdu.Length,
                DeviceGroupID = deviceGroupID,
                DoorModes = doorModes
            };
        }

        public PDUDoorOpeningResult _ReadDoorOpeningResult(PDU pdu)
        {
            int nextIndex = 3;

            // Same layout as the indication and set-door-mode results: an ASCII group ID followed
            // by one Status byte.
            var deviceGroupID = _ReadID(pdu.Data, nextIndex, out nextIndex);
            var result = _ReadEnum<Status>(pdu.Data, nextIndex, out nextIndex, Status.UNKNOWN);

            return new PDUDoorOpeningResult
            {
                PDUID = pdu.PDUID,
                Length = pdu.Length,
                DeviceGroupID = deviceGroupID,
                Result = result
            };
        }

        private PDUSetDoorModeResult _ReadPDUSetDoorModeResult(PDU pdu)
        {
            int nextIndex = 3;

            var deviceGroupID = _ReadID(pdu.Data, nextIndex, out nextIndex);
            var result = _ReadEnum<Status>(pdu.Data, nextIndex, out nextIndex, Status.UNKNOWN);

            return new PDUSetDoorModeResult
            {
                PDUID = pdu.PDUID,
                Length = pdu.PDULength,
                DeviceGroupID = deviceGroupID,
                Result = result
            };
        }

        private PDUDtcNotification _ReadDtcNotification(PDU pdu)
        {
            int nextIndex = 3;
            // Readers that work on a device rather than a group start with a fixed 12-byte device
            // ID instead of a length-prefixed string.
            var deviceID = _ReadDeviceID(pdu.Data, nextIndex, out nextIndex);
            // The DTC number and its time are both variable-length integers read one after the
            // other. The number is then wrapped in a DTCID when the result object is built.
            var dtcid = _ReadUintVar(pdu.Data, nextIndex, out nextIndex);
            var dtctime = _ReadUintVar(pdu.Data, nextIndex, out nextIndex);
            // The three flags take one byte each, in the order failing, has-failed,
            // test-completed. Only the byte 255 counts as set.
            var isfailing = _ReadBool(pdu.Data, nextIndex, out nextIndex);
            var hasfailed = _ReadBool(pdu.Data, nextIndex, out nextIndex);
            var testcompleted = _ReadBool(pdu.Data, nextIndex, out nextIndex);

            return new PDUDtcNotification
            {
                PDUID = pdu.PDUID,
                Length = pdu.Length,
                DeviceID = deviceID,
                DTCID = new DTC.DTCID(dtcid),
                DTCTime = dtctime,
                IsFailing = isfailing,
                HasFailed = hasfailed,
                TestCompleted = testcompleted
            };
        }

        private PDUGetAuditTrailResult _ReadGetAuditTrailResult(PDU pdu)
        {
            int index = 3;
            // This reader uses its own cursor variable name, but it follows the same pattern: a
            // 12-byte device ID followed by one Status byte.
            var deviceID = _ReadDeviceID(pdu.Data, index, out index);
            var result = _ReadEnum<Status>(pdu.Data, index, out index, Status.UNKNOWN);

            return new PDUGetAuditTrailResult
            {
                PDUID = pdu.PDUID,
                Length = pdu.Length,
                DeviceID = deviceID,
                Result = result
            };
        }

        private PDUAuditTrailNotification _ReadAuditTrailNotification(PDU pdu)
        {
            int nextIndex = 3;
            var deviceID = _ReadDeviceID(pdu.Data, nextIndex, out nextIndex);
            // The cast keeps only the low 16 bits, so a decoded value of 65536 becomes sequence
            // number 0.
            var sequenceNumber = (ushort)_ReadUintVar(pdu.Data, nextIndex, out nextIndex);
            // One byte between the sequence number and the message type is read and thrown away.
            // It only moves the cursor past that byte.
            _ReadByte(pdu.Data, nextIndex, out nextIndex);
            // A missing message-type byte gives RESERVED rather than an UNKNOWN value.
            var messageType = _ReadEnum<AuditTrailMessageType>(pdu.Data, nextIndex, out nextIndex, AuditTrailMessageType.RESERVED);
            // The timestamp is a variable-length integer, and the parser keeps it unchanged
            // without converting it to a date.
            var timestamp = _ReadUintVar(pdu.Data, nextIndex, out nextIndex);

            // The credential blocks follow the same layout and count check as in
            // _ReadCredentialNotification: 2-byte type, 2-byte length, valid-bits byte, then the
            // payload.
            var credentialBlockCount = _ReadUintVar(pdu.Data, nextIndex, out nextIndex);
            _CheckItemCount(pdu.Data, nextIndex, credentialBlockCount);
            var credentialBlocks = new CredentialBlock[credentialBlockCount];
            for (int i = 0; i < credentialBlockCount; ++i)
            {
                var credentialBlock = new CredentialBlock();
                credentialBlock.Type = pdu.ReadEnum2Bytes<CredentialBlockType>(pdu.Data, nextIndex, out nextIndex, CredentialBlockType.UNKNOWN);
                credentialBlock.Length = _ReadInt16(pdu.Data, nextIndex, out nextIndex);
                credentialBlock.ValidBits = _ReadByte(pdu.Data, nextIndex, out nextIndex);
                credentialBlock.Data = _ReadBytes(pdu.Data, nextIndex, credentialBlock.Length, out nextIndex);
                credentialBlocks[i] = credentialBlock;
            }

            return new PDUAuditTrailNotification
            {
                PDUID = pdu.PDUID,
                Length = pdu.Length,
                DeviceID = deviceID,
                PacketSequenceNumber = sequenceNumber,
                MessageType = messageType,
                TimeStamp = timestamp,
                Credential = credentialBlocks
            };
        }

        private PDUGetTimeResult _ReadGetTimeResult(PDU pdu)
        {
            int nextIndex = 3;
            var deviceID = _ReadDeviceID(pdu.Data, nextIndex, out nextIndex);
            var time = _ReadUintVar(pdu.Data, nextIndex, out nextIndex);
            // The time zone is a signed big-endian 16-bit value, so it can be negative, for
            // example 0xFF 0xC4 gives -60.
            var timeZone = _ReadInt16(pdu.Data, nextIndex, out nextIndex);

            return new PDUGetTimeResult
            {
                PDUID = pdu.PDUID,
                Length = pdu.Length,
                DeviceID = deviceID,
                Time = time,
                TimeZone = timeZone
            };
        }

        private PDUTimeNotification _ReadTimeNotification(PDU pdu)
        {
            int nextIndex = 3;
            // Same layout as the get-time result: a 12-byte device ID, a variable-length time and
            // a signed 16-bit time zone.
            var deviceID = _ReadDeviceID(pdu.Data, nextIndex, out nextIndex);
            var time = _ReadUintVar(pdu.Data, nextIndex, out nextIndex);
            var timeZone = _ReadInt16(pdu.Data, nextIndex, out nextIndex);

            return new PDUTimeNotification
            {
                PDUID = pdu.PDUID,
                Length = pdu.Length,
                DeviceID = deviceID,
                Time = time,
                TimeZone = timeZone
            };
        }

        private PDUDeviceParameterNotification _ReadDeviceParameterNotification(PDU pdu)
        {
            int nextIndex = 3;
            // Only the device ID is taken from this PDU; any bytes after it are left unread.
            var deviceID = _ReadDeviceID(pdu.Data, nextIndex, out nextIndex);

            return new PDUDeviceParameterNotification
            {
                PDUID = pdu.PDUID,
                Length = pdu.Length,
                DeviceID = deviceID
            };
        }

        private PDUDeviceListResult _ReadGetDeviceListResult(PDU pdu)
        {
            int nextIndex = 3;

            // The decoded count is cut to 16 bits before the check and the allocation, so both the
            // array size and NumberOfItems use the truncated value.
            ushort numberOfItems = (ushort)_ReadUintVar(pdu.Data, nextIndex, out nextIndex);
            // Each device entry actually takes 25 bytes (two 12-byte IDs and one class byte), so
            // this one-byte-per-item check only rules out counts that are plainly too large.
            _CheckItemCount(pdu.Data, nextIndex, numberOfItems);
            DeviceDefinition[] devices = new DeviceDefinition[numberOfItems];
            for (int i = 0; i < numberOfItems; ++i)
            {
                // Both the identity and the host are fixed 12-byte IDs, turned into 24-character
                // uppercase hex strings.
                string identity = _ReadDeviceIDAsString(pdu.Data, nextIndex, out nextIndex);
                string host = _ReadDeviceIDAsString(pdu.Data, nextIndex, out nextIndex);
                // The product class is one byte, with UNKNOWN used when the entry is cut short.
                ProductClass deviceType = _ReadEnum<ProductClass>(pdu.Data, nextIndex, out nextIndex, ProductClass.UNKNOWN);

                devices[i] = new DeviceDefinition
                {
                    DeviceIdentity = identity,
                    Host = host,
                    DeviceType = deviceType
                };
            }

            return new PDUDeviceListResult
            {
                PDUID = pdu.PDUID,
                Length = pdu.Length,
                NumberOfItems = numberOfItems,
                Devices = devices
            };
        }

        private PDUDoorStateNotification _ReadDoorState(PDU pdu)
        {
            int nextIndex = 3;

            // The state readers from here to the end of the region all follow the same layout of
            // an ASCII group ID and one enum byte, and they differ only in the enum type.
            string deviceGroupID = _ReadID(pdu.Data, nextIndex, out nextIndex);
            LanlatoDoorState state = _ReadEnum<LanlatoDoorState>(pdu.Data, nextIndex, out nextIndex, LanlatoDoorState.UNKNOWN);

            return new PDUDoorStateNotification
            {
                PDUID = pdu.PDUID,
                Length = pdu.Length,
                DeviceGroupID = deviceGroupID,
                DoorState = state
            };
        }

        private PDULockState _ReadLockState(PDU pdu)
        {
            int nextIndex = 3;

            string deviceGroupID = _ReadID(pdu.Data, nextIndex, out nextIndex);
            // A missing state byte gives LockState.UNKNOWN. Each of the following readers likewise
            // falls back to the UNKNOWN member of its own enum.
            LockState state = _ReadEnum<LockState>(pdu.Data, nextIndex, out nextIndex, LockState.UNKNOWN);

            return new PDULockState
            {
                PDUID = pdu.PDUID,
                Length = pdu.Length,
                DeviceGroupID = deviceGroupID,
                State = state
            };
        }

        private PDUKeyCylinderState _ReadKeyCylinderState(PDU pdu)
        {
            int nextIndex = 3;

            string deviceGroupID = _ReadID(pdu.Data, nextIndex, out nextIndex);
            KeyCylinderState state = _ReadEnum<KeyCylinderState>(pdu.Data, nextIndex, out nextIndex, KeyCylinderState.UNKNOWN);

            return new PDUKeyCylinderState
            {
                PDUID = pdu.PDUID,
                Length = pdu.Length,
                DeviceGroupID = deviceGroupID,
                State = state
            };
        }

        private PDUHandleState _ReadHandleState(PDU pdu)
        {
            int nextIndex = 3;

            string deviceGroupID = _ReadID(pdu.Data, nextIndex, out nextIndex);
            HandleState state = _ReadEnum<HandleState>(pdu.Data, nextIndex, out nextIndex, HandleState.UNKNOWN);

            return new PDUHandleState
            {
                PDUID = pdu.PDUID,
                Length = pdu.Length,
                DeviceGroupID = deviceGroupID,
                State = state
            };
        }

        private PDUTamperState _ReadTamperState(PDU pdu)
        {
            int nextIndex = 3;

            string deviceGroupID = _ReadID(pdu.Data, nextIndex, out nextIndex);
            TamperState state = _ReadEnum<TamperState>(pdu.Data, nextIndex, out nextIndex, TamperState.UNKNOWN);

            return new PDUTamperState
            {
                PDUID = pdu.PDUID,
                Length = pdu.Length,
                DeviceGroupID = deviceGroupID,
                State = state
            };
        }

        private PDUActivatorState _ReadActivatorState(PDU pdu)
        {
            int nextIndex = 3;

            string deviceGroupID = _ReadID(pdu.Data, nextIndex, out nextIndex);
            ActivatorState state = _ReadEnum<ActivatorState>(pdu.Data, nextIndex, out nextIndex, ActivatorState.UNKNOWN);

            return new PDUActivatorState
            {
                PDUID = pdu.PDUID,
                Length = pdu.Length,
                DeviceGroupID = deviceGroupID,
                State = state
            };
        }

        private PDUDoorMode _ReadDoorMode(PDU pdu)
        {
            int nextIndex = 3;

            string deviceGroupID = _ReadID(pdu.Data, nextIndex, out nextIndex);
            // Serves both GetDoorModeResult and DoorModeNotification, so the result object keeps
            // the incoming PDUID to tell the two apart.
            LanlatoDoorMode mode = _ReadEnum<LanlatoDoorMode>(pdu.Data, nextIndex, out nextIndex, LanlatoDoorMode.UNKNOWN);

            return new PDUDoorMode
            {
                PDUID = pdu.PDUID,
                Length = pdu.Length,
                DeviceGroupID = deviceGroupID,
                DoorMode = mode
            };
        }
        #endregion

        #region Read-value help methods
        /// <summary>
        /// Verify that an item count fits in the remaining data (every item takes at least one byte)
        /// </summary>
        private static void _CheckItemCount(byte[] data, int startIndex, int count)
        {
            // A null array or a start index past the end counts as zero bytes remaining. For
            // example, length 10 and start 7 leave 3 bytes, and length 10 and start 12 leave 0.
            int remaining = data == null ? 0 : Math.Max(0, data.Length - startIndex);
            // With 3 bytes remaining, a count of 3 passes and a count of 4 throws. A count of 0
            // always passes, and the caller then creates an empty array.
            if (count < 0 || count > remaining)
            {
                throw new System.IO.InvalidDataException("PDU has wrong Data length");
            }
        }

        /// <summary>
        /// Read integer - refer to Lanlato documentation for ValueData-format
        /// </summary>
        /// <param name="data"></param>
        /// <param name="startIndex"></param>
        /// <returns></returns>
        private int _ReadUintVar(byte[] data, int startIndex, out int nextIndex)
        {
            // Setting nextIndex before the range check means that even a failed read advances the
            // cursor by one byte.
            nextIndex = startIndex + 1;
            // Out-of-range input returns 0 instead of throwing, so a field missing from a short
            // PDU reads as zero.
            if (data == null || startIndex < 0 || data.Length <= startIndex)
            {
                return 0;
            }

            int intValue = 0;
            byte value;

            // Big-endian base-128: each byte adds 7 bits, and a set high bit means another byte
            // follows. For example, 0x05 gives 5, and 0x81 0x00 gives (1 << 7) | 0 = 128, which
            // uses two bytes.
            do
            {
                value = data[startIndex++];

                // The value read so far is shifted left before the new 7 bits are added, so
                // earlier bytes end up as the more significant bits.
                intValue <<= 7;
                intValue |= value & 0x7F;
            } while ((value & 0x80) == 0x80 && startIndex < data.Length);

            // The loop stops at the end of the array even when the continuation bit is still set.
            // The cursor then equals data.Length and the partial value is returned.
            nextIndex = startIndex;

            return intValue;
        }

        /// <summary>
        /// Read byte array as string
        /// </summary>
        /// <param name="data"></param>
        /// <param name="startIndex"></param>
        /// <param name="encoding"></param>
        /// <returns></returns>
        private string _Read(byte[] data, int startIndex, System.Text.Encoding encoding, out int nextIndex)
        {
            nextIndex = startIndex + 1; // Nothing is read 
            // This check allows startIndex to equal data.Length. In that case the length reads as
            // 0 and the range check below returns empty.
            if(data == null || data.Length < startIndex)
            {
                return string.Empty;
            }

            // The length prefix is a variable-length integer, so strings of 128 bytes or more have
            // a prefix of two or more bytes.
            int valueLength = _ReadUintVar(data, startIndex, out nextIndex);
            int textStart = nextIndex;

            // The text starts right after the length prefix. Example: prefix 0x03 followed by 'A' 'B'
            // 'C' yields "ABC" and nextIndex = startIndex + 4.
            nextIndex = textStart + valueLength;
            // When the text is cut off, the result is empty, but nextIndex has already been set
            // past the declared length. Every later field then falls back to its default.
            if(valueLength < 0 || data.Length - textStart < valueLength)
            {
                return string.Empty;
            }

            // Decoding uses whatever encoding the caller passes: ASCII for IDs and UTF-8 for names
            // and locations.
            return encoding.GetString(data, textStart, valueLength);
        }

        /// <summary>
        /// Read byte
        /// </summary>
        /// <param name="data"></param>
        /// <param name="startIndex"></param>
        /// <returns></returns>
        private byte _ReadByte(byte[] data, int startIndex, out int nextIndex)
        {
            // The cursor always moves one byte, whether or not a byte was available.
            nextIndex = startIndex + 1;
            if (data == null || startIndex < 0 || data.Length <= startIndex)
            {
                return 0;
            }

            return data[startIndex];
        }

        /// <summary>
        /// Read byte array
        /// </summary>
        /// <param name="data"></param>
        /// <param name="startIndex"></param>
        /// <param name="lenght"></param>
        /// <returns></returns>
        private byte[] _ReadBytes(byte[] data, int startIndex, int lenght, out int nextIndex)
        {
            // The cursor moves by the requested length even when the copy is refused. This keeps
            // later fields aligned with the declared layout.
            nextIndex = startIndex + lenght;
            // Each of these cases gives an empty array rather than an exception, including a
            // negative length and a length that runs past the end of the data.
            if (data == null || startIndex < 0 || lenght < 0 || data.Length < startIndex || data.Length - startIndex < lenght)
            {
                return new byte[0];
            }

            byte[] bytes = new byte[lenght];
            Array.Copy(data, startIndex, bytes, 0, lenght);

            return bytes;
        }

        /// <summary>
        /// Read 2 bytes -> 16-bit signed integer
        /// </summary>
        /// <param name="data"></param>
        /// <param name="startIndex"></param>
        /// <returns></returns>
        private Int16 _ReadInt16(byte[] data, int startIndex, out int nextIndex)
        {
            // The check data.Length - 2 < startIndex needs two whole bytes, so a start index at
            // the last byte returns 0.
            nextIndex = startIndex + 2;
            if (data == null || startIndex < 0 || data.Length - 2 < startIndex)
            {
                return 0;
            }

            // Big-endian: the first byte is the high byte. For example, 0x01 0x2C gives 300, and
            // 0xFF 0xFF gives -1 after the cast to Int16.
            return (Int16)((data[startIndex] << 8) | data[startIndex + 1]);
        }

        /// <summary>
        /// Read byte and convert enum to 'TEnum'
        /// </summary>
        /// <typeparam name="TEnum"></typeparam>
        /// <param name="data"></param>
        /// <param name="startIndex"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        private TEnum _ReadEnum<TEnum>(byte[] data, int startIndex, out int nextIndex, TEnum defaultValue = default(TEnum)) where TEnum : Enum
        {
            // Every enum is read from exactly one byte, so only numeric values 0 to 255 can come
            // through this helper.
            nextIndex = startIndex + 1;
            if (data == null || startIndex < 0 || data.Length <= startIndex)
            {
                return defaultValue;
            }

            // Enum.ToObject does not check the value, so a byte with no matching named member
            // still becomes a TEnum carrying that number.
            return (TEnum)Enum.ToObject(typeof(TEnum), data[startIndex]);
        }

        private string _ReadID(byte[] data, int startIndex, out int nextIndex)
        {
            // IDs are read as ASCII, so any bytes above 0x7F in them do not decode to their
            // original characters.
            return _Read(data, startIndex, System.Text.Encoding.ASCII, out nextIndex);
        }

        private string _ReadString(byte[] data, int startIndex, out int nextIndex)
        {
            // Free-text fields such as names and locations are decoded as UTF-8. This allows
            // non-ASCII characters in them, unlike IDs.
            return _Read(data, startIndex, System.Text.Encoding.UTF8, out nextIndex);
        }

        private byte[] _ReadDeviceID(byte[] data, int startIndex, out int nextIndex)
        {
            // A device ID always takes 12 bytes, and the cursor moves by 12 whether or not they
            // were present.
            nextIndex = startIndex + 12;
            byte[] deviceID = new byte[12];
            if (data == null || startIndex < 0 || data.Length < startIndex)
            {
                return deviceID;
            }
            // If fewer than 12 bytes remain, the result is the zero-filled array instead of a
            // partial copy.
            if(data.Length < startIndex + 12)
            {
                return deviceID;
            }

            // Only a full 12-byte run is copied, so the returned array always has length 12.
            Array.Copy(data, startIndex, deviceID, 0, 12);

            return deviceID;
        }

        private string _ReadDeviceIDAsString(byte[] data, int startIndex, out int nextIndex)
        {
            byte[] deviceID = _ReadDeviceID(data, startIndex, out nextIndex);
            if (deviceID == null || deviceID.Length == 0)
            {
                return string.Empty;
            }

            // BitConverter.ToString gives uppercase hex pairs joined by dashes, and removing the
            // dashes leaves 24 characters. For example, bytes 0A 1B ... become "0A1B...".
            return BitConverter.ToString(deviceID).Replace("-", "");
        }

        private bool _ReadBool(byte[] data, int startIndex, out int nextIndex)
        {
            // Like the other single-byte readers, this one advances the cursor by one even when
            // the data has run out.
            nextIndex = startIndex + 1;
            if (data == null || startIndex < 0 || data.Length <= startIndex)
            {
                return false;
            }

            // False = 0, True = 255 
            return data[startIndex] == (byte)255;
        }
        #endregion

        /// <summary>
        /// Builds the reply to a hello request. The ping interval defaults to 300 when the caller
        /// gives none.
        /// </summary>
        public PDUHelloResponse CreateHelloResponse(int pingInterval = 300)
        {
            return new PDUHelloResponse
            {
                PingInterval = pingInterval
            };
        }

        public PDUStatusResponse CreateStatusResponse()
        {
            return new PDUStatusResponse();
        }

        /// <summary>
        /// Builds a device-list command with no parameters; its reply is decoded by
        /// _ReadGetDeviceListResult.
        /// </summary>
        public PDUDeviceListCommand CreateGetDeviceListCommand()
        {
            return new PDUDeviceListCommand();
        }

        public PDU CreateDoorOpeningCommand(string deviceGroupID)
        {
            return new PDUDoorOpeningCommand
            {
                DeviceGroupID = deviceGroupID
            };
        }

        /// <summary>
        /// Audit-trail requests address a device string rather than a device group ID.
        /// </summary>
        public PDU CreateGetAuditTrailCommand(string deviceID)
        {
            // Always starts a new read sequence at sequence number 1, so a read that continues an
            // earlier sequence has to be built some other way.
            return new PDUGetAuditTrailCommand
            {
                Device = deviceID,
                SequenceNumber = 1,
                ReadSequence = ReadSequence.START_NEW_READ_SEQUENCE
            };
        }

        public PDU CreateGetSupportedDoorModesCommand(string deviceGroupID)
        {
            return new PDUGetSupportedDoorModesCommand
            {
                DeviceGroupID = deviceGroupID,
            };
        }

        /// <summary>
        /// The get-state commands below all take only a group ID. Their replies use the Result IDs
        /// that Parse sends to the matching state readers.
        /// </summary>
        public PDU CreateGetDoorModeCommand(string deviceGroupID)
        {
            return new PDUGetDoorModeCommand
            {
                DeviceGroupID = deviceGroupID,
            };
        }

        public PDU CreateGetDoorStateCommand(string deviceGroupID)
        {
            return new PDUGetDoorStateCommand
            {
                DeviceGroupID = deviceGroupID,
            };
        }

        public PDU CreateGetLockStateCommand(string deviceGroupID)
        {
            return new PDUGetLockStateCommand
            {
                DeviceGroupID = deviceGroupID,
            };
        }

        public PDU CreateGetKeyCylinderStateCommand(string deviceGroupID)
        {
            return new PDUGetKeyCylinderStateCommand
            {
                DeviceGroupID = deviceGroupID,
            };
        }

        public PDU CreateGetHandleStateCommand(string deviceGroupID)
        {
            return new PDUGetHandleStateCommand
            {
                DeviceGroupID = deviceGroupID,
            };
        }

        public PDU CreateGetTamperStateCommand(string deviceGroupID)
        {
            return new PDUGetTamperStateCommand
            {
                DeviceGroupID = deviceGroupID,
            };
        }

        public PDU CreateGetActivatorStateCommand(string deviceGroupID)
        {
            return new PDUGetActivatorStateCommand
            {
                DeviceGroupID = deviceGroupID,
            };
        }

        public PDU CreateGetTimeCommand(string deviceID)
        {
            return new PDUGetTimeCommand
            {
                Device = deviceID
            };
        }

        /// <summary>
        /// The time zone defaults to 0. The DateTime goes into TimeUTC exactly as given, without
        /// being converted here.
        /// </summary>
        public PDU CreateSetTimeCommand(string deviceID, DateTime dateTime, short timeZone = 0)
        {
            return new PDUSetTimeCommand
            {
                Device = deviceID,
                TimeUTC = dateTime,
                TimeZone = timeZone
            };
        }

        public PDU CreateRestartCommand()
        {
            return new PDURestartCommand();
        }

        /// <summary>
        /// Because of params, callers can pass any number of indications, including none, which
        /// gives an empty array.
        /// </summary>
        public PDUIndicationCommand CreateIndicationCommand(string deviceGroupID, LanlatoDoorSide doorSide, Timing indicationTime, params Indication[] indications)
        {
            return new PDUIndicationCommand
            {
                DeviceGroupID = deviceGroupID,
                DoorSide = doorSide,
                IndicationTime = indicationTime,
                Indications = indications
            };
        }
    }
}
