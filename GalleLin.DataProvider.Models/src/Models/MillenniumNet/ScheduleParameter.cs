namespace GalleLin.DataProvider.Models.MillenniumNet
{
    /// <summary>
    /// Named parameter of a scheduled task.
    /// </summary>
    public class ScheduleParameter
    {
        public string ParamName { get; set; }
        public string ParamValue { get; set; }
    }
}
