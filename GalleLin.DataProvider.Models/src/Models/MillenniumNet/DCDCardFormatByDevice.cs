/*
 * Gives a device's facility size, user code size, card format ID and card type, using 16-bit size
 * fields.
 */
using System;
using GalleLin.Common;

namespace GalleLin.DataProvider.Models.MillenniumNet
{
    public class DCDCardFormatByDevice
    {
        public Int16 FacilitySize { get; set; }
        public Int16 UserCodeSize { get; set; }
        public Int32 CardFormatID { get; set; }
        public CardFormatType CardTypeID { get; set; }
    }
}
