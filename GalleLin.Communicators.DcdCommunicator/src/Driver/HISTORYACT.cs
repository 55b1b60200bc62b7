/*
 * Decodes one controller history record from an answer packet into action, time, card signifier,
 * key code digits and board or device identity. Init picks one of three record layouts by size,
 * stores the controller that _SetBoardType and the ECU relay lookup need, and returns how many
 * characters the record used. Each layout reads a hex action code and a two-digit BCD date and
 * time, then ends in _SetBoardType, which turns the raw board number into a board type and
 * address. UserCode folds the stored key digits into one number. The constructor takes its logger
 * from DCDSettings.Default.ServiceProvider, so that provider must be set before any record is
 * created.
 */
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Numerics;
using GalleLin.Common;
using ServerCommon.Business.MDM;
using ServerCommon.ActionServerConnection;
using Currency = ServerCommon.ActionServerConnection.Currency;
using System.Xml.Serialization;
using System.Diagnostics.Contracts;
using Microsoft.Extensions.DependencyInjection;

namespace GalleLin.Communicators.DcdCommunicator.Driver
{
    [Serializable]
    internal class HISTORYACT
    {
        [NonSerialized]
        protected ControllerObject controllerObject;

        public ushort wSiteID; 

        public int BoardID;

        public ObjectType BoardType;


        public int DeviceID;

        public int BoardNumber;


        public ObjectType DeviceType;




        public HistoryActionType HistoryAction;


        public DateTime HistoryTime;



        public READERSETUP.Signifier bCodeSignifier;

        /// <summary>
        /// Must run before any field is read; it sets controllerObject, which _SetBoardType and the
        /// ECU relay mapping use. The return value is the record's length in characters.
        /// </summary>
        public int Init(ControllerObject controllerObject, ProtocolChar som, AnswerPacket answer, int HistorySize)
        {
            this.controllerObject = controllerObject;
            ControllerID = controllerObject.ID;

            switch (HistorySize)
            {
                case 26:
                    return Init4(answer);
                case 30:
                    return Init6(answer);
                case 33:
                    return Init7(answer);
                // For an unknown size nothing is decoded and 0 is returned, so the caller's
                // position does not move and the fields keep their old or default values.
                default:
                    return 0;
            }
        }

        public int ControllerID
        {
            get;
            private set;
        }

        /// <summary>
        /// One value per key digit, most significant first, as read with GetSingle.
        /// </summary>
        public List<byte> KeyCode = new List<byte>();

        /// <summary>
        /// Reads KeyCode as base-16 digits, e.g. [1, 2, 3] gives ((0*16+1)*16+2)*16+3 = 291
        /// (0x123). An empty list gives 0.
        /// </summary>
        public System.Numerics.BigInteger UserCode
        {
            get 
            {
                System.Numerics.BigInteger code = 0;
                foreach (byte b in KeyCode)
                {
                    code = (code * 16) + b;
                }
                return code;
            }
        }

        public override string ToString()
        {
            return string.Format("History : {0} Site {1}, Board {2}, Act {3}, User {4}.{5}", HistoryTime.ToString("yyyy-MM-dd HH:mm:ss"), wSiteID , BoardID, HistoryAction, bCodeSignifier, UserCode);

        }

        private ILogger logger;
        public HISTORYACT()
        {
            logger = DCDSettings.Default.ServiceProvider.GetRequiredService<ILogger<HISTORYACT>>();
        }

