using GalleLin.DataProvider.Models.MillenniumNet;

namespace GalleLin.DataProvider.Interfaces.MillenniumNet
{
    /// <summary>
    /// Time Period Tenant data provider interface
    /// </summary>
    public interface ITimePeriodTenants
    {
        /// <summary>
        /// Get Time Period assignment to Tenant<para></para>
        /// <![CDATA[
        /// <para><b>Required Permissions:</b> -</para>
        /// ]]>
        /// </summary>
        /// <param name="TimePeriodID">Time Period ID</param>
        IList<TimePeriodTenant> TimePeriodTenants_GetList(int? TimePeriodID);

        /// <summary>
        /// Get Time Period assignment to Tenant<para></para>
        /// <![CDATA[
        /// <para><b>Required Permissions:</b> -</para>
        /// ]]>
        /// </summary>
        /// <param name="TimePeriodID">Time Period ID</param>
        /// <param name="ct"></param>
        Task<IList<TimePeriodTenant>> TimePeriodTenants_GetListAsync(int? TimePeriodID, CancellationToken ct = default);


        /// <summary>
        /// Assignt Time Period to Tenant<para></para>
        /// <![CDATA[
        /// <para><b>Required Permissions:</b> M_TPR_EDIT</para>
        /// ]]>
        /// </summary>
        /// <param name="item">Assignment</param>
        void TimePeriodTenants_Add(TimePeriodTenant item);

        /// <summary>
        /// Assignt Time Period to Tenant<para></para>
        /// <![CDATA[
        /// <para><b>Required Permissions:</b> M_TPR_EDIT</para>
        /// ]]>
        /// </summary>
        /// <param name="item">Assignment</param>
        /// <param name="ct"></param>
        Task TimePeriodTenants_AddAsync(TimePeriodTenant item, CancellationToken ct = default);


        /// <summary>
        /// Remove Time Period from Tenant<para></para>
        /// <![CDATA[
        /// <para><b>Required Permissions:</b> M_TPR_EDIT</para>
        /// ]]>
        /// </summary>
        /// <param name="TimePeriodID"> Time Period ID</param>
        /// <param name="OperatorID"> Operator ID</param>
        /// <param name="TenantID"> Tenant ID. <c>null</c> for all tenants</param>
        void TimePeriodTenants_Delete(int TimePeriodID, int OperatorID, int? TenantID = null);

        /// <summary>
        /// Remove Time Period from Tenant<para></para>
        /// <![CDATA[
        /// <para><b>Required Permissions:</b> M_TPR_EDIT</para>
        /// ]]>
        /// </summary>
        /// <param name="TimePeriodID"> Time Period ID</param>
        /// <param name="OperatorID"> Operator ID</param>
        /// <param name="TenantID"> Tenant ID. <c>null</c> for all tenants</param>
        /// <param name="ct"></param>
        Task TimePeriodTenants_DeleteAsync(int TimePeriodID, int OperatorID, int? TenantID = null, CancellationToken ct = default);
    }
}
