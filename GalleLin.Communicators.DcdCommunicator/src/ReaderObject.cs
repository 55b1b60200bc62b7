/*
 * Builds and sends the hardware setup packet for one door or elevator reader on a DCD controller.
 * Download reads the reader's settings from a dynamic row, resolves its site and device numbers,
 * and loads the card formats assigned to it. It checks the format count against the device
 * version, then maps the reader type to a signifier. For magnetic stripe and Wiegand readers,
 * getCardFormats turns each format's pattern string into per-position format codes. An optional
 * keypad packet is sent before the reader packet, and the controller object supplies
 * configuration, the ECU map, the history translator and version checks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using GalleLin.Common.DCD;
using Microsoft.Extensions.Configuration;
using GalleLin.DAL.ModelAdapters;
using GalleLin.Communicators.DcdCommunicator.Driver;
using GalleLin.DataProvider.Models.MillenniumNet;

namespace GalleLin.Communicators.DcdCommunicator
{
    class ReaderObject : DCDObject
    {
        /// <summary>
        /// Door readers use their own address and card formats; elevator readers are addressed
        /// through the controller's ECU map and use the site-wide elevator card formats.
        /// </summary>
        public enum Mode { Door, Elevator };

        public ReaderObject(ControllerObject controllerObject)
            : base(controllerObject) {

        }

        /// <summary>
        /// readerRow is dynamic, so every member access on it binds at run time and fails there if
        /// the row lacks that member. The format checks throw before either packet is sent, but
        /// after SetUpdateDevice has already run.
        /// </summary>
        public async Task Download(CommandMessageEx cmndMsg,
                             dynamic readerRow, Mode mode)
        {
            this.cmndMsg = cmndMsg;
            ReaderType type;

            // Create the packet
            READERSETUP readerSetup = new READERSETUP();
            readerSetup.wSiteNumber = controllerObject.Config.Address;
            readerSetup.bDeviceNumber = readerRow.Address;

            int ObjectID = readerRow.ID;
            dynamic name = readerRow.Name;

            IList<DCDDoorCardFormat> formatsDataSet;
            if (mode == Mode.Elevator)
            {
                // The cache is cleared in both branches, so it happens even when the elevator
                // branch returns early below.
                controllerObject.historyTranslator.ClearCardFormatCache();

                // With a networked ECU configuration only elevator device address 0 is downloaded;
                // any other address ends the call without sending a packet.
                if (readerSetup.bDeviceNumber != 0 &&
                    controllerObject.Config.NetECU)
                    return;

                // The ECU address is replaced by its device number here, so the version check
                // below uses the mapped number.
                readerSetup.bDeviceNumber =
                    controllerObject.EcuMap.EcuAddress2Number(readerSetup.bDeviceNumber);

                // Elevator readers never get the auxiliary keypad, so the keypad packet is skipped
                // for them.
                readerSetup.bEnableAuxilaryKeypad = false;

                // Elevator formats are fetched by controller ID and projected into door-format
                // objects carrying only CardFormatID and RowNumber, so both modes feed the same
                // list type to the count check and to getCardFormats.
                var elevatorFormats = await sqlAccess.DCDSiteElevatorCardFormats_GetListAsync(controllerObject.ID);
                formatsDataSet = elevatorFormats
                    .Select(ef => new DCDDoorCardFormat()
                    {
                        CardFormatID = ef.CardFormatID,
                        RowNumber = ef.RowNumber
                    })
                    .ToList();

                await SetUpdateDevice(ObjectID, GalleLin.Common.ObjectType.ELEVATORREADER, false);

            }
            else
            {
                controllerObject.historyTranslator.ClearCardFormatCache();


                readerSetup.bEnableAuxilaryKeypad = readerRow.KeyPadEnabled;
                // Door formats are fetched by the reader's own object ID rather than the
                // controller's.
                formatsDataSet = await sqlAccess.DCDDoorCardFormats_GetListAsync(ObjectID);

                await SetUpdateDevice(ObjectID, GalleLin.Common.ObjectType.READER, false);

            }

            // Because && binds tighter than ||, this throws when more than one format is assigned
            // and the device compares below version "2A", or when more than four are assigned at
            // all. For example, three formats pass on a device at "2A" or above but fail below it.
            if (formatsDataSet.Count > 1 &&
                controllerObject.CompareDeviceVersion(
                                   readerSetup.bDeviceNumber,
                                   "2A") < 0 ||
                   formatsDataSet.Count > 4)
                throw new Exception(String.Format(
                                        "Too many cardformats assigned to the {0} {1}",
                                        mode.ToString(), name));
            type = (ReaderType)readerRow.ReaderType;
            // Marlok and unrecognised types leave bFormats unset; only magnetic stripe and Wiegand
            // readers get translated formats.
            switch (type)
            {
                case ReaderType.Marlok:
                    readerSetup.bReader = READERSETUP.Signifier.Marlok;
                    break;
                case ReaderType.MagStripe:
                    ABAMode abaMode = (ABAMode)readerRow.ABAMode;
                    readerSetup.bReader = READERSETUP.Signifier.ABA1;
                    // Invert switches to a different signifier, while Two_Signal keeps ABA1 and
                    // sets bSignalAB instead.
                    if (abaMode == ABAMode.Invert)
                        readerSetup.bReader =
                            READERSETUP.Signifier.ABA1Invert;
                    else if (abaMode == ABAMode.Two_Signal)
                        readerSetup.bSignalAB = true;
                    readerSetup.bFormats = getCardFormats(
                        formatsDataSet, true, mode, name);
                    break;
                case ReaderType.Wiegand:
                    readerSetup.bReader = READERSETUP.Signifier.Wiegand1;
                    // Any nonzero WeigandMode sets the insert-reader flag.
                    readerSetup.bInsertReader = readerRow.WeigandMode != 0;
                    readerSetup.bFormats = getCardFormats(
                        formatsDataSet, false, mode, name);
                    break;
                default:
                    readerSetup.bReader = READERSETUP.Signifier.None;
                    break;
            }

            if (readerSetup.bEnableAuxilaryKeypad)
            {
                KEYPADSETUP keypadSetup = new KEYPADSETUP();

                keypadSetup.wSiteNumber = controllerObject.Config.Address;
                keypadSetup.bDeviceNumber = readerSetup.bDeviceNumber;
                keypadSetup.bReaderToggleMode =
                    readerRow.ReaderToggleMode;
                int cardOnlyID = readerRow.CardOnlyTimePeriod;
                int pinOnlyID = readerRow.PinOnlyTimePeriod;
                // Time period IDs from the row are translated to hardware time zone IDs through
                // timePeriodMap.
                keypadSetup.bTimezoneCardOnly =
                    timePeriodMap.TimePeroidID2HardwareID(cardOnlyID);
                keypadSetup.bTimezonePINOnly =
                    timePeriodMap.TimePeroidID2HardwareID(pinOnlyID);
                keypadSetup.wDevicePIN = (ushort)readerRow.DoorPin;

                // The keypad packet goes out before the reader packet when the keypad is enabled.
                await SendPacket(keypadSetup);
            }

            await SendPacket(readerSetup);

        }

        /// <summary>
        /// Returns one list of format codes per assigned card format, in dataset order, with one
        /// code per character of the format's pattern string. The same character can mean different
        /// codes depending on isMagnetic, and any character not listed maps to Fill.
        /// </summary>
        private List<List<READERSETUP.FormatChar>>
            getCardFormats(IList<DCDDoorCardFormat> formatsDataSet, bool isMagnetic, Mode mode, string name)
        {
            //the first layer is for formats
            //the seconds layer for bits inside a card
            List<List<READERSETUP.FormatChar>> readerFormats =
                new List<List<READERSETUP.FormatChar>>();

            foreach (DCDDoorCardFormat row in formatsDataSet)
            {
                List<READERSETUP.FormatChar> readerFormat =
                    new List<READERSETUP.FormatChar>();

                // The format is looked up in the communicator-wide map by its ID; a null entry
                // aborts the whole download with an error naming the mode and reader.
                CardFormatItem item =
                    DcdCommunicator.Instance.CardFormatMap[row.CardFormatID];
                if (item == null)
                {
                    throw new Exception(String.Format(
                        "Empty cardformat assigned to the {0} {1}",
                        mode.ToString(), name));
                }

                int facilityIDSize = item.FacilityIDSize;
                int userIDSize = item.UserIDSize;

                string formatStr = item.CardFormatString;

                // The pattern length decides how many codes this format gets, since every
                // character adds exactly one.
                foreach (char nextChar in formatStr)
                {
                    // Magnetic example: "#..-" becomes OddParity, OddData, OddData, EvenParity.
                    if (isMagnetic)
                    {
                        switch (nextChar)
                        {
                            case '#':
                                readerFormat.Add(
                                    READERSETUP.FormatChar.WiegandOddParity);
                                break;
                            case '-':
                                readerFormat.Add(
                                    READERSETUP.FormatChar.WiegandEvenParity);
                                break;
                            case '.':
                                readerFormat.Add(
                                    READERSETUP.FormatChar.WiegandOddData);
                                break;
                            default:
                                readerFormat.Add(
                                    READERSETUP.FormatChar.Fill);
                                break;
                        }
                    }
                    else
                    {
                        // Wiegand example: "eNNo" becomes EvenParity, Data, Data, OddParity, while
                        // '.' here means ignore rather than odd data.
                        switch (nextChar)
                        {

                            case 'o':
                                readerFormat.Add(
                                    READERSETUP.FormatChar.WiegandOddParity);
                                break;
                            case 'O':
                                readerFormat.Add(
                                    READERSETUP.FormatChar.WiegandOddData);
                                break;
                            case 'e':
                                readerFormat.Add(
                                    READERSETUP.FormatChar.WiegandEvenParity);
                                break;
                            case 'E':
                                readerFormat.Add(
                                    READERSETUP.FormatChar.WiegandEvenData);
                                break;
                            case 'N':
                                readerFormat.Add(
                                    READERSETUP.FormatChar.WiegandData);
                                break;
                            case '.':
                                readerFormat.Add(
                                    READERSETUP.FormatChar.WiegandIgnore);
                                break;
                            case 'B':
                                readerFormat.Add(
                                    READERSETUP.FormatChar.WiegandOddAndEvent);
                                break;
                            default:
                                readerFormat.Add(
                                    READERSETUP.FormatChar.Fill);
                                break;
                        }
                    }
                }

                // A format with an empty pattern string still adds an empty inner list.
                readerFormats.Add(readerFormat);
            }
            return readerFormats;

        }

    }
}
