using GalleLin.DataProvider.Models.MillenniumNet;

namespace GalleLin.DataProvider.Interfaces.MillenniumNet
{
    /// <summary>
    /// Time Period Item Holidays data provider interface
    /// </summary>
    public interface ITimePeriodItemHolidays
    {
        /// <summary>
        /// Gets the list of Holidays assigned for Time Period Item (Special days)<para></para>
        /// <![CDATA[
        /// <para><b>Required Permissions:</b> -</para>
        /// ]]>
        /// </summary>
        /// <param name="TimePeriodItemID">Item ID. <c>null</c> to get all</param>
        IList<TimePeriodItemHoliday> TimePeriodItemHolidayLists_GetList(int? TimePeriodItemID = null);

        /// <summary>
        /// Gets the list of Holidays assigned for Time Period Item (Special days)<para></para>
        /// <![CDATA[
        /// <para><b>Required Permissions:</b> -</para>
        /// ]]>
        /// </summary>
        /// <param name="TimePeriodItemID">Item ID. <c>null</c> to get all</param>
        /// <param name="ct"></param>
        Task<IList<TimePeriodItemHoliday>> TimePeriodItemHolidayLists_GetListAsync(int? TimePeriodItemID = null, CancellationToken ct = default);



        /// <summary>
        /// Add Holidays for Time Period Item (Special days)<para></para>
        /// <![CDATA[
        /// <para><b>Required Permissions:</b> M_TPR_EDIT</para>
        /// ]]>
        /// </summary>
        /// <param name="itemDay">Holiday</param>
        void TimePeriodItemHolidayLists_Add(TimePeriodItemHoliday itemDay);

        /// <summary>
        /// Add Holidays for Time Period Item (Special days)<para></para>
        /// <![CDATA[
        /// <para><b>Required Permissions:</b> M_TPR_EDIT</para>
        /// ]]>
        /// </summary>
        /// <param name="itemHoliday">Holiday</param>
        /// <param name="ct"></param>
        Task TimePeriodItemHolidayLists_AddAsync(TimePeriodItemHoliday itemHoliday, CancellationToken ct = default);

    }
}
