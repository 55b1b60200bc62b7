/*
 * The JSON shape of a projects list reply: paging data, plus a wrapper object whose project array
 * carries each project's id and name.
 */
namespace GalleLin.ExTasks.Tableau.Models.API
{
    /// <summary>
    /// One page of the site's projects.
    /// </summary>
    public class ProjectsListResponse
    {
        public Pagination pagination { get; set; } = default!;
        public Projects projects { get; set; } = default!;
        public class Projects
        {
            public Project[] project { get; set; } = default!;
        }
        public class Project
        {
            public string id { get; set; } = string.Empty;
            public string name { get; set; } = string.Empty;
        }
    }
}
