/*
 * Builds a fixed table that maps numeric log codes to lists of items, each pairing an object type
 * with an event state value and a family bit mask. The constructor fills the whole table up front;
 * the value-carrying AddMap uses reflection on the nested type name of the passed enum to build
 * the state value and object type. GetMap then filters one code's list by a single family bit, and
 * IsUnknownCode reports codes that have no slot. Codes registered without a value get an empty
 * list, so they count as known but yield nothing.
 */
using System;
using System.Reflection;
using System.Collections.Generic;
using GalleLin.Common;
using GalleLin.AssaAbloyWrapper;

namespace GalleLin.AssaAbloyWrapper.AccessControl
{
    // ReSharper disable once InconsistentNaming
    internal class EventMap
    {
        /// <summary>
        /// GetMap builds its mask as 1 shifted by the numeric LogFamily value, so these bits must
        /// line up with that enum: family 0 selects ACCESS, 1 ALARM, 2 GENERAL, 3 AUDIT.
        /// </summary>
        [Flags]
        public enum LogFamilyMask
        {
            /// <summary>
            /// An item tagged NONE never matches in GetMap, because ANDing zero with any single
            /// family bit gives zero.
            /// </summary>
            NONE    = 0,
            ACCESS  = 1,
            ALARM   = 2,
            GENERAL = 4,
            AUDIT   = 8,
        };

        /// <summary>
        /// One mapping result for a log code: the object kind the event applies to, the state value
        /// to report, and the families it belongs to.
        /// </summary>
        public sealed class Item
        {
            public ObjectType TypeID;
            public BaseEventValue StateValueID;
            public LogFamilyMask FamilyMask;
        };

        /// <summary>
        /// Slots are indexed by the code's integer value, so only codes 0 to 98 can be stored; the
        /// AddMap overloads index the array with no range check, so every registered code must stay
        /// below this.
        /// </summary>
        public const int Size = 99;

        /// <summary>
        /// A null slot means the code is unregistered; an empty list means the code is known but
        /// maps to nothing.
        /// </summary>
        protected List<Item>[] eventMapArray = new List<Item>[Size];
        /// <summary>
        /// Holds the assembly that defines EventStateValue, which AddMap uses to resolve type names
        /// given as strings.
        /// </summary>
        protected Assembly commonAssembly;

