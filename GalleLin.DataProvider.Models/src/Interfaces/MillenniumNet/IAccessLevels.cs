/*
 * Declares access level upkeep, each in blocking and awaitable forms. It covers add, update,
 * delete with a separate pre-delete check, and name validation. It also covers lists filtered by
 * ID and operator, two lists scoped by controller ID, and per-cardholder counts.
 */
using System.Collections.Generic;
using GalleLin.DataProvider.Models.MillenniumNet;
using System.Threading.Tasks;
using System.Threading;

namespace GalleLin.DataProvider.Interfaces.MillenniumNet
{
    public interface IAccessLevels
    {
        /// <summary>
        /// Add returns an AccessLevel, while Update returns nothing.
        /// </summary>
        AccessLevel AccessLevels_Add(AccessLevel accessLevel);

        Task<AccessLevel> AccessLevels_AddAsync(AccessLevel accessLevel, CancellationToken ct = default(CancellationToken));

        /// <summary>
        /// The check returns a list of strings and is separate from Delete, so a caller can inspect
        /// its result before calling Delete, which takes only the ID.
        /// </summary>
        IList<string> AccessLevels_CheckDelete(int ID);

        Task<IList<string>> AccessLevels_CheckDeleteAsync(int ID, CancellationToken ct = default(CancellationToken));

        void AccessLevels_Delete(int ID);

        Task AccessLevels_DeleteAsync(int ID, CancellationToken ct = default(CancellationToken));

        IList<AccessLevel> AccessLevels_GetList(int? ID = null, int? OperatorID = null);

        Task<IList<AccessLevel>> AccessLevels_GetListAsync(int? ID = null, int? OperatorID = null, CancellationToken ct = default(CancellationToken));

        void AccessLevels_Update(AccessLevel accessLevel);

        Task AccessLevels_UpdateAsync(AccessLevel accessLevel, CancellationToken ct = default(CancellationToken));

        bool AccessLevels_ValidateName(string Name, int? ID = null);

        Task<bool> AccessLevels_ValidateNameAsync(string Name, int? ID = null, CancellationToken ct = default(CancellationToken));

        IList<AccessLevelSalto> AccessLevels_SaltoGetList(int? ControllerID = null);

        Task<IList<AccessLevelSalto>> AccessLevels_SaltoGetListAsync(int? ControllerID = null, CancellationToken ct = default(CancellationToken));

        IList<AccessLevelsVingCard> AccessLevels_VingCardGetList(int? ControllerID = null);

        Task<IList<AccessLevelsVingCard>> AccessLevels_VingCardGetListAsync(int? ControllerID = null, CancellationToken ct = default(CancellationToken));

        /// <summary>
        /// AccessLevels is passed as a single string, not a collection, alongside a required
        /// CardholderID.
        /// </summary>
        IList<AccessLevelCardholdersCount> CardAccessLevel_Count(int CardholderID, string AccessLevels);

        Task<IList<AccessLevelCardholdersCount>> CardAccessLevel_CountAsync(int CardholderID, string AccessLevels, CancellationToken ct = default(CancellationToken));


    }
}
