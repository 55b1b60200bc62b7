/*
 * Paging data of list replies; totalAvailable decides whether another page is requested.
 */
namespace GalleLin.ExTasks.Tableau.Models.API
{
    public class Pagination
    {
        public int pageNumber { get; set; }
        public int pageSize { get; set; }
        public int totalAvailable { get; set; }
    }
}
