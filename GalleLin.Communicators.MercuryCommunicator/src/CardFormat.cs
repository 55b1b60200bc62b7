/*
 * Describes one card format and sends it to a numbered formatter slot on a controller. The
 * constructor reads the format type from the card-format table and the bit layout from the
 * controller-specific table, both keyed by the same ID. Download chooses the argument layout by
 * type: HID-family formats fill the sensor layout in bit positions, magnetic formats fill the
 * digit layout, and any other type throws before a command is sent. Remove is static and clears a
 * slot by number without loading a format. Both throw InvalidOperationException when
 * Driver.Command returns null and mark the tag as a card-format result.
 */
using System;
using System.Linq;
using GalleLin.Common;
using GalleLin.Common.Mercury;
using GalleLin.DataProvider.Models.MillenniumNet;

namespace GalleLin.Communicators.MercuryCommunicator
{
    /// <summary>
    /// Loads one card format from two tables. Both rows must exist, or construction throws.
    /// </summary>
    internal sealed class CardFormat : ISystem
    {
        /// <summary>
        /// Comes from the card-format row, not the layout row, and decides which argument layout
        /// Download fills.
        /// </summary>
        public CardFormatType Characteristic { get; private set; }
        public string HIDFormatFile { get; private set; }
        public int DataLength { get; private set; }
        public Flag ReverseSwipeDuress { get; private set; }
        public string SampleDataString { get; private set; }
        /// <summary>
        /// The fieldNo given to the constructor; it is also the tag's ObjectID after Download.
        /// </summary>
        public int ID { get { return _ID; } }
        public int FacilityCode { get; private set; }
        public int IDOffset { get; private set; }
        /// <summary>
        /// Sent as the flags for both layouts. For HID formats bit 0x2 also drops the facility
        /// code.
        /// </summary>
        public int FlagByte { get; private set; }
        /// <summary>
        /// A bit count for HID formats and a minimum digit count for magnetic ones.
        /// </summary>
        public int MinBits { get; private set; }
        public int MaxBits { get; private set; }
        public int EvenParityLength { get; private set; }
        public int EvenParityStart { get; private set; }
        public int OddParityLength { get; private set; }
        public int OddParityStart { get; private set; }
        public int FacilityCodeLength { get; private set; }
        public int FacilityCodeStart { get; private set; }
        public int CardCodeLength { get; private set; }
        public int CardCodeStart { get; private set; }
        public int IssueCodeLength { get; private set; }
        public int IssueCodeStart { get; private set; }

        readonly int _ID;
        readonly MercuryMillenniumNet _sqlConn;

        /// <summary>
        /// fieldNo must be stored as _ID before _Load runs, since both queries use ID.
        /// </summary>
        public CardFormat(MercuryMillenniumNet sqlConn, int fieldNo)
        {
            _sqlConn = sqlConn;
            _ID = fieldNo;

            _Load();
        }

