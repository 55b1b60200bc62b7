/*
 * Upload reply; PublishWorbook reads uploadSessionId once and sends it with every chunk and with
 * the publish call.
 */
namespace GalleLin.ExTasks.Tableau.Models.API
{
    public class FileUploadResponse
    {
        public FileUpload fileUpload { get; set; } = default!;
        public class FileUpload
        {
            public long fileSize { get; set; }
            public string uploadSessionId { get; set; } = string.Empty;
        }
    }
}
