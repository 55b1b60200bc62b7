/*
 * Runs the card-map and cards-on-controller stored procedures of this database context, each in a
 * blocking and an awaitable form. Every method builds a command through LoadStoredProc and
 * WithSqlParam, runs it inside ExecutionExceptionHelper so the work goes through the context, and
 * writes its parameters and any result to the debug log. A failure is passed, together with the
 * command, to ParseException, and the exception that call returns is thrown. The command is
 * disposed in a finally block. Calls share only the context's logger and no other state.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Diagnostics;
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading;
using System.Threading.Tasks;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.DataProvider.Extensions;
using GalleLin.DataProvider.Interfaces;
using GalleLin.DataProvider.Models.MillenniumNet;

namespace GalleLin.DataProvider
{
	public partial class MillenniumNetContext : DbContext, IMillenniumNet
	{
		#region Stored Procedures

		/// <summary>
		/// Runs DCDCardsMap_Update for one cardholder, or with a null parameter when none is given,
		/// and returns nothing from the procedure.
		/// </summary>
		public void DCDCardsMap_Update(int? CardholderID = null)
		{
			// This is declared outside the delegate so that the catch block can hand it to
			// ParseException and the finally block can dispose it.
			IUltraDbCommand command = null;

			try
			{
				ExecutionExceptionHelper.ExecuteCode(this, () =>
				{
					// The ??= reuses the command if the delegate runs more than once. Only one
					// command is then built, and it is the one the finally block disposes.
					command ??= this.LoadStoredProc("DCDCardsMap_Update")
						.WithSqlParam("CardholderID", DbType.Int32, CardholderID);

					command.ExecuteNonQuery();
					this.logger.LogDebug($"DCDCardsMap_Update " + $"@CardFormatID={CardholderID}");
				});
			}
			catch (Exception ex)
			{
				// ParseException gets the command, which is still null if LoadStoredProc itself
				// failed. Its returned exception is thrown in place of the original.
				throw ExecutionExceptionHelper.ParseException(command, ex, this.logger);
			}
			finally
			{
				// The null check covers a failure that happened before the command was assigned.
				command?.Dispose();
			}
		}

		/// <summary>
		/// Awaitable form of DCDCardsMap_Update. The token reaches both the helper and the command
		/// execution.
		/// </summary>
		public async Task DCDCardsMap_UpdateAsync(int? CardholderID = null, CancellationToken ct = default)
		{
			IUltraDbCommand command = null;

			try
			{
				await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
				{
					command ??= this.LoadStoredProc("DCDCardsMap_Update")
						.WithSqlParam("CardholderID", DbType.Int32, CardholderID);

					// ConfigureAwait(false) lets the continuation run on any thread, so the method
					// does not depend on the caller's synchronization context.
					await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
					this.logger.LogDebug($"DCDCardsMap_Update " + $"@CardFormatID={CardholderID}");
				}, ct).ConfigureAwait(false);
			}
			catch (Exception ex)
			{
				throw ExecutionExceptionHelper.ParseException(command, ex, this.logger);
			}
			finally
			{
				if (command != null)
				{
					// DisposeAsync is awaited so that asynchronous cleanup finishes before the
					// method completes.
					await command.DisposeAsync().ConfigureAwait(false);
				}
			}
		}

		/// <summary>
		/// Lists card-map rows for a site. Each optional filter is sent as a null parameter when it
		/// is left out.
		/// </summary>
		public IList<DCDCardsMap> DCDCardsMap_GetList(
			int SiteID,
			DateTime? LastUpdateTime = null,
			ObjectType? ObjectTypeID = null,
			int? ObjectID = null,
			int? CardholderID = null,
			int? CardID = null)
		{
			GetListSprocResult<DCDCardsMap> result = null;
			IUltraDbCommand command = null;

			try
			{
				return ExecutionExceptionHelper.ExecuteCode(this, () =>
				{
					command ??= this.LoadStoredProc("DCDCardsMap_GetList")
						.WithSqlParam("SiteID", DbType.Int32, SiteID)
						.WithSqlParam("LastUpdateTime", DbType.DateTime, LastUpdateTime)
						.WithSqlParam("ObjectTypeID", DbType.Int32, (int?)ObjectTypeID)
						.WithSqlParam("ObjectID", DbType.Int32, ObjectID)
						.WithSqlParam("CardholderID", DbType.Int32, CardholderID)
						.WithSqlParam("CardID", DbType.Int32, CardID);

					// The rows are read into a GetListSprocResult, and only its Results list is
					// returned to the caller.
					result = command.ExecuteStoredProc<GetListSprocResult<DCDCardsMap>, DCDCardsMap>();

					this.logger.LogDebug($"DCDCardsMap_GetList " + $"@SiteID={SiteID}, @LastUpdateTime={LastUpdateTime}, @ObjectTypeID={ObjectTypeID}, @ObjectID={ObjectID}, @CardholderID={CardholderID}, @CardID={CardID}" + Environment.NewLine + result?.ToJson());
					return result.Results;
				});
			}
			catch (Exception ex)
			{
				throw ExecutionExceptionHelper.ParseException(command, ex, this.logger);
			}
			finally
			{
				command?.Dispose();
			}
		}

		public async Task<IList<DCDCardsMap>> DCDCardsMap_GetListAsync(
			int SiteID,
			DateTime? LastUpdateTime = null,
			ObjectType? ObjectTypeID = null,
			int? ObjectID = null,
			int? CardholderID = null,
			int? CardID = null,
			CancellationToken ct = default)
		{
			GetListSprocResult<DCDCardsMap> result = null;
			IUltraDbCommand command = null;

			try
			{
				return await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
				{
					command ??= this.LoadStoredProc("DCDCardsMap_GetList")
						.WithSqlParam("SiteID", DbType.Int32, SiteID)
						.WithSqlParam("LastUpdateTime", DbType.DateTime, LastUpdateTime)
						.WithSqlParam("ObjectTypeID", DbType.Int32, (int?)ObjectTypeID)
						.WithSqlParam("ObjectID", DbType.Int32, ObjectID)
						.WithSqlParam("CardholderID", DbType.Int32, CardholderID)
						.WithSqlParam("CardID", DbType.Int32, CardID);

					result = await command.ExecuteStoredProcAsync<GetListSprocResult<DCDCardsMap>, DCDCardsMap>(ct).ConfigureAwait(false);

					logger.LogDebug($"DCDCardsMap_GetList " + $"@SiteID={SiteID}, @LastUpdateTime={LastUpdateTime}, @ObjectTypeID={ObjectTypeID}, @ObjectID={ObjectID}, @CardholderID={CardholderID}, @CardID={CardID}" + Environment.NewLine + result?.ToJson());
					return result.Results;
				}, ct).ConfigureAwait(false);
			}
			catch (Exception ex)
			{
				throw ExecutionExceptionHelper.ParseException(command, ex, logger);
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
		/// Returns the card count for one object on one controller. All three parameters are
		/// required here.
		/// </summary>
		public DCDCardsOnDeviceCount DCDCardsOnControllers_GetCardsCount(int ControllerID, int ObjectID, ObjectType ObjectTypeID)
		{
			IList<DCDCardsOnDeviceCount> result = null;
			IUltraDbCommand command = null;

			try
			{
				return ExecutionExceptionHelper.ExecuteCode(this, () =>
				{
					command ??= this.LoadStoredProc("DCDCardsOnControllers_GetCardsCount")
						.WithSqlParam("ControllerID", DbType.Int32, ControllerID)
						.WithSqlParam("ObjectID", DbType.Int32, ObjectID)
						.WithSqlParam("ObjectTypeID", DbType.Int32, (int)ObjectTypeID);

					// The callback reads every row the reader yields into a list.
					// CommandBehavior.SingleRow tells the provider to expect a single row.
					command.ExecuteStoredProc(h =>
					{
						result = h.ReadToList<DCDCardsOnDeviceCount>();
					}, CommandBehavior.SingleRow);

					this.logger.LogDebug($"DCDCardsOnControllers_GetCardsCount @ControllerID={ControllerID}, @ObjectID={ObjectID}, @ObjectTypeID={ObjectTypeID}" + Environment.NewLine + result?.ToJson());
					// With rows, the first one is returned. With zero rows or a null list, a new
					// default-constructed DCDCardsOnDeviceCount is returned, so callers never get
					// null.
					return result?.Count > 0 ? result[0] : new DCDCardsOnDeviceCount();
				});
			}
			catch (Exception ex)
			{
				throw ExecutionExceptionHelper.ParseException(command, ex, this.logger);
			}
			finally
			{
				command?.Dispose();
			}
		}

		/// <summary>
		/// Awaitable form of the count query. Only the helper call and the disposal are awaited
		/// here.
		/// </summary>
		public async Task<DCDCardsOnDeviceCount> DCDCardsOnControllers_GetCardsCountAsync(int ControllerID, int ObjectID, ObjectType ObjectTypeID, CancellationToken ct = default)
		{
			IList<DCDCardsOnDeviceCount> result = null;
			IUltraDbCommand command = null;

			try
			{
				return await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
				{
					command ??= this.LoadStoredProc("DCDCardsOnControllers_GetCardsCount")
						.WithSqlParam("ControllerID", DbType.Int32, ControllerID)
						.WithSqlParam("ObjectID", DbType.Int32, ObjectID)
						.WithSqlParam("ObjectTypeID", DbType.Int32, (int)ObjectTypeID);

					// This call is the blocking ExecuteStoredProc with the same row callback as
					// the synchronous method.
					command.ExecuteStoredProc(h =>
					{
						result = h.ReadToList<DCDCardsOnDeviceCount>();
					}, CommandBehavior.SingleRow);

					this.logger.LogDebug($"DCDCardsOnControllers_GetCardsCount @ControllerID={ControllerID}, @ObjectID={ObjectID}, @ObjectTypeID={ObjectTypeID}" + Environment.NewLine + result?.ToJson());
					// The same fallback applies as in the synchronous method: the first row, or a
					// new empty count when no row came back.
					return result?.Count > 0 ? result[0] : new DCDCardsOnDeviceCount();
				}, ct).ConfigureAwait(false);
			}
			catch (Exception ex)
			{
				throw ExecutionExceptionHelper.ParseException(command, ex, this.logger);
			}
			finally
			{
				if (command != null)
				{
					await command.DisposeAsync().ConfigureAwait(false);
				}
			}
		}
		#endregion
	}
}
