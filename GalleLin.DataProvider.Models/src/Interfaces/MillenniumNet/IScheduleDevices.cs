using GalleLin.DataProvider.Models.MillenniumNet;
using GalleLin.Common;

namespace GalleLin.DataProvider.Interfaces.MillenniumNet
{
    /// <summary>
    /// Schedule Device data provider interface
    /// </summary>
    public interface IScheduleDevices
    {
        /// <summary>
        /// Add new Device fo Schedule.<para></para>
        /// <![CDATA[
        /// <para><b>Required Permissions:</b> M_SCH_EDIT</para>
        /// ]]>
        /// </summary>
        /// <param name="device">Schedule Device</param>
        void ScheduleDevices_Add(ScheduleDevice device);

        /// <summary>
        /// Add new Device fo Schedule.<para></para>
        /// <![CDATA[
        /// <para><b>Required Permissions:</b> M_SCH_EDIT</para>
        /// ]]>
        /// </summary>
        /// <param name="device">Schedule Device</param>
        /// <param name="ct"></param>
        Task ScheduleDevices_AddAsync(ScheduleDevice device, CancellationToken ct = default);


        /// <summary>
        /// Delete Schedule Device..<para></para>
        /// <![CDATA[
        /// <para><b>Required Permissions:</b> M_SCH_REMOVE</para>
        /// ]]>
        /// </summary>
        /// <param name="ScheduleID"> ID of Schedule </param>
        /// <param name="ObjectID">Device ID</param>
        /// <param name="ObjectTypeID">Type id of Device</param>
        void ScheduleDevices_Delete(int ScheduleID, int? ObjectID = null, ObjectType? ObjectTypeID = null);

        /// <summary>
        /// Delete Schedule Device..<para></para>
        /// <![CDATA[
        /// <para><b>Required Permissions:</b> M_SCH_REMOVE</para>
        /// ]]>
        /// </summary>
        /// <param name="ScheduleID"> ID of Schedule </param>
        /// <param name="ObjectID">Device ID</param>
        /// <param name="ObjectTypeID">Type id of Device</param>
        /// <param name="ct"></param>
        Task ScheduleDevices_DeleteAsync(int ScheduleID, int? ObjectID = null, ObjectType? ObjectTypeID = null, CancellationToken ct = default);


        /// <summary>
        /// Get list of Schedule's Devices..<para></para>
        /// <![CDATA[
        /// <para><b>Required Permissions:</b> -</para>
        /// ]]>
        /// </summary>
        /// <param name="ScheduleID"> ID of Schedule </param>
        IList<ScheduleDevice> ScheduleDevices_GetList(int? ScheduleID = null);

        /// <summary>
        /// Get list of Schedule's Devices..<para></para>
        /// <![CDATA[
        /// <para><b>Required Permissions:</b> -</para>
        /// ]]>
        /// </summary>
        /// <param name="ScheduleID"> ID of Schedule </param>
        /// <param name="ct"></param>
        Task<IList<ScheduleDevice>> ScheduleDevices_GetListAsync(int? ScheduleID = null, CancellationToken ct = default);

    }
}
