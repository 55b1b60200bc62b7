/*
 * Exposes four stored procedures (blocked parking gate cards, index rebuild, report categories,
 * report types) as sync and async method pairs on the context. Each method hands a delegate to
 * ExecutionExceptionHelper, which builds the command on first run, executes it, logs the outcome
 * at debug level and returns the rows. Query methods read one result set into a typed list and
 * return an empty list instead of null. Any exception is passed to ParseException together with
 * the command, which may still be null, and the command is disposed in finally whether or not the
 * call succeeded.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Threading;
using System.Threading.Tasks;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.DataProvider.Extensions;
using GalleLin.DataProvider.Interfaces;
using GalleLin.DataProvider.Interfaces.MillenniumNet;
using GalleLin.DataProvider.Models.MillenniumNet;

namespace GalleLin.DataProvider
{
    public partial class MillenniumNetContext : DbContext, IMillenniumNet
	{
		/// <summary>
		/// Returns the blocked-card rows for one object type, read from the single result set of
		/// ParkingGates_GetBlokedList.
		/// </summary>
		public IEnumerable<ParkingGateBlockedCard> ParkingGates_GetBlokedList(ObjectType objectTypeID)
		{
			IList<ParkingGateBlockedCard> result = null;
			IUltraDbCommand command = null;

			try
			{
				return ExecutionExceptionHelper.ExecuteCode(this, () =>
				{
					// The null check makes a second run of the delegate reuse the command already
					// built instead of creating another one.
					if (command == null)
						command = this.LoadStoredProc("ParkingGates_GetBlokedList")
							.WithSqlParam("ObjectTypeID", DbType.Int16, (int)objectTypeID);

					// SingleResult matches the one ReadToList call, which consumes only the first
					// result set.
					command.ExecuteStoredProc((h) =>
					{
						result = h.ReadToList<ParkingGateBlockedCard>(null);
					}, CommandBehavior.SingleResult);

					logger.LogDebug(
$"ParkingGates_GetBlokedList @ObjectTypeID={objectTypeID}{System.Environment.NewLine}{result?.ToJson()}");

					// A null list from the reader becomes an empty list, so callers can enumerate
					// without a null check.
					return result ?? new List<ParkingGateBlockedCard>();
				});
			}
			catch (System.Exception ex)
			{
				// If the failure came before LoadStoredProc assigned the command, ParseException
				// receives null here.
				throw ExecutionExceptionHelper.ParseException(command, ex, logger);
			}
			finally
			{
				// Disposal runs on both success and failure; a command that was never built is
				// skipped.
				command?.Dispose();
			}
		}
		/// <summary>
		/// Async twin of ParkingGates_GetBlokedList; ct reaches ExecuteStoredProcAsync, while the
		/// helper itself is given default(CancellationToken).
		/// </summary>
		public async Task<IEnumerable<ParkingGateBlockedCard>> ParkingGates_GetBlokedListAsync(ObjectType objectTypeID, CancellationToken ct = default)
		{
			IList<ParkingGateBlockedCard> result = null;
			IUltraDbCommand command = null;

			try
			{
				return await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
				{
					// The enum is cast to int but declared as DbType.Int16, so the parameter is
					// typed for a 16-bit column.
					if (command == null)
						command = this.LoadStoredProc("ParkingGates_GetBlokedList")
							.WithSqlParam("ObjectTypeID", DbType.Int16, (int)objectTypeID);

					await command.ExecuteStoredProcAsync((h) =>
					{
						result = h.ReadToList<ParkingGateBlockedCard>(null);
					}, CommandBehavior.SingleResult, ct);

					logger.LogDebug(
$"ParkingGates_GetBlokedList @ObjectTypeID={objectTypeID}{System.Environment.NewLine}{result?.ToJson()}");

					return result ?? new List<ParkingGateBlockedCard>();
				}, default(CancellationToken)).ConfigureAwait(false);
			}
			catch (System.Exception ex)
			{
				throw ExecutionExceptionHelper.ParseException(command, ex, logger);
			}
			finally
			{
				// Awaiting DisposeAsync inside finally releases the command without blocking the
				// calling thread.
				if (command != null)
					await command.DisposeAsync().ConfigureAwait(false);
			}
		}
		/// <summary>
		/// Runs RebuldIndexes for its side effects only; nothing is read back and no result is
		/// returned.
		/// </summary>
		public void RebuldIndexes()
		{
			IUltraDbCommand command = null;

			try
			{
				ExecutionExceptionHelper.ExecuteCode(this, () =>
				{
					if (command == null)
						command = this.LoadStoredProc("RebuldIndexes");

					// 900 is fifteen minutes if the value is counted in seconds, as with ADO.NET
					// commands; it is set on every run because the command may be reused.
					command.CommandTimeout = 900;
					command.ExecuteNonQuery();

					logger.LogDebug(
$"RebuldIndexes");
				});
			}
			catch (System.Exception ex)
			{
				throw ExecutionExceptionHelper.ParseException(command, ex, logger);
			}
			finally
			{
				command?.Dispose();
			}
		}
		/// <summary>
		/// Async form of RebuldIndexes; here ct goes both to the helper and to
		/// ExecuteNonQueryAsync.
		/// </summary>
		public async System.Threading.Tasks.Task RebuldIndexesAsync(CancellationToken ct = default)
		{
			IUltraDbCommand command = null;

			try
			{
				await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
				{
					if (command == null)
						command = this.LoadStoredProc("RebuldIndexes");

					command.CommandTimeout = 900;
					await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);

					logger.LogDebug(
$"RebuldIndexes");
				}, ct).ConfigureAwait(false);
			}
			catch (System.Exception ex)
			{
				throw ExecutionExceptionHelper.ParseException(command, ex, logger);
			}
			finally
			{
				if (command != null)
					await command.DisposeAsync().ConfigureAwait(false);
			}
		}
		/// <summary>
		/// Returns all report categories; the procedure takes no parameters, so no filter can be
		/// applied.
		/// </summary>
		public IList<ReportCategory> ReportCategories_GetList()
		{
			IList<ReportCategory> result = null;
			IUltraDbCommand command = null;

			try
			{
				return ExecutionExceptionHelper.ExecuteCode(this, () =>
				{
					if (command == null)
						command = this.LoadStoredProc("ReportCategories_GetList");

					command.ExecuteStoredProc((h) =>
					{
						result = h.ReadToList<ReportCategory>(null);
					}, CommandBehavior.SingleResult);

					logger.LogDebug(
$"ReportCategories_GetList{System.Environment.NewLine}{result?.ToJson()}");

					return result ?? new List<ReportCategory>();
				});
			}
			catch (System.Exception ex)
			{
				throw ExecutionExceptionHelper.ParseException(command, ex, logger);
			}
			finally
			{
				command?.Dispose();
			}
		}
		/// <summary>
		/// Async form of ReportCategories_GetList with the same empty-list fallback; ct is passed
		/// to the helper and to the reader call.
		/// </summary>
		public async Task<IList<ReportCategory>> ReportCategories_GetListAsync(CancellationToken ct = default)
		{
			IList<ReportCategory> result = null;
			IUltraDbCommand command = null;

			try
			{
				return await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
				{
					if (command == null)
						command = this.LoadStoredProc("ReportCategories_GetList");

					await command.ExecuteStoredProcAsync((h) =>
					{
						result = h.ReadToList<ReportCategory>(null);
					}, CommandBehavior.SingleResult, ct);

					logger.LogDebug(
$"ReportCategories_GetList{System.Environment.NewLine}{result?.ToJson()}");

					return result ?? new List<ReportCategory>();
				}, ct).ConfigureAwait(false);
			}
			catch (System.Exception ex)
			{
				throw ExecutionExceptionHelper.ParseException(command, ex, logger);
			}
			finally
			{
				if (command != null)
					await command.DisposeAsync().ConfigureAwait(false);
			}
		}
		/// <summary>
		/// Both filters are optional and are passed to the procedure as given, including null;
		/// nameof keeps the parameter names equal to the C# argument names.
		/// </summary>
		public IList<ReportType> ReportTypes_GetList(int? ID = default, int? CategoryID = default)
		{
			IList<ReportType> result = null;
			IUltraDbCommand command = null;

			try
			{
				return ExecutionExceptionHelper.ExecuteCode(this, () =>
				{
					if (command == null)
						command = this.LoadStoredProc("ReportTypes_GetList")
							.WithSqlParam(nameof(ID), DbType.Int32, ID)
							.WithSqlParam(nameof(CategoryID), DbType.Int32, CategoryID);

					command.ExecuteStoredProc((h) =>
					{
						result = h.ReadToList<ReportType>(null);
					}, CommandBehavior.SingleResult);

					// The log line lists CategoryID before ID, the reverse of the parameter order.
					logger.LogDebug(
$"ReportTypes_GetList @CategoryID={CategoryID}, @ID={ID}{System.Environment.NewLine}{result?.ToJson()}");

					return result ?? new List<ReportType>();
				});
			}
			catch (System.Exception ex)
			{
				throw ExecutionExceptionHelper.ParseException(command, ex, logger);
			}
			finally
			{
				command?.Dispose();
			}
		}
		/// <summary>
		/// Async form of ReportTypes_GetList; it uses the same parameters and the same fallback to
		/// an empty list.
		/// </summary>
		public async Task<IList<ReportType>> ReportTypes_GetListAsync(int? ID = default, int? CategoryID = default, CancellationToken ct = default)
		{
			IList<ReportType> result = null;
			IUltraDbCommand command = null;

			try
			{
				return await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
				{
					if (command == null)
						command = this.LoadStoredProc("ReportTypes_GetList")
							.WithSqlParam(nameof(ID), DbType.Int32, ID)
							.WithSqlParam(nameof(CategoryID), DbType.Int32, CategoryID);

					await command.ExecuteStoredProcAsync((h) =>
					{
						result = h.ReadToList<ReportType>(null);
					}, CommandBehavior.SingleResult, ct);

					logger.LogDebug(
$"ReportTypes_GetList @CategoryID={CategoryID}, @ID={ID}{System.Environment.NewLine}{result?.ToJson()}");

					return result ?? new List<ReportType>();
				}, ct).ConfigureAwait(false);
			}
			catch (System.Exception ex)
			{
				throw ExecutionExceptionHelper.ParseException(command, ex, logger);
			}
			finally
			{
				if (command != null)
					await command.DisposeAsync().ConfigureAwait(false);
			}
		}
	}
}
