using GalleLin.DataProvider.Models.MillenniumNet;
using GalleLin.DataProvider.Models.MillenniumMaster;

namespace GalleLin.DataProvider.Interfaces.MillenniumNet
{
    /// <summary>
    /// Tableau report data provider
    /// </summary>
    public interface ITableauReport
    {
        /// <summary>
        /// Get list of Tableau reports<para></para>
        /// <![CDATA[
        /// <para><b>Required Permissions:</b> REP_TAB_READONLY</para>
        /// ]]>
        /// </summary>
        /// <param name="ID">Tableau Report ID. <c>null</c> mean all Tableau reports will be selected</param>
        IList<TableauReport> TableauReports_GetList(int? ID = null);

        /// <summary>
        /// Get list of Tableau reports<para></para>
        /// <![CDATA[
        /// <para><b>Required Permissions:</b> REP_TAB_READONLY</para>
        /// ]]>
        /// </summary>
        /// <param name="ID">Tableau Report ID. <c>null</c> mean all Tableau reports will be selected</param>
        /// <param name="ct"></param>
        Task<IList<TableauReport>> TableauReports_GetListAsync(int? ID = null, CancellationToken ct = default);

    }
}
