/*
 * Translates controller history actions into state values for the objects they affect. The
 * constructor fills a table that has one list per HistoryActionType code. Each AddMap call appends
 * an Item pairing an action with several things: the board object type it arrived for, a state
 * value built by reflection from an enum member, the object type named in that enum's nesting
 * path, and an optional input or relay address. GetMap is the read side: for an action and board
 * type it walks the matching list and yields, lazily and in registration order, each Item whose
 * Board matches. The constructor registers every mapping before any lookup can run.
 */
using System;
using System.Reflection;
using System.Collections.Generic;
using GalleLin.Common;

namespace GalleLin.Communicators.DcdCommunicator.Driver
{
    /// <summary>
    /// Lookup table from a history action and board type to zero or more Items; one action can
    /// yield several Items for the same board, e.g. ValidAccess on DCDDoor gives a cardholder
    /// access value and a door status value.
    /// </summary>
    class EventMap
    {
        /// <summary>
        /// Holds Assembly of common project to create any necessary instances by reflection
        /// </summary>
        protected Assembly commonAssembly;

        /// <summary>
        /// Indexed by the byte value of HistoryActionType, so slot n holds every Item registered
        /// for the action whose code is n; an action whose byte value is 98 or more has no slot, so
        /// AddMap throws IndexOutOfRangeException for it and GetMap yields nothing.
        /// </summary>
        protected List<Item>[] eventMapArray = new List<Item>[98]; // 97 is a maximum value of type HistoryActionType

