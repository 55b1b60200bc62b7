/*
 * Asynchronous contract to read and set the current threat level, to read all ThreatLevelSettings,
 * and to update one settings object at a time.
 */
using System.Threading.Tasks;
using System.Threading;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.Common;
using GalleLin.ClientCommon.WebServiceModels.SystemAdministration;
using System.Collections.Generic;

namespace GalleLin.Ultra.Interfaces.ServerClient.SystemAdministration
{

    public interface IThreatLevels
    {
        Task<ThreatLevelCurrent> GetCurrent(CancellationToken token = default);

        /// <summary>
        /// Takes a ThreatLevel, while GetCurrent returns a different type, ThreatLevelCurrent.
        /// </summary>
        Task SetCurrent(ThreatLevel level);

        Task<IEnumerable<ThreatLevelSettings>> GetSettings(CancellationToken token = default);

        Task UpdateSettings(ThreatLevelSettings settings, CancellationToken token = default);
    }
}
