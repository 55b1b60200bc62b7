/*
 * Numbers alarm states with explicit int values; only members 0 to 7 carry a Display name for
 * user-facing text, members from 8 up have none, and the values 9, 14 and 16 are unused.
 */
using System.ComponentModel.DataAnnotations;


namespace GalleLin.Common
{
    public enum AlarmState : int
    {
        [Display(Name = "Unknown")]
        Unknown = 0,
        [Display(Name = "Active")]
        Active = 1,
        [Display(Name = "Acked/Triggered")]
        AckedTriggered = 2,
        [Display(Name = "Not Acked/Reset")]
        NotAckedReset = 3,
        [Display(Name = "Acked/Reset")]
        AckedReset = 4,
        [Display(Name = "Clear")]
        Clear = 5,
        [Display(Name = "Clear/Ack Timeout")]
        ClearAckTimeout = 6,
        [Display(Name = "Error")]
        Error = 7,
        Acknowledcged = 8,
        Closed = 10,
        Deleted = 11,
        Disabled = 12,
        Lost = 13,
        Nothing = 15,
        Ready = 17,
        Timeout = 18,
        Verified = 19,
    }
}
