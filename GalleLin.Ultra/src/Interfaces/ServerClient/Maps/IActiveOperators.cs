/*
 * Asynchronous listing of ActiveOperator entries, and a logoff of one operator picked by login
 * name string that yields a bool.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using GalleLin.Ultra.ViewModels;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.ClientCommon.WebServiceModels.Maps;

namespace GalleLin.Ultra.Interfaces.ServerClient.Maps;

public interface IActiveOperators
{
    Task<IEnumerable<ActiveOperator>> GetList(CancellationToken token = default);
    Task<bool> LogoffOperator(string LoginName, CancellationToken token = default);
}
