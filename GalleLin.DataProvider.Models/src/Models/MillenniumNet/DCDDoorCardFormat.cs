/*
 * Links a door to a card format, with a Byte row number (0–255).
 */
using System;

namespace GalleLin.DataProvider.Models.MillenniumNet
{
    public class DCDDoorCardFormat
    {
        public Int32 DoorID { get; set; }
        public Int32 CardFormatID { get; set; }
        public Byte RowNumber { get; set; }
    }
}
