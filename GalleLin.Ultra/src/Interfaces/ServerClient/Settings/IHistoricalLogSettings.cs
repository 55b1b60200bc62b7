/*
 * Asynchronous contract for historical log archiving: loading and saving its settings, listing the
 * archive files, and deleting one file.
 */
using System.Threading.Tasks;
using System.Threading;
using GalleLin.ClientCommon.WebServiceModels.Settings;
using GalleLin.ClientCommon.WebServiceModels.HistoricalLog;

namespace GalleLin.Ultra.Interfaces.ServerClient.Settings
{

    public interface IHistoricalLogSettings
    {
        Task<HistoricalLogArchivingSettings> Get(CancellationToken token = default);

        Task Save(HistoricalLogArchivingSettings settings, CancellationToken token = default);

        Task<HistoricalLogFile[]> GetArchivingFilesList(CancellationToken token = default);

        /// <summary>
        /// Reports the outcome as a bool, and picks the file by a HistoricalLogFile object, the
        /// same type that GetArchivingFilesList returns.
        /// </summary>
        Task<bool> DeleteFile(HistoricalLogFile logFile);
    }

}
