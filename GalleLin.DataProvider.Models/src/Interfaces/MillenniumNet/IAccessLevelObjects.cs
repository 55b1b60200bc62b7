/*
 * Declares add, delete and list operations for access level objects, each blocking and awaitable.
 * A DCD list variant that needs a site ID is also declared.
 */
using System.Collections.Generic;
using GalleLin.DataProvider.Models.MillenniumNet;
using System.Threading.Tasks;
using System.Threading;

namespace GalleLin.DataProvider.Interfaces.MillenniumNet
{
    public interface IAccessLevelObjects
    {
        void AccessLevelObjects_Add(AccessLevelObject accessLevelObject);

        Task AccessLevelObjects_AddAsync(AccessLevelObject accessLevelObject, CancellationToken ct = default(CancellationToken));

        /// <summary>
        /// Delete takes the whole AccessLevelObject rather than an ID, so the caller supplies the
        /// object to remove.
        /// </summary>
        void AccessLevelObjects_Delete(AccessLevelObject accessLevelObject);

        Task AccessLevelObjects_DeleteAsync(AccessLevelObject accessLevelObject, CancellationToken ct = default(CancellationToken));

        IList<AccessLevelObject> AccessLevelObjects_GetList(int? AccessLevelID = null);

        Task<IList<AccessLevelObject>> AccessLevelObjects_GetListAsync(int? AccessLevelID = null, CancellationToken ct = default(CancellationToken));

        /// <summary>
        /// siteID is required here while accessLevelID stays optional; the plain list needs no
        /// site.
        /// </summary>
        IList<DCDAccessLevelObject> AccessLevelObjects_DCDGetList(int siteID, int? accessLevelID = null);

        Task<IList<DCDAccessLevelObject>> AccessLevelObjects_DCDGetListAsync(int siteID, int? accessLevelID = null, CancellationToken ct = default(CancellationToken));

    }
}
