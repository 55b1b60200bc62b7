#region

using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using GalleLin.Common;
using GalleLin.DataProvider.Models.MillenniumNet;

#endregion

namespace GalleLin.DataProvider.Interfaces.MillenniumNet;

/// <summary>
/// Device-map contract for door controllers, with a blocking and a cancellable async form of each
/// call that must behave alike. The nullable filters on the list calls are optional and
/// independent, so a caller can narrow by type, controller or object in any mix. Per the Update
/// parameter docs, ObjectID stays null for the controller's own objects, and OwnerTypeID names the
/// door or gate that owns a device.
/// </summary>
public interface IDCDDeviceMaps
{
    /// <summary>
    /// Get DCDDeviceMap list
    /// </summary>
    /// <param name="ObjectTypeID">filter by object type</param>
    /// <param name="ControllerID">filter by controller</param>
    /// <param name="ObjectID">filter by object</param>
    /// <returns>IList with <see cref="DCDDeviceMap"/></returns>
    IList<DCDDeviceMap> DCDDeviceMap_GetList(ObjectType? ObjectTypeID = null,
                                             int? ControllerID = null,
                                             int? ObjectID = null);

    /// <summary>
    /// Async version of <see cref="DCDDeviceMap_GetList"/>
    /// </summary>
    Task<IList<DCDDeviceMap>> DCDDeviceMap_GetListAsync(ObjectType? ObjectTypeID = null,
                                                        int? ControllerID = null,
                                                        int? ObjectID = null,
                                                        CancellationToken ct = default);

    /// <summary>
    /// Update device maps
    /// </summary>
    /// <param name="ControllerID">FK to Controller</param>
    /// <param name="TypeID">Reader/Auth/Thermal Sensor/Exit button/dad light/General I/O </param>
    /// <param name="ObjectID">Object ID will be null (0) for Controller objects</param>
    /// <param name="OwnerTypeID">Door/Gate</param>
    void DCDDeviceMap_Update(int ControllerID, ObjectType TypeID, int? ObjectID = null,
                                      ObjectType? OwnerTypeID = null);

    /// <summary>
    /// Async version of <see cref="DCDDeviceMap_Update"/>
    /// </summary>
    Task DCDDeviceMap_UpdateAsync(int ControllerID, ObjectType TypeID, int? ObjectID = null,
                                         ObjectType? OwnerTypeID = null, CancellationToken ct = default);
}