        public EventMap()
        {
            // Every slot starts as null until its code is registered. GetMap treats a null slot as
            // empty, so an unregistered code yields an empty enumeration instead of failing.
            for (int i = 0; i < eventMapArray.Length; ++i)
            {
                eventMapArray[i] = null;
            }

            // This must run before the first AddMap call, which looks up types through
            // commonAssembly.
            commonAssembly = Assembly.GetAssembly(typeof(Common.EventStateValue));
            // Most access codes are registered twice, once for the door and once for the
            // cardholder, so a matching family yields two items. For example, AccessGranted
            // queried with family 0 (ACCESS) yields both; queried with family 2 (GENERAL) it
            // yields none.
            AddMap(LogCode.LogCodeAccessGranted,          EventStateValue.AssaAbloyDoor.AccessStatus.ValueIDs.AccessGranted,          LogFamilyMask.ACCESS);
            AddMap(LogCode.LogCodeAccessGranted,          EventStateValue.Cardholder.AccessStatus.ValueIDs.AccessGranted,             LogFamilyMask.ACCESS);
            AddMap(LogCode.LogCodeInvalidCard,            EventStateValue.AssaAbloyDoor.AccessStatus.ValueIDs.INVALID_CARD,            LogFamilyMask.GENERAL);
            AddMap(LogCode.LogCodeInvalidCard,            EventStateValue.Cardholder.AccessStatus.ValueIDs.INVALID_CARD,               LogFamilyMask.GENERAL);
            AddMap(LogCode.LogCodeAccessDenied,           EventStateValue.AssaAbloyDoor.AccessStatus.ValueIDs.AccessDenied,           LogFamilyMask.GENERAL);
            AddMap(LogCode.LogCodeAccessDenied,           EventStateValue.Cardholder.AccessStatus.ValueIDs.AccessDenied,              LogFamilyMask.GENERAL);
            AddMap(LogCode.LogCodeAccessDeniedTimezone,   EventStateValue.AssaAbloyDoor.AccessStatus.ValueIDs.ACCESS_DENIED_TIMEZONE,   LogFamilyMask.GENERAL);
            AddMap(LogCode.LogCodeAccessDeniedTimezone,   EventStateValue.Cardholder.AccessStatus.ValueIDs.ACCESS_DENIED_TIMEZONE,      LogFamilyMask.GENERAL);
            AddMap(LogCode.LogCodeAccessDeniedAntipass,   EventStateValue.AssaAbloyDoor.AccessStatus.ValueIDs.ACCESS_DENIED_ANTIPASS,   LogFamilyMask.GENERAL);
            AddMap(LogCode.LogCodeAccessDeniedAntipass,   EventStateValue.Cardholder.AccessStatus.ValueIDs.ACCESS_DENIED_ANTIPASS,      LogFamilyMask.GENERAL);
            AddMap(LogCode.LogCodeAccessDoorForced,       EventStateValue.AssaAbloyDoor.AccessStatus.ValueIDs.DOOR_FORCED,             LogFamilyMask.GENERAL);
            AddMap(LogCode.LogCodeAccessDoorForced,       EventStateValue.Cardholder.AccessStatus.ValueIDs.DOOR_FORCED,                LogFamilyMask.GENERAL);
            AddMap(LogCode.LogCodeAccessDoorProp,         EventStateValue.AssaAbloyDoor.AccessStatus.ValueIDs.DOOR_PROPPED,            LogFamilyMask.GENERAL);
            AddMap(LogCode.LogCodeAccessDoorProp,         EventStateValue.Cardholder.AccessStatus.ValueIDs.DOOR_PROPPED,               LogFamilyMask.GENERAL);
            AddMap(LogCode.LogCodeAccessTimeout,          EventStateValue.AssaAbloyDoor.AccessStatus.ValueIDs.TIMEOUT,                LogFamilyMask.GENERAL);
            AddMap(LogCode.LogCodeAccessTimeout,          EventStateValue.Cardholder.AccessStatus.ValueIDs.TIMEOUT,                   LogFamilyMask.GENERAL);
            AddMap(LogCode.LogCodeAccessAbort,            EventStateValue.AssaAbloyDoor.AccessStatus.ValueIDs.ABORT,                  LogFamilyMask.GENERAL);
            AddMap(LogCode.LogCodeAccessAbort,            EventStateValue.Cardholder.AccessStatus.ValueIDs.ABORT,                     LogFamilyMask.GENERAL);
            // Response is the only code here tagged ALARM, so only the alarm family returns its
            // two items.
            AddMap(LogCode.LogCodeAccessRespons,          EventStateValue.AssaAbloyDoor.AccessStatus.ValueIDs.RESPONSE,               LogFamilyMask.ALARM);
            AddMap(LogCode.LogCodeAccessRespons,          EventStateValue.Cardholder.AccessStatus.ValueIDs.RESPONSE,                  LogFamilyMask.ALARM);
            AddMap(LogCode.LogCodeAccessOutput,           EventStateValue.AssaAbloyDoor.AccessStatus.ValueIDs.OUTPUT,                 LogFamilyMask.GENERAL);
            AddMap(LogCode.LogCodeAccessOutput,           EventStateValue.Cardholder.AccessStatus.ValueIDs.OUTPUT,                    LogFamilyMask.GENERAL);
            AddMap(LogCode.LogCodeAccessInput,            EventStateValue.AssaAbloyDoor.AccessStatus.ValueIDs.INPUT,                  LogFamilyMask.GENERAL);
            AddMap(LogCode.LogCodeAccessInput,            EventStateValue.Cardholder.AccessStatus.ValueIDs.INPUT,                     LogFamilyMask.GENERAL);
            AddMap(LogCode.LogCodeAccessOn,               EventStateValue.AssaAbloyDoor.AccessStatus.ValueIDs.ON,                     LogFamilyMask.GENERAL);
            AddMap(LogCode.LogCodeAccessOn,               EventStateValue.Cardholder.AccessStatus.ValueIDs.ON,                        LogFamilyMask.GENERAL);
            AddMap(LogCode.LogCodeAccessOff,              EventStateValue.AssaAbloyDoor.AccessStatus.ValueIDs.OFF,                    LogFamilyMask.GENERAL);
            AddMap(LogCode.LogCodeAccessOff,              EventStateValue.Cardholder.AccessStatus.ValueIDs.OFF,                       LogFamilyMask.GENERAL);

            // Mode, battery and tamper entries are tagged NONE. IsUnknownCode treats them as
            // known, but GetMap never returns them for any family.
            AddMap(LogCode.LogCodeOfflineMode,            EventStateValue.AssaAbloyDoor.SecurityMode.ValueIDs.OFFLINE_MODE,              LogFamilyMask.NONE);
            AddMap(LogCode.LogCodeOnlineMode,             EventStateValue.AssaAbloyDoor.SecurityMode.ValueIDs.ONLINE_MODE,               LogFamilyMask.NONE);
            AddMap(LogCode.LogCodeLostCommunication,      EventStateValue.AssaAbloyDoor.SecurityMode.ValueIDs.LOST_COMMUNICATION,        LogFamilyMask.NONE);
            AddMap(LogCode.LogCodeOfflineModeTamper,      EventStateValue.AssaAbloyDoor.SecurityMode.ValueIDs.OFFLINE_MODE_TAMPER,       LogFamilyMask.NONE);
            AddMap(LogCode.LogCodeSecurityEvent,          EventStateValue.AssaAbloyDoor.SecurityMode.ValueIDs.SECURITY_EVENT,               LogFamilyMask.NONE);
            AddMap(LogCode.LogCodeAlarmActivated,         EventStateValue.AssaAbloyDoor.SecurityMode.ValueIDs.ALARM_ACTIVATED,              LogFamilyMask.NONE);
            AddMap(LogCode.LogCodeUserPresenceRequest,    EventStateValue.AssaAbloyDoor.SecurityMode.ValueIDs.USER_PRESENCE_REQUEST,     LogFamilyMask.NONE);
            AddMap(LogCode.LogCodeShutdown,               EventStateValue.AssaAbloyDoor.SecurityMode.ValueIDs.SHUTDOWN,                     LogFamilyMask.NONE);
            AddMap(LogCode.LogCodeReset,                  EventStateValue.AssaAbloyDoor.SecurityMode.ValueIDs.Reset,                        LogFamilyMask.NONE);
            AddMap(LogCode.LogCodeAccessControllerEnrollment, EventStateValue.AssaAbloyDoor.SecurityMode.ValueIDs.ACCESS_CONTROLLER_ENROLLMENT, LogFamilyMask.NONE);
            AddMap(LogCode.LogCodeManualEmergencyOpen,    EventStateValue.AssaAbloyDoor.SecurityMode.ValueIDs.MANUAL_EMERGENCY_OPEN,    LogFamilyMask.NONE);
            AddMap(LogCode.LogCodeManualEmergencyRelock,  EventStateValue.AssaAbloyDoor.SecurityMode.ValueIDs.MANUAL_EMERGENCY_RELOCK,  LogFamilyMask.NONE);
            AddMap(LogCode.LogCodeServiceModeOn,          EventStateValue.AssaAbloyDoor.SecurityMode.ValueIDs.SERVICE_MODE_ON,          LogFamilyMask.NONE);
            AddMap(LogCode.LogCodeServiceModeOff,         EventStateValue.AssaAbloyDoor.SecurityMode.ValueIDs.SERVICE_MODE_OFF,         LogFamilyMask.NONE);
            AddMap(LogCode.LogCodeAttendedModeOn,         EventStateValue.AssaAbloyDoor.SecurityMode.ValueIDs.ATTENDED_MODE_ON,         LogFamilyMask.NONE);
            AddMap(LogCode.LogCodeAttendedModeOff,        EventStateValue.AssaAbloyDoor.SecurityMode.ValueIDs.ATTENDED_MODE_OFF,        LogFamilyMask.NONE);
            AddMap(LogCode.LogCodeLockdown,               EventStateValue.AssaAbloyDoor.SecurityMode.ValueIDs.LOCKDOWN,                 LogFamilyMask.NONE);
            AddMap(LogCode.LogCodeBatteryLevelOk,         EventStateValue.AssaAbloyDoor.BatteryStatus.ValueIDs.BATTERY_OK,              LogFamilyMask.NONE);
            AddMap(LogCode.LogCodeBatteryWarning,         EventStateValue.AssaAbloyDoor.BatteryStatus.ValueIDs.BATTERY_WARNING,         LogFamilyMask.NONE);
            AddMap(LogCode.LogCodeBatteryLow,             EventStateValue.AssaAbloyDoor.BatteryStatus.ValueIDs.BATTERY_LOW,             LogFamilyMask.NONE);
            AddMap(LogCode.LogCodePowerLost,              EventStateValue.AssaAbloyDoor.BatteryStatus.ValueIDs.POWER_LOST,              LogFamilyMask.NONE);
            AddMap(LogCode.LogCodePowerRestored,          EventStateValue.AssaAbloyDoor.BatteryStatus.ValueIDs.POWER_RESTORED,          LogFamilyMask.NONE);

            // These codes get an empty list only: known to IsUnknownCode, yet they produce no
            // items.
            AddMap(LogCode.LogCodeIllegalFunction);
            AddMap(LogCode.LogCodeActDeactRequest);
            AddMap(LogCode.LogCodeUserChanged);

            AddMap(LogCode.LogCodeTamperStatusOk,         EventStateValue.AssaAbloyDoor.SecurityStatus.ValueIDs.TAMPER_OK,                LogFamilyMask.NONE);
            AddMap(LogCode.LogCodeTamperStatusWarning,    EventStateValue.AssaAbloyDoor.SecurityStatus.ValueIDs.TAMPER_WARNING,           LogFamilyMask.NONE);
            AddMap(LogCode.LogCodeChallenge);
            AddMap(LogCode.LogCodeAlarmEvent);
            AddMap(LogCode.LogCodeAlarmRestore);

        }

