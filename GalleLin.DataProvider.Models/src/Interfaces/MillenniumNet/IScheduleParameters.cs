using GalleLin.DataProvider.Models.MillenniumNet;

namespace GalleLin.DataProvider.Interfaces.MillenniumNet
{
    /// <summary>
    /// Schedule Parameters data provider interface
    /// </summary>
    public interface IScheduleParameters
    {
        /// <summary>
        /// Update Schedule Parameter<para></para>
        /// <![CDATA[
        /// <para><b>Required Permissions:</b> M_SCH_EDIT</para>
        /// ]]>
        /// </summary>
        /// <param name="ScheduleID">ID of Schedule	</param>
        /// <param name="ParamID">ID of parameter</param>
        /// <param name="Param">Parameter  ID of parameter will be ignored</param>
        void ScheduleParameters_Update(int ScheduleID, int ParamID, ScheduleParameter Param);

        /// <summary>
        /// Update Schedule Parameter<para></para>
        /// <![CDATA[
        /// <para><b>Required Permissions:</b> M_SCH_EDIT</para>
        /// ]]>
        /// </summary>
        /// <param name="ScheduleID">ID of Schedule	</param>
        /// <param name="ParamID">ID of parameter</param>
        /// <param name="Param">Parameter  ID of parameter will be ignored</param>
        /// <param name="ct"></param>
        Task ScheduleParameters_UpdateAsync(int ScheduleID, int ParamID, ScheduleParameter Param, CancellationToken ct = default);


        /// <summary>
        /// Delete Schedule's Parameter(s). Paramname should be <c>null</c> if you want to delete all parameters for indicated schedule<para></para>
        /// <![CDATA[
        /// <para><b>Required Permissions:</b> M_SCH_EDIT</para>
        /// ]]>
        /// </summary>
        /// <param name="ScheduleID">ID of Schedule	</param>
        /// <param name="ParamName">Name of parameter</param>
        void ScheduleParameters_Delete(int ScheduleID, string? ParamName = null);

        /// <summary>
        /// Delete Schedule's Parameter(s). Paramname should be <c>null</c> if you want to delete all parameters for indicated schedule<para></para>
        /// <![CDATA[
        /// <para><b>Required Permissions:</b> M_SCH_EDIT</para>
        /// ]]>
        /// </summary>
        /// <param name="ScheduleID">ID of Schedule	</param>
        /// <param name="ParamName">Name of parameter</param>
        /// <param name="ct"></param>
        Task ScheduleParameters_DeleteAsync(int ScheduleID, string? ParamName = null, CancellationToken ct = default);


        /// <summary>
        /// Gets Schedule's Parameters.<para></para>
        /// <![CDATA[
        /// <para><b>Required Permissions:</b> -</para>
        /// ]]>
        /// </summary>
        /// <param name="ScheduleID">ID of Schedule	</param>
        IList<ScheduleParameter> ScheduleParameters_GetList(int? ScheduleID = null);

        /// <summary>
        /// Gets Schedule's Parameters.<para></para>
        /// <![CDATA[
        /// <para><b>Required Permissions:</b> -</para>
        /// ]]>
        /// </summary>
        /// <param name="ScheduleID">ID of Schedule	</param>
        /// <param name="ct"></param>
        Task<IList<ScheduleParameter>> ScheduleParameters_GetListAsync(int? ScheduleID = null, CancellationToken ct = default);

    }
}
