using GalleLin.DataProvider.Models.MillenniumNet;

namespace GalleLin.DataProvider.Interfaces.MillenniumNet
{
    /// <summary>
    /// Grouped Schedules data provider interface
    /// </summary>
    public interface ISchedulesGrouped
    {
        /// <summary>
        /// Add Grouped Schedule<para></para>
        /// <![CDATA[
        /// <para><b>Required Permissions:</b> M_SCH_EDIT</para>
        /// ]]>
        /// </summary>
        /// <param name="schedule">Grouped Schedule without ID</param>
        ScheduleGrouped SchedulesGrouped_Add(ScheduleGrouped schedule);

        /// <summary>
        /// Add Grouped Schedule<para></para>
        /// <![CDATA[
        /// <para><b>Required Permissions:</b> M_SCH_EDIT</para>
        /// ]]>
        /// </summary>
        /// <param name="schedule">Grouped Schedule without ID</param>
        /// <param name="ct"></param>
        Task<ScheduleGrouped> SchedulesGrouped_AddAsync(ScheduleGrouped schedule, CancellationToken ct = default);


        /// <summary>
        /// Remove Grouped Schedule<para></para>
        /// <![CDATA[
        /// <para><b>Required Permissions:</b> M_SCH_EDIT</para>
        /// ]]>
        /// </summary>
        /// <param name="ID">Schedule Group ID</param>
        void SchedulesGrouped_Delete(int ID);

        /// <summary>
        /// Remove Grouped Schedule<para></para>
        /// <![CDATA[
        /// <para><b>Required Permissions:</b> M_SCH_EDIT</para>
        /// ]]>
        /// </summary>
        /// <param name="ID">Schedule Group ID</param>
        /// <param name="ct"></param>
        Task SchedulesGrouped_DeleteAsync(int ID, CancellationToken ct = default);


        /// <summary>
        /// Gets list of grouped schedules<para></para>
        /// <![CDATA[
        /// <para><b>Required Permissions:</b> -</para>
        /// ]]>
        /// </summary>
        /// <param name="ID">Grouped Schedule ID	</param>
        /// <param name="OperatorID">Operator ID</param>
        IList<ScheduleGrouped> SchedulesGrouped_GetList(int? ID = null, int? OperatorID = null);

        /// <summary>
        /// Gets list of grouped schedules<para></para>
        /// <![CDATA[
        /// <para><b>Required Permissions:</b> -</para>
        /// ]]>
        /// </summary>
        /// <param name="ID">Grouped Schedule ID	</param>
        /// <param name="OperatorID">Operator ID</param>
        /// <param name="ct"></param>
        Task<IList<ScheduleGrouped>> SchedulesGrouped_GetListAsync(int? ID = null, int? OperatorID = null, CancellationToken ct = default);


        /// <summary>
        /// Update Grouped Schedule<para></para>
        /// <![CDATA[
        /// <para><b>Required Permissions:</b> M_SCH_EDIT</para>
        /// ]]>
        /// </summary>
        /// <param name="schedule">Grouped Schedule with set ID</param>
        void SchedulesGrouped_Update(ScheduleGrouped schedule);

        /// <summary>
        /// Update Grouped Schedule<para></para>
        /// <![CDATA[
        /// <para><b>Required Permissions:</b> M_SCH_EDIT</para>
        /// ]]>
        /// </summary>
        /// <param name="schedule">Grouped Schedule with set ID</param>
        /// <param name="ct"></param>
        Task SchedulesGrouped_UpdateAsync(ScheduleGrouped schedule, CancellationToken ct = default);


        /// <summary>
        /// Validate Schedule's Group name<para></para>
        /// <![CDATA[
        /// <para><b>Required Permissions:</b> -</para>
        /// ]]>
        /// </summary>
        /// <param name="Name">Name to validate</param>
        /// <param name="ID">Grouped Schedule ID. if <c>null</c> then new group</param>
        /// <returns>Returns <c>True</c> if name is valid</returns>
        bool SchedulesGrouped_ValidateName(string Name, int? ID = null);

        /// <summary>
        /// Validate Schedule's Group name<para></para>
        /// <![CDATA[
        /// <para><b>Required Permissions:</b> -</para>
        /// ]]>
        /// </summary>
        /// <param name="Name">Name to validate</param>
        /// <param name="ID">Grouped Schedule ID. if <c>null</c> then new group</param>
        /// <param name="ct"></param>
        /// <returns>Returns <c>True</c> if name is valid</returns>
        Task<bool> SchedulesGrouped_ValidateNameAsync(string Name, int? ID = null, CancellationToken ct = default);

    }
}
