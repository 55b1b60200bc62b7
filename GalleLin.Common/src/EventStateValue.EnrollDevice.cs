/*
 * Declares the enroll-device control status value, nested in an EnrollDevice class that serves
 * only as a container with an empty public constructor.
 */
using System;

namespace GalleLin.Common
{
    public partial class EventStateValue
    {        
        [Serializable]
        public class EnrollDevice
        {
            public EnrollDevice()
            {                
            }

            /// <summary>
            /// Статусы выполнения команд о управлении пользователем
            /// </summary>
            [Serializable]
            public class ControlStatus : BaseEventValue
            {
                public enum ValueIDs
                {
                    /// <summary>
                    /// Не обходимо использовать в любом Standart Enum
                    /// </summary>
                    Undefined = 0,
                    Enroll,
                    /// <summary>
                    /// Idle is written as 2, which is also the value it would get implicitly after
                    /// Enroll at 1, so the numbering has no gap.
                    /// </summary>
                    Idle = 2,
                }                

                public ControlStatus(ValueIDs valueID)
                {
                    StateID = EventStateIDs.EnrollDeviceControlStatus;
                    ValueID = valueID;
                }
            }
        }
    }
}
