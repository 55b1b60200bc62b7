/*
 * Queries one DCD device (site, door, RCD, elevator or elevator car) for its status over the
 * controller channel, decodes the variable-length answer and records the result.
 * RequestDeviceStatus runs retries around _RequestDeviceStatus, which builds the request,
 * validates the answer header and picks a field layout from the device type and the payload
 * length. ParseDeviceStatus maps the decoded RETURNEDDEVICESTATUS back to database objects and
 * hands it to WriteDeviceStatus, which formats version, reader, relay, alarm and user-count
 * details. saveStatus then stores the communication state, the version and a text form of the
 * whole record. Failures are recorded through the string overload of WriteDeviceStatus, and the
 * operatorCommand field, set at the start of each request, decides whether per-object states and
 * database card counts are refreshed.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using SharedServicesApi;
using GalleLin.Common;
using GalleLin.Common.DCD;
using static GalleLin.Common.EventStateValue;
using GalleLin.Communicators.DcdCommunicator.Driver;
using GalleLin.DataProvider.Models.MillenniumNet;
using GalleLin.ServerCommon;
using DCDSite = GalleLin.Common.EventStateValue.DCDSite;
using DCDDoor = GalleLin.Common.EventStateValue.DCDDoor;
using DCDRcd = GalleLin.Common.EventStateValue.DCDRcd;
using DCDRcdRelay = GalleLin.Common.EventStateValue.DCDRcdRelay;
using DCDElevator = GalleLin.Common.EventStateValue.DCDElevator;
using DCDElevatorCar = GalleLin.Common.EventStateValue.DCDElevatorCar;
using DCDFloor = GalleLin.Common.EventStateValue.DCDFloor;
using DCDDoorAlarm = GalleLin.DataProvider.Models.MillenniumNet.DCDDoorAlarm;

namespace GalleLin.Communicators.DcdCommunicator {
    /// <summary>
    /// One instance serves one controller and keeps operatorCommand and NeedCheckReader between
    /// calls, so the flags of the latest request apply to everything it parses and writes
    /// afterwards.
    /// </summary>
    internal class DeviceStatus {
        /// <summary>
        /// Result handed back to callers: UserCount is the count the device reports, DbUserCount
        /// the database card count minus blocked parking cards, DbPinCount the cards with a PIN
        /// code. All stay 0 unless WriteUserCount runs, which happens only for doors and elevators
        /// with a long answer.
        /// </summary>
        public struct CardStatus {
            public int UserCount;
            public int DbUserCount;
            public int DbPinCount;
        }

        #region Packet Definitions

        public enum DeviceStatusShortPacket {
            X = 10, SIZE = 11
        };

        /// <summary>
        /// Layout of a 9-byte answer, the exact length that _RequestDeviceStatus reports as "Status
        /// is not supported".
        /// </summary>
        public enum DeviceStatusNotSupported {
            STX = 0, MSOM7 = 1, SITE, SITE2, SITE3, NULL, CC, CC1, ETX, SIZE = 9
        };

        /// <summary>
        /// Every packet enum gives byte offsets into the whole answer, with STX at 0. The ten
        /// header bytes carry the site (SITE..SITE3), the SOM37 type character and the board number
        /// (NNN..NNN3), which _RequestDeviceStatus checks against the request. Payload layouts
        /// start at offset 10 or at SIZE + 6 = 16.
        /// </summary>
        public enum DeviceStatusPacketHead {
            STX = 0, MSOM7 = 1, SITE, SITE2, SITE3, SOH, SOM37, NNN, NNN2, NNN3, SIZE = 10
        };

        public enum DeviceStatusPacketTail {
            CC = 0, CC2 = 1, EOT, CC3, CC4, ETX, SIZE = 6
        };

        public enum DeviceStatusPacketEnd {
            CC = 0, CC2 = 1, EOT, CC3, CC4, ETX, SIZE = 6
        };

        /// <summary>
        /// Common reader block after the header: version characters at 10 and 11, reader
        /// configuration flags P at 12, reader signifier R at 13, key length K at 14 and tamper AT
        /// at 15. The door, elevator car and elevator parsers read P, R, K and AT from these
        /// offsets for every newer layout.
        /// </summary>
        public enum DeviceStatusPacket {
            VV = DeviceStatusPacketHead.SIZE, VV2, P, R, K, AT, SIZE = 16
        };

        /// <summary>
        /// Short elevator car layout without relays: firmware type at 16, build at 17 and 18,
        /// distributor mode at 19, so the elevator car case matches an nLength of exactly 20.
        /// </summary>
        public enum DeviceStatusEСDPacket {
            F = DeviceStatusPacketHead.SIZE + 6, BUILD, BUILD2, DISTRIBUTOR_MODE, SIZE = 20
        };

        #region ECU Packets

        /// <summary>
        /// Oldest elevator layout, with no reader block: tamper at 12, four alarms at 13 to 16,
        /// bypass at 17, sixteen relays at 18 to 33 and a four-digit user count at 34 to 37;
        /// matched by nLength 38.
        /// </summary>
        public enum DeviceStatusECUPacket {
            VV = 10, VV2, AT, AN, A2, A3, A4, SBP, RN, R2, R3, R4, R5, R6, R7, R8, R9, R10, R11, R12, R13, R14, R15, R16, UUUU, UUUU2, UUUU3, UUUU4, SIZE = 38
        };

        /// <summary>
        /// The layout above with an extra byte AX at 12 that shifts every later field by one; SIZE
        /// works out to 39, which is also the threshold above which the elevator case reads the
        /// reader block.
        /// </summary>
        public enum DeviceStatusECUPacket0N {
            VV = 10, VV2, AX, AT, AN, A2, A3, A4, SBP, RN, R2, R3, R4, R5, R6, R7, R8, R9, R10, R11, R12, R13, R14, R15, R16, UUUU, UUUU2, UUUU3, UUUU4, SIZE
        };

        /// <summary>
        /// Alarms at 16 to 19, bypass at 20, sixteen relays at 21 to 36 and a four-digit user count
        /// at 37 to 40, giving SIZE 41; offsets 12 to 15 hold the reader block.
        /// </summary>
        public enum DeviceStatusECUPacketV2 {
            AN = DeviceStatusPacketHead.SIZE + 6, A2, A3, A4, SBP, RN, R2, R3, R4, R5, R6, R7, R8, R9, R10, R11, R12, R13, R14, R15, R16, UUUU, UUUU2, UUUU3, UUUU4, SIZE
        };

        /// <summary>
        /// Only four relays (21 to 24), a six-digit user count at 25 to 30, firmware type at 31,
        /// build at 32 and 33 and mode at 34, so SIZEV1 is 35. SCU_LINK_VV restarts at SIZEV1, so
        /// the four SCU and four DCD link version bytes follow the mode byte and give SIZEV2 43.
        /// </summary>
        public enum DeviceStatusECUPacketV3 {
            AN = DeviceStatusPacketHead.SIZE + 6, A2, A3, A4, SBP, RN, R2, R3, R4, UUUUUU, UUUUUU2, UUUUUU3, UUUUUU4, UUUUUU5, UUUUUU6, F, BUILD, BUILD2, DISTRIBUTOR_MODE, SIZEV1, SCU_LINK_VV = SIZEV1, SCU_LINK_VV2, SCU_LINK_VV3, SCU_LINK_VV4, DCD_LINK_VV, DCD_LINK_VV2, DCD_LINK_VV3, DCD_LINK_VV4, SIZEV2
        };

        /// <summary>
        /// Same as the layout above but with sixteen relays at 21 to 36; user count 37 to 42,
        /// firmware type 43, build 44 and 45, mode 46, SIZEV1 47 and SIZEV2 55.
        /// </summary>
        public enum DeviceStatusECUPacketV4 {
            AN = DeviceStatusPacketHead.SIZE + 6, A2, A3, A4, SBP, RN, R2, R3, R4, R5, R6, R7, R8, R9, R10, R11, R12, R13, R14, R15, R16, UUUUUU, UUUUUU2, UUUUUU3, UUUUUU4, UUUUUU5, UUUUUU6, F, BUILD, BUILD2, DISTRIBUTOR_MODE, SIZEV1, SCU_LINK_VV = SIZEV1, SCU_LINK_VV2, SCU_LINK_VV3, SCU_LINK_VV4, DCD_LINK_VV, DCD_LINK_VV2, DCD_LINK_VV3, DCD_LINK_VV4, SIZEV2
        };

        /// <summary>
        /// 100 relays starting at 21 (R100 at 120), user count at 121 to 126, firmware type 127,
        /// build 128 and 129, mode 130, SIZEV1 131 and SIZEV2 139.
        /// </summary>
        public enum DeviceStatusECUPacketV5 {
            AN = DeviceStatusPacketHead.SIZE + 6, A2, A3, A4, SBP, RN, R2, R3, R4, R5, R6, R7, R8, R9, R10, R11, R12, R13, R14, R15, R16, R17, R18, R19, R20, R21, R22, R23, R24, R25, R26, R27, R28, R29, R30, R31, R32, R33, R34, R35, R36, R37, R38, R39, R40, R41, R42, R43, R44, R45, R46, R47, R48, R49, R50, R51, R52, R53, R54, R55, R56, R57, R58, R59, R60, R61, R62, R63, R64, R65, R66, R67, R68, R69, R70, R71, R72, R73, R74, R75, R76, R77, R78, R79, R80, R81, R82, R83, R84, R85, R86, R87, R88, R89, R90, R91, R92, R93, R94, R95, R96, R97, R98, R99, R100, UUUUUU, UUUUUU2, UUUUUU3, UUUUUU4, UUUUUU5, UUUUUU6, F, BUILD, BUILD2, DISTRIBUTOR_MODE, SIZEV1, SCU_LINK_VV = SIZEV1, SCU_LINK_VV2, SCU_LINK_VV3, SCU_LINK_VV4, DCD_LINK_VV, DCD_LINK_VV2, DCD_LINK_VV3, DCD_LINK_VV4, SIZEV2
        };

        #endregion ECU Packets

        #region RCD Packets

        /// <summary>
        /// Older RCD layout: tamper at 12 and eight relays at 13 to 20, SIZE 21.
        /// </summary>
        public enum DeviceStatusRCDPacket {
            VV = 10, VV2, AT, RN, R2, R3, R4, R5, R6, R7, R8, SIZE = 21
        };

        /// <summary>
        /// Newer RCD layout: four relays at 13 to 16, firmware type 17, build 18 and 19, mode 20
        /// and one reserved byte at 21, so SIZEV1 is 22; link versions at 22 to 29 give SIZEV2 30.
        /// </summary>
        public enum DeviceStatusRCDPacketV2 {
            VV = 10, VV2, AT, RN, R2, R3, R4, F, BUILD, BUILD2, DISTRIBUTOR_MODE, RESERVED, SIZEV1, SCU_LINK_VV = SIZEV1, SCU_LINK_VV2, SCU_LINK_VV3, SCU_LINK_VV4, DCD_LINK_VV, DCD_LINK_VV2, DCD_LINK_VV3, DCD_LINK_VV4, SIZEV2
        };

        #endregion RCD Packets

        #region DCD Packets

        /// <summary>
        /// Site layout that grows in steps: tamper at 12 needs 13 bytes, firmware type at 13 needs
        /// 14, and build at 14 and 15 plus mode at 16 need 17. Each alias equals the previous size,
        /// so each newer field starts where the shorter version ended.
        /// </summary>
        public enum DeviceStatusSCUPacket {
            VV = 10, VV2, AT, SIZEV1, F = SIZEV1, SIZEV2, BUILD = SIZEV2, BUILD2, DISTRIBUTOR_MODE, SIZEV3
        };

        /// <summary>
        /// Burner door layout: seven alarms at 16 to 22, then two relays at 23 and 24, SIZE 25.
        /// </summary>
        public enum DeviceStatusDCD0WPacket {
            AN = DeviceStatusPacketHead.SIZE + 6, A2, A3, A4, A5, A6, A7, RN, R2, SIZE = 25
        };

        /// <summary>
        /// Door layout with an ajar flag at 23 and a four-digit user count at 24 to 27, SIZE 28.
        /// </summary>
        public enum DeviceStatusDCD1TPacket {
            AN = DeviceStatusPacketHead.SIZE + 6, A2, A3, A4, A5, A6, A7, AJ, UUUU, UUUU2, UUUU3, UUUU4, SIZE = 28
        };

        /// <summary>
        /// Full door layout: alarms at 16 to 22, ajar at 23, relays at 24 and 25. From SIZE0X = 26
        /// the same bytes are read either as a four-digit count (UUUU, then F at 30) or as a
        /// six-digit count (UUUUUU at 26 to 31, then F2 at 32). Build at 33 and 34 and mode at 35
        /// end at SIZEV4 36, and link versions at 36 to 43 end at SIZEV5 44.
        /// </summary>
        public enum DeviceStatusDCDPacket {
            AN = DeviceStatusPacketHead.SIZE + 6, A2, A3, A4, A5, A6, A7, AJ, RN, R2, SIZE0X, UUUU = SIZE0X, UUUU2, UUUU3, UUUU4, SIZEV1, F = SIZEV1, SIZEV2, UUUUUU = SIZE0X, UUUUUU2, UUUUUU3, UUUUUU4, UUUUUU5, UUUUUU6, F2, SIZEV3, BUILD = SIZEV3, BUILD2, DISTRIBUTOR_MODE, SIZEV4, SCU_LINK_VV = SIZEV4, SCU_LINK_VV2, SCU_LINK_VV3, SCU_LINK_VV4, DCD_LINK_VV, DCD_LINK_VV2, DCD_LINK_VV3, DCD_LINK_VV4, SIZEV5
        };

        #endregion DCD Packets

        #endregion Packet Definitions

        /// <summary>
        /// Set by CheckDoorReader and not cleared in this class; while it is true, every door
        /// status written by this instance queues a reader check when no reader is reported.
        /// </summary>
        protected bool NeedCheckReader = false;
        protected ControllerObject controllerObject;
        protected DcdCommunicator communicator;
        protected DeviceMapObject deviceMap;
        protected DCDMillenniumNet sqlAccess;
        /// <summary>
        /// Copied from the latest RequestDeviceStatus call and read later by ParseDeviceStatus and
        /// WriteUserCount, so it must be set before an answer is parsed, which RequestDeviceStatus
        /// does first.
        /// </summary>
        protected bool operatorCommand = false;
        /// <summary>
        /// Supplies the blocked-card count that WriteUserCount subtracts from the database user
        /// counts.
        /// </summary>
        protected readonly ParkingCard ParkingCard;

        private readonly ILogger logger;

        /// <summary>
        /// Takes the communicator singleton, its device map and its SQL access, so
        /// DcdCommunicator.Instance and the service provider in DCDSettings.Default must be set up
        /// before any instance is created; GetRequiredService throws if the logger or ParkingCard
        /// is not registered.
        /// </summary>
        public DeviceStatus(ControllerObject controllerObject) {
            logger = DCDSettings.Default.ServiceProvider.GetRequiredService<ILogger<ControllerObject>>();
            this.controllerObject = controllerObject;
            this.communicator = DcdCommunicator.Instance;
            this.deviceMap = DcdCommunicator.Instance.DeviceMap;
            this.sqlAccess = DcdCommunicator.Instance.SqlAccess;
            ParkingCard = DCDSettings.Default.ServiceProvider.GetRequiredService<ParkingCard>();
        }

        /// <summary>
        /// Returns the card counts of a successful query, or an empty CardStatus when every attempt
        /// fails with a DeviceStatusException that is not rethrown. Operator commands get five
        /// attempts at Immediate priority, other requests two at Normal priority.
        /// </summary>
        public async Task<CardStatus> RequestDeviceStatus(int objectID, ObjectType objectType, bool operatorCommand) {
            CardStatus cardStatus = new CardStatus();

            this.operatorCommand = operatorCommand;
            int retry = operatorCommand ? 5 : 2;
            while (retry > 0) {
                try {
                    cardStatus = await _RequestDeviceStatus(objectID, objectType, operatorCommand ? CommandMessageEx.PriorityEnum.Immediate : CommandMessageEx.PriorityEnum.Normal);
                    break;
                } catch (TaskCanceledException) {
                    throw;
                } catch (DeviceStatusException ex) {
                    if (!ex.Retry) {
                        retry = 1;
                    }

                    if (retry == 1) {
                        await WriteDeviceStatus(objectID, objectType, ex.Message, ex.Online);
                        if (ex.Retry && operatorCommand && ex.Online) {
                            throw;
                        }
                    }
                } catch (Exception ex) {
                    await WriteDeviceStatus(objectID, objectType, ex.Message, false);
                    throw;
                }
                --retry;
            }
            return cardStatus;
        }

        #region Private Managment Functions

        /// <summary>
        /// Sends one REQUESTDEVICESTATUS, rejects malformed or mismatched answers by throwing
        /// DeviceStatusException, decodes the payload into a RETURNEDDEVICESTATUS and passes it to
        /// ParseDeviceStatus.
        /// </summary>
        protected async Task<CardStatus> _RequestDeviceStatus(int objectID, ObjectType objectType, CommandMessageEx.PriorityEnum priority) {
            RETURNEDDEVICESTATUS status = new RETURNEDDEVICESTATUS();

            REQUESTDEVICESTATUS cmd = new REQUESTDEVICESTATUS();
            cmd.wSiteNumber = controllerObject.Config.Address;
            // The site is always addressed as device 127; other objects are translated from their
            // database ID to the device number, and a negative result, meaning the object has no
            // device number, is reported as "Disable".
            int deviceNumber = objectType == ObjectType.DCDSite ? 127 : deviceMap.iAccess2Millennium(objectID, objectType);
            if (deviceNumber < 0) {
                throw new DeviceStatusException(false, "Disable");
            }

            // Convert to ECU notation (convert from Number to Address)
            if (objectType == ObjectType.DCDElevatorCar) {
                // Elevator cars are addressed by ECU number in the request; the number is
                // converted back after the answer has been validated.
                deviceNumber = controllerObject.EcuMap.EcdNumber2EcuNumber(deviceNumber);
            }
            // The cast keeps only the low byte, and the board number in the answer must match this
            // byte.
            cmd.bDeviceNumber = (byte) deviceNumber;

            // Write command to the controller
            AnswerPacket answer = await controllerObject.controllerChannell.SendRequestPacket(cmd, priority);

            // A failed CRC with an empty answer means no reply: the site is then treated as not
            // supporting status and any other device as offline. A non-empty answer with a bad CRC
            // is reported together with its contents.
            if (!answer.IsCrcOK) {
                if (answer.Length == 0) {
                    if (objectType == ObjectType.DCDSite) {
                        throw new DeviceStatusException(false, "Status is not supported", true);
                    } else {
                        throw new DeviceStatusException(true, "Offline");
                    }
                } else {
                    throw new DeviceStatusException(true, "Invalid Status CRC " + answer.ToString(), true);
                }
            }
            // Answers shorter than 17 bytes are rejected: exactly 9 bytes is the not-supported
            // reply and any other short length is invalid. 17 bytes is the shortest accepted
            // answer and yields only one version character.
            if (answer.Length < 17) {
                if (answer.Length == 9) {
                    throw new DeviceStatusException(false, "Status is not supported", true);
                } else if (answer.Length != 17) {
                    throw new DeviceStatusException(true, "Invalid Status Length " + answer.ToString(), true);
                }
            }

            // Record the status information in a structure for Distributor

            status.wSiteNumber = answer.GetSite((byte) DeviceStatusPacketHead.SITE);
            // The header must carry this controller's site, the SOM37 type character and the board
            // number just requested; any other answer is rejected as an invalid status.
            ProtocolChar deviceType = answer.GetProtocolChar((byte) DeviceStatusPacketHead.SOM37);
            status.bDeviceNumber = (byte) answer.GetBoard((byte) DeviceStatusPacketHead.NNN);
            if (status.wSiteNumber != (short) controllerObject.Config.Address
                || deviceType != ProtocolChar.SOM37
                || status.bDeviceNumber != cmd.bDeviceNumber) {
                throw new DeviceStatusException(true, "Invalid Status " + answer.ToString(), true);
            }

            if (objectType == ObjectType.DCDElevatorCar) {
                // Restores the database-side number from the ECU number, which deviceNumber still
                // holds at this point.
                status.bDeviceNumber = controllerObject.EcuMap.EcuNumber2EcdNumber(deviceNumber);
            }

            if (answer.Length > 17) {

                status.szVersion = Convert.ToString((char) answer.GetByte((int) DeviceStatusECUPacket.VV)); // Alpha Character of Firmware
                status.szVersion += Convert.ToString((char) answer.GetByte((int) DeviceStatusECUPacket.VV2)); // Alpha Character of Firmware

                // nLength is the answer length minus 6 and is compared with the SIZE members of
                // the layout enums, whose field offsets count from the start of the answer.
                // Example: a 50-byte door answer gives nLength 44, which is
                // DeviceStatusDCDPacket.SIZEV5, so every door block below is read.
                int nLength = answer.Length - 6/*avoid site, time stamp and CRC*/;
