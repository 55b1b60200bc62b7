/*
 * Cancellable client for blocked visitors: GetList, Add returning an int, Update, and Delete by
 * ID. Unlike several sibling clients, it has no CheckForDelete step.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using GalleLin.ClientCommon.WebServiceModels.Cardholders;
using System.Threading;

namespace GalleLin.Ultra.Interfaces.ServerClient.Cardholders
{
    public interface IVisitorsBlocked
    {
        Task<IEnumerable<VisitorBlocked>> GetList(CancellationToken token = default);
        Task<int> Add(VisitorBlocked visitor, CancellationToken token = default);
        Task Update(VisitorBlocked visitor, CancellationToken token = default);
        Task Delete(int ID, CancellationToken token = default);
    }
}
