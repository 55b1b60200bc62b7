using GalleLin.DataProvider.Models.MillenniumNet;

namespace GalleLin.DataProvider.Interfaces.MillenniumNet
{
    /// <summary>
    /// Threat Level Event Triggers data provider interface
    /// </summary>
    public interface IThreatLevelEventTriggers
    {
        /// <summary>
        /// Get the Threat Level Event Triggers list<para></para>
        /// <![CDATA[
        /// <para><b>Required Permissions:</b> MAS_TLV_READONLY</para>
        /// ]]>
        /// </summary>
        Task<IList<ThreatLevelEventTrigger>> ThreatLevelEventTriggers_GetListAsync(CancellationToken ct = default);

        /// <summary>
        /// Get the Threat Level Event Triggers list<para></para>
        /// <![CDATA[
        /// <para><b>Required Permissions:</b> MAS_TLV_READONLY</para>
        /// ]]>
        /// </summary>
        IList<ThreatLevelEventTrigger> ThreatLevelEventTriggers_GetList();


        /// <summary>
        /// Add (Activate) Threat Level Event Triggers <para></para>
        /// <![CDATA[
        /// <para><b>Required Permissions:</b> MAS_TLV_CHANGE,TLV_ACT</para>
        /// ]]>
        /// </summary>
        /// <param name="threatLevelEventTrigger">Threat Level Event Triggers to add</param>
        void ThreatLevelEventTriggers_Add(ThreatLevelEventTrigger threatLevelEventTrigger);

        /// <summary>
        /// Add (Activate) Threat Level Event Triggers <para></para>
        /// <![CDATA[
        /// <para><b>Required Permissions:</b> MAS_TLV_CHANGE,TLV_ACT</para>
        /// ]]>
        /// </summary>
        /// <param name="threatLevelEventTrigger">Threat Level Event Triggers to add</param>
        /// <param name="ct"></param>
        Task ThreatLevelEventTriggers_AddAsync(ThreatLevelEventTrigger threatLevelEventTrigger, CancellationToken ct = default);


        /// <summary>
        /// Remove (Deactivate) Threat Level Event Triggers<para></para>
        /// <![CDATA[
        /// <para><b>Required Permissions:</b> MAS_TLV_CHANGE,TLV_ACT</para>
        /// ]]>
        /// </summary>
        ///  <param name="threatLevelEventTrigger">Threat Level Event Triggers to remove</param>
        void ThreatLevelEventTriggers_Delete(ThreatLevelEventTrigger? threatLevelEventTrigger = null);

        /// <summary>
        /// Remove (Deactivate) Threat Level Event Triggers<para></para>
        /// <![CDATA[
        /// <para><b>Required Permissions:</b> MAS_TLV_CHANGE,TLV_ACT</para>
        /// ]]>
        /// </summary>
        ///  <param name="threatLevelEventTrigger">Threat Level Event Triggers to remove</param>
        ///  <param name="ct"></param>
        Task ThreatLevelEventTriggers_DeleteAsync(ThreatLevelEventTrigger? threatLevelEventTrigger = null, CancellationToken ct = default);


    }
}
