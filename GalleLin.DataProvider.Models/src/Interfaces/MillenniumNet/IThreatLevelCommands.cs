using GalleLin.Common;
using GalleLin.DataProvider.Models.MillenniumNet;

namespace GalleLin.DataProvider.Interfaces.MillenniumNet
{
    /// <summary>
    /// Threat Level Commands data provider interface
    /// </summary>
    public interface IThreatLevelCommands
    {
        /// <summary>
        /// Get the list of Threat Command<para></para>
        /// <![CDATA[
        /// <para><b>Required Permissions:</b> MAS_COM_READONLY</para>
        /// ]]>
        /// </summary>	
        /// <param name="ThreatLevelID">Threat level ID filter. <c>null</c> for no filter</param>
        /// <param name="OperatorID">Operator ID</param>
        IList<ThreatLevelCommand> ThreatLevelCommands_GetList(ThreatLevel? ThreatLevelID = null, int? OperatorID = null);

        /// <summary>
        /// Get the list of Threat Command<para></para>
        /// <![CDATA[
        /// <para><b>Required Permissions:</b> MAS_COM_READONLY</para>
        /// ]]>
        /// </summary>	
        /// <param name="ThreatLevelID">Threat level ID filter. <c>null</c> for no filter</param>
        /// <param name="OperatorID">Operator ID</param>
        /// <param name="ct"></param>
        Task<IList<ThreatLevelCommand>> ThreatLevelCommands_GetListAsync(ThreatLevel? ThreatLevelID = null, int? OperatorID = null, CancellationToken ct = default);


        /// <summary>
        /// Update Threat Command<para></para>
        /// <![CDATA[
        /// <para><b>Required Permissions:</b> MAS_COM_EDIT</para>
        /// ]]>
        /// </summary>
        /// <param name="Command">Command</param>
        void ThreatLevelCommands_Update(ThreatLevelCommand Command);

        /// <summary>
        /// Update Threat Command<para></para>
        /// <![CDATA[
        /// <para><b>Required Permissions:</b> MAS_COM_EDIT</para>
        /// ]]>
        /// </summary>
        /// <param name="Command">Command</param>
        /// <param name="ct"></param>
        Task ThreatLevelCommands_UpdateAsync(ThreatLevelCommand Command, CancellationToken ct = default);


        /// <summary>
        /// Add the command<para></para>
        /// <![CDATA[
        /// <para><b>Required Permissions:</b> MAS_COM_EDIT</para>
        /// ]]>
        /// </summary>
        /// <param name="Command">Command</param>
        void ThreatLevelCommands_Add(ThreatLevelCommand Command);

        /// <summary>
        /// Add the command<para></para>
        /// <![CDATA[
        /// <para><b>Required Permissions:</b> MAS_COM_EDIT</para>
        /// ]]>
        /// </summary>
        /// <param name="Command">Command</param>
        /// <param name="ct"></param>
        Task ThreatLevelCommands_AddAsync(ThreatLevelCommand Command, CancellationToken ct = default);


        /// <summary>
        /// Delete the Command<para></para>
        /// <![CDATA[
        /// <para><b>Required Permissions:</b> MAS_COM_EDIT</para>
        /// ]]>
        /// </summary>
        /// <param name="Command">Command</param>
        void ThreatLevelCommands_Delete(ThreatLevelCommand Command);

        /// <summary>
        /// Delete the Command<para></para>
        /// <![CDATA[
        /// <para><b>Required Permissions:</b> MAS_COM_EDIT</para>
        /// ]]>
        /// </summary>
        /// <param name="Command">Command</param>
        /// <param name="ct"></param>
        Task ThreatLevelCommands_DeleteAsync(ThreatLevelCommand Command, CancellationToken ct = default);

    }
}
