/*
 * Holds one device's status snapshot, converts it to and from JSON with Newtonsoft.Json, and
 * flattens it into display rows of label, value and indent flag. ToString serializes, then strips
 * members whose value is null or an empty array; Parse reads such text back. Online, Address and
 * StatusDateTime carry JsonIgnore, so they are neither written nor read and keep their defaults
 * after a round trip. PrepareComplexObject reads the fields in a fixed order and appends rows
 * through Add and AddRelays.
 */
using Newtonsoft.Json;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text.RegularExpressions;

namespace GalleLin.Common.DCD
{
    public class DCDDeviceStatus
    {
        public int ObjectID;
        public ObjectType TypeID;
        public string ObjectName;
        [JsonIgnore]
        public bool Online;
        public string State;
        public ReaderDeviceState ReaderState;
        public AlarmRelayState[] RelayStatus;
        public AlarmRelayState[] AlarmState;
        public bool? ElevatorBypass;
        public string UserCount;
        public string Version;
        public string FirmwareType;
        [JsonIgnore]
        public int Address;
        [JsonIgnore]
        public DateTime StatusDateTime;

        public class AlarmRelayState
        {
            public int No;
            public string Name;
            public bool IsActive;
        }

        public class ReaderDeviceState
        {
            public string ReaderType;
            public bool EnableAuxilaryKeypad;
            public bool InsertReader;
        }

        public override string ToString()
        {
            string result = JsonConvert.SerializeObject(this);
            
            //remove null entries first
            result = new Regex(@"(?<comma>,)?""[^""]+"":(null|[[]])(?(comma)|,?)").Replace(result, ""); 

            return result;
        }
        
        public static DCDDeviceStatus Parse(string json)
        {
            return JsonConvert.DeserializeObject<DCDDeviceStatus>(json);
        }

        /// <summary>
        /// Returns an empty collection for a null status; blank strings are skipped, a present
        /// ReaderState always adds its keypad and insert rows, and each non-null relay or alarm
        /// array adds a header row with an empty value before its entries.
        /// </summary>
        public static ObservableCollection<Tuple<string, string, bool>> PrepareComplexObject(DCDDeviceStatus status, int UTCTimeOffsetMinutes)
        {
            ObservableCollection<Tuple<string, string, bool>> result = new ObservableCollection<Tuple<string, string, bool>>();
            if (status == null)
            {
                return result;
            }
            if (!string.IsNullOrWhiteSpace(status.ObjectName))
            {
                Add(result, "Object Name", status.ObjectName, false);
            }
            if (!string.IsNullOrWhiteSpace(status.Version))
            {
                Add(result, "Version", status.Version, false);
            }
            if (!string.IsNullOrWhiteSpace(status.FirmwareType))
            {
                Add(result, "Firmware Type", status.FirmwareType, false);
            }
            if (!string.IsNullOrWhiteSpace(status.State))
            {
                Add(result, "State", status.State, false);
            }
            if (status.ReaderState != null)
            {
                if (!string.IsNullOrWhiteSpace(status.ReaderState.ReaderType))
                {
                    Add(result, "Reader Type", status.ReaderState.ReaderType, false);
                }
                Add(result, "Reader Auxilary Keypad", status.ReaderState.EnableAuxilaryKeypad ? "Enabled" : "Disabled", false);
                Add(result, "Insert Reader", status.ReaderState.InsertReader ? "Yes" : "No", false);
            }
            if (!string.IsNullOrWhiteSpace(status.UserCount))
            {
                Add(result, "Cards Downloaded", status.UserCount, false);
            }
            if (status.RelayStatus != null)
            {
                Add(result, "Relays", "", false);
                AddRelays(result, status.RelayStatus);
            }
            if (status.AlarmState != null)
            {
                Add(result, "Alarms", "", false);
                AddRelays(result, status.AlarmState);
            }
            // Converts only when an offset is given and the date is set: the value is taken as
            // local wall time, made UTC, then shifted, e.g. 10:00 on a UTC+2 machine with offset
            // -300 gives 08:00 UTC and then 03:00.
            if (UTCTimeOffsetMinutes != 0 && status.StatusDateTime != DateTime.MinValue)
            {
                // ConvertTimeToUtc with a Local source throws for a Utc-kind value, so the kind is
                // reset first; this writes back into the caller's status object.
                if (status.StatusDateTime.Kind != DateTimeKind.Unspecified)
                {
                    status.StatusDateTime = DateTime.SpecifyKind(status.StatusDateTime, DateTimeKind.Unspecified);
                }
                Add(result, "Status date", TimeZoneInfo.ConvertTimeToUtc(status.StatusDateTime, TimeZoneInfo.Local).AddMinutes(UTCTimeOffsetMinutes).ToString("G"), false);
            }
            else
            {
                Add(result, "Status date", status.StatusDateTime.ToString("G"), false);
            }
            return result;
        }

        /// <summary>
        /// The third tuple item is the left-margin flag; only AddRelays rows set it true.
        /// </summary>
        private static void Add(ObservableCollection<Tuple<string, string, bool>> result, string name, string value, bool isLeftMargin)
        {
            result.Add(new Tuple<string, string, bool>(name, value, isLeftMargin));
        }

        private static void AddRelays(ObservableCollection<Tuple<string, string, bool>> result, AlarmRelayState[] relayStatus)
        {
            // OrderBy is stable, so entries with equal No keep their array order.
            foreach (AlarmRelayState item in relayStatus.OrderBy((AlarmRelayState x) => x.No))
            {
                Add(result, item.Name, item.IsActive ? "Active" : "Inactive", true);
            }
        }
    }
}
