/*
 * Wraps three stored procedures, for mag card field definitions and readers, in synchronous and
 * asynchronous pairs that all follow one pattern. Each method builds a parameterized command with
 * LoadStoredProc and WithSqlParam inside an ExecutionExceptionHelper call, runs it and then writes
 * a debug log line. Any exception is handed to ParseException together with the command, and the
 * result is rethrown. The command is disposed in finally whether or not it ran.
 */
using System;
using System.Data;
using System.Threading;
using System.Threading.Tasks;
using System.Threading.Tasks.Dataflow;
using Microsoft.EntityFrameworkCore;
using GalleLin.Common.Extensions;
using GalleLin.Common.Interfaces;
using GalleLin.DataProvider.Extensions;
using GalleLin.DataProvider.Interfaces;
using GalleLin.DataProvider.Interfaces.MillenniumNet;
using GalleLin.DataProvider.Models.GuardTour;
using GalleLin.DataProvider.Helpers;
using System.Data.Common;
using GalleLin.APIMobile.Models;
using GalleLin.Common;
using GalleLin.Common.Models;
using GalleLin.Common.Settings;
using GalleLin.DataProvider.Models;
using GalleLin.DataProvider.Models.MillenniumNet;
using Microsoft.Data.SqlClient;
using Npgsql;
using NpgsqlTypes;
using static ServerCommon.GlobalCommands;


