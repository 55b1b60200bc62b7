#region

using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using GalleLin.DataProvider.Models.MillenniumNet;

#endregion

namespace GalleLin.DataProvider.Interfaces.MillenniumNet;

/// <summary>
/// Door-alarm contract, with a blocking and a cancellable async form of each call that must give
/// the same results. Add is for plain controller alerts and does not tie the alarm to an emergency
/// door; emergency-door alarms have their own list and update calls below. Per the Add docs, an
/// address is either null or 1..254, and 255 is kept for simulated input. Both Update calls expect
/// a record first read through the matching GetList call. ValidateName and ValidateAddress return
/// true when the value is not yet in use. When editing an existing alarm, pass its ID so the alarm
/// is not counted as a clash with itself. ValidateName puts DoorID before ID, but ValidateAddress
/// puts ID before DoorID, so name these arguments at the call site to keep them from being swapped.
/// Per its docs, DCDDoorAlarmsEmergency_GetList returns null rather than an empty list when no
/// emergency door is given, so callers must check for null before they enumerate the result.
/// </summary>
public interface IDCDDoorAlarms
{
    /// <summary>
    /// Add a simple Door alarm, does not associated to emergency doors -- only for controller alerts.
    /// </summary>
    /// <param name="alarm">Alarm / area to add. Address can be null, else will be 1..254 ( 255 is simulate input ).</param>
    DCDDoorAlarm DCDDoorAlarms_Add(DCDDoorAlarm alarm);

    /// <summary>
    /// Async version of <see cref="DCDDoorAlarms_Add"/>
    /// </summary>
    Task<DCDDoorAlarm> DCDDoorAlarms_AddAsync(DCDDoorAlarm alarm, CancellationToken ct = default);

    /// <summary>
    /// Delete the alarm record from the repository (that alarm is no longer available).
    /// </summary>
    /// <param name="ID">ID of DCDDoorAlarms table.</param>
    void DCDDoorAlarms_Delete(int ID);

    /// <summary>
    /// Async version of <see cref="DCDDoorAlarms_Delete"/>
    /// </summary>
    Task DCDDoorAlarms_DeleteAsync(int ID, CancellationToken ct = default);

    /// <summary>
    /// List all configured alarms and their associated hardware port for the specified door, or all alarms if no port is
    /// specified.
    /// </summary>
    /// <param name="ID">FK to DCDDoorAlarms table (the specific door alarm ID)</param>
    /// <param name="OperatorID">Operator who's list to retrieve (OperatorAreas)</param>
    /// <param name="DoorID">FK to Doors.ID ( for DCDAlarm definitions, NOT physical access doors)</param>
    /// <param name="ControllerID">To display all alarms defined for that controller.</param>
    /// <returns>Alarm list matching all the specified criteria.</returns>
    IList<DCDDoorAlarm> DCDDoorAlarms_GetList(int? ID = null, int? OperatorID = null,
                                              int? DoorID = null, int? ControllerID = null);

    /// <summary>
    /// Async version of <see cref="DCDDoorAlarms_GetList"/>
    /// </summary>
    Task<IList<DCDDoorAlarm>> DCDDoorAlarms_GetListAsync(int? ID = null, int? OperatorID = null,
                                                         int? DoorID = null, int? ControllerID = null,
                                                         CancellationToken ct = default);

    /// <summary>
    /// Update an existing door alarm definition. Use <see
    /// cref="DCDDoorAlarms_GetList(int?,int?,int?,int?)"/> to retrieve the matching alarm first to
    /// update.
    /// </summary>
    /// <param name="alarm">Alarm configuration record to update</param>
    void DCDDoorAlarms_Update(DCDDoorAlarm alarm);

    /// <summary>
    /// Async version of <see cref="DCDDoorAlarms_Update"/>
    /// </summary>
    Task DCDDoorAlarms_UpdateAsync(DCDDoorAlarm alarm, CancellationToken ct = default);

    /// <summary>
    /// Returns whether the name is valid i.e. not exist.
    /// </summary>
    /// <param name="Name">The alarm name</param>
    /// <param name="DoorID">The owner door id</param>
    /// <param name="ID">(Optional) The alarm id, to exclude from check</param>
    /// <returns><c>TRUE</c> if valid, <c>FALSE</c> otherwise</returns>
    bool DCDDoorAlarms_ValidateName(string Name, int DoorID, int? ID = null);
    /// <summary>
    /// Async version of <see cref="DCDDoorAlarms_ValidateName"/>
    /// </summary>
    Task<bool> DCDDoorAlarms_ValidateNameAsync(string Name, int DoorID, int? ID = null,
                                                      CancellationToken ct = default);

    /// <summary>
    /// Returns whether the address is valid i.e. not exist.
    /// </summary>
    /// <param name="Number">The alarm address</param>
    /// <param name="DoorID">The owner door id</param>
    /// <param name="ID">(Optional) The alarm id, to exclude from check</param>
    /// <returns><c>TRUE</c> if valid, <c>FALSE</c> otherwise</returns>
    bool DCDDoorAlarms_ValidateAddress(byte Number, int? ID = null, int? DoorID = null);
    /// <summary>
    /// Async version of <see cref="DCDDoorAlarms_ValidateAddress"/>
    /// </summary>
    Task<bool> DCDDoorAlarms_ValidateAddressAsync(byte Number, int? ID = null, int? DoorID = null,
                                                         CancellationToken ct = default);

    /// <summary>
    /// Returns the alarm tenant.
    /// </summary>
    /// <param name="ID">Alarm id</param>
    /// <returns>The tenant ID.</returns>
    int DCDDoorAlarms_GetTenant(int ID);
    /// <summary>
    /// Async version of <see cref="DCDDoorAlarms_GetTenant"/>
    /// </summary>
    Task<int> DCDDoorAlarms_GetTenantAsync(int ID, CancellationToken ct = default);


    //==================================================================================================
    // Emergency Doors : used for door alarms configured on auth REX.
    //==================================================================================================

    /// <summary>
    /// List of alarms for emergency door with door status monitoring (door open / close / timing alarms)
    /// </summary>
    /// <remarks>Alarm SegmentMode marked as ReportRex.</remarks>
    /// <param name="DoorID">door ID to list all alarms for it.</param>
    /// <returns>List of matching alarms or NULL if no emergency door is specified</returns>
    IList<DCDDoorAlarm> DCDDoorAlarmsEmergency_GetList(int DoorID);
    /// <summary>
    /// Async version of <see cref="DCDDoorAlarmsEmergency_GetList"/>
    /// </summary>
    Task<IList<DCDDoorAlarm>> DCDDoorAlarmsEmergency_GetListAsync(int DoorID,
                                                                         CancellationToken ct = default);

    /// <summary>
    /// Update an existing emergency door alarm definition. Use <see
    /// cref="DCDDoorAlarmsEmergency_GetList"/> to retrieve the matching alarm first to
    /// update.
    /// </summary>
    /// <param name="alarm">Alarm configuration record to update</param>
    void DCDDoorAlarmsEmergency_Update(DCDDoorAlarm alarm);
    /// <summary>
    /// Async version of <see cref="DCDDoorAlarmsEmergency_Update"/>
    /// </summary>
    Task DCDDoorAlarmsEmergency_UpdateAsync(DCDDoorAlarm alarm, CancellationToken ct = default);
}