        /// <summary>
        /// 26-character layout: action at 0, BCD date and time at 2 to 13, signifier at 14, eight
        /// key digits at 15 to 22 and the board at 23.
        /// </summary>
        private int Init4(AnswerPacket answer)
        {
            HistoryAction = (HistoryActionType)answer.GetHex(0);


            // The year is only two BCD digits, so it is taken as 2000 onward, e.g. 24 becomes
            // 2024.
            int year = answer.GetBcd2(2) + 2000;
            int month = answer.GetBcd2(4);
            int day = answer.GetBcd2(6);
            int hour = answer.GetBcd2(8);
            int minute = answer.GetBcd2(10);
            int second = answer.GetBcd2(12);

            // A record with an impossible date, e.g. month 13, is still kept: the error is logged
            // and the current time is used.
            try
            {
                HistoryTime = new DateTime(year, month, day, hour, minute, second);
            }
            catch (Exception ex)
            {
                logger.LogError(ex, "Invalid date {1:D4}-{2:D2}-{3:D2} {4:D2}:{5:D2}:{6:D2} into HistoryTranslator.Process()\n{0}", answer, year, month, day, hour, minute, second);
                HistoryTime = DateTime.Now;
            }

            bCodeSignifier = (READERSETUP.Signifier)answer.GetSingle(14);

            // Cleared first so a reused object does not keep digits from an earlier record.
            KeyCode.Clear();
            for (int i = 0; i < 8; i++)
            {
                KeyCode.Add(answer.GetSingle(15 + i));
            }
            // Four zero digits pad the eight read digits to twelve, the same count Init6 reads.
            // Each zero multiplies UserCode by 16.
            KeyCode.Add(0);
            KeyCode.Add(0);
            KeyCode.Add(0);
            KeyCode.Add(0);

            BoardID = answer.GetBoard(23);

            _SetBoardType();

            return 26;
        }

        /// <summary>
        /// 30-character layout: same order as Init4, but with twelve key digits at 15 to 26 and the
        /// board at 27.
        /// </summary>
        private int Init6(AnswerPacket answer)
        {
            HistoryAction = (HistoryActionType)answer.GetHex(0);


            int year = answer.GetBcd2(2) + 2000;
            int month = answer.GetBcd2(4);
            int day = answer.GetBcd2(6);
            int hour = answer.GetBcd2(8);
            int minute = answer.GetBcd2(10);
            int second = answer.GetBcd2(12);

            try
            {
                HistoryTime = new DateTime(year, month, day, hour, minute, second);
            }
            catch (Exception ex)
            {
                logger.LogError(ex, "Invalid date {1:D4}-{2:D2}-{3:D2} {4:D2}:{5:D2}:{6:D2} into HistoryTranslator.Process()\n{0}", answer, year, month, day, hour, minute, second);
                HistoryTime = DateTime.Now;
            }

            bCodeSignifier = (READERSETUP.Signifier)answer.GetSingle(14);

            KeyCode.Clear();
            for (int i = 0; i < 12; i++)
            {
                KeyCode.Add(answer.GetSingle(15 + i));
            }

            BoardID = answer.GetBoard(27);

            _SetBoardType();



            // Some actions reuse the field at 24 for a different meaning, so the board worked out
            // above may be replaced here.
            switch (HistoryAction)
            {
                // For this action the board number is read from 24, and the board type and address
                // are set again from it.
                case HistoryActionType.H_NO_RESPONSE_RCD:
                    BoardID = answer.GetBoard(24);
                    _SetBoardType();
                    break;
                case HistoryActionType.H_REMOTE_UNLOCK:
                case HistoryActionType.H_AUTO_UNLOCK:
                case HistoryActionType.H_1ST_KEY_UNLOCK:
                case HistoryActionType.H_UNLOCK_END:
                case HistoryActionType.H_OVERRIDE_END:
                    // For an unlock or override event on an ECU board, the number at 24 is turned
                    // into a relay number through the controller's ECU map. The key code is
                    // cleared, so UserCode is 0 for these events.
                    if (BoardType == ObjectType.DCDEcu)
                    {
                        DeviceID = answer.GetBoard(24);
                        DeviceID = new EcuMap(controllerObject).GetEcuRelay(DeviceID);
                        KeyCode.Clear();

                        DeviceType = ObjectType.Relay;
                    }
                    break;
                case HistoryActionType.H_CALLIN_FAIL:
                    break;
            }

            return 30;
        }

