/*
 * Gives each kind of event state the program tracks a fixed integer, and attaches the facts about
 * that kind to the member as attributes. These are display text through System.ComponentModel's
 * Description, the object kind it belongs to, two values for the event grid, the hardware family,
 * and marker attributes for download status and optional features. The enum holds only the
 * numbers, so code that needs one of those facts has to read the attribute from the member by
 * reflection. Members are grouped by hardware family, but a family's values are not always
 * contiguous, and the final run of members carries no attributes.
 */
using System;

namespace GalleLin.Common
{
    /// <summary>
    /// With no base type given, the enum is backed by int. Every member spells out its value, so
    /// reordering members in the source changes nothing, while editing a value changes which name a
    /// cast or parsed integer maps to. Values run 0 to 129, then 137, 152 to 154, 162, 179 and 192
    /// to 245. Casting an integer from a gap such as 130 gives an unnamed value: Enum.IsDefined
    /// returns false for it and ToString returns its digits.
    /// </summary>
    public enum EventStateIDs
    {
        /// <summary>
        /// Zero is what default(EventStateIDs) and an uninitialised field of this type hold, so a
        /// value that was never set lands here. It carries no attributes, so a reflection lookup of
        /// Description, ObjectType or any of the others on it finds nothing.
        /// </summary>
        Undefined = 0,
        /// <summary>
        /// DownloadStatus is a marker with no arguments, and exactly five members carry it: this
        /// one, AssaAbloyControllerDownloadStatus (42), VingCardControllerDownloadStatus (56),
        /// SaltoControllerDownloadStatus (60) and AllegionSiteDownloadStatus (80). Selecting
        /// members by this attribute yields those five, and a name containing Download does not by
        /// itself put a member in that set.
        /// </summary>
        [System.ComponentModel.Description(@"DCD Download Status")]
        [ObjectType(ObjectType.DCDSite)]
        [EventGridColor(0xC0C0C0, 0xFF)]
        [HardwareType(HardwareType.DCD)]
        [DownloadStatus]
        DCDSiteDownloadStatus = 1,
        /// <summary>
        /// The site members share ObjectType.DCDSite and HardwareType.DCD, but their EventGridColor
        /// arguments differ. This one repeats the pair used by DCDSiteDownloadStatus, while
        /// communication and tamper take 0xFFFF and 0x0. Copying a neighbour's attributes when
        /// adding a member can therefore change what it gets in the event grid.
        /// </summary>
        [System.ComponentModel.Description(@"DCD Site Control Status")]
        [ObjectType(ObjectType.DCDSite)]
        [EventGridColor(0xC0C0C0, 0xFF)]
        [HardwareType(HardwareType.DCD)]
        DCDSiteControlStatus = 2,
        [System.ComponentModel.Description(@"DCD Site Communication Status")]
        [ObjectType(ObjectType.DCDSite)]
        [EventGridColor(0xFFFF, 0x0)]
        [HardwareType(HardwareType.DCD)]
        DCDSiteCommunicationStatus = 3,
        [System.ComponentModel.Description(@"DCD Site Tamper Status")]
        [ObjectType(ObjectType.DCDSite)]
        [EventGridColor(0xFFFF, 0x0)]
        [HardwareType(HardwareType.DCD)]
        DCDSiteTamperStatus = 4,
        /// <summary>
        /// The door members from 5 to 11 are keyed to ObjectType.DCDDoor. The door toggle status
        /// joins them later at 40, so the door set is not a numeric range and is found through the
        /// ObjectType attribute instead.
        /// </summary>
        [System.ComponentModel.Description(@"DCD Door Status")]
        [ObjectType(ObjectType.DCDDoor)]
        [EventGridColor(0xFFFF, 0x0)]
        [HardwareType(HardwareType.DCD)]
        DCDDoorStatus = 5,
        [System.ComponentModel.Description(@"DCD Door Control Status")]
        [ObjectType(ObjectType.DCDDoor)]
        [EventGridColor(0xC0C0C0, 0xFF)]
        [HardwareType(HardwareType.DCD)]
        DCDDoorControlStatus = 6,
        [System.ComponentModel.Description(@"DCD Door Open Status")]
        [ObjectType(ObjectType.DCDDoor)]
        [EventGridColor(0xFFFF, 0x0)]
        [HardwareType(HardwareType.DCD)]
        DCDDoorOpenStatus = 7,
        [System.ComponentModel.Description(@"DCD Door Communication Status")]
        [ObjectType(ObjectType.DCDDoor)]
        [EventGridColor(0xC0C0C0, 0x0)]
        [HardwareType(HardwareType.DCD)]
        DCDDoorCommunicationStatus = 8,
        [System.ComponentModel.Description(@"DCD Door Tamper Status")]
        [ObjectType(ObjectType.DCDDoor)]
        [EventGridColor(0xFFFF, 0x0)]
        [HardwareType(HardwareType.DCD)]
        DCDDoorTamperStatus = 9,
        [System.ComponentModel.Description(@"DCD Door Bypass Status")]
        [ObjectType(ObjectType.DCDDoor)]
        [EventGridColor(0xFFFF, 0x0)]
        [HardwareType(HardwareType.DCD)]
        DCDDoorBypassStatus = 10,
        /// <summary>
        /// This is the first DCD member without an EventGridColor. From here through
        /// DCDElevatorCarBypassStatus (27), only DCDDoorAlarmStatus and DCDElevatorAlarmStatus
        /// carry one, so any code that reads that attribute has to handle its absence.
        /// </summary>
        [System.ComponentModel.Description(@"DCD Door Secure Mode Status")]
        [ObjectType(ObjectType.DCDDoor)]
        [HardwareType(HardwareType.DCD)]
        DCDDoorSecurityMode = 11,
        /// <summary>
        /// Door alarms and elevator alarms get ObjectType values of their own rather than DCDDoor
        /// or DCDElevator. Their control statuses sit apart at 36 and 37 with the same object
        /// types.
        /// </summary>
        [System.ComponentModel.Description(@"DCD Door Alarm Status")]
        [ObjectType(ObjectType.DCDDoorAlarm)]
        [EventGridColor(0xFFFF, 0x0)]
        [HardwareType(HardwareType.DCD)]
        DCDDoorAlarmStatus = 12,
        [System.ComponentModel.Description(@"DCD Elevator Alarm Status")]
        [ObjectType(ObjectType.DCDElevatorAlarm)]
        [EventGridColor(0xFFFF, 0x0)]
        [HardwareType(HardwareType.DCD)]
        DCDElevatorAlarmStatus = 13,
        /// <summary>
        /// The Rcd itself (14 to 16) and its relay (17, 18) use two different object types under
        /// one hardware family. Grouping by ObjectType splits them, while grouping by HardwareType
        /// keeps them together.
        /// </summary>
        [System.ComponentModel.Description(@"DCD Rcd Status")]
        [ObjectType(ObjectType.DCDRcd)]
        [HardwareType(HardwareType.DCD)]
        DCDRcdStatus = 14,
        [System.ComponentModel.Description(@"DCD Rcd Communication Status")]
        [ObjectType(ObjectType.DCDRcd)]
        [HardwareType(HardwareType.DCD)]
        DCDRcdCommunicationStatus = 15,
        [System.ComponentModel.Description(@"DCD Rcd Tamper Status")]
        [ObjectType(ObjectType.DCDRcd)]
        [HardwareType(HardwareType.DCD)]
        DCDRcdTamperStatus = 16,
        [System.ComponentModel.Description(@"DCD Rcd Relay Status")]
        [ObjectType(ObjectType.DCDRcdRelay)]
        [HardwareType(HardwareType.DCD)]
        DCDRcdRelayStatus = 17,
        [System.ComponentModel.Description(@"DCD Rcd Relay Control Status")]
        [ObjectType(ObjectType.DCDRcdRelay)]
        [HardwareType(HardwareType.DCD)]
        DCDRcdRelayControlStatus = 18,
        /// <summary>
        /// These four names use Ecu, but they are bound to ObjectType.DCDElevator and their
        /// descriptions say Elevator. A search by member name and a search by object type or
        /// description therefore look for different words. DCDElevatorStatus (127) belongs to the
        /// same object type.
        /// </summary>
        [System.ComponentModel.Description(@"DCD Elevator Communication Status")]
        [ObjectType(ObjectType.DCDElevator)]
        [HardwareType(HardwareType.DCD)]
        DCDEcuCommunicationStatus = 19,
        [System.ComponentModel.Description(@"DCD Elevator Control Status")]
        [ObjectType(ObjectType.DCDElevator)]
        [HardwareType(HardwareType.DCD)]
        DCDEcuControlStatus = 20,
        [System.ComponentModel.Description(@"DCD Elevator Tamper Status")]
        [ObjectType(ObjectType.DCDElevator)]
        [HardwareType(HardwareType.DCD)]
        DCDEcuTamperStatus = 21,
        [System.ComponentModel.Description(@"DCD Elevator Bypass Status")]
        [ObjectType(ObjectType.DCDElevator)]
        [HardwareType(HardwareType.DCD)]
        DCDEcuBypassStatus = 22,
        /// <summary>
        /// The elevator car members 23 to 27 have their own object type, DCDElevatorCar, separate
        /// from the elevator group just before them.
        /// </summary>
        [System.ComponentModel.Description(@"DCD Elevator Car Status")]
        [ObjectType(ObjectType.DCDElevatorCar)]
        [HardwareType(HardwareType.DCD)]
        DCDElevatorCarStatus = 23,
        [System.ComponentModel.Description(@"DCD Elevator Car Communication Status")]
        [ObjectType(ObjectType.DCDElevatorCar)]
        [HardwareType(HardwareType.DCD)]
        DCDElevatorCarCommunicationStatus = 24,
        [System.ComponentModel.Description(@"DCD Elevator Car Security Mode Status")]
        [ObjectType(ObjectType.DCDElevatorCar)]
        [HardwareType(HardwareType.DCD)]
        DCDElevatorCarSecurityMode = 25,
        [System.ComponentModel.Description(@"DCD Elevator Car Tamper Status")]
        [ObjectType(ObjectType.DCDElevatorCar)]
        [HardwareType(HardwareType.DCD)]
        DCDElevatorCarTamperStatus = 26,
        [System.ComponentModel.Description(@"DCD Elevator Car Bypass Status")]
        [ObjectType(ObjectType.DCDElevatorCar)]
        [HardwareType(HardwareType.DCD)]
        DCDElevatorCarBypassStatus = 27,
        /// <summary>
        /// From here to OperatorThreatLevel (34), no member carries HardwareType, so filtering by
        /// hardware family leaves out these cardholder, system and operator kinds. In this stretch
        /// only the cardholder access member, OperatorLogonStatus and Audit have an EventGridColor.
        /// </summary>
        [System.ComponentModel.Description(@"Cardholder Contol Status")]
        [ObjectType(ObjectType.Cardholder)]
        CardholderControlStatus = 28,
        [System.ComponentModel.Description(@"Cardholder Access Status")]
        [ObjectType(ObjectType.Cardholder)]
        [EventGridColor(0xFFFF, 0x0)]
        СardholderAccessStatus = 29,
        /// <summary>
        /// The member name and its Description differ here. ToString and Enum.Parse work with
        /// SoftwareConfiguration, while text read from the Description is System Status. Renaming
        /// the member changes the former and leaves the latter alone. OperatorThreatLevel and
        /// EmailSendStatus below follow the same split.
        /// </summary>
        [System.ComponentModel.Description(@"System Status")]
        [ObjectType(ObjectType.System)]
        SoftwareConfiguration = 30,
        [System.ComponentModel.Description(@"Operator Status")]
        [ObjectType(ObjectType.Operator)]
        [EventGridColor(0xC0C0C0, 0xFF)]
        OperatorLogonStatus = 31,
        [System.ComponentModel.Description(@"Operator Send Status")]
        [ObjectType(ObjectType.Operator)]
        EmailSendStatus = 32,
        /// <summary>
        /// Audit names ObjectType.Undefined outright, which a reflection lookup sees as a present
        /// attribute with that value. TableauEvent (199) has no ObjectType at all. Code reading the
        /// attribute therefore meets two different cases for an event with no object kind.
        /// </summary>
        [System.ComponentModel.Description(@"Audit Event")]
        [ObjectType(ObjectType.Undefined)]
        [EventGridColor(0xC0C0C0, 0xFF)]
        Audit = 33,
        [System.ComponentModel.Description(@"Threat Level Status")]
        [ObjectType(ObjectType.System)]
        OperatorThreatLevel = 34,
        /// <summary>
        /// The DCD site status arrives at 35, after the cardholder, system and operator values. The
        /// DCD-named values run 1 to 27, 35 to 37, 40, 79, 127 and 162, so no numeric range covers
        /// them all. Its EventGridColor pair is shared only with AllegionSiteStatus (92) and
        /// MobileLockOneLockAudits (196).
        /// </summary>
        [System.ComponentModel.Description(@"DCD Site Status")]
        [ObjectType(ObjectType.DCDSite)]
        [EventGridColor(0x800000, 0xFFFF00)]
        [HardwareType(HardwareType.DCD)]
        DCDSiteStatus = 35,
        [System.ComponentModel.Description(@"DCD Door Alarm Control Status")]
        [ObjectType(ObjectType.DCDDoorAlarm)]
        [EventGridColor(0xC0C0C0, 0xFF)]
        [HardwareType(HardwareType.DCD)]
        DCDDoorAlarmControlStatus = 36,
        [System.ComponentModel.Description(@"DCD Elevator Alarm Control Status")]
        [ObjectType(ObjectType.DCDElevatorAlarm)]
        [EventGridColor(0xC0C0C0, 0xFF)]
        [HardwareType(HardwareType.DCD)]
        DCDElevatorAlarmControlStatus = 37,
        /// <summary>
        /// The Description here is Last Card Number, which matches neither the member name nor the
        /// other Control Status descriptions, so what is shown comes only from this string. This
        /// member and DeviceStatus below carry ObjectType.Undefined and no HardwareType.
        /// </summary>
        [System.ComponentModel.Description(@"Last Card Number")]
        [ObjectType(ObjectType.Undefined)]
        EnrollDeviceControlStatus = 38,
        [System.ComponentModel.Description(@"Device Status")]
        [ObjectType(ObjectType.Undefined)]
        DeviceStatus = 39,
        /// <summary>
        /// This member is numbered 40, well after the other DCD door members at 5 to 11, and has no
        /// EventGridColor.
        /// </summary>
        [System.ComponentModel.Description(@"DCD Door Toggle Status")]
        [ObjectType(ObjectType.DCDDoor)]
        [HardwareType(HardwareType.DCD)]
        DCDDoorToggleStatus = 40,
        /// <summary>
        /// The Assa Abloy members run 41 to 54 under HardwareType.AssaAbloy and are split across
        /// controller, reader and door object types. Only this one and the download status after it
        /// carry EventGridColor.
        /// </summary>
        [System.ComponentModel.Description(@"Assa Abloy Controller Communication Status")]
        [ObjectType(ObjectType.AssaAbloyController)]
        [EventGridColor(0xFFFF, 0x0)]
        [HardwareType(HardwareType.AssaAbloy)]
        AssaAbloyControllerCommunicationStatus = 41,
        [System.ComponentModel.Description(@"Assa Abloy Controller Download Status")]
        [ObjectType(ObjectType.AssaAbloyController)]
        [EventGridColor(0xC0C0C0, 0xFF)]
        [HardwareType(HardwareType.AssaAbloy)]
        [DownloadStatus]
        AssaAbloyControllerDownloadStatus = 42,
        [System.ComponentModel.Description(@"Assa Abloy Reader Synchronization Status")]
        [ObjectType(ObjectType.AssaAbloyReader)]
        [HardwareType(HardwareType.AssaAbloy)]
        AssaAbloyReaderSynchronizationStatus = 43,
        [System.ComponentModel.Description(@"Assa Abloy Reader Communication Status")]
        [ObjectType(ObjectType.AssaAbloyReader)]
        [HardwareType(HardwareType.AssaAbloy)]
        AssaAbloyReaderCommunicationStatus = 44,
        [System.ComponentModel.Description(@"Assa Abloy Reader Control Status")]
        [ObjectType(ObjectType.AssaAbloyReader)]
        [HardwareType(HardwareType.AssaAbloy)]
        AssaAbloyReaderControlStatus = 45,
        [System.ComponentModel.Description(@"Assa Abloy Door Control Status")]
        [ObjectType(ObjectType.AssaAbloyDoor)]
        [HardwareType(HardwareType.AssaAbloy)]
        AssaAbloyDoorControlStatus = 46,
        [System.ComponentModel.Description(@"Assa Abloy Door Security Status")]
        [ObjectType(ObjectType.AssaAbloyDoor)]
        [HardwareType(HardwareType.AssaAbloy)]
        AssaAbloyDoorSecurityStatus = 47,
        [System.ComponentModel.Description(@"Assa Abloy Door Lock Status")]
        [ObjectType(ObjectType.AssaAbloyDoor)]
        [HardwareType(HardwareType.AssaAbloy)]
        AssaAbloyDoorLockStatus = 48,
        [System.ComponentModel.Description(@"Assa Abloy Door Contact Status")]
        [ObjectType(ObjectType.AssaAbloyDoor)]
        [HardwareType(HardwareType.AssaAbloy)]
        AssaAbloyDoorContactStatus = 49,
        [System.ComponentModel.Description(@"Assa Abloy Door Security Mode")]
        [ObjectType(ObjectType.AssaAbloyDoor)]
        [HardwareType(HardwareType.AssaAbloy)]
        AssaAbloyDoorSecurityMode = 50,
        [System.ComponentModel.Description(@"Assa Abloy Door Battery Status")]
        [ObjectType(ObjectType.AssaAbloyDoor)]
        [HardwareType(HardwareType.AssaAbloy)]
        AssaAbloyDoorBatteryStatus = 51,
        [System.ComponentModel.Description(@"Assa Abloy Door Access Status")]
        [ObjectType(ObjectType.AssaAbloyDoor)]
        [HardwareType(HardwareType.AssaAbloy)]
        AssaAbloyDoorAccessStatus = 52,
        [System.ComponentModel.Description(@"Assa Abloy Reader Battery Level")]
        [ObjectType(ObjectType.AssaAbloyDoor)]
        [HardwareType(HardwareType.AssaAbloy)]
        AssaAbloyReaderBatteryLevel = 53,
        [System.ComponentModel.Description(@"Assa Abloy Reader Battery Status")]
        [ObjectType(ObjectType.AssaAbloyReader)]
        [HardwareType(HardwareType.AssaAbloy)]
        AssaAbloyReaderBatteryStatus = 54,
        /// <summary>
        /// The VingCard members 55 to 59 carry no EventGridColor. Three of them use the controller
        /// object type and two use the door object type.
        /// </summary>
        [System.ComponentModel.Description(@"Ving Card Controller Status")]
        [ObjectType(ObjectType.VingCardController)]
        [HardwareType(HardwareType.VingCard)]
        VingCardControlerStatus = 55,
        [System.ComponentModel.Description(@"Ving Card Controller Download Status")]
        [ObjectType(ObjectType.VingCardController)]
        [HardwareType(HardwareType.VingCard)]
        [DownloadStatus]
        VingCardControllerDownloadStatus = 56,
        [System.ComponentModel.Description(@"Ving Card Controller Communication Status")]
        [ObjectType(ObjectType.VingCardController)]
        [HardwareType(HardwareType.VingCard)]
        VingCardCommunicationStatus = 57,
        [System.ComponentModel.Description(@"Ving Card Door Open Status")]
        [ObjectType(ObjectType.VingCardDoor)]
        [HardwareType(HardwareType.VingCard)]
        VingCardDoorOpenStatus = 58,
        [System.ComponentModel.Description(@"Ving Card Door Control Status")]
        [ObjectType(ObjectType.VingCardDoor)]
        [HardwareType(HardwareType.VingCard)]
        VingCardDoorControlStatus = 59,
        /// <summary>
        /// The Salto members 60 to 65 are split between a controller object type (60, 61) and a
        /// door object type (62 to 65), and none carries EventGridColor.
        /// </summary>
        [System.ComponentModel.Description(@"Salto Controller Download Status")]
        [ObjectType(ObjectType.SaltoController)]
        [HardwareType(HardwareType.Salto)]
        [DownloadStatus]
        SaltoControllerDownloadStatus = 60,
        [System.ComponentModel.Description(@"Salto Controller Communication Status")]
        [ObjectType(ObjectType.SaltoController)]
        [HardwareType(HardwareType.Salto)]
        SaltoControllerCommunicationStatus = 61,
        [System.ComponentModel.Description(@"Salto Door Status")]
        [ObjectType(ObjectType.SaltoDoor)]
        [HardwareType(HardwareType.Salto)]
        SaltoDoorStatus = 62,
        [System.ComponentModel.Description(@"Salto Door Communication Status")]
        [ObjectType(ObjectType.SaltoDoor)]
        [HardwareType(HardwareType.Salto)]
        SaltoDoorCommunicationStatus = 63,
        [System.ComponentModel.Description(@"Salto Door Open Status")]
        [ObjectType(ObjectType.SaltoDoor)]
        [HardwareType(HardwareType.Salto)]
        SaltoDoorOpenStatus = 64,
        [System.ComponentModel.Description(@"Salto Door Control Status")]
        [ObjectType(ObjectType.SaltoDoor)]
        [HardwareType(HardwareType.Salto)]
        SaltoDoorControlStatus = 65,
        /// <summary>
        /// The DMP members 66 to 78 are spread over panel, area and zone object types, and none
        /// carries EventGridColor. The Request Information kinds (71, 76) sit among the status
        /// kinds with the same set of attributes.
        /// </summary>
        [System.ComponentModel.Description(@"DMP Panel Communication Status")]
        [ObjectType(ObjectType.DMPPanel)]
        [HardwareType(HardwareType.DMP)]
        DMPPanelCommunicationStatus = 66,
        [System.ComponentModel.Description(@"DMP Panel Control Status")]
        [ObjectType(ObjectType.DMPPanel)]
        [HardwareType(HardwareType.DMP)]
        DMPPanelControlStatus = 67,
        [System.ComponentModel.Description(@"DMP Panel System Status")]
        [ObjectType(ObjectType.DMPPanel)]
        [HardwareType(HardwareType.DMP)]
        DMPPanelSystemStatus = 68,
        [System.ComponentModel.Description(@"DMP Area Control Status")]
        [ObjectType(ObjectType.DMPArea)]
        [HardwareType(HardwareType.DMP)]
        DMPAreaControlStatus = 69,
        [System.ComponentModel.Description(@"DMP Area Command Status")]
        [ObjectType(ObjectType.DMPArea)]
        [HardwareType(HardwareType.DMP)]
        DMPAreaCommandStatus = 70,
        [System.ComponentModel.Description(@"DMP Area Request Information")]
        [ObjectType(ObjectType.DMPArea)]
        [HardwareType(HardwareType.DMP)]
        DMPAreaRequestInformation = 71,
        [System.ComponentModel.Description(@"DMP Area Arm Status")]
        [ObjectType(ObjectType.DMPArea)]
        [HardwareType(HardwareType.DMP)]
        DMPAreaArmStatus = 72,
        [System.ComponentModel.Description(@"DMP Zone Restore Status")]
        [ObjectType(ObjectType.DMPZone)]
        [HardwareType(HardwareType.DMP)]
        DMPZoneRestoreStatus = 73,
        [System.ComponentModel.Description(@"DMP Zone Alarm Status")]
        [ObjectType(ObjectType.DMPZone)]
        [HardwareType(HardwareType.DMP)]
        DMPZoneAlarmStatus = 74,
        [System.ComponentModel.Description(@"DMP Zone Trouble Status")]
        [ObjectType(ObjectType.DMPZone)]
        [HardwareType(HardwareType.DMP)]
        DMPZoneTroubleStatus = 75,
        [System.ComponentModel.Description(@"DMP Zone Request Information")]
        [ObjectType(ObjectType.DMPZone)]
        [HardwareType(HardwareType.DMP)]
        DMPZoneRequestInformation = 76,
        [System.ComponentModel.Description(@"DMP Zone Status")]
        [ObjectType(ObjectType.DMPZone)]
        [HardwareType(HardwareType.DMP)]
        DMPZoneStatus = 77,
        [System.ComponentModel.Description(@"DMP Zone Command Status")]
        [ObjectType(ObjectType.DMPZone)]
        [HardwareType(HardwareType.DMP)]
        DMPZoneCommandStatus = 78,
        /// <summary>
        /// The DCD floor status is numbered 79 and the floor control status 162, and both use
        /// ObjectType.DCDFloor.
        /// </summary>
        [System.ComponentModel.Description(@"DCD Floor Status")]
        [ObjectType(ObjectType.DCDFloor)]
        [HardwareType(HardwareType.DCD)]
        DCDFloorStatus = 79,
        /// <summary>
        /// The Allegion members run 80 to 94 and follow the DCD site and door pattern. Each one
        /// that has a DCD counterpart, site status (92) included, uses the same EventGridColor pair
        /// as that counterpart. The site members use ObjectType.AllegionController rather than a
        /// separate site type.
        /// </summary>
        [System.ComponentModel.Description(@"Allegion Download Status")]
        [ObjectType(ObjectType.AllegionController)]
        [EventGridColor(0xC0C0C0, 0xFF)]
        [HardwareType(HardwareType.Allegion)]
        [DownloadStatus]
        AllegionSiteDownloadStatus = 80,
        [System.ComponentModel.Description(@"Allegion Site Communication Status")]
        [ObjectType(ObjectType.AllegionController)]
        [EventGridColor(0xFFFF, 0x0)]
        [HardwareType(HardwareType.Allegion)]
        AllegionSiteCommunicationStatus = 81,
        [System.ComponentModel.Description(@"Allegion Site Tamper Status")]
        [ObjectType(ObjectType.AllegionController)]
        [EventGridColor(0xFFFF, 0x0)]
        [HardwareType(HardwareType.Allegion)]
        AllegionSiteTamperStatus = 82,
        [System.ComponentModel.Description(@"Allegion Door Status")]
        [ObjectType(ObjectType.AllegionDoor)]
        [EventGridColor(0xFFFF, 0x0)]
        [HardwareType(HardwareType.Allegion)]
        AllegionDoorStatus = 83,
        [System.ComponentModel.Description(@"Allegion Door Control Status")]
        [ObjectType(ObjectType.AllegionDoor)]
        [EventGridColor(0xC0C0C0, 0xFF)]
        [HardwareType(HardwareType.Allegion)]
        AllegionDoorControlStatus = 84,
        [System.ComponentModel.Description(@"DCD Door Open Status")]
        [ObjectType(ObjectType.AllegionDoor)]
        [EventGridColor(0xFFFF, 0x0)]
        [HardwareType(HardwareType.Allegion)]
        AllegionDoorOpenStatus = 85,
        [System.ComponentModel.Description(@"Allegion Door Communication Status")]
        [ObjectType(ObjectType.AllegionDoor)]
        [EventGridColor(0xC0C0C0, 0x0)]
        [HardwareType(HardwareType.Allegion)]
        AllegionDoorCommunicationStatus = 86,
        [System.ComponentModel.Description(@"Allegion Door Tamper Status")]
        [ObjectType(ObjectType.AllegionDoor)]
        [EventGridColor(0xFFFF, 0x0)]
        [HardwareType(HardwareType.Allegion)]
        AllegionDoorTamperStatus = 87,
        [System.ComponentModel.Description(@"Allegion Door Bypass Status")]
        [ObjectType(ObjectType.AllegionDoor)]
        [EventGridColor(0xFFFF, 0x0)]
        [HardwareType(HardwareType.DCD)]
        AllegionDoorBypassStatus = 88,
        [System.ComponentModel.Description(@"Allegion Door Secure Mode Status")]
        [ObjectType(ObjectType.AllegionDoor)]
        [HardwareType(HardwareType.Allegion)]
        AllegionDoorSecurityMode = 89,
        /// <summary>
        /// The PIM has its own object type, AllegionPIM, and neither of its two members carries
        /// EventGridColor.
        /// </summary>
        [System.ComponentModel.Description(@"Allegion PIM Communication Status")]
        [ObjectType(ObjectType.AllegionPIM)]
        [HardwareType(HardwareType.Allegion)]
        AllegionPimCommunicationStatus = 90,
        [System.ComponentModel.Description(@"Allegion PIM Tamper Status")]
        [ObjectType(ObjectType.AllegionPIM)]
        [HardwareType(HardwareType.Allegion)]
        AllegionPimTamperStatus = 91,
        [System.ComponentModel.Description(@"Allegion Site Status")]
        [ObjectType(ObjectType.AllegionController)]
        [EventGridColor(0x800000, 0xFFFF00)]
        [HardwareType(HardwareType.Allegion)]
        AllegionSiteStatus = 92,
        /// <summary>
        /// Both battery levels are described without a vendor name, as Battery Level and Lithium
        /// Battery Level, so the Description alone does not say which hardware raised them.
        /// ObjectType.AllegionDoor and HardwareType.Allegion do.
        /// </summary>
        [System.ComponentModel.Description(@"Battery Level")]
        [ObjectType(ObjectType.AllegionDoor)]
        [EventGridColor(0xFFFF, 0x0)]
        [HardwareType(HardwareType.Allegion)]
        AllegionDoorBatteryLevel = 93,
        [System.ComponentModel.Description(@"Lithium Battery Level")]
        [ObjectType(ObjectType.AllegionDoor)]
        [EventGridColor(0xFFFF, 0x0)]
        [HardwareType(HardwareType.Allegion)]
        AllegionDoorLithiumBatteryLevel = 94,
        /// <summary>
        /// The Mercury members run 95 to 126, and each of them carries EventGridColor(0xFFFF, 0x0).
        /// Their descriptions drop the vendor prefix that most other families include, so kinds
        /// from two families can read alike on screen, and only HardwareType.Mercury marks these.
        /// </summary>
        [System.ComponentModel.Description(@"Controller Status")]
        [ObjectType(ObjectType.MercuryController)]
        [EventGridColor(0xFFFF, 0x0)]
        [HardwareType(HardwareType.Mercury)]
        MercuryControllerStatus = 95,
        [System.ComponentModel.Description(@"Controller Control Status")]
        [ObjectType(ObjectType.MercuryController)]
        [EventGridColor(0xFFFF, 0x0)]
        [HardwareType(HardwareType.Mercury)]
        MercuryControllerControlStatus = 96,
        [System.ComponentModel.Description(@"Controller Communication Status")]
        [ObjectType(ObjectType.MercuryController)]
        [EventGridColor(0xFFFF, 0x0)]
        [HardwareType(HardwareType.Mercury)]
        MercuryControllerCommunicationStatus = 97,
        [System.ComponentModel.Description(@"Controller Download Status")]
        [ObjectType(ObjectType.MercuryController)]
        [EventGridColor(0xFFFF, 0x0)]
        [HardwareType(HardwareType.Mercury)]
        MercuryControllerDownloadStatus = 98,
        [System.ComponentModel.Description(@"Controller Tamper Status")]
        [ObjectType(ObjectType.MercuryController)]
        [EventGridColor(0xFFFF, 0x0)]
        [HardwareType(HardwareType.Mercury)]
        MercuryControllerTamperStatus = 99,
        /// <summary>
        /// Cabinet tamper, power tamper and local monitor are separate controller kinds from the
        /// general tamper status at 99, and each has the same attributes as the rest of the
        /// controller group.
        /// </summary>
        [System.ComponentModel.Description(@"Controller Cabinet Tamper")]
        [ObjectType(ObjectType.MercuryController)]
        [EventGridColor(0xFFFF, 0x0)]
        [HardwareType(HardwareType.Mercury)]
        MercuryControllerCabinetTamper = 100,
        [System.ComponentModel.Description(@"Controller Power Tamper")]
        [ObjectType(ObjectType.MercuryController)]
        [EventGridColor(0xFFFF, 0x0)]
        [HardwareType(HardwareType.Mercury)]
        MercuryControllerPowerTamper = 101,
        [System.ComponentModel.Description(@"Controller Local Monitor")]
        [ObjectType(ObjectType.MercuryController)]
        [EventGridColor(0xFFFF, 0x0)]
        [HardwareType(HardwareType.Mercury)]
        MercuryControllerLocalMonitor = 102,
        [System.ComponentModel.Description(@"Door Status Status")]
        [ObjectType(ObjectType.MercuryDoor)]
        [EventGridColor(0xFFFF, 0x0)]
        [HardwareType(HardwareType.Mercury)]
        MercuryDoorStatus = 103,
        [System.ComponentModel.Description(@"Door Control Status")]
        [ObjectType(ObjectType.MercuryDoor)]
        [EventGridColor(0xFFFF, 0x0)]
        [HardwareType(HardwareType.Mercury)]
        MercuryDoorControlStatus = 104,
        [System.ComponentModel.Description(@"Door Communication Status")]
        [ObjectType(ObjectType.MercuryDoor)]
        [EventGridColor(0xFFFF, 0x0)]
        [HardwareType(HardwareType.Mercury)]
        MercuryDoorCommunicationStatus = 105,
        [System.ComponentModel.Description(@"Door Tamper Status")]
        [ObjectType(ObjectType.MercuryDoor)]
        [EventGridColor(0xFFFF, 0x0)]
        [HardwareType(HardwareType.Mercury)]
        MercuryDoorTamperStatus = 106,
        [System.ComponentModel.Description(@"Door Open Status")]
        [ObjectType(ObjectType.MercuryDoor)]
        [EventGridColor(0xFFFF, 0x0)]
        [HardwareType(HardwareType.Mercury)]
        MercuryDoorOpenStatus = 107,
        [System.ComponentModel.Description(@"Door Bypass Status")]
        [ObjectType(ObjectType.MercuryDoor)]
        [EventGridColor(0xFFFF, 0x0)]
        [HardwareType(HardwareType.Mercury)]
        MercuryDoorBypassStatus = 108,
        [System.ComponentModel.Description(@"Door Security Mode")]
        [ObjectType(ObjectType.MercuryDoor)]
        [EventGridColor(0xFFFF, 0x0)]
        [HardwareType(HardwareType.Mercury)]
        MercuryDoorSecurityMode = 109,
        /// <summary>
        /// The reader, input and output each have their own ObjectType, and each has a status and a
        /// control status member.
        /// </summary>
        [System.ComponentModel.Description(@"Reader Status")]
        [ObjectType(ObjectType.MercuryReader)]
        [EventGridColor(0xFFFF, 0x0)]
        [HardwareType(HardwareType.Mercury)]
        MercuryReaderStatus = 110,
        [System.ComponentModel.Description(@"Reader Control Status")]
        [ObjectType(ObjectType.MercuryReader)]
        [EventGridColor(0xFFFF, 0x0)]
        [HardwareType(HardwareType.Mercury)]
        MercuryReaderControlStatus = 111,
        [System.ComponentModel.Description(@"Input Status")]
        [ObjectType(ObjectType.MercuryInput)]
        [EventGridColor(0xFFFF, 0x0)]
        [HardwareType(HardwareType.Mercury)]
        MercuryInputStatus = 112,
        [System.ComponentModel.Description(@"Input Control Status")]
        [ObjectType(ObjectType.MercuryInput)]
        [EventGridColor(0xFFFF, 0x0)]
        [HardwareType(HardwareType.Mercury)]
        MercuryInputControlStatus = 113,
        [System.ComponentModel.Description(@"Output Status")]
        [ObjectType(ObjectType.MercuryOutput)]
        [EventGridColor(0xFFFF, 0x0)]
        [HardwareType(HardwareType.Mercury)]
        MercuryOutputStatus = 114,
        [System.ComponentModel.Description(@"Output Control Status")]
        [ObjectType(ObjectType.MercuryOutput)]
        [EventGridColor(0xFFFF, 0x0)]
        [HardwareType(HardwareType.Mercury)]
        MercuryOutputControlStatus = 115,
        /// <summary>
        /// The elevator group 116 to 123 uses one object type, MercuryElevator, for its status,
        /// communication, control, tamper, bypass, security, open and power tamper kinds.
        /// </summary>
        [System.ComponentModel.Description(@"Elevator Status")]
        [ObjectType(ObjectType.MercuryElevator)]
        [EventGridColor(0xFFFF, 0x0)]
        [HardwareType(HardwareType.Mercury)]
        MercuryElevatorStatus = 116,
        [System.ComponentModel.Description(@"Elevator Communication Status")]
        [ObjectType(ObjectType.MercuryElevator)]
        [EventGridColor(0xFFFF, 0x0)]
        [HardwareType(HardwareType.Mercury)]
        MercuryElevatorCommunicationStatus = 117,
        [System.ComponentModel.Description(@"Elevator Control Status")]
        [ObjectType(ObjectType.MercuryElevator)]
        [EventGridColor(0xFFFF, 0x0)]
        [HardwareType(HardwareType.Mercury)]
        MercuryElevatorControlStatus = 118,
        [System.ComponentModel.Description(@"Elevator Tamper Status")]
        [ObjectType(ObjectType.MercuryElevator)]
        [EventGridColor(0xFFFF, 0x0)]
        [HardwareType(HardwareType.Mercury)]
        MercuryElevatorTamperStatus = 119,
        [System.ComponentModel.Description(@"Elevator Bypass Status")]
        [ObjectType(ObjectType.MercuryElevator)]
        [EventGridColor(0xFFFF, 0x0)]
        [HardwareType(HardwareType.Mercury)]
        MercuryElevatorBypassStatus = 120,
        [System.ComponentModel.Description(@"Elevator Security Status")]
        [ObjectType(ObjectType.MercuryElevator)]
        [EventGridColor(0xFFFF, 0x0)]
        [HardwareType(HardwareType.Mercury)]
        MercuryElevatorSecurityStatus = 121,
        [System.ComponentModel.Description(@"Elevator Open Status")]
        [ObjectType(ObjectType.MercuryElevator)]
        [EventGridColor(0xFFFF, 0x0)]
        [HardwareType(HardwareType.Mercury)]
        MercuryElevatorOpenStatus = 122,
        [System.ComponentModel.Description(@"Elevator Power Tamper")]
        [ObjectType(ObjectType.MercuryElevator)]
        [EventGridColor(0xFFFF, 0x0)]
        [HardwareType(HardwareType.Mercury)]
        MercuryElevatorPowerTamper = 123,
        /// <summary>
        /// The floor status is 124, while the floor control status sits at 179, outside the Mercury
        /// run. Both use ObjectType.MercuryFloor.
        /// </summary>
        [System.ComponentModel.Description(@"Floor Status")]
        [ObjectType(ObjectType.MercuryFloor)]
        [EventGridColor(0xFFFF, 0x0)]
        [HardwareType(HardwareType.Mercury)]
        MercuryFloorStatus = 124,
        [System.ComponentModel.Description(@"Region Status")]
        [ObjectType(ObjectType.MercuryRegion)]
        [EventGridColor(0xFFFF, 0x0)]
        [HardwareType(HardwareType.Mercury)]
        MercuryRegionStatus = 125,
        [System.ComponentModel.Description(@"Region Control Status")]
        [ObjectType(ObjectType.MercuryRegion)]
        [EventGridColor(0xFFFF, 0x0)]
        [HardwareType(HardwareType.Mercury)]
        MercuryRegionControlStatus = 126,
        /// <summary>
        /// The DCD elevator's own status is numbered 127, after the Mercury run. Like the Ecu
        /// members at 19 to 22, it uses ObjectType.DCDElevator and has no EventGridColor.
        /// </summary>
        [System.ComponentModel.Description(@"DCD Elevator Status")]
        [ObjectType(ObjectType.DCDElevator)]
        [HardwareType(HardwareType.DCD)]
        DCDElevatorStatus = 127,
        /// <summary>
        /// The Intercom 2N members 128 and 129 have no EventGridColor. The download kind here
        /// carries no DownloadStatus marker, so selecting by that attribute leaves it out.
        /// </summary>
        [System.ComponentModel.Description(@"Intercom 2N Download Status")]
        [ObjectType(ObjectType.Intercom2N)]
        [HardwareType(HardwareType.Intercom2N)]
        Intercom2NDownloadStatus = 128,
        [System.ComponentModel.Description(@"Intercom 2N Keyboard Status")]
        [ObjectType(ObjectType.Intercom2N)]
        [HardwareType(HardwareType.Intercom2N)]
        Intercom2NDeviceKeyboardStatus = 129,
        /// <summary>
        /// OptionalFeature ties this kind to OptionalFeatures.FENRIVEX. Only members carrying that
        /// attribute are linked to an optional feature.
        /// </summary>
        [System.ComponentModel.Description(@"FENRIVEX Status")]
        [ObjectType(ObjectType.System)]
        [OptionalFeature(OptionalFeatures.FENRIVEX)]
        FENRIVEXStatus = 137,
        /// <summary>
        /// The cardholder import kinds 152 to 154 share ObjectType.Undefined, have no HardwareType
        /// and use one EventGridColor pair. ExecutionStatus shows as Cardholder Import Status
        /// through its Description, so its name gives no hint that it belongs to this set.
        /// </summary>
        [System.ComponentModel.Description(@"Cardholder Import Audit")]
        [ObjectType(ObjectType.Undefined)]
        [EventGridColor(0xC0C0C0, 0xFF)]
        CardholderImportAudit = 152,
        [System.ComponentModel.Description(@"Cardholder Import Error")]
        [ObjectType(ObjectType.Undefined)]
        [EventGridColor(0xC0C0C0, 0xFF)]
        CardholderImportError = 153,
        [System.ComponentModel.Description(@"Cardholder Import Status")]
        [ObjectType(ObjectType.Undefined)]
        [EventGridColor(0xC0C0C0, 0xFF)]
        ExecutionStatus = 154,
        /// <summary>
        /// The value 162 sits alone between the import kinds and the Mercury floor control at 179.
        /// Values 155 to 161 and 163 to 178 have no member, so a cast from them yields unnamed
        /// values.
        /// </summary>
        [System.ComponentModel.Description(@"DCD Floor Control Status")]
        [ObjectType(ObjectType.DCDFloor)]
        [HardwareType(HardwareType.DCD)]
        DCDFloorControlStatus = 162,
        [System.ComponentModel.Description(@"Floor Control Status")]
        [ObjectType(ObjectType.MercuryFloor)]
        [EventGridColor(0xFFFF, 0x0)]
        [HardwareType(HardwareType.Mercury)]
        MercuryFloorControlStatus = 179,
        /// <summary>
        /// This is one of three members tied to an optional feature, along with FENRIVEXStatus
        /// (137) and DahuaCameraEvent (200). It and the Dahua member both pair
        /// ObjectType.CCTVCamera with HardwareType.CCTV.
        /// </summary>
        [System.ComponentModel.Description(@"MELLATOR")]
        [ObjectType(ObjectType.CCTVCamera)]
        [HardwareType(HardwareType.CCTV)]
        [OptionalFeature(OptionalFeatures.MellaTor)]
        MellaTorEvent = 192,
        /// <summary>
        /// The MobileLockOne kinds 193 to 197 are split between the configuration object, for
        /// communication and synchronization, and the lock, for control, audits and download. The
        /// lock control member is the only one of them without an EventGridColor.
        /// </summary>
        [System.ComponentModel.Description(@"MobileLockOne Communication Status")]
        [ObjectType(ObjectType.MobileLockOneConfig)]
        [EventGridColor(0xFFFF, 0x0)]
        [HardwareType(HardwareType.MobileLockOne)]
        MobileLockOneCommunicationStatus = 193,
        [System.ComponentModel.Description(@"MobileLockOne Synchronization Status")]
        [ObjectType(ObjectType.MobileLockOneConfig)]
        [EventGridColor(0xFFFF, 0x0)]
        [HardwareType(HardwareType.MobileLockOne)]
        MobileLockOneSynchronizationStatus = 194,
        [System.ComponentModel.Description(@"MobileLockOne Lock Control Status")]
        [ObjectType(ObjectType.MobileLockOneLock)]
        [HardwareType(HardwareType.MobileLockOne)]
        MobileLockOneLockControlStatus = 195,
        [System.ComponentModel.Description(@"MobileLockOne Lock Audits")]
        [ObjectType(ObjectType.MobileLockOneLock)]
        [EventGridColor(0x800000, 0xFFFF00)]
        [HardwareType(HardwareType.MobileLockOne)]
        MobileLockOneLockAudits = 196,
        [System.ComponentModel.Description(@"MobileLockOne Lock Download Status")]
        [ObjectType(ObjectType.MobileLockOneLock)]
        [EventGridColor(0xC0C0C0, 0xFF)]
        [HardwareType(HardwareType.MobileLockOne)]
        MobileLockOneLockDownloadStatus = 197,
        /// <summary>
        /// The attributes here are written in a different order from their neighbours. Reflection
        /// lookups by attribute type return the same result whatever the order, so this makes no
        /// difference to code that reads them.
        /// </summary>
        [ObjectType(ObjectType.Cardholder)]
        [System.ComponentModel.Description(@"Cardholder Face Recognition")]
        [EventGridColor(0xFFFF, 0x0)]
        CardholderFaceRecognition = 198,
        /// <summary>
        /// This member carries only a Description and has no ObjectType, HardwareType or
        /// EventGridColor. Code that reads any of those attributes has to cope with them being
        /// missing here.
        /// </summary>
        [System.ComponentModel.Description(@"Tableau")]
        TableauEvent = 199,
        /// <summary>
        /// Dahua camera events are the third optional-feature member and use the same CCTV object
        /// and hardware types as MellaTorEvent.
        /// </summary>
        [System.ComponentModel.Description(@"Dahua camera")]
        [ObjectType(ObjectType.CCTVCamera)]
        [HardwareType(HardwareType.CCTV)]
        [OptionalFeature(OptionalFeatures.DahuaCamera)]
        DahuaCameraEvent = 200,
        /// <summary>
        /// The Lanlato members split into the config object (201, 203), the hub (202) and the lock
        /// (204 to 212).
        /// </summary>
        [System.ComponentModel.Description(@"Lanlato Communication Status")]
        [ObjectType(ObjectType.LanlatoConfig)]
        [EventGridColor(0xFFFF, 0x0)]
        [HardwareType(HardwareType.Lanlato)]
        LanlatoCommunicationStatus = 201,
        [System.ComponentModel.Description(@"Lanlato Hub Communication Status")]
        [ObjectType(ObjectType.LanlatoHub)]
        [EventGridColor(0xFFFF, 0x0)]
        [HardwareType(HardwareType.Lanlato)]
        LanlatoHubCommunicationStatus = 202,
        [System.ComponentModel.Description(@"Lanlato Synchronization Status")]
        [ObjectType(ObjectType.LanlatoConfig)]
        [EventGridColor(0xFFFF, 0x0)]
        [HardwareType(HardwareType.Lanlato)]
        LanlatoSynchronizationStatus = 203,
        [System.ComponentModel.Description(@"Lanlato Door Opening Status")]
        [ObjectType(ObjectType.LanlatoLock)]
        [EventGridColor(0xFFFF, 0x0)]
        [HardwareType(HardwareType.Lanlato)]
        LanlatoDoorOpeningStatus = 204,
        [System.ComponentModel.Description(@"Lanlato Lock Credential Notification")]
        [ObjectType(ObjectType.LanlatoLock)]
        [EventGridColor(0xFFFF, 0x0)]
        [HardwareType(HardwareType.Lanlato)]
        LanlatoLockCredentialNotification = 205,
        [System.ComponentModel.Description(@"Lanlato Lock Door State Notification")]
        [ObjectType(ObjectType.LanlatoLock)]
        [EventGridColor(0xFFFF, 0x0)]
        [HardwareType(HardwareType.Lanlato)]
        LanlatoDoorStateNotification = 206,
        [System.ComponentModel.Description(@"Lanlato Lock State Notification")]
        [ObjectType(ObjectType.LanlatoLock)]
        [EventGridColor(0xFFFF, 0x0)]
        [HardwareType(HardwareType.Lanlato)]
        LanlatoLockStateNotification = 207,
        [System.ComponentModel.Description(@"Lanlato Key Cylinder State Notification")]
        [ObjectType(ObjectType.LanlatoLock)]
        [EventGridColor(0xFFFF, 0x0)]
        [HardwareType(HardwareType.Lanlato)]
        LanlatoKeyCylinderStateNotification = 208,
        [System.ComponentModel.Description(@"Lanlato Handle State Notification")]
        [ObjectType(ObjectType.LanlatoLock)]
        [EventGridColor(0xFFFF, 0x0)]
        [HardwareType(HardwareType.Lanlato)]
        LanlatoHandleStateNotification = 209,
        [System.ComponentModel.Description(@"Lanlato Tamper State Notification")]
        [ObjectType(ObjectType.LanlatoLock)]
        [EventGridColor(0xFFFF, 0x0)]
        [HardwareType(HardwareType.Lanlato)]
        LanlatoTamperStateNotification = 210,
        [System.ComponentModel.Description(@"Lanlato Activator State Notification")]
        [ObjectType(ObjectType.LanlatoLock)]
        [EventGridColor(0xFFFF, 0x0)]
        [HardwareType(HardwareType.Lanlato)]
        LanlatoActivatorStateNotification = 211,
        [System.ComponentModel.Description(@"Lanlato Door Mode Notification")]
        [ObjectType(ObjectType.LanlatoLock)]
        [EventGridColor(0xFFFF, 0x0)]
        [HardwareType(HardwareType.Lanlato)]
        LanlatoDoorModeNotification = 212,
        /// <summary>
        /// From here to the end, 213 to 245, members carry no attributes at all. Lookups on them
        /// find no Description, ObjectType, HardwareType or EventGridColor, and only the name and
        /// the number identify each one.
        /// </summary>
        AccessControl = 213,
        AccessLevelStatus_DataChanged = 214,
        /// <summary>
        /// Several of these names, such as AssaAbloyController, Cardholder, DCDDoor and
        /// MercuryController, match ObjectType member names, but they belong to this enum and have
        /// different numbers. The attributes above always qualify the other type as ObjectType, so
        /// there is no clash in this body. Converting between the two enums takes an explicit cast,
        /// and that cast maps by number, not by name.
        /// </summary>
        AssaAbloyController = 215,
        AssaAbloyReader = 216,
        AuditLog = 217,
        AuditState = 218,
        BatteryStatus = 219,
        CardValid = 220,
        Cardholder = 221,
        ControllerIPOK = 222,
        ControllerNotFound = 223,
        ControllerStatus = 224,
        DCDDoor = 225,
        DCDElevator = 226,
        DCDElevatorCar = 227,
        DCDRCD = 228,
        DCDSite = 229,
        /// <summary>
        /// DataBaseError and DatabaseError differ only in letter case and are separate values, 230
        /// and 231. C# identifiers and a default Enum.Parse call are case-sensitive, so each name
        /// resolves to its own number.
        /// </summary>
        DataBaseError = 230,
        DatabaseError = 231,
        Database_is_not_found = 232,
        Devices = 233,
        DoorStatus_SensorOpen = 234,
        DummyVoltageOff = 235,
        ElevatorControlDeviceStatus_OffLine = 236,
        ElevatorStatus_AtUnknown = 237,
        Internal_DeviceState = 238,
        Log = 239,
        LowBattery = 240,
        MercuryController = 241,
        MercuryDoor = 242,
        MercuryElevator = 243,
        MercuryOffline = 244,
        /// <summary>
        /// This is the last member, at 245, and the trailing comma after it is legal C#. C# accepts
        /// two names with the same value without complaint, so a new member's number must be
        /// checked against every value above, whether it goes after 245 or into one of the gaps.
        /// </summary>
        NotAllUsersLoaded = 245,
    }   
}
