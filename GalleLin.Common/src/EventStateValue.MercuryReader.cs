/*
 * Defines a Mercury reader's state as ReaderStatus and ControlStatus, each a BaseEventValue
 * created from one ValueIDs value by a single constructor that fixes StateID to the matching
 * EventStateIDs member.
 */
using System;


namespace GalleLin.Common
{
    public partial class EventStateValue
    {
        [Serializable]
        [HardwareType(HardwareType.Mercury)]
        public class MercuryReader
        {
            public MercuryReader()
            {
            }

            [Serializable]
            public class ReaderStatus : BaseEventValue
            {
                /// <summary>
                /// Enable, at 1, is the only member besides Undefined.
                /// </summary>
                public enum ValueIDs
                {
                    Undefined,
                    Enable
                };

                public ReaderStatus(ValueIDs valueID)
                {
                    StateID = EventStateIDs.MercuryReaderStatus;
                    ValueID = valueID;
                }
            }

            [Serializable]
            public class ControlStatus : BaseEventValue
            {
                /// <summary>
                /// Online is 1 to 3 and Offline 4 to 6, the same numbers as in the elevator and
                /// input ControlStatus.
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
                };

                public ControlStatus(ValueIDs valueID)
                {
                    StateID = EventStateIDs.MercuryReaderControlStatus;
                    ValueID = valueID;
                }
            }
        }
    }
}
