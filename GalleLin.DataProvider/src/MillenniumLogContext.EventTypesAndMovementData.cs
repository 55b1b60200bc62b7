/*
 * Runs the event, event-type, historical-log and movement-data stored procedures for this partial
 * DbContext. Each method builds a new command with LoadStoredProc and chained WithSqlParam calls,
 * runs it, and writes a debug log entry holding the JSON-serialized input or result. The write
 * methods come in sync and async pairs that send the same parameters. The read methods collect the
 * first result set into a list inside a reader callback and return an empty list instead of null
 * when nothing was assigned. No state is shared between calls except the context's logger and
 * connection.
 */
using System.Data;
using System.Security.Cryptography;
using Microsoft.EntityFrameworkCore;
using GalleLin.Common;
using GalleLin.Common.ActiveCardsModel;
using GalleLin.Common.DashboardModel;
using GalleLin.Common.DbConfigurations;
using GalleLin.Common.HistoricalLog;
using GalleLin.Common.Interfaces;
using GalleLin.DataProvider.Extensions;
using GalleLin.DataProvider.Interfaces;
using GalleLin.DataProvider.Interfaces.MillenniumLog;
using GalleLin.DataProvider.Models.MillenniumLog;
using TalsaNex.Interfaces;
using ObjectType = GalleLin.Common.ObjectType;

namespace GalleLin.DataProvider
{
	public partial class MillenniumLogContext : DbContext, IMillenniumLog
	{
		#region IEvents

		/// <summary>
		/// Makes one Events_AddFromFile call per record, so N records cost N round trips. No
		/// transaction is opened here. If one call throws, the rows already sent stay written and
		/// the rest of the sequence is not processed.
		/// </summary>
		public void AddEventBatchFromFile(IEnumerable<HistoricalLogRow> records)
		{
			foreach (var record in records)
			{
				IUltraDbCommand command = null;
				if (command == null)
				{
					// Sentinel values are sent as database NULL: Undefined origin type, zero IDs,
					// card number, facility code and alarm or camera IDs, and null or empty
					// strings. For example, a record with OriginID 0 sends NULL for OriginID.
					// Tenants is joined with commas, so ["A","B"] becomes "A,B" and must fit the
					// 2048 size. A null Tenants makes string.Join throw before anything executes.
					// The Size values set the declared length of each string parameter.
					command = this.LoadStoredProc("Events_AddFromFile")
								.WithSqlParam("ID", DbType.Int32, record.ID)
								.WithSqlParam("EventCategoryID", DbType.Int16, (Int16)record.EventCategoryID)
								.WithSqlParam("EventID", DbType.Int16, record.EventID)
								.WithSqlParam("EventName", DbType.String, record.EventName, p => p.Size = 1024)
								.WithSqlParam("OriginTypeID", DbType.Int16,
									record.OriginTypeID == ObjectType.Undefined ? null : (Int16)record.OriginTypeID)
								.WithSqlParam("OriginID", DbType.Int32, record.OriginID == 0 ? null : record.OriginID)
								.WithSqlParam("OriginName", DbType.String, String.IsNullOrEmpty(record.OriginName) ? null : record.OriginName,
									p => p.Size = 150)
								.WithSqlParam("ObjectTypeID", DbType.Int16, (Int16)record.ObjectTypeID)
								.WithSqlParam("ObjectID", DbType.Int32, record.ObjectID)
								.WithSqlParam("ObjectName", DbType.String, record.ObjectName, p => p.Size = 150)
								.WithSqlParam("EncodedCardNumber", DbType.Int64, record.EncodedCardNumber == 0 ? null : record.EncodedCardNumber)
								.WithSqlParam("FacilityCode", DbType.Int16, record.FacilityCode == 0 ? null : record.FacilityCode)
								.WithSqlParam("ParentInfo", DbType.String, String.IsNullOrEmpty(record.ParentInfo) ? null : record.ParentInfo,
									p => p.Size = 150)
								.WithSqlParam("AdditionalInfo", DbType.String,
									String.IsNullOrEmpty(record.AdditionalInfo) ? null : record.AdditionalInfo, p => p.Size = 500)
								.WithSqlParam("HardwareTypeID", DbType.Int16, (Byte)record.HardwareTypeID)
								.WithSqlParam("DateAdd", DbType.DateTime, record.DateAdd)
								.WithSqlParam("TimeOffset", DbType.Int16, record.EventTimeOffset)
								.WithSqlParam("Tenants", DbType.String, string.Join(',', record.Tenants), p => p.Size = 2048)
								.WithSqlParam("ServerTimeOffset", DbType.Int16, record.ServerTimeOffset)
								.WithSqlParam("IsAlarm", DbType.Boolean, record.IsAlarm)
								.WithSqlParam("AlarmID", DbType.Int32, record.AlarmID == 0 ? null : record.AlarmID)
								.WithSqlParam("AckCount", DbType.Int16, record.AckCount)
								.WithSqlParam("Acknowlegements", DbType.Int16, record.Acknowlegements)
								.WithSqlParam("AlarmStateID", DbType.Int16, record.AlarmStateID)
								.WithSqlParam("CameraID", DbType.Int32, record.CameraID == 0 ? null : record.CameraID)
								.WithSqlParam("MgiClipID", DbType.Int32, record.MgiClipID);
				}

				// Runs before the log call, so a record is logged only after its procedure call
				// returns without throwing.
				command.ExecuteNonQuery();

				// Serializes every record at debug level, so large batches produce one log entry
				// per row.
				logger.LogDebug("Events_AddFromFile " + record.ToJson());
			}
		}

