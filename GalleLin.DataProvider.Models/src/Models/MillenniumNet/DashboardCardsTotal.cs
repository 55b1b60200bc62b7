/*
 * Holds hardware and database card counts for one global hardware type.
 */
using System;
using GalleLin.Common;

namespace GalleLin.DataProvider.Models.MillenniumNet
{
    public class DashboardCardsTotal
    {
        public GlobalHardwareType GlobalObjectTypeID { get; set; }
        public Int32 HardwareCards { get; set; }
        public Int32 DatabaseCards { get; set; }
    }
}
