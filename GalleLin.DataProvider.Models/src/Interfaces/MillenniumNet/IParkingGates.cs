using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using GalleLin.Common;
using GalleLin.DataProvider.Models.MillenniumNet;

namespace GalleLin.DataProvider.Interfaces.MillenniumNet;

/// <summary>
/// Define methods needed to handle parking gates
/// </summary>
public interface IParkingGates
{
    /// <summary>
    /// Get blocked cards of parking gates
    /// </summary>
    /// <param name="objectTypeID">Object type identification</param>
    /// <returns>Collection of blocked cards</returns>
    IEnumerable<ParkingGateBlockedCard> ParkingGates_GetBlokedList(ObjectType objectTypeID);
    /// <inheritdoc cref="ParkingGates_GetBlokedList"/>
    /// <returns>TASK</returns>
    Task<IEnumerable<ParkingGateBlockedCard>> ParkingGates_GetBlokedListAsync(ObjectType objectTypeID,
        CancellationToken ct = default);
}