		/// <summary>
		/// The async overload does the same per-record work. The token goes to each execution, so
		/// cancelling stops the loop at the current record and leaves the earlier records inserted.
		/// </summary>
		public async Task AddEventBatchFromFile(IEnumerable<HistoricalLogRow> records, CancellationToken ct)
		{
			foreach (var record in records)
			{
				IUltraDbCommand command = null;
				if (command == null)
				{
					// This parameter mapping matches the synchronous overload line for line. A
					// change to either one has to be copied to the other, or rows imported through
					// the two paths will differ.
					command = this.LoadStoredProc("Events_AddFromFile")
								.WithSqlParam("ID", DbType.Int32, record.ID)
								.WithSqlParam("EventCategoryID", DbType.Int16, (Int16)record.EventCategoryID)
								.WithSqlParam("EventID", DbType.Int16, record.EventID)
								.WithSqlParam("EventName", DbType.String, record.EventName, p => p.Size = 1024)
								.WithSqlParam("OriginTypeID", DbType.Int16,
									record.OriginTypeID == ObjectType.Undefined ? null : (Int16)record.OriginTypeID)
								.WithSqlParam("OriginID", DbType.Int32, record.OriginID == 0 ? null : record.OriginID)
								.WithSqlParam("OriginName", DbType.String, String.IsNullOrEmpty(record.OriginName) ? null : record.OriginName,
									p => p.Size = 150)
								.WithSqlParam("ObjectTypeID", DbType.Int16, (Int16)record.ObjectTypeID)
								.WithSqlParam("ObjectID", DbType.Int32, record.ObjectID)
								.WithSqlParam("ObjectName", DbType.String, record.ObjectName, p => p.Size = 150)
								.WithSqlParam("EncodedCardNumber", DbType.Int64, record.EncodedCardNumber == 0 ? null : record.EncodedCardNumber)
								.WithSqlParam("FacilityCode", DbType.Int16, record.FacilityCode == 0 ? null : record.FacilityCode)
								.WithSqlParam("ParentInfo", DbType.String, String.IsNullOrEmpty(record.ParentInfo) ? null : record.ParentInfo,
									p => p.Size = 150)
								.WithSqlParam("AdditionalInfo", DbType.String,
									String.IsNullOrEmpty(record.AdditionalInfo) ? null : record.AdditionalInfo, p => p.Size = 500)
								.WithSqlParam("HardwareTypeID", DbType.Int16, (Byte)record.HardwareTypeID)
								.WithSqlParam("DateAdd", DbType.DateTime, record.DateAdd)
								.WithSqlParam("TimeOffset", DbType.Int16, record.EventTimeOffset)
								.WithSqlParam("Tenants", DbType.String, string.Join(',', record.Tenants), p => p.Size = 2048)
								.WithSqlParam("ServerTimeOffset", DbType.Int16, record.ServerTimeOffset)
								.WithSqlParam("IsAlarm", DbType.Boolean, record.IsAlarm)
								.WithSqlParam("AlarmID", DbType.Int32, record.AlarmID == 0 ? null : record.AlarmID)
								.WithSqlParam("AckCount", DbType.Int16, record.AckCount)
								.WithSqlParam("Acknowlegements", DbType.Int16, record.Acknowlegements)
								.WithSqlParam("AlarmStateID", DbType.Int16, record.AlarmStateID)
								.WithSqlParam("CameraID", DbType.Int32, record.CameraID == 0 ? null : record.CameraID)
								.WithSqlParam("MgiClipID", DbType.Int32, record.MgiClipID);
				}

				await command.ExecuteNonQueryAsync(ct);

				logger.LogDebug("Events_AddFromFile " + record.ToJson());
			}
		}

		#endregion // IEvents

		#region IEventTypes

		/// <summary>
		/// Inserts one event type keyed by its category and event ID. The category enum is narrowed
		/// to Int16 for the parameter.
		/// </summary>
		public void AddEventType(EventType eventType)
		{
			IUltraDbCommand command = null;
			if (command == null)
			{
				command = this.LoadStoredProc("EventTypes_Add")
						.WithSqlParam("EventCategoryID", DbType.Int16, (Int16)eventType.EventCategoryID)
						.WithSqlParam("EventID", DbType.Int16, eventType.EventID)
						.WithSqlParam("EventText", DbType.String, eventType.EventText, p => p.Size = 1024);
			}

			command.ExecuteNonQuery();
			logger.LogDebug("EventTypes_Add " + eventType.ToJson());
		}

