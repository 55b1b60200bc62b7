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
        Default,
        Door,
        DoorController,
        ElevatorController,
        FLOOR,
        FaceRecognition,
        Floor,
        Gate,
        Group,
        Input,
        Inputes,
        Lock,
        MD,
        MercuryController,
        MercuryControllerHoliday,
        MercuryControllerTimeZone,
        MercuryDoor,
        MxAccessControl,
        None,
        NotDefined,
        NotSet,
        ObjectGroup,
        Output,
        Panel,
        Pojector,
        RCD,
        RCDGROUP,
        Range,
        Reader,
        RelayOutput,
        Server,
        Site,
        System,
        Unknown,
        User,
        Users,
        Virtual,
    }
}
