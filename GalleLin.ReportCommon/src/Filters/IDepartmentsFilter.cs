namespace GalleLin.ReportCommon.Filters
{
    //Filter for the types of control itended to select departments.
    public interface IDepartmentsFilter
    {
        /// <summary>
        /// IDs of the selected departments.
        /// </summary>
        int[] Departments { get; }
    }
}
