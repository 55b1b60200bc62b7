/*
 * Describes one card stored on a controller. It includes the access level, number, facility code,
 * state, format sizes and PIN.
 */
using System;

namespace GalleLin.DataProvider.Models.MillenniumNet
{
    public class DCDCardsOnController
    {
        public Int32 AccessLevelID { get; set; }
        public Int32 CardID { get; set; }
        public Int64 CardNumber { get; set; }
        public Int16 FacilityCode { get; set; }
        public Int16 State { get; set; }
        public Int32 CardFormatID { get; set; }
        /// <summary>
        /// Format sizes are repeated on each row, so a card can be decoded without looking up its
        /// format.
        /// </summary>
        public Int16 FacilitySize { get; set; }
        public Int16 UserCodeSize { get; set; }
        public Int32 Pin { get; set; }
    }
}
