using GalleLin.DataProvider.Models.MillenniumNet;

namespace GalleLin.DataProvider.Interfaces.MillenniumNet
{
    /// <summary>
    /// Time Period Items data provider interface
    /// </summary>
    public interface ITimePeriodItems
    {
        /// <summary>
        /// Add Time Period Item<para></para>
        /// <![CDATA[
        /// <para><b>Required Permissions:</b> M_TPR_EDIT</para>
        /// ]]>
        /// </summary>
        /// <param name="item">Time Period Item without ID</param>
        TimePeriodItem TimePeriodItems_Add(TimePeriodItem item);

        /// <summary>
        /// Add Time Period Item<para></para>
        /// <![CDATA[
        /// <para><b>Required Permissions:</b> M_TPR_EDIT</para>
        /// ]]>
        /// </summary>
        /// <param name="item">Time Period Item without ID</param>
        /// <param name="ct"></param>
        Task<TimePeriodItem> TimePeriodItems_AddAsync(TimePeriodItem item, CancellationToken ct = default);


        /// <summary>
        /// Remove Time Period Item<para></para>
        /// <![CDATA[
        /// <para><b>Required Permissions:</b> M_TPR_EDIT</para>
        /// ]]>
        /// </summary>
        /// <param name="TimePeriodID"></param>
        void TimePeriodItems_Delete(int TimePeriodID);

        /// <summary>
        /// Remove Time Period Item<para></para>
        /// <![CDATA[
        /// <para><b>Required Permissions:</b> M_TPR_EDIT</para>
        /// ]]>
        /// </summary>
        /// <param name="TimePeriodID"></param>
        /// <param name="ct"></param>
        Task TimePeriodItems_DeleteAsync(int TimePeriodID, CancellationToken ct = default);


        /// <summary>
        /// Gets list of Time Period Items<para></para>
        /// <![CDATA[
        /// <para><b>Required Permissions:</b> -</para>
        /// ]]>
        /// </summary>
        /// <param name="TimePeriodID">Time Period ID. <c>null</c> to gets All</param>
        IList<TimePeriodItem> TimePeriodItems_GetList(int? TimePeriodID = null);

        /// <summary>
        /// Gets list of Time Period Items<para></para>
        /// <![CDATA[
        /// <para><b>Required Permissions:</b> -</para>
        /// ]]>
        /// </summary>
        /// <param name="TimePeriodID">Time Period ID. <c>null</c> to gets All</param>
        /// <param name="ct"></param>
        Task<IList<TimePeriodItem>> TimePeriodItems_GetListAsync(int? TimePeriodID = null, CancellationToken ct = default);


        /// <summary>
        /// Update Time Period Item<para></para>
        /// <![CDATA[
        /// <para><b>Required Permissions:</b> M_TPR_EDIT</para>
        /// ]]>
        /// </summary>
        /// <param name="item">Time Period Item with set ID</param>
        void TimePeriodItems_Update(TimePeriodItem item);

        /// <summary>
        /// Update Time Period Item<para></para>
        /// <![CDATA[
        /// <para><b>Required Permissions:</b> M_TPR_EDIT</para>
        /// ]]>
        /// </summary>
        /// <param name="item">Time Period Item with set ID</param>
        /// <param name="ct"></param>
        Task TimePeriodItems_UpdateAsync(TimePeriodItem item, CancellationToken ct = default);
    }
}
