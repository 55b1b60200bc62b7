/*
 * Defines the threat level change value, whose constructor stores the OperatorThreatLevel category
 * with one of six levels.
 */
using System;
using System.ComponentModel;

namespace GalleLin.Common
{
    public partial class EventStateValue
    {
        [Serializable]
        public class ThreatLevelStatus : BaseEventValue
        {
            /// <summary>
            /// The levels run Normal = 1, Green = 2, Blue = 3, Yellow = 4, Orange = 5 and Red = 6
            /// in declaration order, and each Description reads Threat level changed to, followed
            /// by the level name.
            /// </summary>
            public enum ValueIDs
            {
                /// <summary>
                /// Не обходимо использовать в любом Standart Enum
                /// </summary>
                Undefined = 0,
                [System.ComponentModel.Description("Threat level changed to Normal")]
                Normal,
                [System.ComponentModel.Description("Threat level changed to Green")]
                Green,
                [System.ComponentModel.Description("Threat level changed to Blue")]
                Blue,
                [System.ComponentModel.Description("Threat level changed to Yellow")]
                Yellow,
                [System.ComponentModel.Description("Threat level changed to Orange")]
                Orange,
                [System.ComponentModel.Description("Threat level changed to Red")]
                Red
            }

            public ThreatLevelStatus(ValueIDs valueID)
            {
                StateID = EventStateIDs.OperatorThreatLevel;
                ValueID = valueID;
            }
        }
    }
}
