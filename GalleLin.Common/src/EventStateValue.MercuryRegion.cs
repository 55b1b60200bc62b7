/*
 * Defines a Mercury region's state as RegionStatus and ControlStatus, each a BaseEventValue
 * created from one ValueIDs value by a single constructor that fixes StateID to the matching
 * EventStateIDs member. Enum numbers are implicit.
 */
using System;


namespace GalleLin.Common
{
    public partial class EventStateValue
    {
        [Serializable]
        [HardwareType(HardwareType.Mercury)]
        public class MercuryRegion
        {
            public MercuryRegion()
            {
            }

            [Serializable]
            public class RegionStatus : BaseEventValue
            {
                /// <summary>
                /// Disabled is 1, Enabled 2, the four occupancy members 3 to 6 and
                /// MultiOccupancyModeChanged 7.
                /// </summary>
                public enum ValueIDs
                {
                    Undefined,
                    Disabled,
                    Enabled,
                    OccupancyCountReachedZero,
                    OccupancyCountReachedTheDownwardLimit,
                    OccupancyCountReachedTheUpwardLimit,
                    OccupancyCountReachedTheMaxOccupancyLimit,
                    MultiOccupancyModeChanged
                };

                public RegionStatus(ValueIDs valueID)
                {
                    StateID = EventStateIDs.MercuryRegionStatus;
                    ValueID = valueID;
                }
            }

            [Serializable]
            public class ControlStatus : BaseEventValue
            {
                /// <summary>
                /// Here Failed comes before Executed, so Failed_Reset is 2 and Executed_Reset 3,
                /// the reverse of the other ControlStatus enums. The single states run from Reset
                /// at 7 to ResettingMax at 12.
                /// </summary>
                public enum ValueIDs
                {
                    Undefined,
                    Command_Reset,
                    Failed_Reset,
                    Executed_Reset,
                    Command_Max,
                    Failed_Max,
                    Executed_Max,
                    Reset,
                    ResetError,
                    ResetMax,
                    ResetMaxError,
                    Resetting,
                    ResettingMax,
                };

                public ControlStatus(ValueIDs valueID)
                {
                    StateID = EventStateIDs.MercuryRegionControlStatus;
                    ValueID = valueID;
                }
            }
        }
    }
}
