/*
 * Declares the numeric codes for site anti-passback mode, remote relay mode and remote relay
 * device type, with Display names on some members for user-facing text.
 */
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace GalleLin.Common.DCD
{
    public enum SiteAntiPassbackMode : int
    {        
        [Display(Name = "Undefined")]
        Undefined = 0,
        [Display(Name = "Not Used")]
        NotUsed = 1,
        [Description("Paired")]
        [Display(Name = "Paired")]
        Paired = 2,
        [Description("Global")]
        [Display(Name = "Global")]
        Global = 3,
        /// <summary>
        /// Members from 4 up carry no Display or Description attribute, so only their member name
        /// is available as text, while Paired and Global carry both.
        /// </summary>
        FirstInFirstOut = 4,
        InterSite = 5,
        LockDownMode = 6,
        NoAntiPassback = 7,
    }
    
    public enum RcdRelayMode : int
    {        
        [Display(Name = "Supervisor")]
        Supervisor = 0,
        [Display(Name = "Time Release")]
        TimeRelease = 1,
        [Display(Name = "Time Activation")]
        TimeActivation = 2,
        [Display(Name = "Time Period Activation")]
        TimePeriodActivation = 3,
        [Display(Name = "Alarm Latch")]
        AlarmLatch = 4,
        [Display(Name = "First Event Activation")]
        FirstEventActivation = 5,
        [Display(Name = "First Event Release")]
        FirstEventRelease = 6,
        AssociateController = 7,
        LockDevice = 8,
        Operator = 9,
    }

    /// <summary>
    /// Numbering starts at 1, so default(RcdRelayDeviceType), which is 0, matches no named member.
    /// </summary>
    public enum RcdRelayDeviceType : int
    {
        Door = 1,
        Elevator = 2,
        Rcd = 3,
        Controller = 4,
        Floor = 5,
        Input_Point = 6,
    }
}
