/*
 * Defines the device status event value: its constructor stores the DeviceStatus state category as
 * StateID and the given member of its two-member ValueIDs enum as ValueID.
 */
using System;

namespace GalleLin.Common
{
    public partial class EventStateValue
    {
        [Serializable]
        public class DeviceStatus : BaseEventValue
        {
            public enum ValueIDs
            {
                /// <summary>
                /// Не обходимо использовать в любом Standart Enum
                /// </summary>
                Undefined = 0,
                /// <summary>
                /// LastStatus takes the implicit value 1.
                /// </summary>
                [System.ComponentModel.Description("Last Device Status")]
                LastStatus
            }

            public DeviceStatus(ValueIDs valueID)
            {
                StateID = EventStateIDs.DeviceStatus;
                ValueID = valueID;
            }
        }
    }
}
