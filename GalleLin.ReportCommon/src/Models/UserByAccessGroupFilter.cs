/*
 * Carries access level IDs and an optional active state for a user query.
 */
namespace GalleLin.ReportCommon.Models
{
    public class UserByAccessGroupFilter
    {
        public int[] AccessLevels { get; set; }
        public bool? IsActive { get; set; }
    }
}
