/*
 * Wraps stored procedures for doors and encoders as methods on the context. Each method builds a
 * command with LoadStoredProc and WithSqlParam, then runs it through
 * ExecutionExceptionHelper.ExecuteCode or ExecuteCodeAsync. Any exception is converted by
 * ParseException, and the command is disposed in a finally block. Reads come in sync and async
 * pairs that share a procedure name and parameters, and they log their inputs and result at debug
 * level. List reads return an empty list instead of null.
 */
using System;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.DataProvider.Extensions;
using GalleLin.DataProvider.Interfaces;
using GalleLin.DataProvider.Models.MillenniumNet;
using Microsoft.EntityFrameworkCore;
using System.Collections.Generic;
using System.Data;
using System.Threading.Tasks;
using System.Threading;
using System.Text.Json;

namespace GalleLin.DataProvider
{
	/// <summary>
	/// Creates the database context.
	/// </summary>
	public partial class MillenniumNetContext
	{
		/// <summary>
		/// Executes the Db Method SaltoDoors_Update
		/// </summary>
		public async Task SaltoDoors_UpdateAsync(SaltoDoor door, CancellationToken ct = default)
		{
			// Declared outside the try so that catch can hand it to ParseException and finally can
			// dispose it. It stays null if the failure happens before LoadStoredProc returns.
			IUltraDbCommand command = null;

			try
			{
				await ExecutionExceptionHelper.ExecuteCodeAsync(this, async delegate
				{
					// Null properties are sent as DBNull.Value because ADO.NET treats a parameter
					// whose Value is null as not supplied rather than as SQL NULL.
					command = this.LoadStoredProc("SaltoDoors_Update")
					.WithSqlParam("tenantID", (object)door.TenantID ?? DBNull.Value)
					.WithSqlParam("ID", door.ID)
					.WithSqlParam("dataHash", (object)door.DataHash ?? DBNull.Value)
					.WithSqlParam("Name", (object)door.Name ?? DBNull.Value)
					.WithSqlParam("Description", (object)door.Description ?? DBNull.Value)
					.WithSqlParam("locationCode", (object)door.LocationCode ?? DBNull.Value)
					.WithSqlParam("roomID", (object)door.RoomID ?? DBNull.Value)
					.WithSqlParam("cylinderType", (object)door.CylinderType ?? DBNull.Value);

					// No row count or output is read, so the caller learns of failure only through
					// an exception.
					await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
				}, ct).ConfigureAwait(false);
			}
			catch (Exception e)
			{
				// ParseException builds the exception that is thrown here. The command it receives
				// may still be null.
				throw ExecutionExceptionHelper.ParseException(command, e, logger);
			}
			finally
			{
				if (command != null)
				{
					// Runs on success and on failure, after the exception has already been parsed
					// with the live command.
					await command.DisposeAsync().ConfigureAwait(false);
				}
			}
		}

		/// <summary>
		/// Executes the Db Method SaltoDoors_ValidateName
		/// </summary>
		public bool SaltoDoors_ValidateName(string Name, int? ID = null)
		{
			IUltraDbCommand command = null;

			try
			{
				return ExecutionExceptionHelper.ExecuteCode(this, delegate
				{
					// If the helper runs the delegate again, the command and its parameters are
					// reused instead of being rebuilt.
					if (command == null)
					{
						// ID has an explicit Int32 type, so a null ID still yields a typed
						// parameter. Name is declared with size 150.
						command = this.LoadStoredProc("SaltoDoors_ValidateName")
						.WithSqlParam("ID", DbType.Int32, ID)
						.WithSqlParam("Name", DbType.String, Name, p => p.Size = 150);
					}

					// True only when the scalar converts to exactly 1, so 0 or 2 give false. A
					// null scalar, as when no row comes back, converts to 0 and gives false. A
					// DBNull scalar makes Convert.ToInt32 throw.
					var _result_4db55bd9551740f09b76c811cafa825a = 1 == Convert.ToInt32(command.ExecuteScalar());
					logger.LogDebug($"SaltoDoors_ValidateName @Name={Name} @ID={ID} {_result_4db55bd9551740f09b76c811cafa825a}");
					return _result_4db55bd9551740f09b76c811cafa825a;
				});
			}
			catch (Exception e)
			{
				// The command passed here may be null if LoadStoredProc itself failed.
				throw ExecutionExceptionHelper.ParseException(command, e, logger);
			}
			finally
			{
				// Disposal happens after the return value has been computed inside the delegate.
				command?.Dispose();
			}
		}