        /// <summary>
        /// This is a lazy iterator: nothing runs until the caller first calls MoveNext.
        /// Unregistered or out-of-table codes yield an empty sequence instead of throwing.
        /// </summary>
        public IEnumerator<Item> GetMap(LogCode logCode, LogFamily family)
        {
            if ((int)logCode < Size && eventMapArray[(int)logCode] != null)
            {
                foreach (Item item in eventMapArray[(int)logCode])
                {
                    // Turns one family into its mask bit; for example, family value 3 gives 1 << 3
                    // = 8, which is AUDIT, and only items carrying that bit are yielded.
                    LogFamilyMask mask = (LogFamilyMask)(1 << (int)family);
                    if ((item.FamilyMask & mask) != 0)
                    {
                        yield return item;
                    }
                }
            }
        }

        /// <summary>
        /// Codes at or beyond the table size and null slots are unknown. A code registered with an
        /// empty list counts as known.
        /// </summary>
        public bool IsUnknownCode(LogCode logCode)
        {
            if ((int)logCode >= eventMapArray.Length)
            {
                return true;
            }
            return eventMapArray[(int)logCode] == null;
        }

        /// <summary>
        /// Creates the slot if it is missing and keeps any existing list, so calling this after
        /// value mappings for the same code leaves them intact.
        /// </summary>
        protected void AddMap(LogCode Action)
        {
            if (eventMapArray[(int)Action] == null)
            {
                eventMapArray[(int)Action] = new List<Item>();
            }
        }

