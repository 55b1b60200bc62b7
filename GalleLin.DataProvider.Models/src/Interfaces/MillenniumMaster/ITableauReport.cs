/*
 * Declares listing of TableauReport records, either all or one by an optional ID, in blocking and
 * awaitable forms.
 */
using System.Collections.Generic;
using GalleLin.DataProvider.Models.MillenniumMaster;
using System.Threading.Tasks;
using System.Threading;

namespace GalleLin.DataProvider.Interfaces.MillenniumMaster
{
    public interface ITableauReport
    {
        IList<TableauReport> TableauReports_GetList(int? ID = null);

        Task<IList<TableauReport>> TableauReports_GetListAsync(int? ID = null, CancellationToken ct = default(CancellationToken));

    }
}
