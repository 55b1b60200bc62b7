/*
 * Body that Newtonsoft serializes into the request_payload part of the final publish call; the
 * helper sets name, project id and showTabs to true.
 */
namespace GalleLin.ExTasks.Tableau.Models.API
{
    public class PublishWorkbookRequest
    {
        public Workbook workbook { get; set; } = new();

        public class Workbook
        {       
            public string name { get; set; } = string.Empty;
            public Project project { get; set; } = new();
            public bool showTabs { get; set; } = false;
        }

        public class Project
        {
            public string id { get; set; } = string.Empty;
        }
    }
}
