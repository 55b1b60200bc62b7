/*
 * Asynchronous get, add, update and delete of CardFormat records, with a CheckForDelete query
 * keyed by the same int ID as Delete.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using GalleLin.ClientCommon.WebServiceModels;

namespace GalleLin.Ultra.Interfaces.ServerClient.HardwareConfiguration;

public interface ICardFormats
{
    Task<IEnumerable<CardFormat>> Get(CancellationToken token = default);
    /// <summary>
    /// Unlike most add operations here, Add returns no value.
    /// </summary>
    Task Add(CardFormat cardFormat, CancellationToken token = default);
    Task Update(CardFormat cardFormat, CancellationToken token = default);
    Task<string?> CheckForDelete(int ID, CancellationToken token = default);
    Task Delete(int ID, CancellationToken token = default);
}
