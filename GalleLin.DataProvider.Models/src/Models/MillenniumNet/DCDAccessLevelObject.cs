/*
 * Describes one object covered by an access level at a site. It records the object's type, time
 * period, reader type, keypad flag and card format, with an update time and a row number.
 */
using System;
using GalleLin.Common;
using GalleLin.Common.DCD;

namespace GalleLin.DataProvider.Models.MillenniumNet
{
    public class DCDAccessLevelObject
    {
        public Int32 AccessLevelID { get; set; }
        public Int32 SiteID { get; set; }
        public Int32 ObjectID { get; set; }
        public ObjectType ObjectTypeID { get; set; }
        public DateTime DateUpdate { get; set; }
        public Int32 TimePeriodID { get; set; }
        public ReaderType ReaderType { get; set; }
        public Boolean KeyPadEnabled { get; set; }
        public Int32 CardFormatID { get; set; }
        /// <summary>
        /// RowNumber is a plain integer set by whatever query fills the object.
        /// </summary>
        public Int32 RowNumber { get; set; }
    }
}