		public async Task AddEventType(EventType eventType, CancellationToken ct)
		{
			IUltraDbCommand command = null;
			if (command == null)
			{
				command = this.LoadStoredProc("EventTypes_Add")
						.WithSqlParam("EventCategoryID", DbType.Int16, (Int16)eventType.EventCategoryID)
						.WithSqlParam("EventID", DbType.Int16, eventType.EventID)
						.WithSqlParam("EventText", DbType.String, eventType.EventText, p => p.Size = 1024);
			}

			// ConfigureAwait(false) lets the logging after the await run without returning to the
			// caller's captured context.
			await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
			logger.LogDebug("EventTypes_Add " + eventType.ToJson());
		}

		/// <summary>
		/// Returns every event type row from the first result set of EventTypes_GetList.
		/// </summary>
		public async Task<IList<EventType>> GetAllEventTypes(CancellationToken ct)
		{
			IUltraDbCommand command = null;
			if (command == null)
			{
				command = this.LoadStoredProc("EventTypes_GetList");
			}

			IList<EventType> result = null;
			// result is assigned only inside the callback. If the helper never invokes it, result
			// stays null and the fallback below applies.
			await command.ExecuteStoredProcAsync(
						async h =>
						{
							// int.MaxValue as RowsToRead means no practical row cap, so the entire
							// result set is loaded into memory.
							result = await h.ReadToListAsync<EventType>(RowsToRead: int.MaxValue, ct: ct).ConfigureAwait(false);
						}, CommandBehavior.SingleResult, ct)
						.ConfigureAwait(false);

			logger.LogDebug("EventTypes_GetList" + Environment.NewLine + result?.ToJson());

			// Callers always receive a list, empty when nothing was read.
			return result ?? new List<EventType>();
		}

		#endregion // IEventTypes

		#region IHistoricalLogs

		/// <summary>
		/// Loads historical log rows for the StartDate to EndDate range given to
		/// HistoricalLog_GetList.
		/// </summary>
		public async Task<IList<HistoricalLog>> GetHistoricalLogList(DateTime StartDate, DateTime EndDate, CancellationToken ct)
		{
			IUltraDbCommand command = null;
			if (command == null)
			{
				command = this.LoadStoredProc("HistoricalLog_GetList")
											.WithSqlParam("StartDate", DbType.DateTime, StartDate)
											.WithSqlParam("EndDate", DbType.DateTime, EndDate);
			}
			// Only this read raises the command timeout. 18000 is five hours if it is counted in
			// seconds, as ADO.NET's CommandTimeout is. The other methods leave the timeout at its
			// default.
			command.CommandTimeout = 18000;

			IList<HistoricalLog> result = null;
			await command.ExecuteStoredProcAsync(
						async h =>
						{
							result = await h.ReadToListAsync<HistoricalLog>(RowsToRead: int.MaxValue, ct: ct).ConfigureAwait(false);
						}, CommandBehavior.SingleResult, ct)
						.ConfigureAwait(false);

			// The whole result list is serialized into one debug entry, which can be very large
			// for wide date ranges.
			logger.LogDebug("HistoricalLog_GetList" + Environment.NewLine + result?.ToJson());

			return result ?? new List<HistoricalLog>();
		}

		#endregion // IHistoricalLogs

		#region IReports

		/// <summary>
		/// Passes every filter through unchanged. Nullable arguments left null reach the procedure
		/// as null, and an ObjectTypeID enum value is sent as its underlying integer through the
		/// int? cast.
		/// </summary>
		public async Task<IList<HistoricalLog>> GetMovementData(DateTime FromDate, DateTime ToDate, string SearchString, string CategoriesFilter, string Tenants, bool? IsAlarm, int? ObjectID, ObjectType? ObjectTypeID, CancellationToken ct)
		{
			IUltraDbCommand command = this.LoadStoredProc("GetMovementData")
											.WithSqlParam("FromDate", DbType.DateTime, FromDate)
											.WithSqlParam("ToDate", DbType.DateTime, ToDate)
											.WithSqlParam("SearchString", DbType.String, SearchString)
											.WithSqlParam("CategoriesFilter", DbType.String, CategoriesFilter)
											.WithSqlParam("Tenants", DbType.String, Tenants)
											.WithSqlParam("IsAlarm", DbType.Boolean, IsAlarm)
											.WithSqlParam("ObjectID", DbType.Int32, ObjectID)
											.WithSqlParam("ObjectTypeID", DbType.Int32, (int?)ObjectTypeID);
			IList<HistoricalLog> result = null;
			// This callback reads synchronously with ReadToList and passes no token. The token
			// only reaches the execution call itself, not the row reading.
			await command.ExecuteStoredProcAsync(
						h =>
						{
							result = h.ReadToList<HistoricalLog>(RowsToRead: int.MaxValue);
						}, CommandBehavior.SingleResult, ct)
						.ConfigureAwait(false);

			logger.LogDebug("GetMovementData" + Environment.NewLine + result.ToJson());

			// Returns an empty list when the callback assigned nothing.
			return result ?? new List<HistoricalLog>();
		}

		#endregion // IReports
	}
}
