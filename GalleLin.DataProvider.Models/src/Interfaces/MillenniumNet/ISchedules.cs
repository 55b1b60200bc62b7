using GalleLin.DataProvider.Models.MillenniumNet;
using GalleLin.Common;

namespace GalleLin.DataProvider.Interfaces.MillenniumNet
{
    /// <summary>
    /// Schedules data provider interface
    /// </summary>
    public interface ISchedules
    {
        /// <summary>
        /// Add the Schedule<para></para>
        /// <![CDATA[
        /// <para><b>Required Permissions:</b> M_SCH_EDIT</para>
        /// ]]>
        /// </summary>
        /// <param name="schedule">Schedule without ID</param>
        Schedule Schedules_Add(Schedule schedule);

        /// <summary>
        /// Add the Schedule<para></para>
        /// <![CDATA[
        /// <para><b>Required Permissions:</b> M_SCH_EDIT</para>
        /// ]]>
        /// </summary>
        /// <param name="schedule">Schedule without ID</param>
        /// <param name="ct"></param>
        Task<Schedule> Schedules_AddAsync(Schedule schedule, CancellationToken ct = default);


        /// <summary>
        /// Delete Schedule.<para></para>
        /// <![CDATA[
        /// <para><b>Required Permissions:</b> M_SCH_REMOVE</para>
        /// ]]>
        /// </summary>
        /// <param name="ID">Schedule ID</param>
        void Schedules_Delete(int ID);

        /// <summary>
        /// Delete Schedule.<para></para>
        /// <![CDATA[
        /// <para><b>Required Permissions:</b> M_SCH_REMOVE</para>
        /// ]]>
        /// </summary>
        /// <param name="ID">Schedule ID</param>
        /// <param name="ct"></param>
        Task Schedules_DeleteAsync(int ID, CancellationToken ct = default);


        /// <summary>
        /// Gets list of schedules<para></para>
        /// <![CDATA[
        /// <para><b>Required Permissions:</b> -</para>
        /// ]]>
        /// </summary>
        /// <param name="ID">Schedule ID. <c>null</c> for no filter</param>
        /// <param name="OperatorID">Operator ID. <c>null</c> for no filter</param>
        /// <param name="ScheduleTypeID">Schedule Type ID. <c>null</c> for no filter</param>
        /// <param name="OnlyNonGrouped">
        /// Boolean flag for non-grouped schedules.  available only for event schedule types: <see cref="ScheduleTaskType.SECURITY_EVENT"/>, <see cref="ScheduleTaskType.VINGCARDS_EVENT"/>.
        /// <para><b>if the flag is false</b>, both grouped and non-grouped schedules will be selected</para>
        /// <para><b>if the flag is true</b>, 
        /// only non-grouped schedules will be selected, grouped schedule depends on Schedule Type ID
        /// </para>
        /// </param>
        IList<Schedule> Schedules_GetList(int? ID = null, int? OperatorID = null, ScheduleTaskType? ScheduleTypeID = null, bool? OnlyNonGrouped = null);

        /// <summary>
        /// Gets list of schedules<para></para>
        /// <![CDATA[
        /// <para><b>Required Permissions:</b> -</para>
        /// ]]>
        /// </summary>
        /// <param name="ID">Schedule ID. <c>null</c> for no filter</param>
        /// <param name="OperatorID">Operator ID. <c>null</c> for no filter</param>
        /// <param name="ScheduleTypeID">Schedule Type ID. <c>null</c> for no filter</param>
        /// <param name="OnlyNonGrouped">
        /// Boolean flag for non-grouped schedules.  available only for event schedule types: <see cref="ScheduleTaskType.SECURITY_EVENT"/>, <see cref="ScheduleTaskType.VINGCARDS_EVENT"/>.
        /// <para><b>if the flag is false</b>, both grouped and non-grouped schedules will be selected</para>
        /// <para><b>if the flag is true</b>, 
        /// only non-grouped schedules will be selected, grouped schedule depends on Schedule Type ID
        /// </para>
        /// </param>
        /// <param name="ct"></param>
        Task<IList<Schedule>> Schedules_GetListAsync(int? ID = null, int? OperatorID = null, ScheduleTaskType? ScheduleTypeID = null, 
                                                     bool? OnlyNonGrouped = null, CancellationToken ct = default);


        /// <summary>
        /// Update the Schedule<para></para>
        /// <![CDATA[
        /// <para><b>Required Permissions:</b> M_SCH_EDIT</para>
        /// ]]>
        /// </summary>
        /// <param name="schedule">Schedule with set ID</param>
        void Schedules_Update(Schedule schedule);

        /// <summary>
        /// Update the Schedule<para></para>
        /// <![CDATA[
        /// <para><b>Required Permissions:</b> M_SCH_EDIT</para>
        /// ]]>
        /// </summary>
        /// <param name="schedule">Schedule with set ID</param>
        /// <param name="ct"></param>
        Task Schedules_UpdateAsync(Schedule schedule, CancellationToken ct = default);


        /// <summary>
        /// Validate Schedule's name<para></para>
        /// <![CDATA[
        /// <para><b>Required Permissions:</b> -</para>
        /// ]]>
        /// </summary>
        ///  <param name="Name">Name to validate</param>
        ///  <param name="ID">Schedule ID. if <c>null</c> then new Schedule</param>
        ///  <param name="ScheduleType">Schedule Type ID to filter</param>
        /// <returns>Returns <c>True</c> if name is valid</returns>
        bool Schedules_ValidateName(string Name, int? ID = null, ScheduleTaskType? ScheduleType = null);

        /// <summary>
        /// Validate Schedule's name<para></para>
        /// <![CDATA[
        /// <para><b>Required Permissions:</b> -</para>
        /// ]]>
        /// </summary>
        ///  <param name="Name">Name to validate</param>
        ///  <param name="ID">Schedule ID. if <c>null</c> then new Schedule</param>
        ///  <param name="ScheduleType">Schedule Type ID to filter</param>
        ///  <param name="ct"></param>
        /// <returns>Returns <c>True</c> if name is valid</returns>
        Task<bool> Schedules_ValidateNameAsync(string Name, int? ID = null, ScheduleTaskType? ScheduleType = null, CancellationToken ct = default);


    }
}
