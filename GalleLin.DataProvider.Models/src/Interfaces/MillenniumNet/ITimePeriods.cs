using GalleLin.DataProvider.Models.MillenniumNet;

namespace GalleLin.DataProvider.Interfaces.MillenniumNet
{
    /// <summary>
    /// Time Periods data provider interface
    /// </summary>
    public interface ITimePeriods
    {
        /// <summary>
        /// Add Time Period<para></para>
        /// <![CDATA[
        /// <para><b>Required Permissions:</b> M_TPR_ADD</para>
        /// ]]>
        /// </summary>
        /// <param name="timePeriod">Time Period without ID</param>
        TimePeriod TimePeriods_Add(TimePeriod timePeriod);

        /// <summary>
        /// Add Time Period<para></para>
        /// <![CDATA[
        /// <para><b>Required Permissions:</b> M_TPR_ADD</para>
        /// ]]>
        /// </summary>
        /// <param name="timePeriod">Time Period without ID</param>
        /// <param name="ct"></param>
        Task<TimePeriod> TimePeriods_AddAsync(TimePeriod timePeriod, CancellationToken ct = default);


        /// <summary>
        /// Delete Time Period<para></para>
        /// <![CDATA[
        /// <para><b>Required Permissions:</b> M_TPR_REMOVE</para>
        /// ]]>
        /// </summary>
        /// <param name="ID">Time Period ID</param>
        void TimePeriods_Delete(int ID);

        /// <summary>
        /// Delete Time Period<para></para>
        /// <![CDATA[
        /// <para><b>Required Permissions:</b> M_TPR_REMOVE</para>
        /// ]]>
        /// </summary>
        /// <param name="ID">Time Period ID</param>
        /// <param name="ct"></param>
        Task TimePeriods_DeleteAsync(int ID, CancellationToken ct = default);


        /// <summary>
        /// Get Time Periods list.<para></para>
        /// <![CDATA[
        /// <para><b>Required Permissions:</b> -</para>
        /// ]]>
        /// </summary>
        /// <param name="ID">Time Period ID. <c>null</c> for no filter</param>
        /// <param name="OperatorID">Operator ID. <c>null</c> for no filter</param>
        IList<TimePeriod> TimePeriods_GetList(int? ID = null, int? OperatorID = null);

        /// <summary>
        /// Get Time Periods list.<para></para>
        /// <![CDATA[
        /// <para><b>Required Permissions:</b> -</para>
        /// ]]>
        /// </summary>
        /// <param name="ID">Time Period ID. <c>null</c> for no filter</param>
        /// <param name="OperatorID">Operator ID. <c>null</c> for no filter</param>
        /// <param name="ct"></param>
        Task<IList<TimePeriod>> TimePeriods_GetListAsync(int? ID = null, int? OperatorID = null, CancellationToken ct = default);


        /// <summary>
        /// Update Time Period<para></para>
        /// <![CDATA[
        /// <para><b>Required Permissions:</b> M_TPR_EDIT</para>
        /// ]]>
        /// </summary>
        /// <param name="timePeriod">Time Period with set ID</param>
        void TimePeriods_Update(TimePeriod timePeriod);

        /// <summary>
        /// Update Time Period<para></para>
        /// <![CDATA[
        /// <para><b>Required Permissions:</b> M_TPR_EDIT</para>
        /// ]]>
        /// </summary>
        /// <param name="timePeriod">Time Period with set ID</param>
        /// <param name="ct"></param>
        Task TimePeriods_UpdateAsync(TimePeriod timePeriod, CancellationToken ct = default);


        /// <summary>
        /// Validate Time Period's name<para></para>
        /// <![CDATA[
        /// <para><b>Required Permissions:</b> -</para>
        /// ]]>
        /// </summary>
        ///  <param name="Name">Name to validate</param>
        ///  <param name="ID">Time Period ID. if null than new Time Period</param>
        /// <returns>Returns <c>True</c> if name is valid</returns>
        bool TimePeriods_ValidateName(string Name, int? ID = null);

