using GalleLin.ExTasks.GalneTo.Models;
using GalleLin.DataProvider.Interfaces;

namespace GalleLin.ExTasks.GalneTo.Interfaces
{
    public interface IBuildingSettings
    {
        /// <summary>
        /// Prepared list of mandatory access levels attach to tenantID.<br />
        /// Use this to make sure they exists before processing.<br/>
        /// such as, if value in the DB is not null.
        /// </summary>
        List<MandatoryAccessLevelID> MandatoryAccessLevelIDTenantID { get; }

        /// <summary>
        /// Returns access levels keyed by a string, so two levels producing the same key cannot
        /// both be held.
        /// </summary>
        Task<Dictionary<string, BuildingAccessLevel>> GetBuildingAccessLevel(IMillenniumNet millenniumNet, CancellationToken token = default);
    }
}
