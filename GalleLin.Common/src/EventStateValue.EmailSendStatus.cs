using System;

namespace GalleLin.Common
{
    public partial class EventStateValue
    {
        /// <summary>
        /// Статусы отправки сообзений по электронной почте
        /// </summary>
        [Serializable]
        public class EmailSendStatus : BaseEventValue
        {
            /// <summary>
            /// Success=1 and Failed=2. Zero means no outcome was set.
            /// </summary>
            public enum ValueIDs
            {
                /// <summary>
                /// Не обходимо использовать в любом Standart Enum
                /// </summary>
                Undefined = 0,
                Success,
                Failed,
                OK = 3,
                SendError = 4,
            }

            public EmailSendStatus(ValueIDs valueID)
            {
                StateID = EventStateIDs.EmailSendStatus;
                ValueID = valueID;
            }
        }
    }
}
