using GalleLin.DataProvider.Models.MillenniumNet;
using GalleLin.Common;

namespace GalleLin.DataProvider.Interfaces.MillenniumNet
{
    /// <summary>
    /// Threat Level Alarms Cards data provider interface
    /// </summary>
    public interface IThreatLevelAlarmCards
    {
        /// <summary>
        /// Assign the card to the Threat Level alarm<para></para>
        /// <![CDATA[
        /// <para><b>Required Permissions:</b> M_TLV_EDIT</para>
        /// ]]>
        /// </summary>
        /// <param name="ThreatLevelID">Threat Level type</param>
        /// <param name="CardID">Card ID to assign</param>
        void ThreatLevelAlarmCards_Add(ThreatLevel ThreatLevelID, int CardID);

        /// <summary>
        /// Assign the card to the Threat Level alarm<para></para>
        /// <![CDATA[
        /// <para><b>Required Permissions:</b> M_TLV_EDIT</para>
        /// ]]>
        /// </summary>
        /// <param name="ThreatLevelID">Threat Level type</param>
        /// <param name="CardID">Card ID to assign</param>
        /// <param name="ct"></param>
        Task ThreatLevelAlarmCards_AddAsync(ThreatLevel ThreatLevelID, int CardID, CancellationToken ct = default);


        /// <summary>
        /// remove the card from the Threat Level alarm<para></para>
        /// <![CDATA[
        /// <para><b>Required Permissions:</b> M_TLV_EDIT</para>
        /// ]]>
        /// </summary>
        /// <param name="ThreatLevelID">Threat Level type</param>
        /// <param name="CardID">Card ID to remove</param>
        void ThreatLevelAlarmCards_Delete(ThreatLevel ThreatLevelID, int CardID);

        /// <summary>
        /// remove the card from the Threat Level alarm<para></para>
        /// <![CDATA[
        /// <para><b>Required Permissions:</b> M_TLV_EDIT</para>
        /// ]]>
        /// </summary>
        /// <param name="ThreatLevelID">Threat Level type</param>
        /// <param name="CardID">Card ID to remove</param>
        /// <param name="ct"></param>
        Task ThreatLevelAlarmCards_DeleteAsync(ThreatLevel ThreatLevelID, int CardID, CancellationToken ct = default);


        /// <summary>
        /// Get the list of cards - Threat Level alarms.<para></para>
        /// <![CDATA[
        /// <para><b>Required Permissions:</b> MAS_CMT_READONLY</para>
        /// ]]>
        /// </summary>
        /// <param name="ThreatLevelID">Threat Level type.  <c>null</c> for no filter</param>
        /// <param name="OperatorID">Operator.  <c>null</c> for no filter</param>
        /// <param name="Letter">Letter is limiting  the list of cardholders <see cref="CardholderFistLetter.LATIN"/></param>
        IList<ThreatLevelAlarmCardAssigned> ThreatLevelAlarmCards_GetAssignedList(ThreatLevel? ThreatLevelID = null, int? OperatorID = null, CardholderFistLetter? Letter = null);

        /// <summary>
        /// Get the list of cards - Threat Level alarms.<para></para>
        /// <![CDATA[
        /// <para><b>Required Permissions:</b> MAS_CMT_READONLY</para>
        /// ]]>
        /// </summary>
        /// <param name="ThreatLevelID">Threat Level type.  <c>null</c> for no filter</param>
        /// <param name="OperatorID">Operator.  <c>null</c> for no filter</param>
        /// <param name="Letter">Letter is limiting  the list of cardholders <see cref="CardholderFistLetter.LATIN"/></param>
        /// <param name="ct"></param>
        Task<IList<ThreatLevelAlarmCardAssigned>> ThreatLevelAlarmCards_GetAssignedListAsync(ThreatLevel? ThreatLevelID = null, int? OperatorID = null, CardholderFistLetter? Letter = null, CancellationToken ct = default);


        /// <summary>
        /// Get available list of cards for Threat Levels Alarsm assignments<para></para>
        /// <![CDATA[
        /// <para><b>Required Permissions:</b> MAS_CMT_READONLY</para>
        /// ]]>
        /// </summary>
        /// <param name="OperatorID">Operator.  <c>null</c> for no filter</param>
        /// <param name="Letter">Letter is limiting  the list of cardholders <see cref="CardholderFistLetter.LATIN"/></param>
        IList<ThreatLevelAlarmCard> ThreatLevelAlarmCards_GetList(int? OperatorID = null, CardholderFistLetter? Letter = null);

        /// <summary>
        /// Get available list of cards for Threat Levels Alarsm assignments<para></para>
        /// <![CDATA[
        /// <para><b>Required Permissions:</b> MAS_CMT_READONLY</para>
        /// ]]>
        /// </summary>
        /// <param name="OperatorID">Operator.  <c>null</c> for no filter</param>
        /// <param name="Letter">Letter is limiting  the list of cardholders <see cref="CardholderFistLetter.LATIN"/></param>
        /// <param name="ct"></param>
        Task<IList<ThreatLevelAlarmCard>> ThreatLevelAlarmCards_GetListAsync(int? OperatorID = null, CardholderFistLetter? Letter = null, CancellationToken ct = default);


        /// <summary>
        /// Get not assigned list of cards - Threat Level alarms.<para></para>
        /// <![CDATA[
        /// <para><b>Required Permissions:</b> MAS_CMT_READONLY</para>
        /// ]]>
        /// </summary>
        /// <param name="OperatorID">Operator. <c>null</c> for no filter</param>
        /// <param name="Letter">Letter is limiting  the list of cardholders <see cref="CardholderFistLetter.LATIN"/></param>
        IList<ThreatLevelAlarmCardUnAssigned> ThreatLevelAlarmCards_GetUnAssignedList(int? OperatorID = null, CardholderFistLetter? Letter = null);

        /// <summary>
        /// Get not assigned list of cards - Threat Level alarms.<para></para>
        /// <![CDATA[
        /// <para><b>Required Permissions:</b> MAS_CMT_READONLY</para>
        /// ]]>
        /// </summary>
        /// <param name="OperatorID">Operator. <c>null</c> for no filter</param>
        /// <param name="Letter">Letter is limiting  the list of cardholders <see cref="CardholderFistLetter.LATIN"/></param>
        /// <param name="ct"></param>
        Task<IList<ThreatLevelAlarmCardUnAssigned>> ThreatLevelAlarmCards_GetUnAssignedListAsync(int? OperatorID = null, CardholderFistLetter? Letter = null, CancellationToken ct = default);

    }
}