namespace GalleLin.DataProvider
{
    public partial class MillenniumNetContext
	    : DbContext, IMillenniumNet
    {
		/// <summary>
		/// Sends every property of the field to AssaAbloyMagCardFields_Update. Name and Description
		/// go as strings sized 150, while OffsetPosition, Length and Fields go as bytes.
		/// </summary>
		public void AssaAbloyMagCardFields_Update(AssaAbloyMagCardField field)
		{
			// Declared outside try so that catch can pass it to ParseException and finally can
			// dispose it. It is still null if the failure comes before the stored procedure is
			// loaded.
			IUltraDbCommand command = null;
			try
			{
				ExecutionExceptionHelper.ExecuteCode(this,
				() =>
				{
					// Because of ??=, the command is built only while it is null. If the helper
					// runs the lambda again, that run reuses the same command and parameters.
					command ??=
						this.LoadStoredProc("AssaAbloyMagCardFields_Update")
							.WithSqlParam("ID", DbType.Int32, field.ID)
							.WithSqlParam("Name", DbType.String, field.Name, p => p.Size = 150)
							.WithSqlParam("Description", DbType.String, field.Description, p => p.Size = 150)
							.WithSqlParam("IsEnabled", DbType.Boolean, field.IsEnabled)
							.WithSqlParam("OffsetPosition", DbType.Byte, field.OffsetPosition)
							.WithSqlParam("Length", DbType.Byte, field.Length)
							.WithSqlParam("IncludeSeparator", DbType.Boolean, field.IncludeSeparator)
							.WithSqlParam("Fields", DbType.Byte, field.Fields);

					command.ExecuteNonQuery();
					// Logged only after the call returns, so a failed update writes no debug line
					// here.
					this.logger.LogDebug($"AssaAbloyMagCardFields_Update {field.ToJson()}");});
			}
			catch (Exception ex)
			{
				// The exception thrown is whatever ParseException builds from the command and the
				// original exception.
				throw ExecutionExceptionHelper.ParseException(command, ex, this.logger);
			}
			finally
			{
				command?.Dispose();
			}
		}
		
		/// <summary>
		/// The same update as above. The token goes both to the helper and to ExecuteNonQueryAsync.
		/// </summary>
		public async Task AssaAbloyMagCardFields_UpdateAsync(AssaAbloyMagCardField field, CancellationToken ct = new CancellationToken())
		{
			IUltraDbCommand command = null;
			try
			{
				await ExecutionExceptionHelper.ExecuteCodeAsync(this,
				async () =>
				{
					command ??=
						this.LoadStoredProc("AssaAbloyMagCardFields_Update")
							.WithSqlParam("ID", DbType.Int32, field.ID)
							.WithSqlParam("Name", DbType.String, field.Name, p => p.Size = 150)
							.WithSqlParam("Description", DbType.String, field.Description, p => p.Size = 150)
							.WithSqlParam("IsEnabled", DbType.Boolean, field.IsEnabled)
							.WithSqlParam("OffsetPosition", DbType.Byte, field.OffsetPosition)
							.WithSqlParam("Length", DbType.Byte, field.Length)
							.WithSqlParam("IncludeSeparator", DbType.Boolean, field.IncludeSeparator)
							.WithSqlParam("Fields", DbType.Byte, field.Fields);

					await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
					this.logger.LogDebug($"AssaAbloyMagCardFields_Update {field.ToJson()}");
				}, ct).ConfigureAwait(false);
			}
			catch (Exception ex)
			{
				throw ExecutionExceptionHelper.ParseException(command, ex, this.logger);
			}
			finally
			{
				// Awaits DisposeAsync only when a command was actually created.
				if (command != null)
					await command.DisposeAsync().ConfigureAwait(false);
			}
		}

		/// <summary>
		/// Returns true only when the stored procedure's scalar converts to exactly 1. For example,
		/// 1 gives true, while 0 or 2 gives false. ID is optional and is sent as given.
		/// </summary>
		public bool AssaAbloyMagCardFields_ValidateName(string Name, int? ID = null)
		{
			IUltraDbCommand command = null;
			try
			{
				return ExecutionExceptionHelper.ExecuteCode(this,
				() =>
				{
					command ??= 
						this
						.LoadStoredProc("AssaAbloyMagCardFields_ValidateName")
						.WithSqlParam("ID", DbType.Int32, ID)
						.WithSqlParam("Name", DbType.String, Name, p => p.Size = 150)
						;

					// Convert.ToInt32 turns a null scalar into 0, so no row gives false. A DBNull
					// or non-numeric value throws instead and reaches the catch below.
					var returnVal = 1 == Convert.ToInt32(command.ExecuteScalar());

					this.logger.LogDebug($"AssaAbloyMagCardFields_ValidateName @Name={Name} @ID={ID} {returnVal}");
					return returnVal;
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
		/// The async form of the name check, with the same 1-means-true rule.
		/// </summary>
		public async Task<bool> AssaAbloyMagCardFields_ValidateNameAsync(string Name, int? ID = null, CancellationToken ct = new CancellationToken())
		{
			IUltraDbCommand command = null;
			try
			{
				return await ExecutionExceptionHelper.ExecuteCodeAsync(this,
				async () =>
				{
					command ??= 
						this
						.LoadStoredProc("AssaAbloyMagCardFields_ValidateName")
						.WithSqlParam("ID", DbType.Int32, ID)
						.WithSqlParam("Name", DbType.String, Name, p => p.Size = 150)
						;

					// The awaited scalar is converted exactly as in the synchronous version.
					bool returnVal = 1 == Convert.ToInt32(await command.ExecuteScalarAsync(ct).ConfigureAwait(false));

					this.logger.LogDebug($"AssaAbloyMagCardFields_ValidateName @Name={Name} @ID={ID} {returnVal}");
					return returnVal;
				}, ct).ConfigureAwait(false);
			}
			catch (Exception ex)
			{
				throw ExecutionExceptionHelper.ParseException(command, ex, this.logger);
			}
			finally
			{
				if (command != null)
					await command.DisposeAsync().ConfigureAwait(false);
			}
		}

		/// <summary>
		/// Deletes a reader by ID through AssaAbloyReaders_Delete and returns nothing. The affected
		/// row count is not checked, so an unknown ID does not fail here.
		/// </summary>
		public void AssaAbloyReaders_Delete(int ID)
		{
			IUltraDbCommand command = null;
			try
			{
				ExecutionExceptionHelper.ExecuteCode(this,
				() =>
				{
					command ??= 
						this
							.LoadStoredProc("AssaAbloyReaders_Delete")
							.WithSqlParam("ID", DbType.Int32, ID);
					
					command.ExecuteNonQuery();
					// Logs the ID only after the delete has executed.
					this.logger.LogDebug($"AssaAbloyReaders_Delete @ID={ID}");});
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
		/// The async twin of the reader delete. Cancellation through ct reaches both the helper and
		/// the command.
		/// </summary>
		public async Task AssaAbloyReaders_DeleteAsync(int ID, CancellationToken ct = new CancellationToken())
		{
			IUltraDbCommand command = null;
			try
			{
				await ExecutionExceptionHelper.ExecuteCodeAsync(this,
				async () =>
				{
					command ??=
						this
							.LoadStoredProc("AssaAbloyReaders_Delete")
							.WithSqlParam("ID", DbType.Int32, ID);

					await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
					this.logger.LogDebug($"AssaAbloyReaders_Delete @ID={ID}");
				}, ct).ConfigureAwait(false);
			}
			catch (Exception ex)
			{
				throw ExecutionExceptionHelper.ParseException(command, ex, this.logger);
			}
			finally
			{
				// Disposal here mirrors the update path, so a command that was never built is
				// skipped.
				if (command != null)
					await command.DisposeAsync().ConfigureAwait(false);
			}
		}
	}
}
