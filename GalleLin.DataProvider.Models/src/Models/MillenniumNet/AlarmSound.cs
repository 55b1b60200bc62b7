namespace GalleLin.DataProvider.Models.MillenniumNet
{
    /// <summary>
    /// Sound played for an alarm; Revision is bumped by AlarmSounds_Recreate.
    /// </summary>
    public class AlarmSound
    {
        public int ID { get; set; }
        public string Name { get; set; }
        public int Revision { get; set; }
    }
}