        /// <summary>
        /// Builds the whole table up front. The order of the AddMap calls matters wherever an
        /// action has several entries for one board, since GetMap returns them in that order and an
        /// alternative entry attaches to the earlier primary entry.
        /// </summary>
        public EventMap()
        {
            // Every slot gets an empty list, so GetMap on an action with no mappings iterates an
            // empty list instead of hitting null, and AddMap can append without checking.
            for (int i = 0; i < eventMapArray.Length; i++)
            {
                eventMapArray[i] = new List<EventMap.Item>();
            }

            // Must run before the first AddMap, which resolves the state value classes and their
            // enums by name in this assembly; the enum members passed below must belong to types
            // in the same assembly as EventStateValue.
            commonAssembly = Assembly.GetAssembly(typeof(EventStateValue));

            // TS
            AddMap(HistoryActionType.ActivatedTamper, ObjectType.DCDSite, EventStateValue.DCDSite.TamperStatus.ValueIDs.Alarm);
            // Tamper events carry no address, so these entries keep Address -1; the same action is
            // listed once per board type, and GetMap picks the one whose Board matches the
            // reporting object.
            AddMap(HistoryActionType.ActivatedTamper, ObjectType.DCDDoor, EventStateValue.DCDDoor.TamperStatus.ValueIDs.Alarm);
            AddMap(HistoryActionType.ActivatedTamper, ObjectType.DCDRcd, EventStateValue.DCDRcd.TamperStatus.ValueIDs.Alarm);
            AddMap(HistoryActionType.ActivatedTamper, ObjectType.DCDElevator, EventStateValue.DCDElevator.TamperStatus.ValueIDs.Alarm);
            AddMap(HistoryActionType.ActivatedTamper, ObjectType.DCDElevatorCar, EventStateValue.DCDElevatorCar.TamperStatus.ValueIDs.Alarm);

            // The reset side mirrors the alarm side above board for board, so each board type
            // mapped for a tamper alarm also has a mapping that clears it.
            AddMap(HistoryActionType.DeactivatedTamper, ObjectType.DCDSite, EventStateValue.DCDSite.TamperStatus.ValueIDs.Reset);
            AddMap(HistoryActionType.DeactivatedTamper, ObjectType.DCDDoor, EventStateValue.DCDDoor.TamperStatus.ValueIDs.Reset);
            AddMap(HistoryActionType.DeactivatedTamper, ObjectType.DCDRcd, EventStateValue.DCDRcd.TamperStatus.ValueIDs.Reset);
            AddMap(HistoryActionType.DeactivatedTamper, ObjectType.DCDElevator, EventStateValue.DCDElevator.TamperStatus.ValueIDs.Reset);
            AddMap(HistoryActionType.DeactivatedTamper, ObjectType.DCDElevatorCar, EventStateValue.DCDElevatorCar.TamperStatus.ValueIDs.Reset);

            // Alarms
            AddMap(HistoryActionType.Input1Alarm, ObjectType.DCDDoor, EventStateValue.DCDDoorAlarm.AlarmStatus.ValueIDs.Alarm, 1);
            // Input alarms pass the input number as Address, 1 for Input1 through 7 for Input7;
            // elevators are mapped for inputs 1 to 4 only, so Input5Alarm to Input7Alarm on a
            // DCDElevator board yield nothing from GetMap.
            AddMap(HistoryActionType.Input1Alarm, ObjectType.DCDElevator, EventStateValue.DCDElevatorAlarm.AlarmStatus.ValueIDs.Alarm, 1);

            // These values come from enums under DCDDoorAlarm and DCDElevatorAlarm, so the Item's
            // TypeID becomes that alarm type while Board stays DCDDoor or DCDElevator; the two
            // fields differ for all input entries.
            AddMap(HistoryActionType.Input2Alarm, ObjectType.DCDDoor, EventStateValue.DCDDoorAlarm.AlarmStatus.ValueIDs.Alarm, 2);
            AddMap(HistoryActionType.Input2Alarm, ObjectType.DCDElevator, EventStateValue.DCDElevatorAlarm.AlarmStatus.ValueIDs.Alarm, 2);


            AddMap(HistoryActionType.Input3Alarm, ObjectType.DCDDoor, EventStateValue.DCDDoorAlarm.AlarmStatus.ValueIDs.Alarm, 3);
            AddMap(HistoryActionType.Input3Alarm, ObjectType.DCDElevator, EventStateValue.DCDElevatorAlarm.AlarmStatus.ValueIDs.Alarm, 3);


            AddMap(HistoryActionType.Input4Alarm, ObjectType.DCDDoor, EventStateValue.DCDDoorAlarm.AlarmStatus.ValueIDs.Alarm, 4);
            AddMap(HistoryActionType.Input4Alarm, ObjectType.DCDElevator, EventStateValue.DCDElevatorAlarm.AlarmStatus.ValueIDs.Alarm, 4);


            AddMap(HistoryActionType.Input5Alarm, ObjectType.DCDDoor, EventStateValue.DCDDoorAlarm.AlarmStatus.ValueIDs.Alarm, 5);


            AddMap(HistoryActionType.Input6Alarm, ObjectType.DCDDoor, EventStateValue.DCDDoorAlarm.AlarmStatus.ValueIDs.Alarm, 6);


            // Primary entry for Input7Alarm on a door; it must be registered before the next call,
            // which looks this entry up.
            AddMap(HistoryActionType.Input7Alarm, ObjectType.DCDDoor, EventStateValue.DCDDoorAlarm.AlarmStatus.ValueIDs.Alarm, 7);
            // With alternative true no new Item is added: the entry above is found and
            // InvertedAlarm is stored as its AlternativeStateValueID, so GetMap(Input7Alarm,
            // DCDDoor) yields one Item carrying both values. Swapping these two lines would make
            // the lookup find nothing.
            AddMap(HistoryActionType.Input7Alarm, ObjectType.DCDDoor, EventStateValue.DCDDoorAlarm.AlarmStatus.ValueIDs.InvertedAlarm, 7, true);

            // Input 7 has a separate status action mapped to NotArmed; inputs 1 to 6 have no such
            // action here.
            AddMap(HistoryActionType.Input7StatusAlarm, ObjectType.DCDDoor, EventStateValue.DCDDoorAlarm.AlarmStatus.ValueIDs.NotArmed, 7);

            // Violation entries follow the same per-input pattern as the alarms, with Address
            // again equal to the input number and elevators covered for inputs 1 to 4.
            AddMap(HistoryActionType.Input1Violation, ObjectType.DCDDoor, EventStateValue.DCDDoorAlarm.AlarmStatus.ValueIDs.Violation, 1);
            AddMap(HistoryActionType.Input1Violation, ObjectType.DCDElevator, EventStateValue.DCDElevatorAlarm.AlarmStatus.ValueIDs.Violation, 1);

            AddMap(HistoryActionType.Input2Violation, ObjectType.DCDDoor, EventStateValue.DCDDoorAlarm.AlarmStatus.ValueIDs.Violation, 2);
            AddMap(HistoryActionType.Input2Violation, ObjectType.DCDElevator, EventStateValue.DCDElevatorAlarm.AlarmStatus.ValueIDs.Violation, 2);

            AddMap(HistoryActionType.Input3Violation, ObjectType.DCDDoor, EventStateValue.DCDDoorAlarm.AlarmStatus.ValueIDs.Violation, 3);
            AddMap(HistoryActionType.Input3Violation, ObjectType.DCDElevator, EventStateValue.DCDElevatorAlarm.AlarmStatus.ValueIDs.Violation, 3);

            AddMap(HistoryActionType.Input4Violation, ObjectType.DCDDoor, EventStateValue.DCDDoorAlarm.AlarmStatus.ValueIDs.Violation, 4);
            AddMap(HistoryActionType.Input4Violation, ObjectType.DCDElevator, EventStateValue.DCDElevatorAlarm.AlarmStatus.ValueIDs.Violation, 4);

            AddMap(HistoryActionType.Input5Violation, ObjectType.DCDDoor, EventStateValue.DCDDoorAlarm.AlarmStatus.ValueIDs.Violation, 5);

            AddMap(HistoryActionType.Input6Violation, ObjectType.DCDDoor, EventStateValue.DCDDoorAlarm.AlarmStatus.ValueIDs.Violation, 6);

            AddMap(HistoryActionType.Input7Violation, ObjectType.DCDDoor, EventStateValue.DCDDoorAlarm.AlarmStatus.ValueIDs.Violation, 7);

            // Fault entries cover doors for inputs 1 to 7 but elevators only for inputs 1 to 3.
            AddMap(HistoryActionType.Input1Fault, ObjectType.DCDDoor, EventStateValue.DCDDoorAlarm.AlarmStatus.ValueIDs.Fault, 1);
            AddMap(HistoryActionType.Input1Fault, ObjectType.DCDElevator, EventStateValue.DCDElevatorAlarm.AlarmStatus.ValueIDs.Fault, 1);
            AddMap(HistoryActionType.Input2Fault, ObjectType.DCDDoor, EventStateValue.DCDDoorAlarm.AlarmStatus.ValueIDs.Fault, 2);
            AddMap(HistoryActionType.Input2Fault, ObjectType.DCDElevator, EventStateValue.DCDElevatorAlarm.AlarmStatus.ValueIDs.Fault, 2);
            AddMap(HistoryActionType.Input3Fault, ObjectType.DCDDoor, EventStateValue.DCDDoorAlarm.AlarmStatus.ValueIDs.Fault, 3);
            AddMap(HistoryActionType.Input3Fault, ObjectType.DCDElevator, EventStateValue.DCDElevatorAlarm.AlarmStatus.ValueIDs.Fault, 3);
            AddMap(HistoryActionType.Input4Fault, ObjectType.DCDDoor, EventStateValue.DCDDoorAlarm.AlarmStatus.ValueIDs.Fault, 4);
            AddMap(HistoryActionType.Input5Fault, ObjectType.DCDDoor, EventStateValue.DCDDoorAlarm.AlarmStatus.ValueIDs.Fault, 5);

            AddMap(HistoryActionType.Input6Fault, ObjectType.DCDDoor, EventStateValue.DCDDoorAlarm.AlarmStatus.ValueIDs.Fault, 6);

            AddMap(HistoryActionType.Input7Fault, ObjectType.DCDDoor, EventStateValue.DCDDoorAlarm.AlarmStatus.ValueIDs.Fault, 7);

            // The NoId fault actions map to Fault2 rather than Fault, with the same input
            // addresses and the same 1 to 3 coverage for elevators.
            AddMap(HistoryActionType.Input1NoIdFault, ObjectType.DCDDoor, EventStateValue.DCDDoorAlarm.AlarmStatus.ValueIDs.Fault2, 1);
            AddMap(HistoryActionType.Input1NoIdFault, ObjectType.DCDElevator, EventStateValue.DCDElevatorAlarm.AlarmStatus.ValueIDs.Fault2, 1);
            AddMap(HistoryActionType.Input2NoIdFault, ObjectType.DCDDoor, EventStateValue.DCDDoorAlarm.AlarmStatus.ValueIDs.Fault2, 2);
            AddMap(HistoryActionType.Input2NoIdFault, ObjectType.DCDElevator, EventStateValue.DCDElevatorAlarm.AlarmStatus.ValueIDs.Fault2, 2);
            AddMap(HistoryActionType.Input3NoIdFault, ObjectType.DCDDoor, EventStateValue.DCDDoorAlarm.AlarmStatus.ValueIDs.Fault2, 3);
            AddMap(HistoryActionType.Input3NoIdFault, ObjectType.DCDElevator, EventStateValue.DCDElevatorAlarm.AlarmStatus.ValueIDs.Fault2, 3);
            AddMap(HistoryActionType.Input4NoIdFault, ObjectType.DCDDoor, EventStateValue.DCDDoorAlarm.AlarmStatus.ValueIDs.Fault2, 4);

            AddMap(HistoryActionType.Input5NoIdFault, ObjectType.DCDDoor, EventStateValue.DCDDoorAlarm.AlarmStatus.ValueIDs.Fault2, 5);

            AddMap(HistoryActionType.Input6NoIdFault, ObjectType.DCDDoor, EventStateValue.DCDDoorAlarm.AlarmStatus.ValueIDs.Fault2, 6);

            AddMap(HistoryActionType.Input7NoIdFault, ObjectType.DCDDoor, EventStateValue.DCDDoorAlarm.AlarmStatus.ValueIDs.Fault2, 7);


            // Outputs

            AddMap(HistoryActionType.DeactivatedRelay1, ObjectType.DCDRcd, EventStateValue.DCDRcdRelay.OutputStatus.ValueIDs.Deactivated, 0);
            // Relay addresses are zero based, unlike the input addresses above: Relay1 uses
            // Address 0 and Relay8 uses Address 7, so the address is the number in the action name
            // minus one.
            AddMap(HistoryActionType.ActivatedRelay1, ObjectType.DCDRcd, EventStateValue.DCDRcdRelay.OutputStatus.ValueIDs.Activated, 0);

            // Each relay has a deactivate and an activate action, both on DCDRcd and sharing the
            // relay's address.
            AddMap(HistoryActionType.DeactivatedRelay2, ObjectType.DCDRcd, EventStateValue.DCDRcdRelay.OutputStatus.ValueIDs.Deactivated, 1);
            AddMap(HistoryActionType.ActivatedRelay2, ObjectType.DCDRcd, EventStateValue.DCDRcdRelay.OutputStatus.ValueIDs.Activated, 1);

            AddMap(HistoryActionType.DeactivatedRelay3, ObjectType.DCDRcd, EventStateValue.DCDRcdRelay.OutputStatus.ValueIDs.Deactivated, 2);
            AddMap(HistoryActionType.ActivatedRelay3, ObjectType.DCDRcd, EventStateValue.DCDRcdRelay.OutputStatus.ValueIDs.Activated, 2);

            AddMap(HistoryActionType.DeactivatedRelay4, ObjectType.DCDRcd, EventStateValue.DCDRcdRelay.OutputStatus.ValueIDs.Deactivated, 3);
            AddMap(HistoryActionType.ActivatedRelay4, ObjectType.DCDRcd, EventStateValue.DCDRcdRelay.OutputStatus.ValueIDs.Activated, 3);

            AddMap(HistoryActionType.DeactivatedRelay5, ObjectType.DCDRcd, EventStateValue.DCDRcdRelay.OutputStatus.ValueIDs.Deactivated, 4);
            AddMap(HistoryActionType.ActivatedRelay5, ObjectType.DCDRcd, EventStateValue.DCDRcdRelay.OutputStatus.ValueIDs.Activated, 4);

            AddMap(HistoryActionType.DeactivatedRelay6, ObjectType.DCDRcd, EventStateValue.DCDRcdRelay.OutputStatus.ValueIDs.Deactivated, 5);
            AddMap(HistoryActionType.ActivatedRelay6, ObjectType.DCDRcd, EventStateValue.DCDRcdRelay.OutputStatus.ValueIDs.Activated, 5);

            AddMap(HistoryActionType.DeactivatedRelay7, ObjectType.DCDRcd, EventStateValue.DCDRcdRelay.OutputStatus.ValueIDs.Deactivated, 6);
            AddMap(HistoryActionType.ActivatedRelay7, ObjectType.DCDRcd, EventStateValue.DCDRcdRelay.OutputStatus.ValueIDs.Activated, 6);

            // Last relay, Address 7; no relay mapping exists for any board type other than DCDRcd.
            AddMap(HistoryActionType.DeactivatedRelay8, ObjectType.DCDRcd, EventStateValue.DCDRcdRelay.OutputStatus.ValueIDs.Deactivated, 7);
            AddMap(HistoryActionType.ActivatedRelay8, ObjectType.DCDRcd, EventStateValue.DCDRcdRelay.OutputStatus.ValueIDs.Activated, 7);


            // Events

            // касается Cardholder'а (наследники BaseCardholder) и карточек
            AddMap(HistoryActionType.ValidAccess, ObjectType.DCDDoor, EventStateValue.Cardholder.AccessStatus.ValueIDs.AccessGranted);
            // Access values come from the Cardholder enum path, so TypeID becomes Cardholder while
            // Board stays the door or elevator car where the card was read.
            AddMap(HistoryActionType.ValidAccess, ObjectType.DCDElevatorCar, EventStateValue.Cardholder.AccessStatus.ValueIDs.AccessGranted);
            // касается дверей, двери-лифта
            AddMap(HistoryActionType.ValidAccess, ObjectType.DCDDoor, EventStateValue.DCDDoor.DoorStatus.ValueIDs.Closed);
            // Second entry for ValidAccess on the same board: GetMap(ValidAccess, DCDElevatorCar)
            // yields the cardholder AccessGranted item registered above first, then this Closed
            // status item.
            AddMap(HistoryActionType.ValidAccess, ObjectType.DCDElevatorCar, EventStateValue.DCDElevatorCar.Status.ValueIDs.Closed);

            // касается Cardholder'а (наследники BaseCardholder) и карточек
            AddMap(HistoryActionType.InvalidAccess, ObjectType.DCDDoor, EventStateValue.Cardholder.AccessStatus.ValueIDs.AccessDenied);
            // Same two-entry pattern as ValidAccess: a cardholder AccessDenied item first, then
            // the door or car DeniedClosed item below.
            AddMap(HistoryActionType.InvalidAccess, ObjectType.DCDElevatorCar, EventStateValue.Cardholder.AccessStatus.ValueIDs.AccessDenied);
            // касается дверей, двери-лифта
            AddMap(HistoryActionType.InvalidAccess, ObjectType.DCDDoor, EventStateValue.DCDDoor.DoorStatus.ValueIDs.DeniedClosed);
            // Door and elevator car use different enum paths here, DoorStatus versus Status, with
            // matching member names, so each board gets a value of its own state class.
            AddMap(HistoryActionType.InvalidAccess, ObjectType.DCDElevatorCar, EventStateValue.DCDElevatorCar.Status.ValueIDs.DeniedClosed);

            // касается Cardholder'а (наследники BaseCardholder) и карточек
            AddMap(HistoryActionType.ValidAccessWrongTimezone, ObjectType.DCDDoor, EventStateValue.Cardholder.AccessStatus.ValueIDs.Denied_WrongTimezone);
            // ValidAccessWrongTimezone has only cardholder entries, so it produces no door or car
            // status item.
            AddMap(HistoryActionType.ValidAccessWrongTimezone, ObjectType.DCDElevatorCar, EventStateValue.Cardholder.AccessStatus.ValueIDs.Denied_WrongTimezone);
            // ValidAccessAlarmOn reuses the Denied_WrongTimezone cardholder value; unlike
            // ValidAccessWrongTimezone it also has door and car status entries just below.
            AddMap(HistoryActionType.ValidAccessAlarmOn, ObjectType.DCDDoor, EventStateValue.Cardholder.AccessStatus.ValueIDs.Denied_WrongTimezone);
            AddMap(HistoryActionType.ValidAccessAlarmOn, ObjectType.DCDElevatorCar, EventStateValue.Cardholder.AccessStatus.ValueIDs.Denied_WrongTimezone);
            // касается дверей, двери-лифта
            AddMap(HistoryActionType.ValidAccessAlarmOn, ObjectType.DCDDoor, EventStateValue.DCDDoor.DoorStatus.ValueIDs.DeniedClosedWrongTimezone);
            AddMap(HistoryActionType.ValidAccessAlarmOn, ObjectType.DCDElevatorCar, EventStateValue.DCDElevatorCar.Status.ValueIDs.DeniedClosedWrongTimezone);

            // касается Cardholder'а (наследники BaseCardholder) и карточек
            AddMap(HistoryActionType.ValidAccessNoFixationOff, ObjectType.DCDDoor, EventStateValue.Cardholder.AccessStatus.ValueIDs.Denied_NoFixationOff);
            // Only cardholder entries exist for ValidAccessNoFixationOff, so no door or car status
            // item is produced for it.
            AddMap(HistoryActionType.ValidAccessNoFixationOff, ObjectType.DCDElevatorCar, EventStateValue.Cardholder.AccessStatus.ValueIDs.Denied_NoFixationOff);
            // a door board's request-to-exit
            AddMap(HistoryActionType.H_REQUESTTOEXIT, ObjectType.DCDDoor, EventStateValue.DCDDoor.DoorStatus.ValueIDs.REXisActive);

            // касается только дверей и двери-лифта
            AddMap(HistoryActionType.AccessDoorOpen, ObjectType.DCDDoor, EventStateValue.DCDDoor.DoorStatus.ValueIDs.DoorOpen);
            // Door open, close and locked each have one door entry and one elevator car entry,
            // mapped to same-named members of their own status enums.
            AddMap(HistoryActionType.AccessDoorOpen, ObjectType.DCDElevatorCar, EventStateValue.DCDElevatorCar.Status.ValueIDs.DoorOpen);

            // касается только дверей и двери-лифта
            AddMap(HistoryActionType.AccessDoorClose, ObjectType.DCDDoor, EventStateValue.DCDDoor.DoorStatus.ValueIDs.DoorClose);
            AddMap(HistoryActionType.AccessDoorClose, ObjectType.DCDElevatorCar, EventStateValue.DCDElevatorCar.Status.ValueIDs.DoorClose);

            // касается только дверей и двери-лифта
            AddMap(HistoryActionType.AccessDoorLocked, ObjectType.DCDDoor, EventStateValue.DCDDoor.DoorStatus.ValueIDs.DoorLocked);
            // Locked is the last of the door-state actions that are also mapped for the elevator
            // car.
            AddMap(HistoryActionType.AccessDoorLocked, ObjectType.DCDElevatorCar, EventStateValue.DCDElevatorCar.Status.ValueIDs.DoorLocked);

            // касается только пола лифта
            AddMap(HistoryActionType.AccessFloorOperated, ObjectType.DCDFloor, EventStateValue.DCDFloor.Status.ValueIDs.AccessOperated);
            // касается только двери
            AddMap(HistoryActionType.AccessFloorOperated, ObjectType.DCDDoor, EventStateValue.DCDDoor.DoorStatus.ValueIDs.AccessFloorOperated);


            // A site communication problem is listed for the site, door, RCD, elevator and
            // elevator car, so whichever of these reports it gets its own CommunicationStatus
            // error value; floors have no entry.
            AddMap(HistoryActionType.SiteCommunicationProblem, ObjectType.DCDSite, EventStateValue.DCDSite.CommunicationStatus.ValueIDs.Error);
            AddMap(HistoryActionType.SiteCommunicationProblem, ObjectType.DCDDoor, EventStateValue.DCDDoor.CommunicationStatus.ValueIDs.Error);
            AddMap(HistoryActionType.SiteCommunicationProblem, ObjectType.DCDRcd, EventStateValue.DCDRcd.CommunicationStatus.ValueIDs.Error);
            AddMap(HistoryActionType.SiteCommunicationProblem, ObjectType.DCDElevator, EventStateValue.DCDElevator.CommunicationStatus.ValueIDs.Error);
            AddMap(HistoryActionType.SiteCommunicationProblem, ObjectType.DCDElevatorCar, EventStateValue.DCDElevatorCar.CommunicationStatus.ValueIDs.Error);

            // Restoring communication mirrors the problem entries above for the same five board
            // types, mapping each to Normal.
            AddMap(HistoryActionType.RestoreSiteCommunication, ObjectType.DCDSite, EventStateValue.DCDSite.CommunicationStatus.ValueIDs.Normal);
            AddMap(HistoryActionType.RestoreSiteCommunication, ObjectType.DCDDoor, EventStateValue.DCDDoor.CommunicationStatus.ValueIDs.Normal);
            AddMap(HistoryActionType.RestoreSiteCommunication, ObjectType.DCDRcd, EventStateValue.DCDRcd.CommunicationStatus.ValueIDs.Normal);
            AddMap(HistoryActionType.RestoreSiteCommunication, ObjectType.DCDElevator, EventStateValue.DCDElevator.CommunicationStatus.ValueIDs.Normal);
            AddMap(HistoryActionType.RestoreSiteCommunication, ObjectType.DCDElevatorCar, EventStateValue.DCDElevatorCar.CommunicationStatus.ValueIDs.Normal);

            // The central alarm state actions cover five board types each: the site uses
            // SiteStatus, the RCD RcdStatus, the door DoorStatus, and the elevator and car Status.
            AddMap(HistoryActionType.SetCentralAlarmState, ObjectType.DCDSite, EventStateValue.DCDSite.SiteStatus.ValueIDs.SetMC);
            AddMap(HistoryActionType.SetCentralAlarmState, ObjectType.DCDDoor, EventStateValue.DCDDoor.DoorStatus.ValueIDs.SetMC);
            AddMap(HistoryActionType.SetCentralAlarmState, ObjectType.DCDRcd, EventStateValue.DCDRcd.RcdStatus.ValueIDs.SetMC);
            AddMap(HistoryActionType.SetCentralAlarmState, ObjectType.DCDElevatorCar, EventStateValue.DCDElevatorCar.Status.ValueIDs.SetMC);
            AddMap(HistoryActionType.SetCentralAlarmState, ObjectType.DCDElevator, EventStateValue.DCDElevator.Status.ValueIDs.SetMC);

            AddMap(HistoryActionType.ClearCentralAlarmState, ObjectType.DCDSite, EventStateValue.DCDSite.SiteStatus.ValueIDs.UnsetMC);
            AddMap(HistoryActionType.ClearCentralAlarmState, ObjectType.DCDDoor, EventStateValue.DCDDoor.DoorStatus.ValueIDs.UnsetMC);
            AddMap(HistoryActionType.ClearCentralAlarmState, ObjectType.DCDRcd, EventStateValue.DCDRcd.RcdStatus.ValueIDs.UnsetMC);
            AddMap(HistoryActionType.ClearCentralAlarmState, ObjectType.DCDElevatorCar, EventStateValue.DCDElevatorCar.Status.ValueIDs.UnsetMC);
            AddMap(HistoryActionType.ClearCentralAlarmState, ObjectType.DCDElevator, EventStateValue.DCDElevator.Status.ValueIDs.UnsetMC);

            AddMap(HistoryActionType.SetBypassCentralAlarmState, ObjectType.DCDSite, EventStateValue.DCDSite.SiteStatus.ValueIDs.SetBypassMC);
            AddMap(HistoryActionType.SetBypassCentralAlarmState, ObjectType.DCDDoor, EventStateValue.DCDDoor.DoorStatus.ValueIDs.SetBypassMC);
            AddMap(HistoryActionType.SetBypassCentralAlarmState, ObjectType.DCDRcd, EventStateValue.DCDRcd.RcdStatus.ValueIDs.SetBypassMC);
            AddMap(HistoryActionType.SetBypassCentralAlarmState, ObjectType.DCDElevatorCar, EventStateValue.DCDElevatorCar.Status.ValueIDs.SetBypassMC);
            AddMap(HistoryActionType.SetBypassCentralAlarmState, ObjectType.DCDElevator, EventStateValue.DCDElevator.Status.ValueIDs.SetBypassMC);

            AddMap(HistoryActionType.ClearBypassCentralAlarmState, ObjectType.DCDSite, EventStateValue.DCDSite.SiteStatus.ValueIDs.UnsetBypassMC);
            AddMap(HistoryActionType.ClearBypassCentralAlarmState, ObjectType.DCDDoor, EventStateValue.DCDDoor.DoorStatus.ValueIDs.UnsetBypassMC);
            AddMap(HistoryActionType.ClearBypassCentralAlarmState, ObjectType.DCDRcd, EventStateValue.DCDRcd.RcdStatus.ValueIDs.UnsetBypassMC);
            AddMap(HistoryActionType.ClearBypassCentralAlarmState, ObjectType.DCDElevatorCar, EventStateValue.DCDElevatorCar.Status.ValueIDs.UnsetBypassMC);
            AddMap(HistoryActionType.ClearBypassCentralAlarmState, ObjectType.DCDElevator, EventStateValue.DCDElevator.Status.ValueIDs.UnsetBypassMC);

            AddMap(HistoryActionType.ResetCentralAlarmState, ObjectType.DCDSite, EventStateValue.DCDSite.SiteStatus.ValueIDs.ResetMC);
            AddMap(HistoryActionType.ResetCentralAlarmState, ObjectType.DCDDoor, EventStateValue.DCDDoor.DoorStatus.ValueIDs.ResetMC);
            AddMap(HistoryActionType.ResetCentralAlarmState, ObjectType.DCDRcd, EventStateValue.DCDRcd.RcdStatus.ValueIDs.ResetMC);
            AddMap(HistoryActionType.ResetCentralAlarmState, ObjectType.DCDElevatorCar, EventStateValue.DCDElevatorCar.Status.ValueIDs.ResetMC);
            AddMap(HistoryActionType.ResetCentralAlarmState, ObjectType.DCDElevator, EventStateValue.DCDElevator.Status.ValueIDs.ResetMC);

            // Site door alarm on and off are mapped for the site board only; GetMap with any other
            // board yields nothing for these actions.
            AddMap(HistoryActionType.SiteDoorAlarmOn, ObjectType.DCDSite, EventStateValue.DCDSite.SiteStatus.ValueIDs.AlarmOn);
            AddMap(HistoryActionType.SiteDoorAlarmOff, ObjectType.DCDSite, EventStateValue.DCDSite.SiteStatus.ValueIDs.AlarmOff);

            // DoorAlarmStatus maps to BypassStatus Normal and is paired with DoorBypassStatus
            // below, which maps to Bypass on the same three board types.
            AddMap(HistoryActionType.DoorAlarmStatus, ObjectType.DCDDoor, EventStateValue.DCDDoor.BypassStatus.ValueIDs.Normal);
            AddMap(HistoryActionType.DoorAlarmStatus, ObjectType.DCDElevator, EventStateValue.DCDElevator.BypassStatus.ValueIDs.Normal);
            AddMap(HistoryActionType.DoorAlarmStatus, ObjectType.DCDElevatorCar, EventStateValue.DCDElevatorCar.BypassStatus.ValueIDs.Normal);

            AddMap(HistoryActionType.DoorBypassStatus, ObjectType.DCDDoor, EventStateValue.DCDDoor.BypassStatus.ValueIDs.Bypass);
            AddMap(HistoryActionType.DoorBypassStatus, ObjectType.DCDElevator, EventStateValue.DCDElevator.BypassStatus.ValueIDs.Bypass);
            AddMap(HistoryActionType.DoorBypassStatus, ObjectType.DCDElevatorCar, EventStateValue.DCDElevatorCar.BypassStatus.ValueIDs.Bypass);

            // Arming and disarming from a card are mapped for doors only, into SecurityMode rather
            // than DoorStatus.
            AddMap(HistoryActionType.DoorArmed, ObjectType.DCDDoor, EventStateValue.DCDDoor.SecurityMode.ValueIDs.ArmedLastUsingCard);
            AddMap(HistoryActionType.DoorDisArmed, ObjectType.DCDDoor, EventStateValue.DCDDoor.SecurityMode.ValueIDs.DisarmedLastUsingCard);

            // AcceptedByCardReader is mapped for the site board only.
            AddMap(HistoryActionType.AcceptedByCardReader, ObjectType.DCDSite, EventStateValue.DCDSite.SiteStatus.ValueIDs.GRB);

            // касается только дверей и двери-лифта
            AddMap(HistoryActionType.WaitingCardholderPresence, ObjectType.DCDDoor, EventStateValue.DCDDoor.SecurityMode.ValueIDs.Waiting);


            // касается только дверей
            AddMap(HistoryActionType.DeniedByCardReader, ObjectType.DCDDoor, EventStateValue.Cardholder.AccessStatus.ValueIDs.AccessDenied);
            // Second entry for DeniedByCardReader on DCDDoor: GetMap yields the cardholder
            // AccessDenied item first and then this SecurityMode Locked item.
            AddMap(HistoryActionType.DeniedByCardReader, ObjectType.DCDDoor, EventStateValue.DCDDoor.SecurityMode.ValueIDs.Locked);


            // касается Cardholder'а (наследники BaseCardholder) и карточек
            AddMap(HistoryActionType.AccessBlockedByIllegalCardCode, ObjectType.DCDDoor, EventStateValue.Cardholder.AccessStatus.ValueIDs.Denied_IllegalCode);
            // Illegal card code is mapped for the door and the elevator car, both with Cardholder
            // as TypeID.
            AddMap(HistoryActionType.AccessBlockedByIllegalCardCode, ObjectType.DCDElevatorCar, EventStateValue.Cardholder.AccessStatus.ValueIDs.Denied_IllegalCode);

            // касается Cardholder'а (наследники BaseCardholder) и карточек
            AddMap(HistoryActionType.ValidAccessButLocalReaderWasLocked, ObjectType.DCDDoor, EventStateValue.Cardholder.AccessStatus.ValueIDs.Denied_UnsuccessfulDoor);

            // касается Cardholder'а (наследники BaseCardholder) и карточек
            AddMap(HistoryActionType.CardReaderSecurityMode, ObjectType.DCDDoor, EventStateValue.Cardholder.AccessStatus.ValueIDs.AccessGranted);
            // A floor board also gets a cardholder entry here, so TypeID is Cardholder while Board
            // is DCDFloor.
            AddMap(HistoryActionType.CardReaderSecurityMode, ObjectType.DCDFloor, EventStateValue.Cardholder.AccessStatus.ValueIDs.AccessGranted);
            // With the entries above, GetMap(CardReaderSecurityMode, DCDDoor) yields AccessGranted
            // and then DisarmedForTimespan; the floor yields the same pair from its own enums.
            AddMap(HistoryActionType.CardReaderSecurityMode, ObjectType.DCDDoor, EventStateValue.DCDDoor.SecurityMode.ValueIDs.DisarmedForTimespan);
            AddMap(HistoryActionType.CardReaderSecurityMode, ObjectType.DCDFloor, EventStateValue.DCDFloor.Status.ValueIDs.DisarmedForTimespan);

            // Dispatcher calls are mapped for the site board only.
            AddMap(HistoryActionType.SiteDispatcherCalled, ObjectType.DCDSite, EventStateValue.DCDSite.SiteStatus.ValueIDs.DispatcherCall);

            // касается Cardholder'а (наследники BaseCardholder) и карточек
            AddMap(HistoryActionType.CardUserPassword, ObjectType.DCDDoor, EventStateValue.Cardholder.AccessStatus.ValueIDs.AccessGranted);
            // CardUserPassword gives two items per board, a cardholder AccessGranted first and
            // then the door or car CardUserPassword status.
            AddMap(HistoryActionType.CardUserPassword, ObjectType.DCDElevatorCar, EventStateValue.Cardholder.AccessStatus.ValueIDs.AccessGranted);
            AddMap(HistoryActionType.CardUserPassword, ObjectType.DCDDoor, EventStateValue.DCDDoor.DoorStatus.ValueIDs.CardUserPassword);
            AddMap(HistoryActionType.CardUserPassword, ObjectType.DCDElevatorCar, EventStateValue.DCDElevatorCar.Status.ValueIDs.CardUserPassword);

            // AlarmStatusApi is mapped for DCDRcd only, into its CommunicationStatus enum.
            AddMap(HistoryActionType.AlarmStatusApi, ObjectType.DCDRcd, EventStateValue.DCDRcd.CommunicationStatus.ValueIDs.CommunicationArming);

            // Site arming and disarming are spread to the site, door, elevator and RCD; elevator
            // car and floor have no entries for them.
            AddMap(HistoryActionType.SiteArmed, ObjectType.DCDSite, EventStateValue.DCDSite.SiteStatus.ValueIDs.Arming);
            AddMap(HistoryActionType.SiteArmed, ObjectType.DCDDoor, EventStateValue.DCDDoor.DoorStatus.ValueIDs.Arming);
            AddMap(HistoryActionType.SiteArmed, ObjectType.DCDElevator, EventStateValue.DCDElevator.Status.ValueIDs.Arming);
            AddMap(HistoryActionType.SiteArmed, ObjectType.DCDRcd, EventStateValue.DCDRcd.RcdStatus.ValueIDs.Arming);
            AddMap(HistoryActionType.SiteDisArmed, ObjectType.DCDSite, EventStateValue.DCDSite.SiteStatus.ValueIDs.DisArming);
            AddMap(HistoryActionType.SiteDisArmed, ObjectType.DCDDoor, EventStateValue.DCDDoor.DoorStatus.ValueIDs.DisArming);
            AddMap(HistoryActionType.SiteDisArmed, ObjectType.DCDElevator, EventStateValue.DCDElevator.Status.ValueIDs.DisArming);
            AddMap(HistoryActionType.SiteDisArmed, ObjectType.DCDRcd, EventStateValue.DCDRcd.RcdStatus.ValueIDs.DisArming);

            // Floor service actions also map to a door status, Serviced here and ServicedRelease
            // for the not-in-work action below.
            AddMap(HistoryActionType.FloorInWork, ObjectType.DCDFloor, EventStateValue.DCDFloor.Status.ValueIDs.InWork);
            AddMap(HistoryActionType.FloorInWork, ObjectType.DCDDoor, EventStateValue.DCDDoor.DoorStatus.ValueIDs.Serviced);

            AddMap(HistoryActionType.FloorNotInWork, ObjectType.DCDFloor, EventStateValue.DCDFloor.Status.ValueIDs.NotInWork);
            AddMap(HistoryActionType.FloorNotInWork, ObjectType.DCDDoor, EventStateValue.DCDDoor.DoorStatus.ValueIDs.ServicedRelease);

            // Last mapping; FloorOperated, like the service actions, gives the floor and the door
            // each a value of its own.
            AddMap(HistoryActionType.FloorOperated, ObjectType.DCDFloor, EventStateValue.DCDFloor.Status.ValueIDs.Operated);
            AddMap(HistoryActionType.FloorOperated, ObjectType.DCDDoor, EventStateValue.DCDDoor.DoorStatus.ValueIDs.FloorOperated);
        }

