/*
 * Records which access-level entries apply to a controller. Each entry is a combination of access
 * level, object, time period, reader technology and card format, plus its state, PIN requirement
 * and format number.
 */
using System;
using System.ComponentModel.DataAnnotations;
using GalleLin.Common;
using GalleLin.Common.DCD;

namespace GalleLin.DataProvider.Models.MillenniumNet
{
    public class DCDAccessLevelsMap
    {
        /// <summary>
        /// Seven properties carry Key and together identify a row. State, PinRequired and
        /// FormatNumber are the only non-key values.
        /// </summary>
        [Key]
        public Int32 ControllerID { get; set; }
        public Int32 State { get; set; }
        [Key]
        public Int32 AccessLevelID { get; set; }
        [Key]
        public Int32 ObjectID { get; set; }
        [Key]
        public ObjectType ObjectTypeID { get; set; }
        [Key]
        public Int32 TimePeriodID { get; set; }
        [Key]
        public ReaderType ReaderTechnologyID { get; set; }
        public Boolean PinRequired { get; set; }
        [Key]
        public Int32 CardFormatID { get; set; }
        public Int32 FormatNumber { get; set; }
    }
}
