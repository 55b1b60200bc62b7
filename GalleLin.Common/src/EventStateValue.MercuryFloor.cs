/*
 * Defines Mercury floor states as two BaseEventValue classes, Status and ControlStatus. Each is
 * created from a value of its own ValueIDs enum by a single constructor that also fixes StateID to
 * the matching EventStateIDs member. Status numbers its members explicitly, while ControlStatus
 * relies on position.
 */
using System;
using System.ComponentModel;


namespace GalleLin.Common
{
    public partial class EventStateValue
    {
        [Serializable]
        [HardwareType(HardwareType.Mercury)]
        public class MercuryFloor
        {
            public MercuryFloor()
            {
            }

            [Serializable]
            public class Status : BaseEventValue
            {
                /// <summary>
                /// Explicit numbers 1 to 7 keep each value fixed if members are reordered, with
                /// Undefined at the implicit 0. A new member written without a number after
                /// Unlocked would take 8.
                /// </summary>
                public enum ValueIDs
                {
                    Undefined,
                    [Description("Auto Unlock")]
                    AutoUnlock = 1,
                    [Description("Unlock End")]
                    UnlockEnd = 2,
                    [Description("Override End")]
                    OverrideEnd = 3,
                    [Description("Momentary Unlock")]
                    MomentaryUnlock = 4,
                    [Description("First User Unlock")]
                    FirstUserUnlock = 5,
                    [Description("Lock")]
                    Locked = 6,
                    [Description("Unlock")]
                    Unlocked = 7
                };

                public Status(ValueIDs valueID)
                {
                    StateID = EventStateIDs.MercuryFloorStatus;
                    ValueID = valueID;
                }
            }

            [Serializable]
            public class ControlStatus : BaseEventValue
            {
                /// <summary>
                /// Implicit values here differ from the door ControlStatus. For example,
                /// Command_FENRIVEX_Momentary is 4 here.
                /// </summary>
                public enum ValueIDs
                {
                    Undefined,
                    /// <summary>
                    /// Command_Momentary is 1 here but 7 in the door ControlStatus, so a number is
                    /// only meaningful together with this enum.
                    /// </summary>
                    Command_Momentary,
                    Executed_Momentary,
                    Failed_Momentary,
                    [Description("FENRIVEX Momentary")]
                    Command_FENRIVEX_Momentary,
                    [Description("Executed FENRIVEX Momentary")]
                    Executed_FENRIVEX_Momentary,
                    [Description("Failed FENRIVEX Momentary")]
                    Failed_FENRIVEX_Momentary,

                    [Description("LPR Momentary")]
                    Command_LPR_Momentary,
                    [Description("Executed LPR Momentary")]
                    Executed_LPR_Momentary,
                    [Description("Failed LPR Momentary")]
                    Failed_LPR_Momentary,
                    /// <summary>
                    /// After the three triples end at 9, the single AccessFloor states run from
                    /// AccessFloorError at 10 to AccessFloorOk at 18.
                    /// </summary>
                    AccessFloorError,
                    AccessFloorExecuting,
                    AccessFloorFenrivexError,
                    AccessFloorFenrivexExecuting,
                    AccessFloorFenrivexOk,
                    AccessFloorLprError,
                    AccessFloorLprExecuting,
                    AccessFloorLprOk,
                    AccessFloorOk,
                };

                /// <summary>
                /// StateID MercuryFloorControlStatus is what tells these numbers apart from the
                /// floor Status values, which reuse 1 to 7.
                /// </summary>
                public ControlStatus(ValueIDs valueID)
                {
                    StateID = EventStateIDs.MercuryFloorControlStatus;
                    ValueID = valueID;
                }
            }
        }
    }
}
