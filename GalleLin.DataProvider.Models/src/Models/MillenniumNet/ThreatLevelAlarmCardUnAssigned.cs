namespace GalleLin.DataProvider.Models.MillenniumNet
{
    /// <summary>
    /// Row of ThreatLevelAlarmCards_GetUnAssignedList. No caller reads a column of it yet, so it has no
    /// properties.
    /// </summary>
    public class ThreatLevelAlarmCardUnAssigned
    {
    }
}
