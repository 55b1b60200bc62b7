/*
 * Mirrors the door event model for elevators: one int ID packs an optional alarm number and an
 * event type. The int constructor splits the ID, EventID rebuilds it, and equality and hashing go
 * by EventID only, so ElevatorID and Name are ignored.
 */
using System;

namespace GalleLin.DataProvider.Models.MillenniumNet
{
    public class DCDElevatorEvent
    {
        public DCDElevatorEvent() { }

        public DCDElevatorEvent(int ID)
        {
            // A magnitude under 100 means the event is predefined. Otherwise -412 splits into
            // alarm -4 and type 12, since division truncates toward zero.
            if (Math.Abs(ID) < 100)
            {
                this.EventTypeID = (Common.DCD.ElevatorEventType)ID;
                this.AlarmID = null;
                this.IsPredefined = true;
            }
            else
            {
                this.AlarmID = ID / 100;
                this.EventTypeID = (Common.DCD.ElevatorEventType)(Math.Abs(ID) - (Math.Abs(this.AlarmID.Value)) * 100);
                this.IsPredefined = false;
            }
        }

        public Common.DCD.ElevatorEventType EventTypeID { get; set; }

        public Nullable<int> AlarmID { get; set; }

        public int ElevatorID { get; set; }

        public string Name { get; set; }

        public bool IsPredefined { get; set; }

        public int EventID
        {
            get
            {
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
            DCDElevatorEvent other = obj as DCDElevatorEvent;
            return other != null && this.EventID == other.EventID;
        }

        public override int GetHashCode()
        {
            // Int32's hash is the value itself, so this equals EventID.
            return this.EventID.GetHashCode();
        }
    }
}
