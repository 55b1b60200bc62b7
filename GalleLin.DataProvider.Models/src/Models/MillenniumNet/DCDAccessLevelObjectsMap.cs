/*
 * Maps a site object to an access level and group. It carries the reader type, the card format
 * with its format number, the keypad flag, the time period and the update time.
 */
using System;
using GalleLin.Common;
using GalleLin.Common.DCD;

namespace GalleLin.DataProvider.Models.MillenniumNet
{
    public class DCDAccessLevelObjectsMap
    {
        public Int32 SiteID { get; set; }
        public Int32 ObjectID { get; set; }
        public ObjectType ObjectTypeID { get; set; }
        public Int32 AccessLevelID { get; set; }
        public Int32 GroupID { get; set; }
        public ReaderType ReaderType { get; set; }
        public Int32 CardFormatID { get; set; }
        /// <summary>
        /// FormatNumber is a Byte here, while DCDAccessLevelsMap holds it as Int32.
        /// </summary>
        public Byte FormatNumber { get; set; }
        public Boolean KeyPadEnabled { get; set; }
        public Int32 TimePeriodID { get; set; }
        public DateTime DateUpdate { get; set; }
    }
}
