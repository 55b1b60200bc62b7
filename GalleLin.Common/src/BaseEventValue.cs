/*
 * Pairs an event state with an enum value and stores that enum as a type-qualified string through
 * Value, since Json.NET skips ValueID itself. Equality, hashing and cloning all use the two IDs
 * together.
 */
using Newtonsoft.Json;
using System;
using System.Reflection;

namespace GalleLin.Common {
    [Serializable]
    public class BaseEventValue : ICloneable {
        public EventStateIDs StateID { get; set; }
        [JsonIgnore]
        public Enum ValueID { get; set; }
        public string Value {
            get { return this.ValueID.GetType().ToString() + "." + this.ValueID.ToString(); }
            set {
                // The string is split at its last '.', so "A.B.C" gives type "A.B" and member "C".
                // The type is looked up only in the executing assembly.
                var valueType = value.Substring(0, value.LastIndexOf('.'));
                var valueStr = value.Substring(value.LastIndexOf('.') + 1);
                this.ValueID = (Enum)Enum.Parse(Assembly.GetExecutingAssembly().GetType(valueType), valueStr);
            }
        }

        public override string ToString() {
            return String.Format("StateID:{0}, ValueID:{1}", this.StateID.GetDescriptionAttribute(), this.ValueID.GetDescriptionAttribute());
        }

        public override bool Equals(object obj) {
            var eventValue = obj as BaseEventValue;
            if (eventValue == null) return false;

            return (this.StateID.Equals(eventValue.StateID) && this.ValueID.Equals(eventValue.ValueID));
        }

        public override int GetHashCode() {
            return this.StateID.GetHashCode() ^ this.ValueID.GetHashCode();
        }

        public object Clone() {
            return new BaseEventValue { StateID = this.StateID, ValueID = this.ValueID };
        }
    }
}
