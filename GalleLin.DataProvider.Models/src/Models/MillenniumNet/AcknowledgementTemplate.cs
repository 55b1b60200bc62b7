namespace GalleLin.DataProvider.Models.MillenniumNet
{
    /// <summary>
    /// How an alarm is acknowledged: priority, number of acknowledgements, the primary and secondary
    /// windows (time of day only) and the clearing rules.
    /// </summary>
    public class AcknowledgementTemplate
    {
        public int ID { get; set; }
        public string Name { get; set; }
        public int AlarmAckMessagesID { get; set; }
        public byte Priority { get; set; }
        public byte Acknowledgements { get; set; }
        public DateTime PrimaryTime { get; set; }
        public DateTime SecondaryTime { get; set; }
        public bool ActiveAlarmClear { get; set; }
        public bool AutoAlarmClear { get; set; }
        public bool CommentRequired { get; set; }
    }
}
