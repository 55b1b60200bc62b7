/*
 * Defines a Mercury output's state as two BaseEventValue classes, OutputStatus and ControlStatus.
 * Each is created from a value of its own ValueIDs enum by a single constructor that fixes StateID
 * to the matching EventStateIDs member.
 */
using System;


namespace GalleLin.Common
{
    public partial class EventStateValue
    {
        [Serializable]
        [HardwareType(HardwareType.Mercury)]
        public class MercuryOutput
        {
            public MercuryOutput()
            {
            }

            [Serializable]
            public class OutputStatus : BaseEventValue
            {
                /// <summary>
                /// Implicit numbers run from Undefined at 0 to Normal at 10.
                /// </summary>
                public enum ValueIDs
                {
                    Undefined,
                    Activated,
                    Deactivated,
                    Offline,
                    OfflineOrNotExist,
                    MomentaryToggle,
                    TimedOn,
                    TimedOff,
                    Restore,
                    Latched,
                    Normal,
                };

                /// <summary>
                /// StateID keeps these values apart from ControlStatus, which reuses the same
                /// numbers.
                /// </summary>
                public OutputStatus(ValueIDs valueID)
                {
                    StateID = EventStateIDs.MercuryOutputStatus;
                    ValueID = valueID;
                }
            }

            [Serializable]
            public class ControlStatus : BaseEventValue
            {
                /// <summary>
                /// Four Command, Executed, Failed triples: Activate 1 to 3, Deactivate 4 to 6,
                /// Pulse 7 to 9 and Normal 10 to 12.
                /// </summary>
                public enum ValueIDs
                {
                    Undefined,
                    Command_Activate,
                    Executed_Activate,
                    Failed_Activate,
                    Command_Deactivate,
                    Executed_Deactivate,
                    Failed_Deactivate,
                    Command_Pulse,
                    Executed_Pulse,
                    Failed_Pulse,
                    Command_Normal,
                    Executed_Normal,
                    Failed_Normal
                };

                public ControlStatus(ValueIDs valueID)
                {
                    StateID = EventStateIDs.MercuryOutputControlStatus;
                    ValueID = valueID;
                }
            }
        }
    }
}
