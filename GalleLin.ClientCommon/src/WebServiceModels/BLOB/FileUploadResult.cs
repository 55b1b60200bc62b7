using GalleLin.Common;

namespace GalleLin.ClientCommon.WebServiceModels.BLOB;

/// <summary>
/// The answer to a file upload.
/// </summary>
public class FileUploadResult
{
    public bool result { get; set; }
    public string filename { get; set; }
    public int id { get; set; }
}
