/*
 * Holds a pair of card counts: one from hardware and one from the database.
 */
using System;

namespace GalleLin.DataProvider.Models.MillenniumNet
{
    public class DashboardCards
    {
        public Int32 HardwareCards { get; set; }
        public Int32 DatabaseCards { get; set; }
    }
}
