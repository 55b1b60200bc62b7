/*
 * Adds a per-company list of component versions to a component's own version.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using GalleLin.Common;

namespace GalleLin.ServerCommon.Interfaces
{
    public interface IVersions : IVersion
    {
        Task<IList<ComponentVersion>> GetVersions(int CompanyID);
    }
}
