/*
 * Loads one controller's readers from the database and turns each into SCP reader configuration
 * commands. Readers queries the controller's reader list and builds one Reader per row. Each
 * Reader loads its own row, then derives its card data format flags from its technology row,
 * collects its card format IDs and maps its keypad setting to an access control reader mode.
 * Download and the static Remove each send one ReaderCfg command through Driver.Command under a
 * parent tag, throw on a null tag and mark the returned tag with an object ID and the Reader
 * device type.
 */
using System.Collections.Generic;

using GalleLin.Common;
using GalleLin.Common.Mercury;
using DataProvider = GalleLin.DataProvider;
using Microsoft.Extensions.Logging;

namespace GalleLin.Communicators.MercuryCommunicator
{
    /// <summary>
    /// Holds the readers of one controller, filled once by the constructor; nothing in this class
    /// reloads the list afterwards.
    /// </summary>
    internal sealed class Readers
    {
        private readonly Controller _controller;
        public int ControllerID { get => _controller.ID; }
        public IEnumerable<Reader> Fields { get => _list; }
        public int Count { get => _list.Count; }
        /// <summary>
        /// Linear search by ID that returns null when no reader matches, which is what IsExist
        /// tests for.
        /// </summary>
        public Reader this[int id] => _list.Find(reader => { if (reader.ID == id) return true; return false; });

        private List<Reader> _list = [];

        public Readers(Controller controller)
        {
            _controller = controller;
            _Load();
        }

        public bool IsExist(int id) => this[id] != null;

        /// <summary>
        /// Each Reader constructor runs several more queries: the reader row, its technology and
        /// its card formats.
        /// </summary>
        private void _Load()
        {
            _list.Clear();
            // If any one Reader fails to load, the exception leaves this loop and the Readers
            // constructor, so one bad row stops the whole collection from being built.
            foreach (var current in _controller.SqlConn.MercuryReaders_GetList(null, _controller.ID))
                _list.Add(new Reader(_controller, current.ID));
        }
    }

    internal sealed class Reader : IHardware
    {
        private readonly int _ID;
        private readonly Controller _controller;

        /// <summary>
        /// Card format IDs in the order the query returns them, one entry per row; _LoadCardFormats
        /// clears the list before filling it.
        /// </summary>
        private List<int> _listCardFormats = [];
        /// <summary>
        /// The logger's category is the Readers collection type, not Reader.
        /// </summary>
        private readonly ILogger<Readers> _logger = CommunicatorSettings.Default.GetLogger<Readers>();

        #region Properties

        /// <summary>
        /// Channel and sio combined, 32 sio per channel: channel 2, sio 1 is stored as 65.
        /// </summary>
        public short Sio { get; private set; }
        public short Number { get; private set; }
        public MRModel Type { get; private set; }
        public int TechnologyID { get; private set; }
        public CardDataFormat CardDataFormat { get; private set; }
        public KeyPadType KeyPad { get; private set; }
        public OfflineReaderMode OfflineMode { get; private set; }
        public KeypadSettings PinRequired { get; private set; }
        public Flag PinOnly { get; private set; }
        public int PinTimePeriodID { get; private set; }
        public ACRMode Mode { get; private set; }
        public Flag Online { get; private set; }
        /// <summary>
        /// The full address from the reader row; Number, Sio and Type are all taken from it in
        /// _Load.
        /// </summary>
        public DeviceAddress Address { get; private set; }
        public IEnumerable<int> CardFormats => _listCardFormats;

        #endregion

        #region Interface IHardware implementations

        public int ID { get => _ID; }
        public int ControllerID { get => _controller.ID; }
        public short Scp { get => _controller.Scp; }
        public bool IsOnline { get => Online == Flag.On; }

        #endregion

        /// <summary>
        /// Loading happens at once, so the constructor throws when the reader row is missing.
        /// </summary>
        public Reader(Controller controller, int readerID)
        {
            _controller = controller;
            _ID = readerID;

            _Load();
        }

