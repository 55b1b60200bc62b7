/*
 * File transfer keyed by DownloadFileType, used for uploads as well as downloads. UploadFile
 * returns a FileUploadResult and can carry extra string key/value parameters. DownloadFileAsStream
 * hands back a Stream, and UploadFloorMapItemImage returns an int for a floor item.
 */
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using GalleLin.ClientCommon;
using GalleLin.ClientCommon.WebServiceModels.BLOB;
using GalleLin.ClientCommon.WebServiceModels.Maps;
using System.Threading;

namespace GalleLin.Ultra.Interfaces.ServerClient.Common
{
    public interface IFileUploader
    {
        Task<FileUploadResult> UploadFile(string FileName, DownloadFileType FileType, Dictionary<string, string> AdditionalParameters = null, CancellationToken token = default);
        /// <summary>
        /// SavaAsFileName defaults to null and Overwrite defaults to true.
        /// </summary>
        Task DownloadFile(string FileName, DownloadFileType FileType, string SavaAsFileName = null, bool Overwrite = true, CancellationToken token = default);
        Task<Stream> DownloadFileAsStream(string FileName, DownloadFileType FileType, CancellationToken token = default);
        Task<int> UploadFloorMapItemImage(int FloorItemID, FloorMapItemImage mapImage, CancellationToken token = default);
    }
}
