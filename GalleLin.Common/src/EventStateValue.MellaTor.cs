/*
 * Defines the MellaTor event value. MellaTorEvent pairs the MellaTorEvent state ID with one code
 * from its ValueIDs enum, set in the constructor, and the MellaTor class here only nests it. Codes
 * 1–5 take their numbers from declaration order and carry Description text.
 */
using System;

namespace GalleLin.Common
{
    public partial class EventStateValue
    {
        public partial class MellaTor
        {
            [Serializable]
            public class MellaTorEvent : BaseEventValue
            {
                /// <summary>
                /// OnLine=2 and OffLine=3 here, numbered independently of the controller and FENRIVEX
                /// online codes.
                /// </summary>
                public enum ValueIDs
                {
                    /// <summary>
                    /// Не обходимо использовать в любом Standart Enum
                    /// </summary>
                    Undefined = 0,
                    [System.ComponentModel.Description("License plate detected")]
                    LicensePlateDetected,
                    [System.ComponentModel.Description("On Line")]
                    OnLine,
                    [System.ComponentModel.Description("Off Line")]
                    OffLine,
                    [System.ComponentModel.Description("Motion")]
                    Motion,
                    [System.ComponentModel.Description("Object and scene detection")]
                    ObjectAndSceneDetection,
                    /// <summary>
                    /// LPRevent is fixed at 6, right after ObjectAndSceneDetection = 5. A member
                    /// inserted above it would push ObjectAndSceneDetection onto 6.
                    /// </summary>
                    LPRevent = 6,
                }

                public MellaTorEvent(ValueIDs valueID)
                {
                    StateID = EventStateIDs.MellaTorEvent;
                    ValueID = valueID;
                }
            }
        }
    }
}