        /// <summary>
        /// 33-character layout: the board comes first at 0 to 2, and every later field is moved
        /// back by three. The key code has no fixed length.
        /// </summary>
        private int Init7(AnswerPacket answer)
        {
            BoardID = answer.GetBoard(0);
            _SetBoardType();

            HistoryAction = (HistoryActionType)answer.GetHex(3);

            int year = answer.GetBcd2(5) + 2000;
            int month = answer.GetBcd2(7);
            int day = answer.GetBcd2(9);
            int hour = answer.GetBcd2(11);
            int minute = answer.GetBcd2(13);
            int second = answer.GetBcd2(15);

            try
            {
                HistoryTime = new DateTime(year, month, day, hour, minute, second);
            }
            catch (Exception ex)
            {
                logger.LogError(ex, "Invalid date {1:D4}-{2:D2}-{3:D2} {4:D2}:{5:D2}:{6:D2} into HistoryTranslator.Process()\n{0}", answer, year, month, day, hour, minute, second);
                HistoryTime = DateTime.Now;
            }

            bCodeSignifier = (READERSETUP.Signifier)(answer.GetSingle(17));

            KeyCode.Clear();

            int i = 0;
            ProtocolChar c = ProtocolChar.NUL;
            // Reads key digits until an FS or GS character. The return value counts that
            // terminator, e.g. five digits with FS at 23 return 24. The loop only stops on one of
            // these two characters.
            for (; ; )
            {
                c = answer.GetProtocolChar(18 + i);
                if (c == ProtocolChar.FS || c == ProtocolChar.GS)
                {
                    return 18 + i + 1;
                }

                byte keyChar = answer.GetSingle(18 + i);
                KeyCode.Add(keyChar);
                i++;
            }
        }

        /// <summary>
        /// Turns the raw board number in BoardID into a board type and address, keeps the raw value
        /// in BoardNumber, and copies the result into DeviceID and DeviceType.
        /// </summary>
        private void _SetBoardType()
        {
            BoardNumber = BoardID;

            if (0 <= BoardID && BoardID <= 99)
            {
                // 90-99 counts as an output device only if the device map knows output device
                // (BoardID - 90) on this controller; otherwise it stays a door-controller board.
                if ((90 <= BoardID) && (DcdCommunicator.Instance.DeviceMap.IsDeviceExist(ObjectType.OutputDevice, controllerObject.ID, BoardID - 90)))
                {
                    BoardType = ObjectType.OutputDevice;
                    BoardID = controllerObject.EcuMap.EcuNumber2EcdAddress(BoardID);
                    // For output devices BoardNumber becomes the mapped address plus 190, which is
                    // the same numbering that the 190 to 199 branch below reads back.
                    BoardNumber = BoardID + 190;
                }
                else
                {
                    BoardType = ObjectType.DCDDoor;
                }
            }
            else if (100 <= BoardID && BoardID <= 109)
            {
                BoardType = ObjectType.DCDRcd;
                BoardID = RCDObject.Board2Address(BoardID);
            }
            else if (117 <= BoardID && BoardID <= 126)
            {
                BoardType = ObjectType.DCDRcd;
                BoardID = RCDObject.Board2Address(BoardID);
            }
            else if (110 <= BoardID && BoardID <= 116)
            {
                BoardType = ObjectType.DCDEcu;
                BoardID = controllerObject.EcuMap.EcuNumber2Address(BoardID);
            }
            else if (190 <= BoardID && BoardID <= 199)
            {
                BoardType = ObjectType.OutputDevice;
                BoardID -= 190;
            }
            else
            {
                BoardType = ObjectType.DCDSite;
            }

            // By default the device is the board itself. Init6 may later replace these two values
            // for ECU relay events.
            DeviceID = BoardID;
            DeviceType = BoardType;
        }
    }

}
