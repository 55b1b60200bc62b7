using GalleLin.Common;
using GalleLin.DataProvider.Models.MillenniumNet;

namespace GalleLin.DataProvider.Interfaces.MillenniumNet
{
    /// <summary>
    /// Threat Levels data provider interface
    /// </summary>
    public interface IThreatLevels
    {

        #region Check Card

        /// <summary>
        /// Checks card during Threat Level alarm<para></para>
        /// <![CDATA[
        /// <para><b>Required Permissions:</b> MAS_CMT_CHECK</para>
        /// ]]>
        /// </summary>
        ///  <param name="EncodedCardNumber">Encoded card number in Decimal Format</param>
        ///  <param name="FacilityCode">Facility Code in Decimal Format</param>
        ThreatLevelCheckCard ThreatLevels_CheckCard(long? EncodedCardNumber = null, short? FacilityCode = null);

        /// <summary>
        /// Checks card during Threat Level alarm<para></para>
        /// <![CDATA[
        /// <para><b>Required Permissions:</b> MAS_CMT_CHECK</para>
        /// ]]>
        /// </summary>
        ///  <param name="EncodedCardNumber">Encoded card number in Decimal Format</param>
        ///  <param name="FacilityCode">Facility Code in Decimal Format</param>
        /// <param name="ct"></param>
        Task<ThreatLevelCheckCard> ThreatLevels_CheckCardAsync(long? EncodedCardNumber = null, short? FacilityCode = null, CancellationToken ct = default);

        #endregion


        #region Update

        /// <summary>
        /// Update Threat Level<para></para>
        /// <![CDATA[
        /// <para><b>Required Permissions:</b> MAS_TLV_CHANGE</para>
        /// ]]>
        /// </summary>	
        /// <param name="ID">Threat Level ID to Update</param>
        /// <param name="LogoffAll">Logoff All Cards</param>
        /// <param name="IsCurrent">Set as Current Threat Level</param>
        void ThreatLevels_Update(ThreatLevel ID, bool? LogoffAll = null, bool? IsCurrent = null);

        /// <summary>
        /// Update Threat Level<para></para>
        /// <![CDATA[
        /// <para><b>Required Permissions:</b> MAS_TLV_CHANGE</para>
        /// ]]>
        /// </summary>	
        /// <param name="ID">Threat Level ID to Update</param>
        /// <param name="LogoffAll">Logoff All Cards</param>
        /// <param name="IsCurrent">Set as Current Threat Level</param>
        /// <param name="ct"></param>
        Task ThreatLevels_UpdateAsync(ThreatLevel ID, bool? LogoffAll = null, bool? IsCurrent = null, CancellationToken ct = default);

        #endregion


        #region Get

        /// <summary>
        /// Get current Threat level<para></para>
        /// <![CDATA[
        /// <para><b>Required Permissions:</b> MAS_CMT_CHECK or MAS_CMT_CHECK or MAS_COP_READONLY</para>
        /// ]]>
        /// </summary>
        ThreatLevelCurrent ThreatLevels_GetCurrent();

        /// <summary>
        /// Get current Threat level<para></para>
        /// <![CDATA[
        /// <para><b>Required Permissions:</b> MAS_CMT_CHECK or MAS_CMT_CHECK or MAS_COP_READONLY</para>
        /// ]]>
        /// </summary>
        /// <param name="ct"></param>
        Task<ThreatLevelCurrent> ThreatLevels_GetCurrentAsync(CancellationToken ct = default);


        /// <summary>
        /// Get the Threat Levels list<para></para>
        /// <![CDATA[
        /// <para><b>Required Permissions:</b> MAS_TLV_READONLY</para>
        /// ]]>
        /// </summary>
        /// <param name="ID">Threat level ID filter. <c>null</c> for no filter</param>
        IList<ThreatLevelCurrent> ThreatLevels_GetList(ThreatLevel? ID = null);

        /// <summary>
        /// Get the Threat Levels list<para></para>
        /// <![CDATA[
        /// <para><b>Required Permissions:</b> MAS_TLV_READONLY</para>
        /// ]]>
        /// </summary>
        /// <param name="ID">Threat level ID. <c>null</c> for no filter</param>
        /// <param name="ct"></param>
        Task<IList<ThreatLevelCurrent>> ThreatLevels_GetListAsync(ThreatLevel? ID = null, CancellationToken ct = default);

        #endregion


    }
}