        /// <summary>
        /// Only the format, keypad and LED mode are sent. Mode, offline mode and card formats are
        /// loaded but not part of this command.
        /// </summary>
        public Tag Download(Tag parentTag)
        {
            // A null parent throws before any command is built or sent.
            if (parentTag == null)
            {
                throw new NullReferenceException("Reader.Reader.Download(): parentTag is null");
            }

            SCP_CMND cmnd = new SCP_CMND();
            cmnd.command = CommandType.ReaderCfg;
            cmnd.cu.rdr.scp_number = Scp;
            cmnd.cu.rdr.sio_number = Sio;
            cmnd.cu.rdr.reader = Number;
            // Download always sends the BICOLOR LED mode, while Remove sends None.
            cmnd.cu.rdr.led_drive_mode = LedDriverMode.BICOLOR;
            // The flag set built by _LoadCardDataFormat, for example D1D0 with ZTRIM gives 0x01 |
            // 0x02 = 0x03.
            cmnd.cu.rdr.dt_fmt = CardDataFormat;

            KeyPadMode keypad_mode = KeyPadMode.NONE;
            // MR50 and both MRX1 and MRXF1 share a mode with another type. An unlisted keypad is
            // logged and sent as NONE rather than failing the download.
            switch (KeyPad)
            {
                case KeyPadType.MR50:
                    keypad_mode = KeyPadMode.NONE;
                    break;
                case KeyPadType.MR20_Tamper:
                    keypad_mode = KeyPadMode.MR20;
                    break;
                case KeyPadType.MR20_NoTamper:
                    keypad_mode = KeyPadMode.MR20NT;
                    break;
                case KeyPadType.HID:
                    keypad_mode = KeyPadMode.HID;
                    break;
                case KeyPadType.Indala:
                    keypad_mode = KeyPadMode.INDALA;
                    break;
                case KeyPadType.None:
                    keypad_mode = KeyPadMode.NONE;
                    break;
                case KeyPadType.MRX1:
                    keypad_mode = KeyPadMode.OEMX1;
                    break;
                case KeyPadType.MRXF1:
                    keypad_mode = KeyPadMode.OEMX1;
                    break;
                default:
                    keypad_mode = KeyPadMode.NONE;
                    _logger.LogError("Reader.Rader.Download(): unknown KeyPad {0}", KeyPad);
                    break;
            }
            cmnd.cu.rdr.keypad_mode = keypad_mode;

            // The command goes under parentTag, so it runs in order after the parent's command.
            Tag tag = Driver.Command(ref cmnd, Scp, parentTag);


            if (tag == null)
            {
                throw new InvalidOperationException(string.Format("Reader.Reader.Download(): Download Reader is failed. controller:{0}, reader:{1}, number:{2}",
                                                        _controller.ID, ID, Number));
            }

            // Download tags carry the database ID of the reader, while Remove tags carry the
            // reader number.
            tag.ObjectID = ID;
            tag.DeviceType = MercuryDeviceType.Reader;

            return tag;
        }

        /// <summary>
        /// Unlike Output.Remove, there is no null check here, so a null controller fails on its
        /// first use.
        /// </summary>
        static public Tag Remove(Controller controller, short channel, short sio, short number, Tag parentTag)
        {
            // The same ReaderCfg command as Download, with the format, keypad and LED fields all
            // set to their None values.
            SCP_CMND cmnd = new SCP_CMND();
            cmnd.command = CommandType.ReaderCfg;
            cmnd.cu.rdr.scp_number = controller.Scp;
            // Channel and sio are packed the same way as in _Load, 32 sio per channel.
            cmnd.cu.rdr.sio_number = (short)(sio + 32 * channel);
            cmnd.cu.rdr.reader = number;
            cmnd.cu.rdr.dt_fmt = CardDataFormat.None;
            cmnd.cu.rdr.keypad_mode = KeyPadMode.NONE;
            cmnd.cu.rdr.led_drive_mode = LedDriverMode.None;

            Tag tag = Driver.Command(ref cmnd, controller.Scp, parentTag);

            if (tag == null)
            {
                throw new InvalidOperationException(string.Format("Reader.Reader.Remove():Remove Reader is failed. controller:{0}, sio:{1}, number:{2}",
                                                        controller.ID, sio, number));
            }

            // The reader number stands in as the object ID because Remove reads no database row.
            tag.ObjectID = number;
            tag.DeviceType = MercuryDeviceType.Reader;

            return tag;
        }

