/*
 * Exposes stored-procedure calls for card-view log entries and CCTV camera records as synchronous
 * and asynchronous methods on MillenniumNetContext. Each method runs a delegate through
 * ExecutionExceptionHelper.ExecuteCode or ExecuteCodeAsync; inside it, LoadStoredProc and
 * WithSqlParam build an IUltraDbCommand, which is then executed and the call logged at debug
 * level. The command variable sits outside the delegate so that the catch block can hand it to
 * ParseException and the finally block can dispose it. Because of the null check, a command that
 * already exists is reused rather than rebuilt if the delegate is invoked again.
 */
#undef USE_UPDATE_SLICES
#undef USE_GROUP_SLICES
namespace GalleLin.DataProvider
{
	using System.Collections.Generic;

	using System.Data.Common;
	using Microsoft.Data.SqlClient;
	using Microsoft.EntityFrameworkCore;
	using ServerCommon;
	using Interfaces;
	using Extensions;
	using Models.MillenniumNet;
	using Common;
	using Common.Interfaces;

	using System;
	using System.Data;
	using System.Linq.Expressions;
	using System.Threading;
	using System.Threading.Tasks;
	using static GalleLin.Common.Helpers;
	using GalleLin.DataProvider.Interfaces.MillenniumNet;
	using static System.Collections.Specialized.BitVector32;
	using Microsoft.EntityFrameworkCore.Metadata.Internal;

	public partial class MillenniumNetContext : IMillenniumNet
	{
		#region CardsViewLog

		/// <summary>
		/// Sends the cardholder ID, the command ID cast to its integer value, and the name and
		/// tenant strings with fixed parameter sizes of 150, 150, 50 and 1000. Nothing is read back
		/// from the procedure.
		/// </summary>
		public async Task CardsViewLog_AddAsync(CardsViewLog log, CancellationToken ct = default(CancellationToken))
		{
			// Declared before the try so that catch and finally can see it. It stays null if the
			// failure comes before LoadStoredProc returns, so ParseException can receive null
			// here.
			IUltraDbCommand command = null;
			try
			{
				await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
				{
					if (command == null)
					{
						command = this.LoadStoredProc("CardsViewLog_Add")
							.WithSqlParam("CardholderID", DbType.Int32, log.CardholderID)
							.WithSqlParam("CommandID", DbType.Int32, (int)log.CommandID)
							.WithSqlParam("FirstName", DbType.String, log.FirstName, p => p.Size = 150)
							.WithSqlParam("LastName", DbType.String, log.LastName, p => p.Size = 150)
							.WithSqlParam("MiddleName", DbType.String, log.MiddleName, p => p.Size = 50)
							.WithSqlParam("TenantsString", DbType.String, log.TenantsString, p => p.Size = 1000);
					}
					await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
					// Reached only after the procedure runs without throwing, so a failed insert
					// is never logged as added.
					logger.LogDebug("CardsViewLog_Add " + log.ToJson());
				}, ct).ConfigureAwait(false);

			}
			catch (Exception ex)
			{
				// The caller gets the exception that ParseException builds from the command and
				// the original error, not the original exception object.
				throw ExecutionExceptionHelper.ParseException(command, ex, this.logger);
			}
			finally
			{
				// Runs on both success and failure. The async methods use DisposeAsync so that
				// cleanup can also be awaited.
				if (command != null)
					await command.DisposeAsync().ConfigureAwait(false);
			}
		}

		/// <summary>
		/// Blocking counterpart of CardsViewLog_DeleteAsync, built on the same procedure with a
		/// single Guid parameter.
		/// </summary>
		public void CardsViewLog_Delete(Guid ID)
		{
			IUltraDbCommand command = null;
			try
			{
				ExecutionExceptionHelper.ExecuteCode(this, () =>
				{
					if (command == null)
					{
						command = this.LoadStoredProc("CardsViewLog_Delete")
							.WithSqlParam("ID", DbType.Guid, ID);
					}
					command.ExecuteNonQuery();
					logger.LogDebug($"CardsViewLog_Delete @ID={ID}");
				});
			}
			catch (Exception ex)
			{
				throw ExecutionExceptionHelper.ParseException(command, ex, this.logger);
			}
			finally
			{
				// The null-conditional call covers a failure that happened before the command
				// existed.
				command?.Dispose();
			}
		}