        /// <summary>
        /// Iterator block: nothing runs until the first MoveNext, and the list is read at that
        /// time. It returns IEnumerator rather than IEnumerable, so callers drive it with MoveNext
        /// and Current instead of foreach, and each call gives a fresh one-pass enumerator.
        /// </summary>
        public IEnumerator<Item> GetMap(Driver.HistoryActionType Action, ObjectType Board)
        {
            // An action whose byte value is 98 or more ends the iteration with no items instead of
            // throwing.
            if ((byte)Action < 98)
            {
                foreach (Item i in eventMapArray[(byte)Action])
                {
                    // Only Board is compared, since the list already holds just this action;
                    // TypeID, Address and the alternative value are handed back for the caller to
                    // use.
                    if (i.Board == Board)
                        yield return i;
                }
            }
        }

        /// <summary>
        /// Registers a mapping with no address, leaving Address at -1.
        /// </summary>
        protected void AddMap(Driver.HistoryActionType Action, ObjectType Board, Enum ValueID)
        {
            AddMap(Action, Board, ValueID, -1);
        }

        /// <summary>
        /// Registers a primary mapping with an input or relay address.
        /// </summary>
        protected void AddMap(Driver.HistoryActionType Action, ObjectType Board, Enum ValueID, int Address)
        {
            AddMap(Action, Board, ValueID, Address, false);
        }