        private void _Load()
        {
            // FirstOrDefault gives null when no row has this ID, which the next check turns into
            // an exception.
            var mercuryReader = _controller.SqlConn.MercuryReaders_GetList(ID).FirstOrDefault();

            if (mercuryReader == null)
                throw new InvalidOperationException(string.Format("Reader.Reader._Load(): Reader {0} is not found", ID));

            // The address decides both the command fields and the reader model held in Type.
            Address = new DeviceAddress(mercuryReader);
            Number = Address.Number;
            Sio = (short)(Address.Sio + 32 * Address.Channel);
            Type = Address.Type;
            Online = Converter.ToEnum<Flag>(mercuryReader.OnLine);
            TechnologyID = mercuryReader.ReaderTechnologyID;
            KeyPad = Converter.ToEnum<KeyPadType>(mercuryReader.KeyPadType);
            OfflineMode = Converter.ToEnum<OfflineReaderMode>(mercuryReader.OfflineReaderMode);
            PinRequired = Converter.ToEnum<KeypadSettings>(mercuryReader.KeypadSettings);
            PinTimePeriodID = mercuryReader.PinTimePeriodID;

            // Order matters: _LoadAcrMode reads PinRequired, which is set above, and
            // _LoadCardDataFormat reads TechnologyID.
            _LoadCardDataFormat();
            _LoadCardFormats();
            _LoadAcrMode();
        }
        
        /// <summary>
        /// Starts from None and ORs in one flag per set column. An unknown technology leaves None
        /// rather than throwing.
        /// </summary>
        private void _LoadCardDataFormat()
        {
            CardDataFormat = CardDataFormat.None;

            // The technology is looked up by the TechnologyID set in _Load. For example, a row
            // with D1D0 and BIDIR set gives 0x01 | 0x08 = 0x09.
            var readerTechnology = _controller.SqlConn.MercuryReaderTechnologies_GetList(TechnologyID).FirstOrDefault();

            if (readerTechnology == null)
                return;

            if (readerTechnology.D1D0)
                CardDataFormat |= CardDataFormat.D1D0;
            if (readerTechnology.ZTRIM)
                CardDataFormat |= CardDataFormat.ZTRIM;
            if (readerTechnology.T2FMT)
                CardDataFormat |= CardDataFormat.T2FMT;
            if (readerTechnology.BIDIR)
                CardDataFormat |= CardDataFormat.BIDIR;
            if (readerTechnology.NRTHRN)
                CardDataFormat |= CardDataFormat.NRTHRN;
            if (readerTechnology.CASIF2F)
                CardDataFormat |= CardDataFormat.CASIF2F;
        }

        private void _LoadCardFormats()
        {
            // Clearing first keeps a second call from adding the same IDs twice.
            _listCardFormats.Clear();

            int id;
            // Only the CardFormatID of each row is kept.
            foreach (var current in _controller.SqlConn.MercuryReaderCardFormats_GetList(ID))
            {
                id = current.CardFormatID;
                _listCardFormats.Add(id);
            }
        }

        /// <summary>
        /// Any unmapped keypad setting leaves Mode as Disable and only logs, so a bad row disables
        /// the reader mode.
        /// </summary>
        private void _LoadAcrMode()
        {
            // Disable stays only when the switch finds no matching case; for example,
            // Card_and_PIN_is_required gives CardAndPIN.
            Mode = ACRMode.Disable;

            switch (PinRequired)
            {
                case KeypadSettings.None_or_PIN_is_not_required:
                    Mode = ACRMode.CardOnly; break;
                case KeypadSettings.PIN_only_is_required:
                    Mode = ACRMode.PINOnly; break;
                case KeypadSettings.Card_or_PIN_is_required:
                    Mode = ACRMode.CardOrPIN; break;
                case KeypadSettings.Card_and_PIN_is_required:
                    Mode = ACRMode.CardAndPIN; break;
                default:
                    // The log names both the unmapped setting and the reader ID, so the row can be
                    // found.
                    _logger.LogError("Reader.Reader._LoadAcrMode(): unknown PinRequired {0} in reader {1}", PinRequired.ToString(), ID);
                    break;
            }
        }
    }
}