		public async Task CardsViewLog_DeleteAsync(Guid ID, CancellationToken ct = default(CancellationToken))
		{
			IUltraDbCommand command = null;
			try
			{
				await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
				{
					if (command == null)
					{
						command = this.LoadStoredProc("CardsViewLog_Delete")
							.WithSqlParam("ID", DbType.Guid, ID);
					}
					await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
					logger.LogDebug($"CardsViewLog_Delete @ID={ID}");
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
		/// Reads the procedure's first result set into a list through a callback, and returns an
		/// empty list rather than null.
		/// </summary>
		public IList<CardsViewLog> CardsViewLog_GetList()
		{
			// Declared outside the delegate because the reader callback assigns it through the
			// closure. It stays null if the callback never runs.
			IList<CardsViewLog> result = null;
			IUltraDbCommand command = null;
			try
			{
				return ExecutionExceptionHelper.ExecuteCode(this, () =>
				{
					if (command == null)
					{
						command = this.LoadStoredProc("CardsViewLog_GetList");
					}
					command.ExecuteStoredProc((handler) =>
					{
						// CommandBehavior.SingleResult tells the reader that only the first result
						// set is needed. ReadToList maps its rows onto CardsViewLog objects.
						result = handler.ReadToList<CardsViewLog>();
					}, CommandBehavior.SingleResult);
					logger.LogDebug($"CardsViewLog_GetList" + Environment.NewLine + result.ToJson());
					// If no list was assigned, callers get a new empty list, so they can enumerate
					// the result without checking for null.
					return result ?? new List<CardsViewLog>();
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
		/// Same flow as CardsViewLog_GetList. The token is passed to both the helper and
		/// ExecuteStoredProcAsync.
		/// </summary>
		public async Task<IList<CardsViewLog>> CardsViewLog_GetListAsync(CancellationToken ct = default(CancellationToken))
		{
			IList<CardsViewLog> result = null;
			IUltraDbCommand command = null;
			try
			{
				return await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
				{
					if (command == null)
					{
						command = this.LoadStoredProc("CardsViewLog_GetList");
					}
					await command.ExecuteStoredProcAsync((handler) =>
					{
						result = handler.ReadToList<CardsViewLog>();
					}, CommandBehavior.SingleResult, ct).ConfigureAwait(false);
					logger.LogDebug($"CardsViewLog_GetList" + Environment.NewLine + result.ToJson());
					return result ?? new List<CardsViewLog>();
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

		#endregion

		#region CCTV Cameras

		/// <summary>
		/// Inserts the camera and returns the same instance with its ID overwritten. The caller's
		/// object is changed, not copied.
		/// </summary>
		public CCTVCamera CCTVCameras_Add(CCTVCamera camera)
		{
			IUltraDbCommand command = null;
			try
			{
				return ExecutionExceptionHelper.ExecuteCode(this, () => { 
					// The new row's ID comes back as the procedure's single value.
					command ??= this.LoadStoredProc("CCTVCameras_Add")
						.WithSqlParam("Name", DbType.String, camera.Name, param => param.Size = 150)
						.WithSqlParam("Description", DbType.String, camera.Description, param => param.Size = 150)
						.WithSqlParam("CCTVType", DbType.Int32, (int)camera.CCTVType)
						.WithSqlParam("TenantID", DbType.Int32, camera.TenantID)
						.WithSqlParam("Extra", DbType.String, camera.Extra)
						.WithSqlParam("DoorID", DbType.Int32, camera.DoorID)
						.WithSqlParam("DoorObjectTypeID", DbType.Int16, camera.DoorObjectTypeID.HasValue ? (int)camera.DoorObjectTypeID : null);
					// Convert.ToInt32 turns whatever numeric type the scalar comes back as into an
					// int; a decimal 42, for example, becomes 42. A null scalar gives 0.
					camera.ID = Convert.ToInt32(command.ExecuteScalar());
					logger.LogDebug($"CCTVCameras_Add {camera.ToJson()}");
					return camera; });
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
		/// Async version of CCTVCameras_Add. It mutates and returns the passed camera the same way.
		/// </summary>
		public async Task<CCTVCamera> CCTVCameras_AddAsync(CCTVCamera camera, CancellationToken ct = default(CancellationToken))
		{
			IUltraDbCommand command = null;
			try
			{
				return await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
				{
					// The ??= assignment does the same job as the explicit null check in the other
					// methods. DoorObjectTypeID is sent as null when the camera has no value for
					// it.
					command ??= this.LoadStoredProc("CCTVCameras_Add")
						.WithSqlParam("Name", DbType.String, camera.Name, param => param.Size = 150)
						.WithSqlParam("Description", DbType.String, camera.Description, param => param.Size = 150)
						.WithSqlParam("CCTVType", DbType.Int32, (int)camera.CCTVType)
						.WithSqlParam("TenantID", DbType.Int32, camera.TenantID)
						.WithSqlParam("Extra", DbType.String, camera.Extra)
						.WithSqlParam("DoorID", DbType.Int32, camera.DoorID)
						.WithSqlParam("DoorObjectTypeID", DbType.Int16, camera.DoorObjectTypeID.HasValue ? (int)camera.DoorObjectTypeID : null);
					// The awaited scalar goes through the same Convert.ToInt32 as in the
					// synchronous version, so a null scalar gives 0 here too.
					camera.ID = Convert.ToInt32(await command.ExecuteScalarAsync(ct).ConfigureAwait(false));
					logger.LogDebug($"CCTVCameras_Add {camera.ToJson()}");
					return camera;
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
		/// Deletes by integer ID. Apart from the key type, it follows the same pattern as
		/// CardsViewLog_Delete.
		/// </summary>
		public void CCTVCameras_Delete(int ID)
		{
			IUltraDbCommand command = null;
			try
			{
				ExecutionExceptionHelper.ExecuteCode(this, () =>
				{
					if (command == null)
					{
						command = this.LoadStoredProc("CCTVCameras_Delete")
							.WithSqlParam("ID", DbType.Int32, ID);
					}
					command.ExecuteNonQuery();
					logger.LogDebug($"CCTVCameras_Delete @ID={ID}");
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
		/// Async delete. The token reaches both the helper and ExecuteNonQueryAsync.
		/// </summary>
		public async Task CCTVCameras_DeleteAsync(int ID, CancellationToken ct = default(CancellationToken))
		{
			IUltraDbCommand command = null;
			try
			{
				await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
				{
					if (command == null)
					{
						command = this.LoadStoredProc("CCTVCameras_Delete")
							.WithSqlParam("ID", DbType.Int32, ID);
					}
					await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
					logger.LogDebug($"CCTVCameras_Delete @ID={ID}");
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
		/// Each filter that is left null is passed to the procedure as a null parameter. How the
		/// procedure treats those nulls is decided on the database side.
		/// </summary>
		public IList<CCTVCamera> CCTVCameras_GetList(int? ID = null, int? OperatorID = null, CCTVType? CCTVType = null)
		{
			IList<CCTVCamera> result = null;
			IUltraDbCommand command = null;
			try
			{
				return ExecutionExceptionHelper.ExecuteCode(this, () =>
				{
					if (command == null)
					{
						// The nullable enum is cast to int? so that an unset filter stays null,
						// while a set value is sent as its underlying integer.
						command = this.LoadStoredProc("CCTVCameras_GetList")
							.WithSqlParam("ID", DbType.Int32, ID)
							.WithSqlParam("OperatorID", DbType.Int32, OperatorID)
							.WithSqlParam("CCTVType", DbType.Int32, (int?)CCTVType);
					}
					command.ExecuteStoredProc((handler) =>
					{
						result = handler.ReadToList<CCTVCamera>();
					}, CommandBehavior.SingleResult);
					logger.LogDebug($"CCTVCameras_GetList" + Environment.NewLine + result.ToJson());
					// Gives an empty list instead of null when the reader callback did not assign
					// a result.
					return result ?? new List<CCTVCamera>();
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
		/// Asynchronous form of CCTVCameras_GetList, with the same filters, the same single-result
		/// read and the same empty-list fallback.
		/// </summary>
		public async Task<IList<CCTVCamera>> CCTVCameras_GetListAsync(int? ID = null, int? OperatorID = null, CCTVType? CCTVType = null, CancellationToken ct = default(CancellationToken))
		{
			IList<CCTVCamera> result = null;
			IUltraDbCommand command = null;
			try
			{
				return await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
				{
					if (command == null)
					{
						command = this.LoadStoredProc("CCTVCameras_GetList")
							.WithSqlParam("ID", DbType.Int32, ID)
							.WithSqlParam("OperatorID", DbType.Int32, OperatorID)
							.WithSqlParam("CCTVType", DbType.Int32, (int?)CCTVType);
					}
					// The token is forwarded here so that the read itself can be cancelled, not
					// only the helper.
					await command.ExecuteStoredProcAsync((handler) =>
					{
						result = handler.ReadToList<CCTVCamera>();
					}, CommandBehavior.SingleResult, ct).ConfigureAwait(false);
					logger.LogDebug($"CCTVCameras_GetList" + Environment.NewLine + result.ToJson());
					return result ?? new List<CCTVCamera>();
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

		#endregion
	}
}
