/*
 * One elevator's status row for reports, adding display and connection fields to BaseHardwareClass
 * and sorting by the inherited Name.
 */
using System;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.ClientCommon.WebServiceModels.DCD;
using GalleLin.ClientCommon.WebServiceModels.History;
using GalleLin.ClientCommon.WebServiceModels.Maps;
using GalleLin.Common;
using GalleLin.Common.DCD;

namespace GalleLin.ReportCommon.Models
{
    /// <summary>
    /// Status row for an elevator, ordered by Name with the same culture-based comparison as
    /// DoorStatus.
    /// </summary>
    public class ElevatorStatus : BaseHardwareClass, IComparable<ElevatorStatus>
    {
        public int ClientId { get; set; }
        public string IconColor { get; set; }
        public string Status { get; set; }
        public bool IsChecked { get; set; }
        public bool bStatus { get; set; }
        /// <summary>
        /// A byte, so the address is limited to 0–255.
        /// </summary>
        public byte Address { get; set; }
        public bool Online { get; set; }
        public int CompareTo(ElevatorStatus other)
        {
            // A null other, or a null Name on this row, throws. A non-null Name sorts after
            // another row whose Name is null.
            return Name.CompareTo(other.Name);
        }
    }
}