        /// <summary>
        /// Builds an Item from ValueID by reflection and either appends it to the action's list or,
        /// when alternative is true, attaches its state value to an existing entry. ValueID must be
        /// a member of an enum nested at least two levels inside a type of commonAssembly, whose
        /// enclosing class has a constructor taking that enum and derives from BaseEventValue;
        /// otherwise a reflection, parse or cast step throws.
        /// </summary>
        protected void AddMap(Driver.HistoryActionType Action, ObjectType Board, Enum ValueID, int Address, bool alternative)
        {
            // A new Item is built even in the alternative branch, where only its StateValueID ends
            // up being kept.
            Item i = new Item();
            i.Board = Board;
            i.Action = Action;
            // The runtime type name uses '+' between nested types; for a value of
            // EventStateValue.DCDDoor.TamperStatus.ValueIDs it reads
            // N.EventStateValue+DCDDoor+TamperStatus+ValueIDs, with N the namespace.
            string _tType = ValueID.GetType().ToString();
            // Cutting at the last '+' drops the enum's own name, leaving
            // N.EventStateValue+DCDDoor+TamperStatus, the class that encloses the enum.
            string _tName = _tType.Substring(0, _tType.LastIndexOf('+'));

            // The enum type is looked up by name in commonAssembly and the member parsed from
            // ValueID's name, then passed to the enclosing class's constructor; a name missing
            // from that assembly makes GetType return null and the parse throw, and a result that
            // is not a BaseEventValue fails the cast.
            i.StateValueID = (BaseEventValue)Activator.CreateInstance(commonAssembly.GetType(_tName), Enum.Parse(commonAssembly.GetType(_tType), ValueID.ToString()));
            // Start of the segment after the first '+', the name of the first type nested in the
            // outermost class.
            int _namspI = _tType.IndexOf('+') + 1;
            // Takes the text up to the second '+': DCDDoor in the example, DCDDoorAlarm for door
            // alarm values, Cardholder for access values; with fewer than two '+' IndexOf returns
            // -1, the length goes negative and Substring throws.
            string _tTypeID = _tType.Substring(_namspI, _tType.IndexOf('+', _namspI) - _namspI);
            // Enum.Parse here is case sensitive and throws ArgumentException if ObjectType has no
            // member with that name, so every class directly under the outermost value type used
            // below must match an ObjectType name.
            i.TypeID = (ObjectType)Enum.Parse(typeof(ObjectType), _tTypeID);
            // Stays -1 unless an overload supplied an input or relay number.
            i.Address = Address;
            // In the alternative branch only StateValueID of the new Item is kept; its TypeID and
            // Address are discarded.
            if (alternative)
            {
                // Find returns the first entry with this Board in the action's list, since every
                // entry there already has this Action, and ignores Address. If no primary entry
                // was registered first, Find returns null and the assignment throws
                // NullReferenceException. A second alternative call for the same board overwrites
                // the value.
                eventMapArray[(byte)Action].Find(delegate(EventMap.Item item) { return (item.Board == Board) && (item.Action == Action); }).AlternativeStateValueID = i.StateValueID;
            }
            else
            {
                // Appends, so entries keep their registration order and GetMap yields them in that
                // order; duplicates are not checked, and both would be yielded.
                eventMapArray[(byte)Action].Add(i);
            }
        }

        /// <summary>
        /// Serializable allows Item instances to go through .NET serialization; that also requires
        /// the types of its state value fields to be serializable.
        /// </summary>
        [Serializable()]
        public sealed class Item
        {
            /// <summary>
            /// Board type the action was reported for; GetMap filters on this field alone.
            /// </summary>
            public ObjectType Board;
            /// <summary>
            /// Object type taken from the value's enum path; it can differ from Board, e.g.
            /// Cardholder for access values read on a DCDDoor.
            /// </summary>
            public ObjectType TypeID;
            /// <summary>
            /// Action the entry was registered under, matching the index of the list that holds it.
            /// </summary>
            public HistoryActionType Action;
            /// <summary>
            /// Value built from the enum member passed to AddMap.
            /// </summary>
            public BaseEventValue StateValueID;
            /// <summary>
            /// Null unless an alternative AddMap call filled it; among the mappings above only
            /// Input7Alarm on DCDDoor gets one.
            /// </summary>
            public BaseEventValue AlternativeStateValueID;
            /// <summary>
            /// Input number 1 to 7 for input events, relay index 0 to 7 for relays, and -1 when the
            /// action has no address.
            /// </summary>
            public int Address = -1;
        }
    }
}
