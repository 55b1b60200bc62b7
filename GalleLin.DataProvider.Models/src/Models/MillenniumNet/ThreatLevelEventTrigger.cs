using GalleLin.Common;

namespace GalleLin.DataProvider.Models.MillenniumNet
{
    /// <summary>
    /// Event that switches the system to a threat level.
    /// </summary>
    public class ThreatLevelEventTrigger
    {
        public int EventID { get; set; }
        public string EventName { get; set; }
        public ThreatLevel ThreatLevelID { get; set; }
        public int CommandID { get; set; }
        /// <summary>
        /// Fills this trigger from the current row of a reader, by column name; a column the row
        /// lacks leaves its property as it is, and a NULL gives the property's default.
        /// </summary>
        public void Populate(System.Data.IDataRecord record)
        {
            for (int i = 0; i < record.FieldCount; i++)
            {
                object value = record.IsDBNull(i) ? null : record.GetValue(i);
                switch (record.GetName(i))
                {
                    case nameof(EventID): EventID = Convert.ToInt32(value); break;
                    case nameof(EventName): EventName = (string)value; break;
                    case nameof(ThreatLevelID): ThreatLevelID = (ThreatLevel)Convert.ToInt32(value); break;
                    case nameof(CommandID): CommandID = Convert.ToInt32(value); break;
                }
            }
        }
    }
}
