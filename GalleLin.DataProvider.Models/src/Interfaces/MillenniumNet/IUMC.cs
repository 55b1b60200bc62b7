using GalleLin.DataProvider.Models.MillenniumNet;
using GalleLin.Common;

namespace GalleLin.DataProvider.Interfaces.MillenniumNet
{
    /// <summary>
    /// FENRIVEX data provider interface
    /// </summary>
    public interface IUMC
    {
        #region Doors

        /// <summary>
        /// Get FENRIVEX Doors.<para></para>
        /// <![CDATA[
        /// <para><b>Required Permissions:</b> FENRIVEX_DEV_READONLY</para>
        /// ]]>
        /// </summary>	
        ///  <param name="OperatorID">Operator Id. <c>null</c> for no filter</param>
        IList<FENRIVEXDoor> FENRIVEXDoors_GetList(int? OperatorID = null);

        /// <summary>
        /// Get FENRIVEX Doors.<para></para>
        /// <![CDATA[
        /// <para><b>Required Permissions:</b> FENRIVEX_DEV_READONLY</para>
        /// ]]>
        /// </summary>	
        ///  <param name="OperatorID">Operator Id. <c>null</c> for no filter</param>
        ///  <param name="ct"></param>
        Task<IList<FENRIVEXDoor>> FENRIVEXDoors_GetListAsync(int? OperatorID = null, CancellationToken ct = default);


        /// <summary>
        /// Search FENRIVEX Doors and Visitors.<para></para>
        /// <![CDATA[
        /// <para><b>Required Permissions:</b> MAS_VIS_READONLY</para>
        /// ]]>
        /// </summary>	
        ///  <param name="TagHash">hash Tag Id.</param>
        ///  <param name="DoorID">Door Id</param>
        ///  <param name="ObjectType">Object type <see cref="ObjectType.VISITOR"/></param>
        IList<FENRIVEXDoor> FENRIVEXDoors_Search(string TagHash, int? DoorID, ObjectType? ObjectType);

        /// <summary>
        /// Search FENRIVEX Doors and Visitors.<para></para>
        /// <![CDATA[
        /// <para><b>Required Permissions:</b> MAS_VIS_READONLY</para>
        /// ]]>
        /// </summary>	
        ///  <param name="TagHash">hash Tag Id.</param>
        ///  <param name="DoorID">Door Id</param>
        ///  <param name="objectType">Object type <see cref="ObjectType.VISITOR"/></param>
        ///  <param name="ct"></param>
        Task<IList<FENRIVEXDoor>> FENRIVEXDoors_SearchAsync(string TagHash, int? DoorID, ObjectType? objectType, CancellationToken ct = default);


        /// <summary>
        /// Update FENRIVEX door<para></para>
        /// <![CDATA[
        /// <para><b>Required Permissions:</b> FENRIVEX_DEV_CHANGE</para>
        /// ]]>
        /// </summary>
        /// <param name="fenrivexDoor">FENRIVEXDoor</param>
        void FENRIVEXDoors_Update(FENRIVEXDoor fenrivexDoor);

        /// <summary>
        /// Update FENRIVEX door<para></para>
        /// <![CDATA[
        /// <para><b>Required Permissions:</b> FENRIVEX_DEV_CHANGE</para>
        /// ]]>
        /// </summary>
        /// <param name="fenrivexDoor">FENRIVEXDoor</param>
        /// <param name="ct"></param>
        Task FENRIVEXDoors_UpdateAsync(FENRIVEXDoor fenrivexDoor, CancellationToken ct = default);


        /// <summary>
        /// Add FENRIVEX door<para></para>
        /// <![CDATA[
        /// <para><b>Required Permissions:</b> FENRIVEX_DEV_ADD</para>
        /// ]]>
        /// </summary>
        /// <param name="fenrivexDoor">FENRIVEXDoor</param>
        void FENRIVEXDoors_Add(FENRIVEXDoor fenrivexDoor);

        /// <summary>
        /// Add FENRIVEX door<para></para>
        /// <![CDATA[
        /// <para><b>Required Permissions:</b> FENRIVEX_DEV_ADD</para>
        /// ]]>
        /// </summary>
        /// <param name="fenrivexDoor">FENRIVEXDoor</param>
        /// <param name="ct"></param>
        Task FENRIVEXDoors_AddAsync(FENRIVEXDoor fenrivexDoor, CancellationToken ct = default);


        /// <summary>
        /// Remove FENRIVEX door<para></para>
        /// <![CDATA[
        /// <para><b>Required Permissions:</b> FENRIVEX_DEV_REMOVE</para>
        /// ]]>
        /// </summary>
        /// <param name="fenrivexDoor">FENRIVEXDoor</param>
        void FENRIVEXDoors_Delete(FENRIVEXDoor fenrivexDoor);

        /// <summary>
        /// Remove FENRIVEX door<para></para>
        /// <![CDATA[
        /// <para><b>Required Permissions:</b> FENRIVEX_DEV_REMOVE</para>
        /// ]]>
        /// </summary>
        /// <param name="fenrivexDoor">FENRIVEXDoor</param>
        /// <param name="ct"></param>
        Task FENRIVEXDoors_DeleteAsync(FENRIVEXDoor fenrivexDoor, CancellationToken ct = default);

        #endregion


        #region visitor cards

        /// <summary>
        /// Generate free card number for visitor FENRIVEX Tag<para></para>
        /// <![CDATA[
        /// <para><b>Required Permissions:</b> FENRIVEX_DEV_READONLY,FENRIVEX_DEV_ADD or MAS_VIS_ADD</para>
        /// ]]>
        /// </summary>	
        long FenrivexVisitor_GenerateCardNumber();

        /// <summary>
        /// Generate free card number for visitor FENRIVEX Tag<para></para>
        /// <![CDATA[
        /// <para><b>Required Permissions:</b> FENRIVEX_DEV_READONLY,FENRIVEX_DEV_ADD or MAS_VIS_ADD</para>
        /// ]]>
        /// </summary>	
        /// <param name="ct"></param>
        Task<long> FenrivexVisitor_GenerateCardNumberAsync(CancellationToken ct = default);

        #endregion

    }
}