        /// <summary>
        /// Derives everything from the value's nested enum type name, such as
        /// "GalleLin.Common.EventStateValue+AssaAbloyDoor+AccessStatus+ValueIDs". Cutting at the
        /// last '+' gives the state class ("…EventStateValue+AssaAbloyDoor+AccessStatus"), and
        /// segment 1 of the split gives the object type name ("AssaAbloyDoor"). This needs three
        /// things: the enum nested two levels below EventStateValue in commonAssembly, a state
        /// class deriving from BaseEventValue with a constructor taking that enum, and an
        /// ObjectType member with the same name as segment 1.
        /// </summary>
        protected void AddMap(LogCode Action, Enum ValueID, LogFamilyMask FamilyMask = LogFamilyMask.NONE)
        {
            Item item = new Item();
            item.FamilyMask = FamilyMask;
            string valueTypeName = ValueID.GetType().ToString();
            string stateTypeName = valueTypeName.Substring(0, valueTypeName.LastIndexOf('+'));
            string objectTypeName = valueTypeName.Split('+')[1];
            // The value is re-parsed by name against the type resolved from commonAssembly, and
            // Activator picks the state class constructor that accepts that enum argument.
            item.StateValueID = (BaseEventValue)Activator.CreateInstance(commonAssembly.GetType(stateTypeName),
                Enum.Parse(commonAssembly.GetType(valueTypeName), ValueID.ToString()));
            // Enum.Parse throws if ObjectType has no member spelled exactly like the segment, so a
            // new nested state class must be matched by an ObjectType member.
            item.TypeID = (ObjectType)Enum.Parse(typeof(ObjectType), objectTypeName);
            // Items are appended, never replaced, so registering the same code and value twice
            // makes GetMap yield it twice.
            if (eventMapArray[(int)Action] == null)
            {
                eventMapArray[(int)Action] = new List<Item>();
            }
            eventMapArray[(int)Action].Add(item);
        }
   }
}
