namespace GalleLin.ReportCommon.Filters
{
    //Filter for the types of control intended to select access levels.
    public interface IAccessLevelsFilter
    {
        /// <summary>
        /// IDs of the access levels picked in the control.
        /// </summary>
        int[] AccessLevelIDs { get; }
    }
}
