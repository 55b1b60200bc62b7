/*
 * Defines the states of a Mercury input as two BaseEventValue classes, InputStatus and
 * ControlStatus. Each is created from a value of its own ValueIDs enum by a single constructor
 * that fixes StateID to the matching EventStateIDs member. Numbers are implicit, counted by
 * position from Undefined at 0.
 */
using System;

namespace GalleLin.Common
{
    public partial class EventStateValue
    {
        [Serializable]
        [HardwareType(HardwareType.Mercury)]
        public class MercuryInput
        {
            public MercuryInput()
            {
            }

            [Serializable]
            public class InputStatus : BaseEventValue
            {
                /// <summary>
                /// Normal through ForeignVoltageIsPresent are 1 to 6, the same numbers as in the
                /// door TamperStatus, but 7 is NonSettlingError here and Error there. The list runs
                /// on to ShortNow at 31.
                /// </summary>
                public enum ValueIDs
                {
                    Undefined,
                    Normal,
                    Active,
                    GroundFault,
                    ShortCircuit,
                    OpenCircuit,
                    ForeignVoltageIsPresent,
                    NonSettlingError,
                    AlarmTriggered,
                    ForcedDoor,
                    AlarmReset,
                    AjarReset,
                    AlarmOpenCircuit,
                    AlarmShortedGround,
                    DoorAjar,
                    Offline,
                    OfflineOrNotExist,
                    Violated,
                    Secured,
                    ShuntOn,
                    ShuntOff,
                    ExitDelayInProgress,
                    EntryDelayInProgress,
                    ExceedsPresetLimit,
                    HexLoadReport,
                    HostCommunicationsOffline,
                    Latched,
                    Online,
                    ProgreamActive,
                    SCPPowerUpDiagnostics,
                    ShortLatched,
                    ShortNow,
                };

                public InputStatus(ValueIDs valueID)
                {
                    StateID = EventStateIDs.MercuryInputStatus;
                    ValueID = valueID;
                }
            }

            [Serializable]
            public class ControlStatus : BaseEventValue
            {
                /// <summary>
                /// The Online, Offline, Shunt and ClearShunt triples fill 1 to 12, and
                /// Command_NoImplement stands alone at 13. The first six match the Online and
                /// Offline triples of the elevator and reader ControlStatus.
                /// </summary>
                public enum ValueIDs
                {
                    Undefined,
                    Command_Online,
                    Executed_Online,
                    Failed_Online,
                    Command_Offline,
                    Executed_Offline,
                    Failed_Offline,
                    Command_Shunt,
                    Executed_Shunt,
                    Failed_Shunt,
                    Command_ClearShunt,
                    Executed_ClearShunt,
                    Failed_ClearShunt,
                    Command_NoImplement,
                };

                public ControlStatus(ValueIDs valueID)
                {
                    StateID = EventStateIDs.MercuryInputControlStatus;
                    ValueID = valueID;
                }
            }
        }
    }
}