#pragma warning disable CS0162 // Unreachable code detected
                switch (objectType) {
                    case ObjectType.DCDSite: {
                            // Site checks run from the newest layout down, each adding the fields
                            // its version introduced; nLength 17 reads mode, build, firmware type
                            // and tamper, while nLength 13 reads only tamper.
                            if (nLength >= (int) DeviceStatusSCUPacket.SIZEV3) { // SCU V 1.3
                                status.bBuild = answer.GetHex((int) DeviceStatusSCUPacket.BUILD);
                                status.bDistributorMode = (RETURNEDDEVICESTATUS.DistributorMode) answer.GetSingle((int) DeviceStatusSCUPacket.DISTRIBUTOR_MODE);
                            }
                            if (nLength >= (int) DeviceStatusSCUPacket.SIZEV2) { // SCU V 1.2
                                status.FirmwareType = Convert.ToString((char) answer.GetByte((int) DeviceStatusSCUPacket.F));
                            }
                            if (nLength >= (int) DeviceStatusSCUPacket.SIZEV1) { // SCU V 1.1
                                status.bTamper = answer.GetSingle((int) DeviceStatusSCUPacket.AT) != 0;
                            }
                        }
                        break;
                    case ObjectType.DCDDoor: {
                            // The door is flagged as using the DCD link only when the answer
                            // includes the link version block.
                            DcdCommunicator.Instance.SetDcdLinkUsed(controllerObject.ID, objectID, objectType, nLength >= (int) DeviceStatusDCDPacket.SIZEV5);
                            if (nLength >= (int) DeviceStatusDCDPacket.SIZEV5) {
                                // Link versions are read at the first and third byte of each
                                // four-byte link block and appended to the version text.
                                status.szVersion += string.Format(" Scu Link: V{0}.{1} Dcd Link: V{2}.{3}", answer.GetHex((int) DeviceStatusDCDPacket.SCU_LINK_VV), answer.GetHex((int) DeviceStatusDCDPacket.SCU_LINK_VV3), answer.GetHex((int) DeviceStatusDCDPacket.DCD_LINK_VV), answer.GetHex((int) DeviceStatusDCDPacket.DCD_LINK_VV3));
                            }
                            if (nLength >= (int) DeviceStatusDCDPacket.SIZEV4) {
                                status.bBuild = answer.GetHex((int) DeviceStatusDCDPacket.BUILD);
                                status.bDistributorMode = (RETURNEDDEVICESTATUS.DistributorMode) answer.GetSingle((int) DeviceStatusDCDPacket.DISTRIBUTOR_MODE);
                            }
                            // Both layouts reuse the bytes from 26 onward, so only one applies:
                            // 4.3 answers read a six-digit count and the firmware type at 32,
                            // while 4.2 answers read the firmware type at 30.
                            if (nLength >= (int) DeviceStatusDCDPacket.SIZEV3) { // DCD V 4.3
                                status.wUserCount = answer.GetHex6((int) DeviceStatusDCDPacket.UUUUUU);
                                status.FirmwareType = Convert.ToString((char) answer.GetByte((int) DeviceStatusDCDPacket.F2));
                            } else if (nLength >= (int) DeviceStatusDCDPacket.SIZEV2) { // DCD V 4.2
                                status.FirmwareType = Convert.ToString((char) answer.GetByte((int) DeviceStatusDCDPacket.F));
                            }
                            // Reader settings, tamper and all seven alarms are read for any door
                            // payload of at least 25; P is a flag set tested for the auxiliary
                            // keypad, insert reader and A/B signalling bits.
                            if (nLength >= (int) DeviceStatusDCD0WPacket.SIZE) { // DCD V 3.4
                                READERSETUP.Config dc = (READERSETUP.Config) answer.GetSingle((int) DeviceStatusPacket.P);
                                status.bReader = (READERSETUP.Signifier) answer.GetSingle((int) DeviceStatusPacket.R);
                                status.bKeyLenght = answer.GetSingle((int) DeviceStatusPacket.K);
                                status.bTamper = answer.GetSingle((int) DeviceStatusPacket.AT) != 0;
                                status.bEnableAuxilaryKeypad = ((dc & READERSETUP.Config.EnableAuxilaryKeypad) != 0);
                                status.bInsertReader = ((dc & READERSETUP.Config.InsertReader) != 0);
                                status.bSignalAB = ((dc & READERSETUP.Config.SignalAB) != 0);
                                for (int nAlarm = 0; nAlarm < 7; nAlarm++) {
                                    status.abAlarm[nAlarm] = answer.GetSingle((int) DeviceStatusDCD0WPacket.AN + nAlarm) != 0;
                                }

                                // A payload of exactly 25 is the burner layout, with relays at 23
                                // and 24 and no ajar byte; every longer answer takes the ajar flag
                                // from 23 and the relays from 24 and 25.
                                if (nLength == (int) DeviceStatusDCD0WPacket.SIZE) { // DCD Burner Version, R1 only
                                    for (int nRelay = 0; nRelay < 2; nRelay++) {
                                        status.abRelay[nRelay] = answer.GetSingle((int) DeviceStatusDCD0WPacket.RN + nRelay) != 0;
                                    }
                                } else {
                                    status.bAjar = answer.GetSingle((int) DeviceStatusDCD1TPacket.AJ) != 0;
                                    if (nLength == (int) DeviceStatusDCD1TPacket.SIZE) {
                                        status.wUserCount = answer.GetHex4((int) DeviceStatusDCD1TPacket.UUUU);
                                    }
                                    for (int nRelay = 0; nRelay < 2; nRelay++) {
                                        status.abRelay[nRelay] = answer.GetSingle((int) DeviceStatusDCDPacket.RN + nRelay) != 0;
                                    }
                                    // While the count is still zero, a payload of at least 26
                                    // supplies a four-digit count at 26; a non-zero count read
                                    // earlier is kept.
                                    if (status.wUserCount == 0 && nLength >= (int) DeviceStatusDCDPacket.SIZE0X) {
                                        status.wUserCount = answer.GetHex4((int) DeviceStatusDCDPacket.UUUU);
                                    }
                                }
                            }
                        }
                        break;
                    case ObjectType.DCDRcd: {
                            // Newer RCD answers carry four relays plus firmware type, build and
                            // mode, and only the 30-byte form adds link versions; a payload of 21
                            // is the older eight-relay layout.
                            if (nLength >= (int) DeviceStatusRCDPacketV2.SIZEV2) {
                                status.szVersion += string.Format(" Scu Link: V{0}.{1} Dcd Link: V{2}.{3}", answer.GetHex((int) DeviceStatusRCDPacketV2.SCU_LINK_VV), answer.GetHex((int) DeviceStatusRCDPacketV2.SCU_LINK_VV3), answer.GetHex((int) DeviceStatusRCDPacketV2.DCD_LINK_VV), answer.GetHex((int) DeviceStatusRCDPacketV2.DCD_LINK_VV3));
                            }
                            if (nLength >= (int) DeviceStatusRCDPacketV2.SIZEV1) {
                                status.bTamper = answer.GetSingle((int) DeviceStatusRCDPacketV2.AT) != 0;
                                for (int nRelay = 0; nRelay < 4; nRelay++) {
                                    status.abRelay[nRelay] = answer.GetSingle((int) DeviceStatusRCDPacketV2.RN + nRelay) != 0;
                                }
                                status.FirmwareType = Convert.ToString((char) answer.GetByte((int) DeviceStatusRCDPacketV2.F));
                                status.bBuild = answer.GetHex((int) DeviceStatusRCDPacketV2.BUILD);
                                status.bDistributorMode = (RETURNEDDEVICESTATUS.DistributorMode) answer.GetSingle((int) DeviceStatusRCDPacketV2.DISTRIBUTOR_MODE);
                            } else if (nLength >= (int) DeviceStatusRCDPacket.SIZE) {
                                status.bTamper = answer.GetSingle((int) DeviceStatusRCDPacket.AT) != 0;
                                for (int nRelay = 0; nRelay < 8; nRelay++) {
                                    status.abRelay[nRelay] = answer.GetSingle((int) DeviceStatusRCDPacket.RN + nRelay) != 0;
                                }
                            }
                        }
                        break;
                    case ObjectType.DCDElevatorCar: {
                            // Elevator cars match exact lengths: 47 takes firmware type, build and
                            // mode from the ECU V4 offsets and 20 from the short car layout, while
                            // other lengths leave them unset.
                            if (nLength == (int) DeviceStatusECUPacketV4.SIZEV1) {
                                status.FirmwareType = Convert.ToString((char) answer.GetByte((int) DeviceStatusECUPacketV4.F));
                                status.bBuild = answer.GetHex((int) DeviceStatusECUPacketV4.BUILD);
                                status.bDistributorMode = (RETURNEDDEVICESTATUS.DistributorMode) answer.GetSingle((int) DeviceStatusECUPacketV4.DISTRIBUTOR_MODE);
                            } else if (nLength == (int) DeviceStatusEСDPacket.SIZE) {
                                status.FirmwareType = Convert.ToString((char) answer.GetByte((int) DeviceStatusEСDPacket.F));
                                status.bBuild = answer.GetHex((int) DeviceStatusEСDPacket.BUILD);
                                status.bDistributorMode = (RETURNEDDEVICESTATUS.DistributorMode) answer.GetSingle((int) DeviceStatusEСDPacket.DISTRIBUTOR_MODE);
                            }
                            // User count not support in V5.x
                            status.wUserCount = 0;

                            // Reader configuration, signifier, key length and tamper sit at 12 to
                            // 15 in every car payload of at least 16.
                            if (nLength >= (int) DeviceStatusECUPacketV4.AN) {
                                // Everything backwards compatible to V3.x
                                READERSETUP.Config dc = (READERSETUP.Config) answer.GetSingle((int) DeviceStatusPacket.P);
                                status.bReader = (READERSETUP.Signifier) answer.GetSingle((int) DeviceStatusPacket.R);
                                status.bKeyLenght = answer.GetSingle((int) DeviceStatusPacket.K);
                                status.bTamper = answer.GetSingle((int) DeviceStatusPacket.AT) != 0;

                                status.bEnableAuxilaryKeypad = ((dc & READERSETUP.Config.EnableAuxilaryKeypad) != 0);
                                status.bInsertReader = ((dc & READERSETUP.Config.InsertReader) != 0);
                                status.bSignalAB = ((dc & READERSETUP.Config.SignalAB) != 0);
                            }
                        }
                        break;
                    case ObjectType.DCDElevator: {
                            bool isEcu = false;

                            // Elevator layouts are told apart by exact payload length. Example:
                            // nLength 55 selects V4 with link versions and 47 selects V4 without
                            // them. A length that matches no case decodes none of the fields in
                            // this switch but can still read the reader block below.
                            switch (nLength) {
                                case (int) DeviceStatusECUPacketV5.SIZEV2:
                                case (int) DeviceStatusECUPacketV5.SIZEV1: { // ECU Version 5.x

                                        if (nLength == (int) DeviceStatusECUPacketV5.SIZEV2) {
                                            // isEcu is set only for the forms that include the
                                            // link version block, and SetDcdLinkUsed below
                                            // receives it for every elevator answer.
                                            isEcu = true;
                                            status.szVersion += string.Format(" Scu Link: V{0}.{1} Dcd Link: V{2}.{3}", answer.GetHex((int) DeviceStatusECUPacketV5.SCU_LINK_VV), answer.GetHex((int) DeviceStatusECUPacketV5.SCU_LINK_VV3), answer.GetHex((int) DeviceStatusECUPacketV5.DCD_LINK_VV), answer.GetHex((int) DeviceStatusECUPacketV5.DCD_LINK_VV3));
                                        }

                                        for (int nAlarm = 0; nAlarm < 4; nAlarm++) {
                                            status.abAlarm[nAlarm] = answer.GetSingle((int) DeviceStatusECUPacketV5.AN + nAlarm) != 0;
                                        }

                                        status.bElevatorBypass = answer.GetSingle((int) DeviceStatusECUPacketV5.SBP) != 0;
                                        for (int nRelay = 0; nRelay < 100; nRelay++) {
                                            status.abRelay[nRelay] = answer.GetSingle((int) DeviceStatusECUPacketV5.RN + nRelay) != 0;
                                        }
                                        status.wUserCount = answer.GetHex6((int) DeviceStatusECUPacketV5.UUUUUU);
                                        status.FirmwareType = Convert.ToString((char) answer.GetByte((int) DeviceStatusECUPacketV5.F));
                                        status.bBuild = answer.GetHex((int) DeviceStatusECUPacketV5.BUILD);
                                        status.bDistributorMode = (RETURNEDDEVICESTATUS.DistributorMode) answer.GetSingle((int) DeviceStatusECUPacketV5.DISTRIBUTOR_MODE);
                                    }
                                    break;

                                case (int) DeviceStatusECUPacketV4.SIZEV2:
                                case (int) DeviceStatusECUPacketV4.SIZEV1: { // ECU Version 4.x

                                        if (nLength == (int) DeviceStatusECUPacketV4.SIZEV2) {
                                            isEcu = true;
                                            status.szVersion += string.Format(" Scu Link: V{0}.{1} Dcd Link: V{2}.{3}", answer.GetHex((int) DeviceStatusECUPacketV4.SCU_LINK_VV), answer.GetHex((int) DeviceStatusECUPacketV4.SCU_LINK_VV3), answer.GetHex((int) DeviceStatusECUPacketV4.DCD_LINK_VV), answer.GetHex((int) DeviceStatusECUPacketV4.DCD_LINK_VV3));
                                        }

                                        for (int nAlarm = 0; nAlarm < 4; nAlarm++) {
                                            status.abAlarm[nAlarm] = answer.GetSingle((int) DeviceStatusECUPacketV4.AN + nAlarm) != 0;
                                        }

                                        status.bElevatorBypass = answer.GetSingle((int) DeviceStatusECUPacketV4.SBP) != 0;
                                        for (int nRelay = 0; nRelay < 16; nRelay++) {
                                            status.abRelay[nRelay] = answer.GetSingle((int) DeviceStatusECUPacketV4.RN + nRelay) != 0;
                                        }
                                        status.wUserCount = answer.GetHex6((int) DeviceStatusECUPacketV4.UUUUUU);
                                        status.FirmwareType = Convert.ToString((char) answer.GetByte((int) DeviceStatusECUPacketV4.F));
                                        status.bBuild = answer.GetHex((int) DeviceStatusECUPacketV4.BUILD);
                                        status.bDistributorMode = (RETURNEDDEVICESTATUS.DistributorMode) answer.GetSingle((int) DeviceStatusECUPacketV4.DISTRIBUTOR_MODE);
                                    }
                                    break;

                                case (int) DeviceStatusECUPacketV3.SIZEV2:
                                case (int) DeviceStatusECUPacketV3.SIZEV1: { // ECU Version 3.x

                                        if (nLength == (int) DeviceStatusECUPacketV3.SIZEV2) {
                                            isEcu = true;
                                            status.szVersion += string.Format(" Scu Link: V{0}.{1} Dcd Link: V{2}.{3}", answer.GetHex((int) DeviceStatusECUPacketV3.SCU_LINK_VV), answer.GetHex((int) DeviceStatusECUPacketV3.SCU_LINK_VV3), answer.GetHex((int) DeviceStatusECUPacketV3.DCD_LINK_VV), answer.GetHex((int) DeviceStatusECUPacketV3.DCD_LINK_VV3));
                                        }

                                        for (int nAlarm = 0; nAlarm < 4; nAlarm++) {
                                            status.abAlarm[nAlarm] = answer.GetSingle((int) DeviceStatusECUPacketV3.AN + nAlarm) != 0;
                                        }

                                        status.bElevatorBypass = answer.GetSingle((int) DeviceStatusECUPacketV3.SBP) != 0;
                                        // The relay array is replaced by a four-entry one, so the
                                        // floor loop in ParseDeviceStatus and WriteDeviceStatus
                                        // later handle four relays for this layout.
                                        status.abRelay = new bool[4];
                                        for (int nRelay = 0; nRelay < 4; nRelay++) {
                                            status.abRelay[nRelay] = answer.GetSingle((int) DeviceStatusECUPacketV3.RN + nRelay) != 0;
                                        }
                                        status.wUserCount = answer.GetHex6((int) DeviceStatusECUPacketV3.UUUUUU);
                                        status.FirmwareType = Convert.ToString((char) answer.GetByte((int) DeviceStatusECUPacketV3.F));
                                        status.bBuild = answer.GetHex((int) DeviceStatusECUPacketV3.BUILD);
                                        status.bDistributorMode = (RETURNEDDEVICESTATUS.DistributorMode) answer.GetSingle((int) DeviceStatusECUPacketV3.DISTRIBUTOR_MODE);
                                    }
                                    break;

                                case (int) DeviceStatusECUPacketV2.SIZE: {

                                        for (int nAlarm = 0; nAlarm < 4; nAlarm++) {
                                            status.abAlarm[nAlarm] = answer.GetSingle((int) DeviceStatusECUPacketV2.AN + nAlarm) != 0;
                                        }

                                        status.bElevatorBypass = answer.GetSingle((int) DeviceStatusECUPacketV2.SBP) != 0;
                                        for (int nRelay = 0; nRelay < 16; nRelay++) {
                                            // In this layout a relay counts as active when its
                                            // byte is zero, the opposite of the V3 to V5 layouts;
                                            // the two oldest layouts below use the same
                                            // zero-means-active reading.
                                            status.abRelay[nRelay] = answer.GetSingle((int) DeviceStatusECUPacketV2.RN + nRelay) == 0;
                                        }
                                        status.wUserCount = answer.GetHex4((int) DeviceStatusECUPacketV2.UUUU);
                                    }
                                    break;

                                // The oldest layouts have no reader block, so the reader is set to
                                // None with key length 0, and tamper comes from offset 12.
                                case (int) DeviceStatusECUPacket.SIZE: {

                                        status.bReader = READERSETUP.Signifier.None;
                                        status.bKeyLenght = 0;
                                        status.bTamper = answer.GetSingle((int) DeviceStatusECUPacket.AT) != 0;
                                        for (int nAlarm = 0; nAlarm < 4; nAlarm++) {
                                            status.abAlarm[nAlarm] = answer.GetSingle((int) DeviceStatusECUPacket.AN + nAlarm) != 0;
                                        }

                                        status.bElevatorBypass = answer.GetSingle((int) DeviceStatusECUPacket.SBP) != 0;
                                        for (int nRelay = 0; nRelay < 16; nRelay++) {
                                            status.abRelay[nRelay] = answer.GetSingle((int) DeviceStatusECUPacket.RN + nRelay) == 0;
                                        }
                                        status.wUserCount = answer.GetHex4((int) DeviceStatusECUPacket.UUUU);
                                    }
                                    break;

                                // Same fields as the case above shifted by one byte, with tamper
                                // at 13.
                                case (int) DeviceStatusECUPacket0N.SIZE: {

                                        status.bReader = READERSETUP.Signifier.None;
                                        status.bKeyLenght = 0;
                                        status.bTamper = answer.GetSingle((int) DeviceStatusECUPacket0N.AT) != 0;
                                        for (int nAlarm = 0; nAlarm < 4; nAlarm++) {
                                            status.abAlarm[nAlarm] = answer.GetSingle((int) DeviceStatusECUPacket0N.AN + nAlarm) != 0;
                                        }

                                        status.bElevatorBypass = answer.GetSingle((int) DeviceStatusECUPacket0N.SBP) != 0;
                                        for (int nRelay = 0; nRelay < 16; nRelay++) {
                                            status.abRelay[nRelay] = answer.GetSingle((int) DeviceStatusECUPacket0N.RN + nRelay) == 0;
                                        }
                                        status.wUserCount = answer.GetHex4((int) DeviceStatusECUPacket0N.UUUU);
                                    }
                                    break;
                            }
                            DcdCommunicator.Instance.SetDcdLinkUsed(controllerObject.ID, objectID, objectType, isEcu);

                            // Payloads longer than 39, which include every V2 to V5 form, carry
                            // the reader block at 12 to 15; the two oldest forms have none.
                            if (nLength > (int) DeviceStatusECUPacket0N.SIZE) {
                                // Everything backwards compatible to V3.x
                                READERSETUP.Config dc = (READERSETUP.Config) answer.GetSingle((int) DeviceStatusPacket.P);
                                status.bReader = (READERSETUP.Signifier) answer.GetSingle((int) DeviceStatusPacket.R);
                                status.bKeyLenght = answer.GetSingle((int) DeviceStatusPacket.K);
                                status.bTamper = answer.GetSingle((int) DeviceStatusPacket.AT) != 0;

                                status.bEnableAuxilaryKeypad = ((dc & READERSETUP.Config.EnableAuxilaryKeypad) != 0);
                                status.bInsertReader = ((dc & READERSETUP.Config.InsertReader) != 0);
                                status.bSignalAB = ((dc & READERSETUP.Config.SignalAB) != 0);
                            }
                        }
                        break;
                }
