/*
 * Declares add, delete and list operations for AccessLevelThreatLevel rows, each blocking and
 * awaitable. The list can be narrowed by access level ID.
 */
using System.Collections.Generic;
using GalleLin.DataProvider.Models.MillenniumNet;
using System.Threading.Tasks;
using System.Threading;

namespace GalleLin.DataProvider.Interfaces.MillenniumNet
{
    public interface IAccessLevelThreatLevels
    {
        /// <summary>
        /// The parameter is named accessLevelObject although its type is AccessLevelThreatLevel, so
        /// named-argument calls must use that name.
        /// </summary>
        void AccessLevelThreatLevels_Add(AccessLevelThreatLevel accessLevelObject);

        Task AccessLevelThreatLevels_AddAsync(AccessLevelThreatLevel accessLevelObject, CancellationToken ct = default(CancellationToken));

        void AccessLevelThreatLevels_Delete(AccessLevelThreatLevel accessLevelObject);

        Task AccessLevelThreatLevels_DeleteAsync(AccessLevelThreatLevel accessLevelObject, CancellationToken ct = default(CancellationToken));

        IList<AccessLevelThreatLevel> AccessLevelThreatLevels_GetList(int? AccessLevelID = null);

        Task<IList<AccessLevelThreatLevel>> AccessLevelThreatLevels_GetListAsync(int? AccessLevelID = null, CancellationToken ct = default(CancellationToken));

    }
}
