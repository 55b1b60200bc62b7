namespace GalleLin.ExTasks.Tableau.Models.API
{
    /// <summary>
    /// The answer to the workbook publish call; nothing of it is read.
    /// </summary>
    public class PublishWorkbookResponse
    {
    }
}
