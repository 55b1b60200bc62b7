/*
 * Card validity as an event value: constructing it fixes StateID to CardValid and takes Valid,
 * Invalid or Undefined as ValueID.
 */
using System;

namespace GalleLin.Common
{
    public partial class EventStateValue
    {
        [Serializable]
        public class Validation : BaseEventValue
        {
            public enum ValueIDs
            {
                Undefined = 0,
                Valid,
                Invalid,
            }

            public Validation(ValueIDs valueID)
            {
                StateID = EventStateIDs.CardValid;
                ValueID = valueID;
            }
        }
    }
}
