/*
 * Declares reading companies, either all or one by ID, and updating a company by ID. Name, Data
 * and AllowedPorts default to null in both update forms.
 */
using System.Collections.Generic;
using GalleLin.DataProvider.Models.MillenniumMaster;
using System.Threading.Tasks;
using System.Threading;

namespace GalleLin.DataProvider.Interfaces.MillenniumMaster
{
    public interface ICompanies
    {
        IList<Company> Companies_GetList(int? ID = null);

        Task<IList<Company>> Companies_GetListAsync(int? ID = null, CancellationToken ct = default(CancellationToken));

        void Companies_Update(int ID, string Name = null, string Data = null, string AllowedPorts = null);

        Task Companies_UpdateAsync(int ID, string Name = null, string Data = null, string AllowedPorts = null, CancellationToken ct = default(CancellationToken));

    }
}
