/*
 * Part of the database context that maps rows linking access levels to threat levels, and
 * acknowledgement templates, onto stored procedure calls: a delete and a list for the links, and
 * an add for templates, in sync and async pairs. Each method builds its command inside a delegate
 * handed to ExecuteCode or ExecuteCodeAsync, binds parameters through the WithSqlParam chain, runs
 * the procedure and logs the outcome at debug level. A failure is passed, together with the
 * command, to ExecutionExceptionHelper.ParseException, and whatever that returns is thrown. The
 * finally block disposes the command.
 */
using Microsoft.Data.SqlClient;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Data;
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
		public async Task AccessLevelThreatLevels_DeleteAsync(AccessLevelThreatLevel accessLevelThreatLevel, System.Threading.CancellationToken ct = default)
		{
			// Declared outside the try so the catch can hand it to ParseException and the finally
			// can dispose it, even when the failure happens inside the delegate.
			IUltraDbCommand command = null;
			try
			{
				await this.ExecuteCodeAsync(async () =>
				{
					// The ??= means that if the delegate runs more than once, the command built on
					// the first run is reused instead of being rebuilt and leaked.
					command ??= this.LoadStoredProc("AccessLevelThreatLevels_Delete")
							.WithSqlParam("AccessLevelID", DbType.Int32, accessLevelThreatLevel.AccessLevelID)
							.WithSqlParam("ThreatLevelID", DbType.Int32, (int)accessLevelThreatLevel.ThreatLevelID);

					await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);

					// Logging comes after execution, so only deletes that did not throw are
					// logged.
					this.logger.LogDebug($"AccessLevelThreatLevels_Delete {accessLevelThreatLevel.ToJson()}");
				}, ct).ConfigureAwait(false);
			}
			catch (Exception ex)
			{
				// When the failure happens before LoadStoredProc returns, command is still null
				// here, and ParseException receives null.
				throw ExecutionExceptionHelper.ParseException(command, ex, logger);
			}
			finally
			{
				if (command != null)
				{
					// Runs on both success and failure; the null check covers the case where the
					// failure came before a command existed.
					await command.DisposeAsync().ConfigureAwait(false);
				}
			}
		}

		public IList<AccessLevelThreatLevel> AccessLevelThreatLevels_GetList(int? AccessLevelID = default)
        {
			// Captured by the reader callback below, because ExecuteStoredProc returns nothing and
			// hands rows back only through that callback.
			IList<AccessLevelThreatLevel> result = null;
			IUltraDbCommand command = null;
			try
			{
				return this.ExecuteCode(() =>
				{
					command ??= this.LoadStoredProc("AccessLevelThreatLevels_GetList")
							.WithSqlParam("AccessLevelID", DbType.Int32, AccessLevelID);

					command.ExecuteStoredProc((EFExtensions.SprocResults results) =>
					{
						// CommandBehavior.SingleResult means only the first result set is read
						// into the list.
						result = results.ReadToList<AccessLevelThreatLevel>();
					}, CommandBehavior.SingleResult);

					this.logger.LogDebug($@"AccessLevelThreatLevels_GetList @AccessLevelID={AccessLevelID}{Environment.NewLine}{result?.ToJson()}");

					// If the callback never assigned result, callers get an empty list rather than
					// null.
					return result ?? new List<AccessLevelThreatLevel>();
				});
			}
			catch (Exception ex)
			{
				throw ExecutionExceptionHelper.ParseException(command, ex, logger);
			}
			finally
			{
				// The null-conditional call skips disposal when the command was never created.
				command?.Dispose();
			}
		}

		public async Task<IList<AccessLevelThreatLevel>> AccessLevelThreatLevels_GetListAsync(int? AccessLevelID = default, System.Threading.CancellationToken ct = default)
		{
			IList<AccessLevelThreatLevel> result = null;
			IUltraDbCommand command = null;
			try
			{
				return await this.ExecuteCodeAsync(async () =>
				{
					command ??= this.LoadStoredProc("AccessLevelThreatLevels_GetList")
							.WithSqlParam("AccessLevelID", DbType.Int32, AccessLevelID);

					await command.ExecuteStoredProcAsync(async (results) =>
					{
						// The cancellation token is passed both to the row reader and to
						// ExecuteStoredProcAsync, so cancellation can stop either the execution or
						// the reading.
						result = await results.ReadToListAsync<AccessLevelThreatLevel>(ct).ConfigureAwait(false);
					}, CommandBehavior.SingleResult, ct).ConfigureAwait(false);

					this.logger.LogDebug($@"AccessLevelThreatLevels_GetList @AccessLevelID={AccessLevelID}{Environment.NewLine}{result?.ToJson()}");

					// As in the sync version, a missing result becomes an empty list.
					return result ?? new List<AccessLevelThreatLevel>();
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

		public AcknowledgementTemplate AcknowledgementTemplates_Add(AcknowledgementTemplate acknowledgementTemplate)
        {
			IUltraDbCommand command = null;
			try
			{
				return this.ExecuteCode(() =>
				{
					command ??= this.LoadStoredProc("AcknowledgementTemplates_Add")
							.WithSqlParam("Name", DbType.String, acknowledgementTemplate.Name, p => p.Size = 150)
							.WithSqlParam("AlarmAckMessagesID", DbType.Int32, acknowledgementTemplate.AlarmAckMessagesID)
							.WithSqlParam("Priority", DbType.Byte, acknowledgementTemplate.Priority)
							.WithSqlParam("Acknowledgements", DbType.Byte, acknowledgementTemplate.Acknowledgements)
							.WithSqlParam("PrimaryTime", DbType.DateTime, acknowledgementTemplate.PrimaryTime)
							.WithSqlParam("SecondaryTime", DbType.DateTime, acknowledgementTemplate.SecondaryTime)
							.WithSqlParam("ActiveAlarmClear", DbType.Boolean, acknowledgementTemplate.ActiveAlarmClear)
							.WithSqlParam("AutoAlarmClear", DbType.Boolean, acknowledgementTemplate.AutoAlarmClear)
							.WithSqlParam("CommentRequired", DbType.Boolean, acknowledgementTemplate.CommentRequired);

					// The procedure's scalar must come back as a boxed int; null or any other type
					// makes this cast throw, and the catch then handles it. The new ID is written
					// into the caller's own object, which is returned as the same reference.
					acknowledgementTemplate.ID = (int)command.ExecuteScalar();
					this.logger.LogDebug($"AcknowledgementTemplates_Add {acknowledgementTemplate.ToJson()}");

					return acknowledgementTemplate;
				});
			}
			catch (Exception ex)
			{
				throw ExecutionExceptionHelper.ParseException(command, ex, logger);
			}
			finally
			{
				command?.Dispose();
			}
		}

		public async Task<AcknowledgementTemplate> AcknowledgementTemplates_AddAsync(AcknowledgementTemplate acknowledgementTemplate, System.Threading.CancellationToken ct = default)
		{
			IUltraDbCommand command = null;
			try
			{
				return await this.ExecuteCodeAsync(async () =>
				{
					command ??= this.LoadStoredProc("AcknowledgementTemplates_Add")
							.WithSqlParam("Name", DbType.String, acknowledgementTemplate.Name, p => p.Size = 150)
							.WithSqlParam("AlarmAckMessagesID", DbType.Int32, acknowledgementTemplate.AlarmAckMessagesID)
							.WithSqlParam("Priority", DbType.Byte, acknowledgementTemplate.Priority)
							.WithSqlParam("Acknowledgements", DbType.Byte, acknowledgementTemplate.Acknowledgements)
							.WithSqlParam("PrimaryTime", DbType.DateTime, acknowledgementTemplate.PrimaryTime)
							.WithSqlParam("SecondaryTime", DbType.DateTime, acknowledgementTemplate.SecondaryTime)
							.WithSqlParam("ActiveAlarmClear", DbType.Boolean, acknowledgementTemplate.ActiveAlarmClear)
							.WithSqlParam("AutoAlarmClear", DbType.Boolean, acknowledgementTemplate.AutoAlarmClear)
							.WithSqlParam("CommentRequired", DbType.Boolean, acknowledgementTemplate.CommentRequired);

					// Same int cast as the sync add. Awaiting the scalar inside the parentheses
					// unboxes the result object, not the task.
					acknowledgementTemplate.ID = (int)(await command.ExecuteScalarAsync(ct).ConfigureAwait(false));
					this.logger.LogDebug($"AcknowledgementTemplates_Add {acknowledgementTemplate.ToJson()}");

					return acknowledgementTemplate;
				}, ct).ConfigureAwait(false);
			}
			catch (Exception ex)
			{
				// On failure the template's ID has not been set, because the assignment happens
				// only after the scalar returns.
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
	}
}
