using GalleLin.DataProvider.Models.MillenniumNet;
using GalleLin.Common;

namespace GalleLin.DataProvider.Interfaces.MillenniumNet
{
    /// <summary>
    /// Vingcard Device Mapping data provider interface
    /// </summary>
    public interface IVingCardDeviceMaps
    {
        /// <summary>
        /// Get mapping for physical RF device and VingCard reader<para></para>
        /// <![CDATA[
        /// <para><b>Required Permissions:</b> MAS_COM_READONLY</para>
        /// ]]>
        /// </summary>
        /// <param name="ControllerID">Controller ID</param>
        /// <param name="ObjectTypeID">Object type ID</param>
        /// <param name="ObjectID">Object to map ID. <c>null</c> for no filter</param>
        IList<VingCardDeviceMap> VingCardDeviceMap_GetList(int ControllerID, ObjectType ObjectTypeID, int? ObjectID = null);

        /// <summary>
        /// Get mapping for physical RF device and VingCard reader<para></para>
        /// <![CDATA[
        /// <para><b>Required Permissions:</b> MAS_COM_READONLY</para>
        /// ]]>
        /// </summary>
        /// <param name="ControllerID">Controller ID</param>
        /// <param name="ObjectTypeID">Object type ID</param>
        /// <param name="ObjectID">Object to map ID. <c>null</c> for no filter</param>
        /// <param name="ct"></param>
        Task<IList<VingCardDeviceMap>> VingCardDeviceMap_GetListAsync(int ControllerID, ObjectType ObjectTypeID, int? ObjectID = null, CancellationToken ct = default);


        /// <summary>
        /// Update mapping for physical RF device and VingCard reader<para></para>
        /// <![CDATA[
        /// <para><b>Required Permissions:</b> MAS_COM_READONLY</para>
        /// ]]>
        /// </summary>
        /// <param name="ControllerID">Controller ID</param>
        /// <param name="TypeID">Object type ID</param>
        /// <param name="ObjectID">Object to map ID</param>
        void VingCardDeviceMap_Update(int ControllerID, ObjectType TypeID, int? ObjectID = null);

        /// <summary>
        /// Update mapping for physical RF device and VingCard reader<para></para>
        /// <![CDATA[
        /// <para><b>Required Permissions:</b> MAS_COM_READONLY</para>
        /// ]]>
        /// </summary>
        /// <param name="ControllerID">Controller ID</param>
        /// <param name="TypeID">Object type ID</param>
        /// <param name="ObjectID">Object to map ID</param>
        /// <param name="ct"></param>
        Task VingCardDeviceMap_UpdateAsync(int ControllerID, ObjectType TypeID, int? ObjectID = null, CancellationToken ct = default);

    }
}
