/*
 * Numbers the kinds of global hardware component, first by declaration order and then by explicit
 * values, with Display names only on the plural group entries Controllers through BoschIntrusion.
 * Singular and plural forms, such as Doors 2 and Door 30, are distinct values.
 */
using System.ComponentModel.DataAnnotations;

namespace GalleLin.Common
{
    /// <summary>
    /// Specifies new type of global hardware component 
    /// </summary>
    public enum GlobalHardwareType
    {
        Undefined,
        [Display(Name = "Controllers")]
        Controllers,
        [Display(Name = "Doors")]
        Doors,
        [Display(Name = "Elevators")]
        Elevators,
        [Display(Name = "Readers")]
        Readers,
        [Display(Name = "Inputs")]
        Inputs,
        [Display(Name = "Outputs")]
        Outputs,
        [Display(Name = "Floors")]
        Floors,
        [Display(Name = "Cardholders")]
        Cardholders,
        [Display(Name = "RCDs")]
        RCDs,
        [Display(Name = "Elevator Cars")]
        ElevatorCars,
        [Display(Name = "Groups")]
        Groups,
        [Display(Name = "DMP")]
        DMP,
        [Display(Name = "2N Intercom")]
        Intercom2N,
        [Display(Name = "Pims")]
        Pims,
        [Display(Name = "Bosch Intrusion")]
        BoschIntrusion,
        /// <summary>
        /// Still numbered by position: ACCESS_Events is 16 and Dashboard 28, so inserting a member
        /// above Door renumbers these.
        /// </summary>
        ACCESS_Events,
        AccessControl,
        AccessGroup,
        All,
        Area,
        Camera,
        Card,
        CctvCamera,
        DCDKone,
        DCD_Cabin,
        DCD_manual_relay,
        DMPSystems,
        Dashboard,
        /// <summary>
        /// Explicit numbering starts here, leaving 29 unused and skipping 39, 42, 45, 48 and 55 on
        /// the way to Virtual at 65.
        /// </summary>
        Door = 30,
        DoorController = 31,
        ElevatorController = 32,
        /// <summary>
        /// FLOOR 33 and Floor 35 differ only in case, so a case-insensitive parse of that name
        /// cannot tell them apart.
        /// </summary>
        FLOOR = 33,
        FaceRecognition = 34,
        Floor = 35,
        Gate = 36,
        Group = 37,
        Input = 38,
        Lock = 40,
        MD = 41,
        MercuryControllerHoliday = 43,
        MercuryControllerTimeZone = 44,
        MxAccessControl = 46,
        None = 47,
        NotSet = 49,
        ObjectGroup = 50,
        Output = 51,
        Panel = 52,
        Pojector = 53,
        RCD = 54,
        Range = 56,
        Reader = 57,
        RelayOutput = 58,
        Server = 59,
        Site = 60,
        System = 61,
        Unknown = 62,
        User = 63,
        Users = 64,
        Virtual = 65,
    }
}
