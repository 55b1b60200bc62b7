namespace GalleLin.DataProvider.Models.MillenniumNet
{
    /// <summary>
    /// Predefined acknowledgement message an operator can pick for an alarm or an event.
    /// </summary>
    public class AlarmAckMessage
    {
        public int ID { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string Message { get; set; }
        public bool IsAlarm { get; set; }
    }
}
