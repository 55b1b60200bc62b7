/*
 * Lists event viewer filter categories, numbered implicitly from 0 in declaration order. Only the
 * first fourteen members carry Display names.
 */
using System.ComponentModel.DataAnnotations;

namespace GalleLin.Common
{
    /// <summary>
    /// Specifies category of events which can be displayed in the event viewer
    /// </summary>
    public enum FilterCategory
    {
        [Display(Name = "All")]
        AllEvents,
        [Display(Name = "Controllers")]
        Controller,
        [Display(Name = "Doors")]
        Door,
        [Display(Name = "Readers")]
        Reader,
        [Display(Name = "Elevators")]
        Elevator,
        [Display(Name = "Outputs")]
        Output,
        [Display(Name = "Inputs")]
        Input,
        [Display(Name = "RCDs")]
        RCD,
        [Display(Name = "Elevator Cars")]
        ElevatorCar,
        [Display(Name = "Cardholders")]
        Cardholder,
        [Display(Name = "Operators")]
        Operator,
        [Display(Name = "System")]
        System,
        [Display(Name = "Audit Events")]
        AuditEvent,
        [Display(Name = "Floors")]
        Floor,
        /// <summary>
        /// Values follow position, so inserting a member above this point shifts every later
        /// number. If these numbers are stored or sent, add new members only at the end.
        /// </summary>
        AccessLevel,
        All,
        All_System,
        Any,
        Card,
        CardholderAccessDenied,
        CardholderAccessGranted,
        CardholderAccessReport,
        CardholderStatistics,
        CardholderVerifyLPR,
        CardholdersVisitors,
        CctvCamera,
        CompanySessionLog,
        Credentials,
        DCDElevatorCarFloor,
        DCDFloors,
        DeviceEventLog,
        DeviceGroup,
        ElevatorGroup,
        Elevator_Drivers_Actions,
        GuestActivityLog,
        History,
        LockedById,
        NoFilter,
        None,
        Relay,
        VisitorVisitReport,
        VisitorVisitorReport,
    }
}
