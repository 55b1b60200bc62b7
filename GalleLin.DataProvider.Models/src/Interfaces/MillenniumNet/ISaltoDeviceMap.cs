/*
 * Declares listing and updating of Salto device map entries in blocking and Async forms. Each
 * entry is keyed by controller and ObjectType and may carry an object ID and a string ExtID.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using GalleLin.Common;
using GalleLin.DataProvider.Models.MillenniumNet;

namespace GalleLin.DataProvider.Interfaces.MillenniumNet;

public interface ISaltoDeviceMap
{
    /// <summary>
    /// All three filters are nullable and default to null. ObjectType comes from GalleLin.Common.
    /// </summary>
    IList<SaltoDeviceMap> SaltoDeviceMap_GetList(ObjectType? nObjectTypeID = null, int? nControllerID = null, int? nObjectID = null);
    Task<IList<SaltoDeviceMap>> SaltoDeviceMap_GetListAsync(ObjectType? nObjectTypeID = null, int? nControllerID = null, int? nObjectID = null, CancellationToken ct = default);

    /// <summary>
    /// ControllerID and TypeID are required. ObjectID and ExtID are optional, and ExtID is a
    /// string, not an int.
    /// </summary>
    void SaltoDeviceMap_Update(int ControllerID, ObjectType TypeID, int? ObjectID = null, string? ExtID = null);
    Task SaltoDeviceMap_UpdateAsync(int ControllerID, ObjectType TypeID, int? ObjectID = null, string? ExtID = null, CancellationToken ct = default);
}