		/// <summary>
		/// Executes the Db Method SaltoDoors_ValidateName
		/// </summary>
		public async Task<bool> SaltoDoors_ValidateNameAsync(string Name, int? ID = null, CancellationToken ct = default)
		{
			IUltraDbCommand command = null;

			try
			{
				return await ExecutionExceptionHelper.ExecuteCodeAsync(this, async delegate
				{
					if (command == null)
					{
						command = this.LoadStoredProc("SaltoDoors_ValidateName")
						.WithSqlParam("ID", DbType.Int32, ID)
						.WithSqlParam("Name", DbType.String, Name, p => p.Size = 150);
					}

					// The token reaches both the helper and the scalar call, so cancellation can
					// stop either the wrapper or the query.
					var _result_4db55bd9551740f09b76c811cafa825a = 1 == Convert.ToInt32(await command.ExecuteScalarAsync(ct).ConfigureAwait(false));
					logger.LogDebug($"SaltoDoors_ValidateName @Name={Name} @ID={ID} {_result_4db55bd9551740f09b76c811cafa825a}");
					return _result_4db55bd9551740f09b76c811cafa825a;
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
		/// Executes the Db Method SaltoDoors_GetGroupList
		/// </summary>
		public IList<SaltoDoorGroupList> SaltoDoors_GetGroupList(int? ID = null, int? ControllerID = null)
		{
			// Kept outside the delegate because the reader callback assigns it from inside a
			// lambda.
			IList<SaltoDoorGroupList> result = null;
			IUltraDbCommand command = null;

			try
			{
				return ExecutionExceptionHelper.ExecuteCode(this, delegate
				{
					if (command == null)
					{
						command = this.LoadStoredProc("SaltoDoors_GetGroupList")
						.WithSqlParam("ID", DbType.Int32, ID)
						.WithSqlParam("ControllerID", DbType.Int32, ControllerID);
					}

					// SingleResult asks for only the first result set. The handler maps its rows
					// into the list.
					command.ExecuteStoredProc((handler) =>
					{
						result = handler.ReadToList<SaltoDoorGroupList>();
					}, CommandBehavior.SingleResult);

					logger.LogDebug($"SaltoDoors_GetGroupList @ID={ID}, @ControllerID={ControllerID}{Environment.NewLine}{result?.ToJson()}");
					// A null result, which happens if the callback never assigned it, becomes an
					// empty list. In that case the log line above shows nothing after the newline.
					return result ?? new List<SaltoDoorGroupList>();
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
		/// Executes the Db Method SaltoDoors_GetGroupList
		/// </summary>
		public async Task<IList<SaltoDoorGroupList>> SaltoDoors_GetGroupListAsync(int? ID = null, int? ControllerID = null, CancellationToken ct = default)
		{
			IList<SaltoDoorGroupList> result = null;
			IUltraDbCommand command = null;

			try
			{
				// Same flow as the sync version, with the token passed to the helper and to the
				// reader.
				return await ExecutionExceptionHelper.ExecuteCodeAsync(this, async delegate
				{
					if (command == null)
					{
						command = this.LoadStoredProc("SaltoDoors_GetGroupList")
						.WithSqlParam("ID", DbType.Int32, ID)
						.WithSqlParam("ControllerID", DbType.Int32, ControllerID);
					}

					await command.ExecuteStoredProcAsync((handler) =>
					{
						result = handler.ReadToList<SaltoDoorGroupList>();
					}, CommandBehavior.SingleResult, ct).ConfigureAwait(false);

					logger.LogDebug($"SaltoDoors_GetGroupList @ID={ID}, @ControllerID={ControllerID}{Environment.NewLine}{result?.ToJson()}");
					// Callers get an empty list, not null, when no list was produced.
					return result ?? new List<SaltoDoorGroupList>();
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
		/// Executes the Db Method SaltoEncoders_GetList
		/// </summary>
		public IList<SaltoEncoder> SaltoEncoders_GetList(int? ControllerID = null, int? ID = null, int? OperatorID = null)
		{
			IList<SaltoEncoder> result = null;
			IUltraDbCommand command = null;

			try
			{
				return ExecutionExceptionHelper.ExecuteCode(this, delegate
				{
					if (command == null)
					{
						// Parameters are bound by name in the order ControllerID, ID, OperatorID,
						// while the log line prints OperatorID first.
						command = this.LoadStoredProc("SaltoEncoders_GetList")
						.WithSqlParam("ControllerID", DbType.Int32, ControllerID)
						.WithSqlParam("ID", DbType.Int32, ID)
						.WithSqlParam("OperatorID", DbType.Int32, OperatorID);
					}

					command.ExecuteStoredProc((handler) =>
					{
						// This runs only if ExecuteStoredProc invokes the callback. Otherwise
						// result keeps its null start value.
						result = handler.ReadToList<SaltoEncoder>();
					}, CommandBehavior.SingleResult);

					logger.LogDebug($"SaltoEncoders_GetList @OperatorID={OperatorID}, @ControllerID={ControllerID}, @ID={ID}{Environment.NewLine}{result?.ToJson()}");
					// For example, when the callback never runs, result stays null and the caller
					// receives a new empty list.
					return result ?? new List<SaltoEncoder>();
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
		/// Executes the Db Method SaltoEncoders_GetList
		/// </summary>
		public async Task<IList<SaltoEncoder>> SaltoEncoders_GetListAsync(int? ControllerID = null, int? ID = null, int? OperatorID = null, CancellationToken ct = default)
		{
			IList<SaltoEncoder> result = null;
			IUltraDbCommand command = null;

			try
			{
				return await ExecutionExceptionHelper.ExecuteCodeAsync(this, async delegate
				{
					if (command == null)
					{
						command = this.LoadStoredProc("SaltoEncoders_GetList")
						.WithSqlParam("ControllerID", DbType.Int32, ControllerID)
						.WithSqlParam("ID", DbType.Int32, ID)
						.WithSqlParam("OperatorID", DbType.Int32, OperatorID);
					}

					// CommandBehavior.SingleResult limits reading to the first result set, as in
					// the sync version.
					await command.ExecuteStoredProcAsync((handler) =>
					{
						result = handler.ReadToList<SaltoEncoder>();
					}, CommandBehavior.SingleResult, ct).ConfigureAwait(false);

					logger.LogDebug($"SaltoEncoders_GetList @OperatorID={OperatorID}, @ControllerID={ControllerID}, @ID={ID}{Environment.NewLine}{result?.ToJson()}");
					return result ?? new List<SaltoEncoder>();
				}, ct).ConfigureAwait(false);
			}
			catch (Exception e)
			{
				// ParseException receives the command, which may be null, together with the
				// logger.
				throw ExecutionExceptionHelper.ParseException(command, e, logger);
			}
			finally
			{
				if (command != null)
				{
					// Awaited disposal runs after the list has been returned from the delegate.
					await command.DisposeAsync().ConfigureAwait(false);
				}
			}
		}
	}
}
