/*
 * Row for an anti-passback fault: an employee's two punch times, with IsIn defaulting to true.
 */
using System;

namespace GalleLin.ReportCommon.Models
{
    public class MusterTracAntiPassbackFault
    {
        public bool IsIn { get; set; } = true;

        public MusterTracAntiPassbackFault() { }

        public string EmployeeID { get; set; }
        public string Name { get; set; }
        public DateTime FirstPunchDateTime { get; set; }
        public DateTime SecondPunchDateTime { get; set; }
    }
}
