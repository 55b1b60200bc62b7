namespace GalleLin.DataProvider.Models.MillenniumNet.Reports
{
    /// <summary>
    /// Row of the acknowledgement templates report; ActionMessage is the message text by name.
    /// </summary>
    public class AcknowledgementTemplate
    {
        public string Name { get; set; }
        public byte Priority { get; set; }
        public byte Acknowledgements { get; set; }
        public DateTime PrimaryTime { get; set; }
        public DateTime SecondaryTime { get; set; }
        public bool ActiveAlarmClear { get; set; }
        public bool AutoAlarmClear { get; set; }
        public bool CommentRequired { get; set; }
        public string ActionMessage { get; set; }
    }
}
