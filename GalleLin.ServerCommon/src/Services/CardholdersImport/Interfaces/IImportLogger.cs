/*
 * Declares a logging contract for imports: a settable log path and two Task-returning Write
 * overloads, one also taking a Microsoft.Extensions.Logging level.
 */
using System.Threading.Tasks;
using GalleLin.Common;
using GalleLin.ServerCommon.Models;

namespace GalleLin.ServerCommon.Services.CardholdersImport.Interfaces
{
    public interface IImportLogger
    {
        string ImportLogPath { get; set; }
        Task Write(string message, params object[] args);
        Task Write(string message, Microsoft.Extensions.Logging.LogLevel entryType, params object[] args);
    }
}
