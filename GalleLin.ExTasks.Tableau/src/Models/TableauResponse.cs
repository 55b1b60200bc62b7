namespace GalleLin.ExTasks.Tableau.Common
{
    /// <summary>
    /// The state of a Tableau report request, returned as JSON to the command's caller; RequestID is
    /// the key the caller polls the request's result with, its own for each new response.
    /// </summary>
    public class TableauResponse
    {
        public Guid RequestID { get; set; } = Guid.NewGuid();
        public bool IsFinished { get; set; }
        public bool IsSuccess { get; set; }
        public string Message { get; set; } = string.Empty;
    }
}
