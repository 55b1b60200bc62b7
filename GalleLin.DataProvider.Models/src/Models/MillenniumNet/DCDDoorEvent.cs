/*
 * Models a door event whose single int ID packs an optional alarm number together with an event
 * type. The int constructor splits such an ID and EventID packs the parts back together. Equals
 * and GetHashCode use EventID alone, so DoorID, Name and the trailing fields play no part in
 * equality.
 */
using System;

namespace GalleLin.DataProvider.Models.MillenniumNet
{
    public class DCDDoorEvent
    {
        public DCDDoorEvent() { }

        public DCDDoorEvent(int ID)
        {
            // Magnitudes under 100 are a bare event type. Larger ones are split by 100 with
            // truncating division, so 305 gives alarm 3 and type 5, and -305 gives alarm -3 and
            // type 5.
            if (Math.Abs(ID) < 100)
            {
                this.EventTypeID = (Common.DCD.DoorEventType)ID;
                this.AlarmID = null;
                this.IsPredefined = true;
            }
            else
            {
                this.AlarmID = ID / 100;
                this.EventTypeID = (Common.DCD.DoorEventType)(Math.Abs(ID) - (Math.Abs(this.AlarmID.Value)) * 100);
                this.IsPredefined = false;
            }
        }

        public Common.DCD.DoorEventType EventTypeID { get; set; }

        public Nullable<int> AlarmID { get; set; }

        public int DoorID { get; set; }

        public string Name { get; set; }

        public bool IsPredefined { get; set; }

        public int EventID
        {
            get 
            {
                // Reverses the constructor: alarm -3 and type 5 give -300 - 5 = -305. A
                // non-predefined event with no AlarmID counts its alarm as 0.
                if (IsPredefined)
                    return (int)EventTypeID;
                else if (AlarmID.GetValueOrDefault() >= 0)
                    return AlarmID.GetValueOrDefault() * 100 + (int)EventTypeID;
                else
                    return AlarmID.GetValueOrDefault() * 100 - (int)EventTypeID;
            }
        }

        public override bool Equals(object obj)
        {
            DCDDoorEvent other = obj as DCDDoorEvent;
            return other != null && this.EventID == other.EventID;
        }

        public override int GetHashCode()
        {
            return this.EventID;
        }
        /// <summary>
        /// Columns and parameters the stored-procedure methods of the data layer read and send.
        /// </summary>
        public DateTime CreatedOn { get; set; }
        public int CardID { get; set; }
        public int UserID { get; set; }
        public int ReaderFormatID { get; set; }
        public int CardFormatID { get; set; }
        public int Param { get; set; }
        public int Param2 { get; set; }
    }
}