#pragma warning restore CS0162 // Unreachable code detected
            } else {
                // A 17-byte answer yields only the first version character, so WriteDeviceStatus
                // skips its detail sections, which need at least two.
                status.szVersion = Convert.ToString((char) answer.GetByte((int) DeviceStatusECUPacket.VV)); // Alpha Character of Firmware
            }
            return await ParseDeviceStatus(status, objectType);
        }

        /// <summary>
        /// Maps the device address back to database objects, refreshes per-object states on
        /// operator commands and writes the device status. Only the door and elevator paths return
        /// card counts, and an unmapped door, elevator or RCD returns an empty CardStatus without
        /// writing any status.
        /// </summary>
        private async Task<CardStatus> ParseDeviceStatus(RETURNEDDEVICESTATUS status, ObjectType objectType) {
            CardStatus cardStatus = new CardStatus();
            HardwareEventMessage em = new HardwareEventMessage();

            // The message object only collects IDs and state values for the SQL updates below; it
            // is not sent anywhere in this method.
            em.TimeOffset = controllerObject.GetTimeOffset(em.Time);
            em.Tenants = new List<int>() { controllerObject.Config.TenantID };
            switch (objectType) {
                case ObjectType.DCDSite:
                    await WriteDeviceStatus(controllerObject.ID, objectType, status);
                    break;

                // Handle evaluation of door status
                case ObjectType.DCDDoor:
                    // Doors are looked up with the device number as both board and point, and -1
                    // means the door is not configured.
                    em.ObjectID = deviceMap.Millennium2iAccess(ObjectType.DCDDoor, controllerObject.ID, status.bDeviceNumber, status.bDeviceNumber, ObjectType.DCDDoor, false);
                    em.ObjectTypeID = ObjectType.DCDDoor;

                    if (em.ObjectID == -1)
                        break;

                    if (operatorCommand) {
                        // An active first relay is stored as Locked, otherwise as Unlocked.
                        if (status.abRelay[0])
                            em.StateValueID = new DCDDoor.DoorStatus(DCDDoor.DoorStatus.ValueIDs.Locked);
                        else
                            em.StateValueID = new DCDDoor.DoorStatus(DCDDoor.DoorStatus.ValueIDs.Unlocked);

                        await sqlAccess.ObjectStatus_UpdateAsync(em.ObjectID, em.StateValueID.StateID, em.ObjectTypeID, Convert.ToInt16(em.StateValueID.ValueID), null, null);
                    }
                    cardStatus = await WriteDeviceStatus(em.ObjectID, objectType, status);

                    break;

                case ObjectType.DCDElevatorCar:
                    // The access number is the device number minus 190; for example device 191
                    // gives 1. The car status is written even when the lookup returns -1.
                    int accessNumber = status.bDeviceNumber - 190;
                    em.ObjectID = deviceMap.Millennium2iAccess(objectType, controllerObject.ID, accessNumber, accessNumber, objectType);

                    await WriteDeviceStatus(em.ObjectID, objectType, status);

                    break;

                // Write status to window
                case ObjectType.DCDElevator: {

                        em.ObjectTypeID = ObjectType.DCDFloor;
                        // The ECU's address selects the elevator and, together with each floor
                        // index, its floor objects.
                        int EcuBoard = controllerObject.EcuMap.EcuNumber2Address(status.bDeviceNumber);
                        int EcuID = deviceMap.Millennium2iAccess(objectType, controllerObject.ID, EcuBoard, EcuBoard, objectType);
                        if (EcuID == -1) {
                            break;
                        }
                        em.OriginTypeID = objectType;
                        em.OriginID = EcuID;

                        // Floors follow relays one to one, capped at 16 and at the decoded relay
                        // count; an active relay stores Opened, otherwise Closed.
                        for (int floor = 0; floor < 16 && floor < status.abRelay.Length; ++floor) {
                            em.ObjectID = deviceMap.Millennium2iAccess(em.ObjectTypeID, controllerObject.ID, EcuBoard, floor, objectType);
                            if (em.ObjectID != -1) {
                                if (operatorCommand) {
                                    if (status.abRelay[floor]) {
                                        em.StateValueID = new DCDFloor.Status(DCDFloor.Status.ValueIDs.Opened);
                                    } else {
                                        em.StateValueID = new DCDFloor.Status(DCDFloor.Status.ValueIDs.Closed);
                                    }

                                    await sqlAccess.ObjectStatus_UpdateAsync(em.ObjectID, em.StateValueID.StateID, em.ObjectTypeID, Convert.ToInt16(em.StateValueID.ValueID), null, null);
                                }
                            }
                        }

                        cardStatus = await WriteDeviceStatus(EcuID, objectType, status);
                        break;
                    }

                case ObjectType.DCDRcd: {
                        em.ObjectTypeID = ObjectType.DCDRcdRelay;
                        // Each relay index maps to an RCD relay object on the board's address;
                        // active relays store output_Closed and others output_NoLock. Card counts
                        // are not collected for RCDs, so the result stays empty.
                        int RcdBoard = RCDObject.Board2Address(status.bDeviceNumber);
                        int RcdID = deviceMap.Millennium2iAccess(objectType, controllerObject.ID, RcdBoard, RcdBoard, objectType);
                        if (RcdID == -1) {
                            break;
                        }
                        em.OriginTypeID = objectType;
                        em.OriginID = RcdID;

                        for (int i = 0; i < status.abRelay.Length; ++i) {
                            em.ObjectID = deviceMap.Millennium2iAccess(em.ObjectTypeID, controllerObject.ID, RcdBoard, i, ObjectType.DCDRcd);
                            if (em.ObjectID != -1) {
                                if (operatorCommand) {
                                    if (status.abRelay[i]) {
                                        em.StateValueID = new DCDRcdRelay.OutputStatus(DCDRcdRelay.OutputStatus.ValueIDs.output_Closed);
                                    } else {
                                        em.StateValueID = new DCDRcdRelay.OutputStatus(DCDRcdRelay.OutputStatus.ValueIDs.output_NoLock);
                                    }

                                    await sqlAccess.ObjectStatus_UpdateAsync(em.ObjectID, em.StateValueID.StateID, em.ObjectTypeID, Convert.ToInt16(em.StateValueID.ValueID), null, null);
                                }
                            }
                        }

                        await WriteDeviceStatus(RcdID, objectType, status);
                        break;
                    }
            }
            return cardStatus;
        }

        /// <summary>
        /// Records a failure or informational state text with no version or detail sections; the
        /// address comes from the device map rather than from an answer.
        /// </summary>
        public async Task WriteDeviceStatus(int objectID, ObjectType typeID, string executeStatus, bool online = false) {
            DCDDeviceStatus ds = new DCDDeviceStatus();

            ds.ObjectID = objectID;
            ds.TypeID = typeID;
            ds.ObjectName = deviceMap.GetObjectName(objectID, typeID);
            ds.Online = online;
            ds.State = executeStatus;
            ds.Address = deviceMap.iAccess2Millennium(objectID, typeID);

            await saveStatus(ds, null);
        }

        /// <summary>
        /// Builds the online record from a decoded answer. Example: version "4C", build 12 and mode
        /// Secure give Version "4C Build: 12 Mode: Secure" and the version string "4C.012" passed
        /// to saveStatus.
        /// </summary>
        private async Task<CardStatus> WriteDeviceStatus(int objectID, ObjectType typeID, RETURNEDDEVICESTATUS status) {
            CardStatus cardStatus = new CardStatus();
            DCDDeviceStatus ds = new DCDDeviceStatus();

            ds.ObjectID = objectID;
            ds.TypeID = typeID;
            ds.ObjectName = deviceMap.GetObjectName(objectID, typeID);
            ds.Online = true;
            ds.State = "Online";
            ds.Version = status.szVersion;
            if (status.bBuild != 0) {
                ds.Version += " Build: " + status.bBuild.ToString();
            }
            // Any decoded mode other than None is also reported to the communicator for this
            // object.
            if (status.bDistributorMode != RETURNEDDEVICESTATUS.DistributorMode.None) {
                communicator.SetNETDcd2Support(controllerObject.ID, objectID, typeID, status.bDistributorMode);
                ds.Version += " Mode: " + status.bDistributorMode.ToString();
            }
            // The single-letter firmware types p, d and u are spelled out; other values, including
            // an unset null, pass through unchanged.
            switch (status.FirmwareType) {
                case "p": ds.FirmwareType = "Programmed from factory"; break;
                case "d": ds.FirmwareType = "Lower half from online update"; break;
                case "u": ds.FirmwareType = "Upper half from online update"; break;
                default: ds.FirmwareType = status.FirmwareType; break;
            }
            ds.Address = status.bDeviceNumber;

            // Detail sections need the two-character version of a long answer, so a 17-byte answer
            // only sets online state and version.
            if (status.szVersion.Length > 1) {
                switch (typeID) {
                    case ObjectType.DCDSite:
                        await WriteAlarmStatus(ds, status, typeID, 0);
                        break;

                    case ObjectType.DCDDoor:
                        WriteReaderStatus(ds, status);
                        if (NeedCheckReader) {
                            CheckReader(ds, status);
                        }
                        WriteRelayStatus(ds, status, typeID, 2);
                        await WriteAlarmStatus(ds, status, typeID, 7);
                        cardStatus = await WriteUserCount(ds, status, objectID, typeID);
                        break;

                    case ObjectType.DCDRcd:
                        // RCD versions that sort before "1A" are treated as the eight-relay
                        // layout, all others as four relays.
                        WriteRelayStatus(ds, status, typeID, (ds.Version.CompareTo("1A") < 0) ? 8 : 4);
                        await WriteAlarmStatus(ds, status, typeID, 0);
                        break;

                    case ObjectType.DCDElevator:
                        ds.ElevatorBypass = status.bElevatorBypass;
                        WriteReaderStatus(ds, status);
                        // The elevator relay count follows the length of the decoded relay array.
                        WriteRelayStatus(ds, status, typeID, status.abRelay.Length);
                        await WriteAlarmStatus(ds, status, typeID, 4);
                        cardStatus = await WriteUserCount(ds, status, objectID, typeID);
                        break;

                    case ObjectType.DCDElevatorCar:
                        WriteReaderStatus(ds, status);
                        break;
                }
            }

            await saveStatus(ds, $"{status.szVersion}.{status.bBuild:D3}");

            return cardStatus;
        }


        /// <summary>
        /// Turns the reader signifier and configuration flags into text: Wiegand types use the
        /// insert flag and ABA types the A/B signalling flag to pick a mode, and the keypad flag
        /// adds a suffix, for example "Wiegand Insert Mode with Keypad Enabled".
        /// </summary>
        void WriteReaderStatus(DCDDeviceStatus ds, RETURNEDDEVICESTATUS status) {
            DCDDeviceStatus.ReaderDeviceState readerStatus = new DCDDeviceStatus.ReaderDeviceState();

            readerStatus.EnableAuxilaryKeypad = status.bEnableAuxilaryKeypad;
            readerStatus.InsertReader = status.bInsertReader;

            switch (status.bReader) {
                case READERSETUP.Signifier.Marlok:
                    readerStatus.ReaderType = "Marlok Key";
                    break;
                case READERSETUP.Signifier.Wiegand1:
                case READERSETUP.Signifier.Wiegand2:
                    if (status.bInsertReader) {
                        readerStatus.ReaderType = "Wiegand Insert Mode";
                    } else {
                        readerStatus.ReaderType = "Wiegand Normal Mode";
                    }
                    break;
                case READERSETUP.Signifier.ILCO800Card:
                    readerStatus.ReaderType = "ILCO 800 Card";
                    break;
                case READERSETUP.Signifier.ABA1:
                case READERSETUP.Signifier.ABA2:
                    if (status.bSignalAB) {
                        readerStatus.ReaderType = "ABA 0/1";
                    } else {
                        readerStatus.ReaderType = "ABA Clock/Data";
                    }
                    break;
                case READERSETUP.Signifier.ABA1Invert:
                case READERSETUP.Signifier.ABA2Invert:
                    readerStatus.ReaderType = "ABA Clock/Data Inverted";
                    break;
                case READERSETUP.Signifier.None:
                    readerStatus.ReaderType = "No Reader";
                    break;
                default:
                    readerStatus.ReaderType = "Unknown Reader";
                    break;
            }

            if (status.bEnableAuxilaryKeypad) {
                readerStatus.ReaderType += " with Keypad Enabled";
            }

            ds.ReaderState = readerStatus;
        }

        /// <summary>
        /// When no reader is reported, queues an AUTHENTICATION_CHECK_READER command for this
        /// object on the controller's delayed command list, with 5 as the delay argument.
        /// </summary>
        void CheckReader(DCDDeviceStatus ds, RETURNEDDEVICESTATUS status) {
            if (status.bReader == READERSETUP.Signifier.None) {// Send Reader CheckBoot
                CommandMessage cm = new CommandMessage();
                cm.CommandID = HardwareCommands.AUTHENTICATION_CHECK_READER;
                cm.ObjectID = ds.ObjectID;
                cm.ObjectType = ds.TypeID;
                controllerObject.DelayCommands.Add(cm, 5);
            }
        }

        /// <summary>
        /// Sets NeedCheckReader before an operator-priority door status request so that a missing
        /// reader queues a check; the flag stays set afterwards.
        /// </summary>
        public Task CheckDoorReader(int ObjectID) {
            NeedCheckReader = true;
            return RequestDeviceStatus(ObjectID, ObjectType.DCDDoor, true);
        }

        /// <summary>
        /// Numbers relays from 1 and takes one value per relay from abRelay, so relayCount must not
        /// exceed that array's length.
        /// </summary>
        private void WriteRelayStatus(DCDDeviceStatus ds, RETURNEDDEVICESTATUS status, ObjectType objectType, int relayCount) {
            ds.RelayStatus = new DCDDeviceStatus.AlarmRelayState[relayCount];

            for (int nRelay = 0; nRelay < relayCount; nRelay++) {
                DCDDeviceStatus.AlarmRelayState alarmState = new DCDDeviceStatus.AlarmRelayState();
                alarmState.No = nRelay + 1;
                alarmState.Name = this.GetRelayName(objectType, status, nRelay);
                alarmState.IsActive = status.abRelay[nRelay];

                ds.RelayStatus[nRelay] = alarmState;
            }
        }

        /// <summary>
        /// Builds the alarm list: alarmCount numbered inputs named from the device map or "Unused
        /// Alarm n", then Bypass for elevators, Door Ajar when the door's alarm record enables it,
        /// and Tamper Alarm.
        /// </summary>
        private async Task WriteAlarmStatus(DCDDeviceStatus ds, RETURNEDDEVICESTATUS status, ObjectType objectType, int alarmCount) {
            int doorId = -1;
            List<DCDDeviceStatus.AlarmRelayState> alarmStateList = new List<DCDDeviceStatus.AlarmRelayState>();

            for (int alarmId = 1; alarmId <= alarmCount; ++alarmId) {
                DCDDeviceStatus.AlarmRelayState alarmState = new DCDDeviceStatus.AlarmRelayState();
                alarmState.No = alarmId;
                alarmState.Name = "Unused Alarm " + alarmId.ToString();

                if (ds.TypeID == ObjectType.DCDDoor) {
                    // For doors, doorId keeps the mapping of the last alarm point after the loop,
                    // and that value selects the alarm record for the ajar check.
                    doorId = deviceMap.Millennium2iAccess(ObjectType.DCDDoorAlarm, controllerObject.ID, status.bDeviceNumber, alarmId, objectType);

                    if (doorId > 0) {
                        alarmState.Name = deviceMap.GetObjectName(doorId, ObjectType.DCDDoorAlarm);
                    }
                } else {
                    // Other devices name their inputs after the floor inputs at the ECU's address.
                    doorId = deviceMap.Millennium2iAccess(ObjectType.FLOOR_INPUT, controllerObject.ID, controllerObject.EcuMap.EcuNumber2Address(status.bDeviceNumber), alarmId, objectType);

                    if (doorId > 0) {
                        alarmState.Name = deviceMap.GetObjectName(doorId, ObjectType.FLOOR_INPUT);
                    }
                    doorId = -1;// Hack to hide the 1.x Door Ajar
                }
                alarmState.IsActive = status.abAlarm[alarmId - 1];

                alarmStateList.Add(alarmState);
            }

            // ElevatorBypass is only assigned in the elevator case, so other device types get no
            // Bypass entry; it is numbered right after the inputs, for example 5 after an
            // elevator's four alarms.
            if (ds.ElevatorBypass != null) {
                DCDDeviceStatus.AlarmRelayState alarmState = new DCDDeviceStatus.AlarmRelayState {
                    No = alarmCount + 1,
                    Name = "Bypass",
                    IsActive = ds.ElevatorBypass.Value
                };
                alarmStateList.Add(alarmState);
            }

            // Door Ajar is added as number 8 only when that door alarm record has a non-zero alarm
            // point mode and a positive ajar time; First() needs the lookup to return at least one
            // record.
            if (doorId != -1) {
                DCDDoorAlarm door = (await this.sqlAccess.DCDDoorAlarms_GetListAsync(doorId, null, null)).First();

                AlarmPointMode alarmMode = door.AlarmPointMode;
                int AjarTime = door.AjarTime;
                if (alarmMode > 0 && AjarTime > 0) {
                    alarmStateList.Add(new DCDDeviceStatus.AlarmRelayState() {
                        No = 8,
                        Name = "Door Ajar",
                        IsActive = status.bAjar
                    });
                }
            }

            // Tamper is always the last entry, number 9.
            alarmStateList.Add(new DCDDeviceStatus.AlarmRelayState() {
                No = 9,
                Name = "Tamper Alarm",
                IsActive = status.bTamper
            });

            ds.AlarmState = alarmStateList.ToArray();
        }

        /// <summary>
        /// Formats the device user count, showing 0xFFFF as NA, and adds database counts: operator
        /// commands query totals and PIN cards, other requests read the dashboard record. Example:
        /// a device count of 120 with 150 database cards, 30 PIN cards and 5 blocked parking cards
        /// gives "120 of 145 (30 card with PinCode)".
        /// </summary>
        private async Task<CardStatus> WriteUserCount(DCDDeviceStatus ds, RETURNEDDEVICESTATUS status, int objectID, ObjectType typeID) {
            string userCount = ((status.wUserCount == 0xFFFF) ? "NA" : status.wUserCount.ToString());
            CardStatus cardStatus = new CardStatus();

            try {
                cardStatus.UserCount = status.wUserCount;
                // Database user counts
                if (operatorCommand) {
                    DCDCardsMapCount cardsCount = await controllerObject.Cardholder.GetCardsCount(objectID, typeID);
                    cardStatus.DbUserCount = cardsCount.Total;
                    cardStatus.DbPinCount = cardsCount.Pin;
                    cardStatus.DbUserCount -= ParkingCard.GetBlockedCount(objectID, typeID);
                    userCount += string.Format(" of {0} ({1} card with PinCode)", cardStatus.DbUserCount, cardStatus.DbPinCount);
                } else {
                    DashboardCards cards = await sqlAccess.DashboardCards_GetListAsync(objectID, typeID);
                    if (cards != null) {
                        cardStatus.DbUserCount = cards.DatabaseCards;
                        cardStatus.DbUserCount -= ParkingCard.GetBlockedCount(objectID, typeID);
                        userCount += string.Format(" of {0}", cardStatus.DbUserCount);
                    }
                }

                // Stores the device and database counts for the dashboard; when no dashboard
                // record was found, the database count written is 0.
                await sqlAccess.DashboardCards_UpdateAsync(objectID, typeID, status.wUserCount, cardStatus.DbUserCount);
            } catch (Exception ex) {
                logger.LogError(ex, "DeviceStatus.WriteDeviceStatus() Unhandled Exception");
            }

            ds.UserCount = userCount;

            return cardStatus;
        }

        /// <summary>
        /// Door relays get fixed names; RCD and elevator relays take the name of the mapped relay
        /// or floor object when one exists, otherwise "Unused Relay" with the zero-based index.
        /// </summary>
        private string GetRelayName(ObjectType objectType, RETURNEDDEVICESTATUS status, int relayAddress) {
            int relayID = -1;
            string name = "Unused Relay " + relayAddress.ToString();

            switch (objectType) {
                case ObjectType.DCDDoor:
                    if (relayAddress == 0) {
                        name = "First Relay";
                    } else {
                        name = "Second Relay";
                    }
                    break;

                case ObjectType.DCDRcd:
                    relayID = deviceMap.Millennium2iAccess(ObjectType.DCDRcdRelay,
                        controllerObject.ID,
                        RCDObject.Board2Address(status.bDeviceNumber),
                        relayAddress,
                        objectType);

                    if (relayID > 0) {
                        name = deviceMap.GetObjectName(relayID, ObjectType.DCDRcdRelay);
                    }
                    break;

                case ObjectType.DCDElevator:
                    relayID = deviceMap.Millennium2iAccess(ObjectType.DCDFloor,
                                                         controllerObject.ID,
                                                         controllerObject.EcuMap.EcuNumber2Address(status.bDeviceNumber),
                                                         relayAddress,
                                                         objectType);

                    if (relayID > 0) {
                        name = deviceMap.GetObjectName(relayID, ObjectType.DCDFloor);
                    }
                    break;

                default:
                    break;
            }
            return name;
        }

        /// <summary>
        /// Marks the device online or offline in the controller, with the site as 127, stores a
        /// communication state for the known device types, records the version only when ds.Version
        /// is set, and finally stores the whole record as text under Internal_DeviceState.
        /// </summary>
        private async Task saveStatus(DCDDeviceStatus ds, string version) {
            controllerObject.SetDeviceOnline((ds.TypeID == ObjectType.DCDSite) ? 127 : ds.Address, ds.Online);
            // Types outside the switch keep this default value for the update below.
            BaseEventValue baseStatusValue = new BaseEventValue();

            switch (ds.TypeID) {
                #region Set object status

                case ObjectType.DCDSite:
                    baseStatusValue = new DCDSite.CommunicationStatus(ds.Online
                        ? DCDSite.CommunicationStatus.ValueIDs.Online
                        : DCDSite.CommunicationStatus.ValueIDs.Offline);
                    break;

                case ObjectType.DCDDoor:
                    baseStatusValue = new DCDDoor.CommunicationStatus(ds.Online
                        ? DCDDoor.CommunicationStatus.ValueIDs.Online
                        : DCDDoor.CommunicationStatus.ValueIDs.Offline);
                    break;

                case ObjectType.DCDRcd:
                    baseStatusValue = new DCDRcd.CommunicationStatus(ds.Online
                        ? DCDRcd.CommunicationStatus.ValueIDs.Online
                        : DCDRcd.CommunicationStatus.ValueIDs.Offline);
                    break;

                case ObjectType.DCDElevator:
                    baseStatusValue = new DCDElevator.CommunicationStatus(ds.Online
                        ? DCDElevator.CommunicationStatus.ValueIDs.Online
                        : DCDElevator.CommunicationStatus.ValueIDs.Offline);
                    break;

                case ObjectType.DCDElevatorCar:
                    baseStatusValue = new DCDElevatorCar.CommunicationStatus(ds.Online
                        ? DCDElevatorCar.CommunicationStatus.ValueIDs.Online
                        : DCDElevatorCar.CommunicationStatus.ValueIDs.Offline);
                    break;

                    #endregion Set object status
            }
            await sqlAccess.ObjectStatus_UpdateAsync(ds.ObjectID, baseStatusValue.StateID, ds.TypeID, Convert.ToInt16(baseStatusValue.ValueID), null, null);
            // The string overload leaves Version unset and passes a null version, so failure
            // records do not change the controller's stored version.
            if (ds.Version != null) {
                controllerObject.SetDeviceVersion(ds.Address, version);
            }
            await sqlAccess.ObjectStatus_UpdateAsync(ds.ObjectID, EventStateIDs.Internal_DeviceState, ds.TypeID, 1, null, ds.ToString());
        }

        #endregion Private Managment Functions
    };
}
