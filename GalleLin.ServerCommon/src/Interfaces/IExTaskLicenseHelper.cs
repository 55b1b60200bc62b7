/*
 * Returns the extension tasks that a company's license allows, read from the given database.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using GalleLin.DataProvider.Models.MillenniumNet;

namespace GalleLin.ServerCommon.Interfaces
{
    public interface IExTaskLicenseHelper
    {
        Task<IEnumerable<ExTask>> GetAllowedExTasks(int CompanyID, string DatabaseName);
    }
}
