using GalleLin.DataProvider.Models.MillenniumNet;

namespace GalleLin.DataProvider.Interfaces.MillenniumNet
{
    /// <summary>
    /// Vingcard Controllers data provider interface
    /// </summary>
    public interface IVingCardControllers
    {
        /// <summary>
        /// Add the Vingcard Controller<para></para>
        /// <![CDATA[
        /// <para><b>Required Permissions:</b> MAS_COM_EDIT</para>
        /// ]]>
        /// </summary>
        /// <param name="controller">Controller without ID</param>
        VingCardController VingCardControllers_Add(VingCardController controller);

        /// <summary>
        /// Add the Vingcard Controller<para></para>
        /// <![CDATA[
        /// <para><b>Required Permissions:</b> MAS_COM_EDIT</para>
        /// ]]>
        /// </summary>
        /// <param name="controller">Controller without ID</param>
        /// <param name="ct"></param>
        Task<VingCardController> VingCardControllers_AddAsync(VingCardController controller, CancellationToken ct = default);


        /// <summary>
        /// Delete the Vingcard Controller<para></para>
        /// <![CDATA[
        /// <para><b>Required Permissions:</b> MAS_COM_EDIT</para>
        /// ]]>
        /// </summary>
        /// <param name="ID">Controller ID</param>
        void VingCardControllers_Delete(int ID);

        /// <summary>
        /// Delete the Vingcard Controller<para></para>
        /// <![CDATA[
        /// <para><b>Required Permissions:</b> MAS_COM_EDIT</para>
        /// ]]>
        /// </summary>
        /// <param name="ID">Controller ID</param>
        /// <param name="ct"></param>
        Task VingCardControllers_DeleteAsync(int ID, CancellationToken ct = default);


        /// <summary>
        /// Gets the list of Vingcard Controllers<para></para>
        /// <![CDATA[
        /// <para><b>Required Permissions:</b> MAS_COM_READONLY</para>
        /// ]]>
        /// </summary>
        /// <param name="ID">Controller ID. <c>null</c> for no filter</param>
        /// <param name="OperatorID">Operator ID. <c>null</c> for no filter</param>
        IList<VingCardController> VingCardControllers_GetList(int? ID = null, int? OperatorID = null);

        /// <summary>
        /// Gets the list of Vingcard Controllers<para></para>
        /// <![CDATA[
        /// <para><b>Required Permissions:</b> MAS_COM_READONLY</para>
        /// ]]>
        /// </summary>
        /// <param name="ID">Controller ID. <c>null</c> for no filter</param>
        /// <param name="OperatorID">Operator ID. <c>null</c> for no filter</param>
        /// <param name="ct"></param>
        Task<IList<VingCardController>> VingCardControllers_GetListAsync(int? ID = null, int? OperatorID = null, CancellationToken ct = default);


        /// <summary>
        /// Update the Vingcard Controller<para></para>
        /// <![CDATA[
        /// <para><b>Required Permissions:</b> MAS_COM_EDIT</para>
        /// ]]>
        /// </summary>
        /// <param name="controller">Controller with set ID</param>
        void VingCardControllers_Update(VingCardController controller);

        /// <summary>
        /// Update the Vingcard Controller<para></para>
        /// <![CDATA[
        /// <para><b>Required Permissions:</b> MAS_COM_EDIT</para>
        /// ]]>
        /// </summary>
        /// <param name="controller">Controller with set ID</param>
        /// <param name="ct"></param>
        Task VingCardControllers_UpdateAsync(VingCardController controller, CancellationToken ct = default);


        /// <summary>
        /// Validate Vingcard Controller name<para></para>
        /// <![CDATA[
        /// <para><b>Required Permissions:</b> -</para>
        /// ]]>
        /// </summary>
        /// <param name="Name">Name to validate</param>
        /// <param name="ID">Controller ID. if null then new controller</param>
        /// <returns>Returns <c>True</c> if name is valid</returns>
        bool VingCardControllers_ValidateName(string Name, int? ID = null);

        /// <summary>
        /// Validate Vingcard Controller name<para></para>
        /// <![CDATA[
        /// <para><b>Required Permissions:</b> -</para>
        /// ]]>
        /// </summary>
        /// <param name="Name">Name to validate</param>
        /// <param name="ID">Controller ID. if null then new controller</param>
        /// <param name="ct"></param>
        /// <returns>Returns <c>True</c> if name is valid</returns>
        Task<bool> VingCardControllers_ValidateNameAsync(string Name, int? ID = null, CancellationToken ct = default);


        /// <summary>
        /// Check if Vingcard Controller can be deleted<para></para>
        /// <![CDATA[
        /// <para><b>Required Permissions:</b> -</para>
        /// ]]>
        /// </summary>
        /// <param name="ID">Controller ID</param>
        /// <returns>
        /// Returns list of entities that use the object to be deleted.
        /// If list is empty then the Controller can be deleted
        /// </returns>
        IList<string> VingCardControllers_CheckDelete(int ID);

        /// <summary>
        /// Check if Vingcard Controller can be deleted<para></para>
        /// <![CDATA[
        /// <para><b>Required Permissions:</b> -</para>
        /// ]]>
        /// </summary>
        /// <param name="ID">Controller ID</param>
        /// <param name="ct"></param>
        /// <returns>
        /// Returns list of entities that use the object to be deleted.
        /// If list is empty then the Controller can be deleted
        /// </returns>
        Task<IList<string>> VingCardControllers_CheckDeleteAsync(int ID, CancellationToken ct = default);


        /// <summary>
        /// Validate IP Address of Vingcard Controller<para></para>
        /// <![CDATA[
        /// <para><b>Required Permissions:</b> -</para>
        /// ]]>
        /// </summary>
        /// <param name="IPAddress">IP Address to validate</param>
        /// <param name="IPPort">IP Port to validate</param>
        /// <param name="ID">Controller ID. if null then new controller</param>
        /// <returns>Returns <c>True</c> if IP address is valid</returns>
        bool VingCardControllers_ValidateIPAddress(string IPAddress, short? IPPort = null, int? ID = null);

        /// <summary>
        /// Validate IP Address of Vingcard Controller<para></para>
        /// <![CDATA[
        /// <para><b>Required Permissions:</b> -</para>
        /// ]]>
        /// </summary>
        /// <param name="IPAddress">IP Address to validate</param>
        /// <param name="IPPort">IP Port to validate</param>
        /// <param name="ID">Controller ID. if null then new controller</param>
        /// <param name="ct"></param>
        /// <returns>Returns <c>True</c> if IP address is valid</returns>
        Task<bool> VingCardControllers_ValidateIPAddressAsync(string IPAddress, short? IPPort = null, int? ID = null, CancellationToken ct = default);

    }
}
