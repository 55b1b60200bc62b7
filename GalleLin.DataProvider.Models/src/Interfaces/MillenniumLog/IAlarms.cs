/*
 * Declares alarm writes and reads, each in blocking and awaitable forms. They add an alarm for an
 * event, update its state, routing level, acknowledgement counts, comments and clip ID, list
 * active alarms, list alarms by operator, tenants and ID bounds, and read an alarm's Mgi clip
 * number. A date-ranged list comes in awaitable form only.
 */
using System.Collections.Generic;
using GalleLin.DataProvider.Models.MillenniumLog;
using GalleLin.Common;
using System.Threading.Tasks;
using System.Threading;

namespace GalleLin.DataProvider.Interfaces.MillenniumLog
{
    public interface IAlarms
    {
        /// <summary>
        /// AckCount and Acknowlegements are bytes, so each holds 0 to 255; GroupID is the only
        /// optional argument.
        /// </summary>
        AlarmAdded Alarms_Add(int EventID, AlarmState AlarmStateID, int AlarmSettingsID, RoutingLevel RoutingLevelID, byte AckCount, byte Acknowlegements, string Comments, int CameraTemplateID, int? GroupID = null);
        /// <summary>
        /// The CancellationToken follows the defaulted GroupID, so passing a token while leaving
        /// GroupID unset needs the named form ct: token.
        /// </summary>
        Task<AlarmAdded> Alarms_AddAsync(int EventID, AlarmState AlarmStateID, int AlarmSettingsID, RoutingLevel RoutingLevelID, byte AckCount, byte Acknowlegements, string Comments, int CameraTemplateID, int? GroupID = null, CancellationToken ct = default(CancellationToken));

        IList<ActiveAlarm> Alarms_GetActiveList(int? AlarmSettingsID = null);

        Task<IList<ActiveAlarm>> Alarms_GetActiveListAsync(int? AlarmSettingsID = null, CancellationToken ct = default(CancellationToken));

        /// <summary>
        /// Every argument after AlarmID is nullable, so one call can leave any of state, routing
        /// level, counts, comments or clip ID as null.
        /// </summary>
        int Alarms_Update(int AlarmID, AlarmState? AlarmStateID, RoutingLevel? RoutingLevel, byte? AckCount, byte? Acknowlegements, string Comments, int? MellaTorClipID = null);

        Task<int> Alarms_UpdateAsync(int AlarmID, AlarmState? AlarmStateID, RoutingLevel? RoutingLevel, byte? AckCount, byte? Acknowlegements, string Comments, int? MellaTorClipID = null, CancellationToken ct = default(CancellationToken));

        /// <summary>
        /// Tenants is passed as one string here, unlike the string[] taken by the date-ranged
        /// GetList.
        /// </summary>
        GetAlarmsResult Alarms_GetList(int MaxRecords, int OperatorID, string Tenants, int FirstID, int TopID);

        Task<GetAlarmsResult> Alarms_GetListAsync(int MaxRecords, int OperatorID, string Tenants, int FirstID, int TopID, CancellationToken ct = default(CancellationToken));

        int Alarms_GetMgiClip(int AlarmID);

        Task<int> Alarms_GetMgiClipAsync(int AlarmID, CancellationToken ct = default(CancellationToken));

        /// <summary>
        /// The variant of this member that MillenniumLogContext.ExplicitInterfaces.cs implements explicitly.
        /// </summary>
        Task<IList<Alarm>> GetList(DateTime startDate, DateTime endDate, string resultedAlarm, string[] tenants, DateTime? occurDate, int top);
    }
}
