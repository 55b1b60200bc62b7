/*
 * Wraps stored procedures that list, add and delete card formats for doors, including an emergency
 * subset, as methods of the partial data context. Each method builds its command inside a delegate
 * passed to ExecutionExceptionHelper, runs it, logs the call at debug level and disposes the
 * command in a finally block. Because the command is assigned with ??=, if the helper invokes the
 * delegate again, the command and parameters from the first call are reused. Any exception is
 * handed, with the command, to ParseException, and whatever that returns is thrown. The list
 * readers return an empty list rather than null when nothing was read.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Microsoft.EntityFrameworkCore;
using GalleLin.Common;
using GalleLin.DataProvider.Extensions;
using GalleLin.DataProvider.Interfaces;
using GalleLin.DataProvider.Models.MillenniumNet;
using System.Threading.Tasks;
using System.Threading;
using System;

namespace GalleLin.DataProvider
{
    public partial class MillenniumNetContext
    {
		
		/// <summary>
		/// Removes card formats for a door. A CardFormatID of zero or below is sent as a null
		/// parameter, so CardFormatID 0 with DoorID 5 calls the procedure with DoorID 5 and a null
		/// CardFormatID.
		/// </summary>
		public async Task DCDDoorCardFormats_DeleteAsync(DCDDoorCardFormat cardFormat, CancellationToken ct = default)
		{
			IUltraDbCommand command = null;
			try
			{
				await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
				{
					// The ??= keeps the command built on the first pass, so a repeated delegate
					// call does not create a second undisposed command.
					command ??= this.LoadStoredProc("DCDDoorCardFormats_Delete")
						.WithSqlParam("DoorID", DbType.Int32, cardFormat.DoorID)
						.WithSqlParam("CardFormatID", DbType.Int32, cardFormat.CardFormatID > 0 ? cardFormat.CardFormatID : null);

					await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);

					logger.LogDebug($"DCDDoorCardFormats_Delete @CardFormatID={cardFormat.CardFormatID}, @DoorID={cardFormat.DoorID}");
				}, ct).ConfigureAwait(false);
			}
			catch (Exception e)
			{
				// The command is still null here if LoadStoredProc itself threw, and
				// ParseException receives it as is.
				throw ExecutionExceptionHelper.ParseException(command, e, logger);
			}
			finally
			{
				// The null check is needed because the command is assigned only once the delegate
				// has run.
				if (command != null)
				{
					await command.DisposeAsync().ConfigureAwait(false);
				}
			}
		}
		
		
		/// <summary>
		/// The SiteID argument is bound to the procedure's DoorID parameter; a null value is passed
		/// through, unlike the zero check in the delete.
		/// </summary>
		public IList<DCDDoorCardFormat> DCDDoorCardFormats_GetList(int? SiteID = null)
		{
			IList<DCDDoorCardFormat> result = null;
			IUltraDbCommand command = null;
			try
			{
				return ExecutionExceptionHelper.ExecuteCode(this, () =>
				{
					command ??= this.LoadStoredProc("DCDDoorCardFormats_GetList")
						.WithSqlParam("DoorID", DbType.Int32, SiteID);

					// With SingleResult, only the first result set is read, and the handler stores
					// the rows in the captured result variable.
					command.ExecuteStoredProc((h) =>
					{
						result = h.ReadToList<DCDDoorCardFormat>();
					}, CommandBehavior.SingleResult);

					// The null-conditional operator keeps logging from throwing when the handler
					// never assigned result.
					logger.LogDebug($"DCDDoorCardFormats_GetList @DoorID={SiteID}{Environment.NewLine}{result?.ToJson()}");

					return result ?? new List<DCDDoorCardFormat>();
				});
			}
			catch (Exception e)
			{
				throw ExecutionExceptionHelper.ParseException(command, e, logger);
			}
			finally
			{
				command?.Dispose();
			}
		}
		
		
		/// <summary>
		/// Asynchronous counterpart of the list reader; the cancellation token is passed both to
		/// the helper and to the command execution.
		/// </summary>
		public async Task<IList<DCDDoorCardFormat>> DCDDoorCardFormats_GetListAsync(int? DoorID = null, CancellationToken ct = default)
		{
			IList<DCDDoorCardFormat> result = null;
			IUltraDbCommand command = null;
			try
			{
				return await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
				{
					command ??= this.LoadStoredProc("DCDDoorCardFormats_GetList")
						.WithSqlParam("DoorID", DbType.Int32, DoorID);

					await command.ExecuteStoredProcAsync((h) =>
					{
						result = h.ReadToList<DCDDoorCardFormat>();
					}, CommandBehavior.SingleResult, ct).ConfigureAwait(false);

					logger.LogDebug($"DCDDoorCardFormats_GetList @DoorID={DoorID}{Environment.NewLine}{result?.ToJson()}");

					return result ?? new List<DCDDoorCardFormat>();
				}, ct).ConfigureAwait(false);
			}
			catch (Exception e)
			{
				throw ExecutionExceptionHelper.ParseException(command, e, logger);
			}
			finally
			{
				if (command != null)
				{
					await command.DisposeAsync().ConfigureAwait(false);
				}
			}
		}
		
		/// <summary>
		/// Returns only the CardFormatID column as integers. Rows are mapped into helperInt objects
		/// and then projected to their ID values.
		/// </summary>
		public IList<int> DCDDoorCardFormatsEmergency_GetList(int DoorID)
		{
			IList<int> result = null;
			IUltraDbCommand command = null;
			try
			{
				return ExecutionExceptionHelper.ExecuteCode(this, () =>
				{
					command ??= this.LoadStoredProc("DCDDoorCardFormatsEmergency_GetList")
						.WithSqlParam("DoorID", DbType.Int32, DoorID);

					command.ExecuteStoredProc((h) =>
					{
						result = h.ReadToList<helperInt>((o, r) =>
						{
							// The direct cast throws InvalidCastException if the column holds
							// DBNull or a type other than int.
							o.ID = (int)r["CardFormatID"];
						}).Select(x => x.ID).ToList();
					}, CommandBehavior.SingleResult);

					logger.LogDebug($"DCDDoorCardFormatsEmergency_GetList @DoorID={DoorID}{Environment.NewLine}{result?.ToJson()}");

					return result ?? new List<int>();
				});
			}
			catch (Exception e)
			{
				throw ExecutionExceptionHelper.ParseException(command, e, logger);
			}
			finally
			{
				command?.Dispose();
			}
		}
		
		public async Task<IList<int>> DCDDoorCardFormatsEmergency_GetListAsync(int DoorID, CancellationToken ct = default)
		{
			IList<int> result = null;
			IUltraDbCommand command = null;
			try
			{
				return await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
				{
					command ??= this.LoadStoredProc("DCDDoorCardFormatsEmergency_GetList")
						.WithSqlParam("DoorID", DbType.Int32, DoorID);

					await command.ExecuteStoredProcAsync((h) =>
					{
						result = h.ReadToList<helperInt>((o, r) =>
						{
							o.ID = (int)r["CardFormatID"];
						}).Select(x => x.ID).ToList();
					}, CommandBehavior.SingleResult, ct).ConfigureAwait(false);

					logger.LogDebug($"DCDDoorCardFormatsEmergency_GetList @DoorID={DoorID}{Environment.NewLine}{result?.ToJson()}");

					return result ?? new List<int>();
				}, ct).ConfigureAwait(false);
			}
			catch (Exception e)
			{
				throw ExecutionExceptionHelper.ParseException(command, e, logger);
			}
			finally
			{
				if (command != null)
				{
					await command.DisposeAsync().ConfigureAwait(false);
				}
			}
		}
		
		/// <summary>
		/// IsEmergency is optional, and when omitted it is sent as a null Boolean parameter.
		/// </summary>
		public void DCDDoorCardFormatsEmergency_Delete(int DoorID, bool? IsEmergency = null)
		{
			IUltraDbCommand command = null;
			try
			{
				ExecutionExceptionHelper.ExecuteCode(this, () =>
				{
					command ??= this.LoadStoredProc("DCDDoorCardFormatsEmergency_Delete")
						.WithSqlParam("DoorID", DbType.Int32, DoorID)
						.WithSqlParam("IsEmergency", DbType.Boolean, IsEmergency);

					command.ExecuteNonQuery();

					logger.LogDebug($"DCDDoorCardFormatsEmergency_Delete @DoorID={DoorID}, @IsEmergency={IsEmergency}");
				});
			}
			catch (Exception e)
			{
				throw ExecutionExceptionHelper.ParseException(command, e, logger);
			}
			finally
			{
				command?.Dispose();
			}
		}
		
		/// <summary>
		/// Asynchronous counterpart of the emergency delete, taking the same parameters plus a
		/// cancellation token.
		/// </summary>
		public async Task DCDDoorCardFormatsEmergency_DeleteAsync(int DoorID, bool? IsEmergency = null, CancellationToken ct = default)
		{
			IUltraDbCommand command = null;
			try
			{
				await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
				{
					command ??= this.LoadStoredProc("DCDDoorCardFormatsEmergency_Delete")
						.WithSqlParam("DoorID", DbType.Int32, DoorID)
						.WithSqlParam("IsEmergency", DbType.Boolean, IsEmergency);

					await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);

					logger.LogDebug($"DCDDoorCardFormatsEmergency_Delete @DoorID={DoorID}, @IsEmergency={IsEmergency}");
				}, ct).ConfigureAwait(false);
			}
			catch (Exception e)
			{
				throw ExecutionExceptionHelper.ParseException(command, e, logger);
			}
			finally
			{
				if (command != null)
				{
					await command.DisposeAsync().ConfigureAwait(false);
				}
			}
		}
		
		/// <summary>
		/// Unlike the delete, CardFormatID is sent exactly as given, including zero. RowNumber goes
		/// out as DbType.Byte.
		/// </summary>
		public void DCDDoorCardFormatsEmergency_Add(DCDDoorCardFormat cardFormat)
		{
			IUltraDbCommand command = null;
			try
			{
				ExecutionExceptionHelper.ExecuteCode(this, () =>
				{
					command ??= this.LoadStoredProc("DCDDoorCardFormatsEmergency_Add")
						.WithSqlParam("DoorID", DbType.Int32, cardFormat.DoorID)
						.WithSqlParam("CardFormatID", DbType.Int32, cardFormat.CardFormatID)
						.WithSqlParam("RowNumber", DbType.Byte, cardFormat.RowNumber);

					command.ExecuteNonQuery();

					// The whole object is serialized to JSON for the log, not just the parameters
					// that were sent.
					logger.LogDebug($"DCDDoorCardFormatsEmergency_Add {cardFormat.ToJson()}");
				});
			}
			catch (Exception e)
			{
				throw ExecutionExceptionHelper.ParseException(command, e, logger);
			}
			finally
			{
				command?.Dispose();
			}
		}
    }
}
