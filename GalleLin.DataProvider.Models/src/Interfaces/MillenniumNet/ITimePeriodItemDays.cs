using GalleLin.DataProvider.Models.MillenniumNet;

namespace GalleLin.DataProvider.Interfaces.MillenniumNet
{
    /// <summary>
    /// Time Period Item Days data provider interface
    /// </summary>
    public interface ITimePeriodItemDays
    {
        /// <summary>
        /// Gets the list of days assigned for Time Period Item (Weekly)<para></para>
        /// <![CDATA[
        /// <para><b>Required Permissions:</b> -</para>
        /// ]]>
        /// </summary>
        /// <param name="TimePeriodItemID">Item ID. <c>null</c> to get All</param>
        IList<TimePeriodItemDay> TimePeriodItemDays_GetList(int? TimePeriodItemID = null);

        /// <summary>
        /// Gets the list of days assigned for Time Period Item (Weekly)<para></para>
        /// <![CDATA[
        /// <para><b>Required Permissions:</b> -</para>
        /// ]]>
        /// </summary>
        /// <param name="TimePeriodItemID">Item ID. <c>null</c> to get All</param>
        /// <param name="ct"></param>
        Task<IList<TimePeriodItemDay>> TimePeriodItemDays_GetListAsync(int? TimePeriodItemID = null, CancellationToken ct = default);



        /// <summary>
        /// Add day to Time Period Item (Weekly)<para></para>
        /// <![CDATA[
        /// <para><b>Required Permissions:</b> M_TPR_EDIT</para>
        /// ]]>
        /// </summary>
        /// <param name="itemDay">Day</param>
        void TimePeriodItemDays_Add(TimePeriodItemDay itemDay);

        /// <summary>
        /// Add day to Time Period Item (Weekly)<para></para>
        /// <![CDATA[
        /// <para><b>Required Permissions:</b> M_TPR_EDIT</para>
        /// ]]>
        /// </summary>
        /// <param name="itemDay">Day</param>
        /// <param name="ct"></param>
        Task TimePeriodItemDays_AddAsync(TimePeriodItemDay itemDay, CancellationToken ct = default);

    }
}
