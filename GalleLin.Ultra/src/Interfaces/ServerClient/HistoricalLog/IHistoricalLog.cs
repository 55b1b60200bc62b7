/*
 * One asynchronous call that takes a HistoricalLogGet request and yields only a bool, not log
 * entries.
 */
using System.Threading;
using System.Threading.Tasks;
using GalleLin.Ultra.ViewModels;
using GalleLin.ClientCommon.WebServiceModels.HistoricalLog;

namespace GalleLin.Ultra.Interfaces.ServerClient.HistoricalLog;

public interface IHistoricalLog
{
    Task<bool> Get(HistoricalLogGet RequestData, CancellationToken token = default);
}