        /// <summary>
        /// The number is the controller's format slot and is separate from ID, which identifies the
        /// format in the database.
        /// </summary>
        public Tag Download(Controller controller, short number, Tag parentTag)
        {
            SCP_CMND command = new SCP_CMND();
            command.command = CommandType.CardFormatterCfg;
            command.cu.scp_cfmt.nScpID = controller.Scp;
            command.cu.scp_cfmt.number = number;
            // The offset goes out for every supported type.
            command.cu.scp_cfmt.offset = IDOffset;
            // HID variants are all sent as plain HID. Only the sensor or magstripe argument layout
            // differs by type.
            command.cu.scp_cfmt.function_id = Characteristic;

            switch (Characteristic)
            {
                case CardFormatType.HID:
                case CardFormatType.HIDBlackList:
                case CardFormatType.HIDSWING:
                    command.cu.scp_cfmt.function_id = CardFormatType.HID;

                    // Flag bit 0x2 means the facility code is ignored. The facility is then sent
                    // as -1, and the facility-code length below is sent as 0.
                    command.cu.scp_cfmt.facility = (FlagByte & 0x2) == 0 ? FacilityCode : -1;

                    command.cu.scp_cfmt.arg.sensor.flags = (short) FlagByte;
                    // HID uses MinBits as the exact bit count. MaxBits is sent only for magstripe,
                    // as a digit count.
                    command.cu.scp_cfmt.arg.sensor.bits = (short) MinBits;
                    command.cu.scp_cfmt.arg.sensor.pe_ln = (short)EvenParityLength;
                    command.cu.scp_cfmt.arg.sensor.pe_loc = (short)EvenParityStart;
                    command.cu.scp_cfmt.arg.sensor.po_ln = (short)OddParityLength;
                    command.cu.scp_cfmt.arg.sensor.po_loc = (short)OddParityStart;
                    // For example, FlagByte 3 gives 3 & 2 = 2, so facility -1 and length 0 are
                    // sent; FlagByte 1 gives 0, so the stored facility code and length are sent.
                    command.cu.scp_cfmt.arg.sensor.fc_ln = (short) ((FlagByte & 0x2) == 0 ? FacilityCodeLength : 0);
                    command.cu.scp_cfmt.arg.sensor.fc_loc = (short)FacilityCodeStart;
                    command.cu.scp_cfmt.arg.sensor.ch_ln = (short)CardCodeLength;
                    command.cu.scp_cfmt.arg.sensor.ch_loc = (short)CardCodeStart;
                    command.cu.scp_cfmt.arg.sensor.ic_ln = (short)IssueCodeLength;
                    command.cu.scp_cfmt.arg.sensor.ic_loc = (short)IssueCodeStart;

                    break;

                // The magnetic layout sets no facility and no parity fields, and function_id stays
                // Magnetic as set above.
                case CardFormatType.Magnetic:
                    command.cu.scp_cfmt.arg.mt2_acs.flags = (short) FlagByte;
                    command.cu.scp_cfmt.arg.mt2_acs.min_digits = (short)MinBits;
                    command.cu.scp_cfmt.arg.mt2_acs.max_digits = (short)MaxBits;
                    command.cu.scp_cfmt.arg.mt2_acs.fc_ln = (short)FacilityCodeLength;
                    command.cu.scp_cfmt.arg.mt2_acs.fc_loc = (short)FacilityCodeStart;
                    command.cu.scp_cfmt.arg.mt2_acs.ch_ln = (short)CardCodeLength;
                    command.cu.scp_cfmt.arg.mt2_acs.ch_loc = (short)CardCodeStart;
                    command.cu.scp_cfmt.arg.mt2_acs.ic_ln = (short)IssueCodeLength;
                    command.cu.scp_cfmt.arg.mt2_acs.ic_loc = (short)IssueCodeStart;

                    break;

                // Any other type throws NotSupportedException before Driver.Command is called, so
                // nothing reaches the controller.
                default:
                    throw new NotSupportedException(String.Format("CradFormat.CardFormat.Download(): cardtype {0} is not supported",
                        Characteristic.ToString()));
            }


            Tag tag = Driver.Command(ref command, controller.Scp, parentTag);

            if (tag == null)
            {
                throw new InvalidOperationException(String.Format("Download Card Format is failed. cardformat:{0}, number:{1}", ID, number));
            }

            // After a download the tag names the format ID; after Remove it names the slot number.
            tag.ObjectID = ID;
            tag.DeviceType = MercuryDeviceType.CardFormat;

            return tag;
        }

        /// <summary>
        /// Clearing a format slot sends facility -1, offset -1 and function 0. It gives no field
        /// layout.
        /// </summary>
        public static Tag Remove(Controller controller, short number, Tag parentTag)
        {
            // Static because clearing needs only the slot number, not a loaded format.
            SCP_CMND command = new SCP_CMND();
            command.command = CommandType.CardFormatterCfg;
            command.cu.scp_cfmt.nScpID = controller.Scp;
            command.cu.scp_cfmt.number = number;
            command.cu.scp_cfmt.facility = -1;
            command.cu.scp_cfmt.offset = -1;
            command.cu.scp_cfmt.function_id = 0;

            Tag tag = Driver.Command(ref command, controller.Scp, parentTag);

            if (tag == null)
            {
                throw new InvalidOperationException(String.Format("Remove Card Format is failed. number:{0}", number));
            }

            // Here ObjectID is the slot number, since no format ID is known.
            tag.ObjectID = number;
            tag.DeviceType = MercuryDeviceType.CardFormat;

            return tag;
        }

        private void _Load()
        {
            // Fully qualified because this class has the same name.
            GalleLin.DataProvider.Models.MillenniumNet.CardFormat fld = _sqlConn.CardFormats_GetList(ID).FirstOrDefault();
            // A second lookup with the same ID, in the controller-specific table that holds the
            // bit layout.
            MercuryCardFormat specfld = _sqlConn.MercuryCardFormats_GetList(ID).FirstOrDefault();

            if (specfld == null || fld == null)
            {
                throw new InvalidOperationException(String.Format("CardFormat.CardFormat._Load(): Cannot load cardformat {0} from table CardFormatField", ID));
            }

            FacilityCode = specfld.FacilityCode;
            IDOffset = specfld.IDOffset;
            // The type is the only value taken from the card-format row; every other field comes
            // from the layout row.
            Characteristic= Converter.ToEnum<CardFormatType>(fld.CardTypeID);
            FlagByte = specfld.FlagByte;
            MinBits = specfld.MinimumBits;
            MaxBits = specfld.MaximumBits;
            EvenParityLength = specfld.EvenParityLength;
            EvenParityStart = specfld.EvenParityStart;
            OddParityLength = specfld.OddParityLength;
            OddParityStart = specfld.OddParityStart;
            FacilityCodeLength = specfld.FacilityCodeLength;
            FacilityCodeStart = specfld.FacilityCodeStart;
            CardCodeLength = specfld.CardCodeLength;
            CardCodeStart = specfld.CardCodeStart;
            IssueCodeLength = specfld.IssueCodeLength;
            IssueCodeStart = specfld.IssueCodeStart;
        }
    }
}
