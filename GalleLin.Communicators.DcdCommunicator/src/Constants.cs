/*
 * Fixed numbers for the controller protocol: event counts and issue codes, inclusive first and
 * last addresses for doors, floors, boards and device kinds, timezone, holiday and vacation
 * limits, and buffer sizes. LogDetailEnum adds the flags that choose how much is logged.
 */
using System;

namespace GalleLin.Communicators.DcdCommunicator
{
    #region [Constants]
    /// <summary>
    /// Properties holding information about the SMRD protocol.
    /// </summary>
    static class Constants
    {
        #region IDs
        public const int LowSiteEvents = 33;
        public const int MidleSiteEvents = 35;
        public const int MaxSiteEvents = 64;
        public const int MinSendDeviceEvents = 32;
        public const int MaxSendDeviceEvents = 64;
        public const string ScuIssueMiddleEvents = "0U";
        public const string ScuIssueMaxEvents = "0V";
        public const string DcdIssueMaxEvents = "1C";
        public const string RcdIssueMaxEvents = "0F";

        /// <summary>
        /// Inclusive range of 0 to 99, which holds 100 door addresses.
        /// </summary>
        public const int FirstDoor = 0;
        public const int LastDoor = 99;

        public const int FirstFloor = 36;
        public const int LastFloor = 99;

        /// <summary>
        /// One above LastBoard, so board addresses 0 to 126 plus the site board give the 128
        /// addresses of MaxDevices.
        /// </summary>
        public const int SiteBoard = 127;
        public const int SiteBoardLink = 128;
        public const int FirstBoard = 0;
        public const int LastBoard = 126;

        public const int InvalidBoard = 255;
        public const int NumRelaysPerDoor = 2;

        public const int TAG_TYPE_RCD = 5;
        public const int FirstRcd = 100;
        public const int LastRcd = 109;
        /// <summary>
        /// Derived as 109 - 100 + 1 = 10 RCD addresses.
        /// </summary>
        public const int NumRcds = (LastRcd - FirstRcd + 1);

        public const int FirstERcd = 117;
        public const int LastERcd = 126;
        public const int NumERcds = 20;

        public const int NumRelaysPerRcd = 8;

        public const int NumRelaysPerERcd = 4;

        /// <summary>
        /// The range 110 to 116 spans 7 addresses, the value of NumEcusV2.
        /// </summary>
        public const int FirstEcu = 110;
        public const int LastEcu = 116;
        public const int NumEcus = 4;
        public const int NumEcusV2 = 7;
        public const int NumEEcus = 25;
        public const int NumEcuRelays = 16;
        public const int NumEEcuRelays = 4;
        public const int NumNetEcuRelays = 100;

        public const int FirstEcd = 190;
        public const int FirstEEcd = 90;

        public const int NumEcds = 10;
        /// <summary>
        /// FirstEcd + NumEcds - 1 = 190 + 10 - 1 = 199.
        /// </summary>
        public const int LastEcd = 199;
        public const int NumEEcds = 25;
        public const int LastEEcd = 214;
        public const int MaxDevices = 128;

        public const int MaxTimezones = 200;
        public const int MaxSendTimezoneIntervals = 4;
        /// <summary>
        /// Always and Never are the byte values 0 and 255, the two ends of the byte range.
        /// </summary>
        public const byte Always = 0;
        public const byte Never = 255;

        public const int MaxHolidays = 20;
        public const int MaxVacations = 8;
        #endregion
        #region Formats
        public const int ReadersetupFormatSize = 256;

        #endregion
        #region Events
        public const int DoorMaxAlarms = 7;
        public const int EcuMaxAlarms = 4;

        #endregion
    }
    #endregion

    /// <summary>
    /// Values combine as bits. Full = 3 sets Command together with bit value 2, which has no name
    /// of its own. All = 31 covers bits 1 to 16 but leaves out Time (32).
    /// </summary>
    [Flags]
    public enum LogDetailEnum
    {
        None = 0,
        Command = 1,
        Full = 3,
        HiBit = 4,
        CheckPathThru = 8,
        EmptyHistory = 16,
        Time = 32,
        All = 31,
    }
}
