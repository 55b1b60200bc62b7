using GalleLin.DataProvider.Models.MillenniumNet;

namespace GalleLin.DataProvider.Interfaces.MillenniumNet
{
    /// <summary>
    /// Tenants data provider interface
    /// </summary>
    public interface ITenants
    {
        #region Get

        /// <summary>
        /// Get Tenants list<para></para>
        /// <![CDATA[
        /// <para><b>Required Permissions:</b> -</para>
        /// ]]>
        /// </summary>
        /// <param name="ID">Tenant ID. <c>null</c> for no filter</param>
        /// <param name="OperatorID">Operator ID</param>
        Task<IList<Tenant>> Tenants_GetListAsync(int? ID = null, int? OperatorID = null, CancellationToken ct = default);

        /// <summary>
        /// Get Tenants list<para></para>
        /// <![CDATA[
        /// <para><b>Required Permissions:</b> -</para>
        /// ]]>
        /// </summary>
        /// <param name="ID">Tenant ID. <c>null</c> for no filter</param>
        /// <param name="OperatorID">Operator ID</param>
        IList<Tenant> Tenants_GetList(int? ID = null, int? OperatorID = null);

        #endregion


        #region Check

        /// <summary>
        /// Check if Tenant can be deleted<para></para>
        /// <![CDATA[
        /// <para><b>Required Permissions:</b> -</para>
        /// ]]>
        /// </summary>
        /// <param name="ID">Tenant ID</param>
        /// <returns>
        /// Returns list of entities that use the object to be deleted.
        /// If list is empty then the Tenant can be deleted
        /// </returns>
        IList<string> Tenants_CheckDelete(int ID);

        /// <summary>
        /// Check if Tenant can be deleted<para></para>
        /// <![CDATA[
        /// <para><b>Required Permissions:</b> -</para>
        /// ]]>
        /// </summary>
        /// <param name="ID">Tenant ID</param>
        /// <returns>
        /// Returns list of entities that use the object to be deleted.
        /// If list is empty then the Tenant can be deleted
        /// </returns>
        /// <param name="ct"></param>
        Task<IList<string>> Tenants_CheckDeleteAsync(int ID, CancellationToken ct = default);


        /// <summary>
        /// Validate Tenant name<para></para>
        /// <![CDATA[
        /// <para><b>Required Permissions:</b> -</para>
        /// ]]>
        /// </summary>
        ///  <param name="Name">Name to validate</param>
        ///  <param name="ID">Tenant ID. if null than new Tenant</param>
        ///  <returns>Returns <c>True</c> if name is valid</returns>
        bool Tenants_ValidateName(string Name, int? ID = null);

        /// <summary>
        /// Validate Tenant name<para></para>
        /// <![CDATA[
        /// <para><b>Required Permissions:</b> -</para>
        /// ]]>
        /// </summary>
        ///  <param name="Name">Name to validate</param>
        ///  <param name="ID">Tenant ID. if null than new Tenant</param>
        ///  <param name="ct"></param>
        ///  <returns>Returns <c>True</c> if name is valid</returns>
        Task<bool> Tenants_ValidateNameAsync(string Name, int? ID = null, CancellationToken ct = default);

        #endregion


        #region Update

        /// <summary>
        /// Update Tenant<para></para>
        /// <![CDATA[
        /// <para><b>Required Permissions:</b> M_TNT_EDIT</para>
        /// ]]>
        /// </summary>
        /// <param name="tenant"> Tenant with set ID</param>
        void Tenants_Update(Tenant tenant);

        /// <summary>
        /// Update Tenant<para></para>
        /// <![CDATA[
        /// <para><b>Required Permissions:</b> M_TNT_EDIT</para>
        /// ]]>
        /// </summary>
        /// <param name="tenant"> Tenant with set ID</param>
        /// <param name="ct"></param>
        Task Tenants_UpdateAsync(Tenant tenant, CancellationToken ct = default);

        #endregion


        #region Add

        /// <summary>
        /// Add Tenant<para></para>
        /// <![CDATA[
        /// <para><b>Required Permissions:</b> M_TNT_ADD</para>
        /// ]]>
        /// </summary>
        /// <param name="tenant"> Tenant without ID</param>
        ///  <param name="OperatorID"> Operator ID</param>
        Tenant Tenants_Add(Tenant tenant, int? OperatorID = null);

        /// <summary>
        /// Add Tenant<para></para>
        /// <![CDATA[
        /// <para><b>Required Permissions:</b> M_TNT_ADD</para>
        /// ]]>
        /// </summary>
        /// <param name="tenant"> Tenant without ID</param>
        ///  <param name="OperatorID"> Operator ID</param>
        /// <param name="ct"></param>
        Task<Tenant> Tenants_AddAsync(Tenant tenant, int? OperatorID = null, CancellationToken ct = default);

        #endregion


        #region Delete

        /// <summary>
        /// Delete Tenant<para></para>
        /// <![CDATA[
        /// <para><b>Required Permissions:</b> M_TNT_REMOVE</para>
        /// ]]>
        /// </summary>
        /// <param name="ID">Tenant ID</param>
        void Tenants_Delete(int ID);

        /// <summary>
        /// Delete Tenant<para></para>
        /// <![CDATA[
        /// <para><b>Required Permissions:</b> M_TNT_REMOVE</para>
        /// ]]>
        /// </summary>
        /// <param name="ID">Tenant ID</param>
        /// <param name="ct"></param>
        Task Tenants_DeleteAsync(int ID, CancellationToken ct = default);

        #endregion

    }
}