        /// <summary>
        /// Validate Time Period's name<para></para>
        /// <![CDATA[
        /// <para><b>Required Permissions:</b> -</para>
        /// ]]>
        /// </summary>
        ///  <param name="Name">Name to validate</param>
        ///  <param name="ID">Time Period ID. if null than new Time Period</param>
        /// <param name="ct"></param>
        /// <returns>Returns <c>True</c> if name is valid</returns>
        Task<bool> TimePeriods_ValidateNameAsync(string Name, int? ID = null, CancellationToken ct = default);


        /// <summary>
        /// Check if Time Period can be deleted<para></para>
        /// <![CDATA[
        /// <para><b>Required Permissions:</b> -</para>
        /// ]]>
        /// </summary>
        ///  <param name="ID">Time Period ID</param>
        /// <returns>
        /// Returns list of entities that use the object to be deleted.
        /// If list is empty then the Time Period can be deleted
        /// </returns>
        IList<string> TimePeriods_CheckDelete(int ID);

        /// <summary>
        /// Check if Time Period can be deleted<para></para>
        /// <![CDATA[
        /// <para><b>Required Permissions:</b> -</para>
        /// ]]>
        /// </summary>
        ///  <param name="ID">Time Period ID</param>
        ///  <param name="ct"></param>
        /// <returns>
        /// Returns list of entities that use the object to be deleted.
        /// If list is empty then the Time Period can be deleted
        /// </returns>
        Task<IList<string>> TimePeriods_CheckDeleteAsync(int ID, CancellationToken ct = default);


        /// <summary>
        /// Check if Time Period can be detached from the Tenant<para></para>
        /// <![CDATA[
        /// <para><b>Required Permissions:</b> -</para>
        /// ]]>
        /// </summary>
        ///  <param name="TenantID"> Tenant ID</param>
        ///  <param name="TimePeriodID">Time Period ID</param>
        /// <returns>
        /// Returns list of entities that use the object to be deleted.
        /// If list is empty then the Time Period can be deleted
        /// </returns>
        IList<string> TimePeriod_CheckDeleteFromTenant(int TenantID, int TimePeriodID);

        /// <summary>
        /// Check if Time Period can be detached from the Tenant<para></para>
        /// <![CDATA[
        /// <para><b>Required Permissions:</b> -</para>
        /// ]]>
        /// </summary>
        ///  <param name="TenantID"> Tenant ID</param>
        ///  <param name="TimePeriodID">Time Period ID</param>
        ///  <param name="ct"></param>
        /// <returns>
        /// Returns list of entities that use the object to be deleted.
        /// If list is empty then the Time Period can be deleted
        /// </returns>
        Task<IList<string>> TimePeriod_CheckDeleteFromTenantAsync(int TenantID, int TimePeriodID, CancellationToken ct = default);


        /// <summary>
        /// Copy Time Period.<para></para>
        /// <![CDATA[
        /// <para><b>Required Permissions:</b> M_TPR_ADD</para>
        /// ]]>
        /// </summary>
        ///  <param name="ID"> Base ID to Copy</param>
        ///  <param name="Prefix">Name prefix for copie</param> 
        ///  <param name="TenantID">Tenant ID for Assign</param>
        /// <returns>New ID</returns>
        int TimePeriods_Copy(int ID, string Prefix, int TenantID);

        /// <summary>
        /// Copy Time Period.<para></para>
        /// <![CDATA[
        /// <para><b>Required Permissions:</b> M_TPR_ADD</para>
        /// ]]>
        /// </summary>
        ///  <param name="ID"> Base ID to Copy</param>
        ///  <param name="Prefix">Name prefix for copie</param> 
        ///  <param name="TenantID">Tenant ID for Assign</param>
        ///  <param name="ct"></param>
        /// <returns>New ID</returns>
        Task<int> TimePeriods_CopyAsync(int ID, string Prefix, int TenantID, CancellationToken ct = default);

    }
}
