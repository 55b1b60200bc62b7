/*
 * Calls database stored procedures to check Mercury controller names, list controller types, and
 * add, check, delete and read Mercury device map rows. Every method follows one pattern: it
 * declares a command outside a try block and builds it from LoadStoredProc and WithSqlParam inside
 * a delegate. That delegate runs through ExecutionExceptionHelper.ExecuteCode or ExecuteCodeAsync,
 * then the call's input or output is logged at debug level. Any exception is rethrown through
 * ParseException together with the command, and finally disposes the command if one was built.
 * Sync and async methods come in pairs with the same procedure and parameters, so a change to one
 * needs the same change to its twin.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading;
using System.Threading.Tasks;
using GalleLin.DataProvider.Extensions;
using GalleLin.DataProvider.Interfaces;
using GalleLin.DataProvider.Interfaces.MillenniumNet;
using GalleLin.DataProvider.Models.MillenniumNet;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.Common.Mercury;

namespace GalleLin.DataProvider
{
	public partial class MillenniumNetContext
	{
		#region MercuryControllers

		/// <summary>
		/// Returns true only when the procedure's scalar converts to exactly 1; for example 1 gives
		/// true, while 0 or 2 gives false. A null scalar converts to 0 and also gives false. ID is
		/// optional and is sent as given, so a null ID goes to the procedure unchanged. Name is
		/// sent with a parameter size of 150.
		/// </summary>
		public bool MercuryControllers_ValidateName(string Name, Int32? ID = null)
		{
			// The command lives outside the try so that catch can pass it to ParseException and
			// finally can dispose it. It stays null if the failure happens before the command is
			// built, which is why both places allow for null.
			IUltraDbCommand command = null;
			try
			{
				return ExecutionExceptionHelper.ExecuteCode(this, () =>
				{
					// Because of ??=, if the delegate runs again the command already built is
					// reused instead of being built a second time.
					command ??= this
						.LoadStoredProc("MercuryControllers_ValidateName")
						.WithSqlParam("ID", ID)
						.WithSqlParam("Name", p => p.Size = 150, Name)
						;

					bool c = 1 == Convert.ToInt32(command.ExecuteScalar());

					logger.LogDebug($"MercuryControllers_ValidateName @Name={Name} @ID={ID} {c}");
					return c;
				});

			}
			catch (Exception e) { throw ExecutionExceptionHelper.ParseException(command, e, logger); }
			finally { command?.Dispose(); }
		}

		/// <summary>
		/// Async twin of MercuryControllers_ValidateName with the same 1-means-true rule. The token
		/// goes to both ExecuteCodeAsync and ExecuteScalarAsync, so cancellation can stop the call
		/// in either place.
		/// </summary>
		public async Task<bool> MercuryControllers_ValidateNameAsync(string Name, Int32? ID = null, CancellationToken ct = default)
		{
			IUltraDbCommand command = null;
			try
			{
				return await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
				{
					command ??= this
						.LoadStoredProc("MercuryControllers_ValidateName")
						.WithSqlParam("ID", ID)
						.WithSqlParam("Name", p => p.Size = 150, Name)
						;

					bool c = 1 == Convert.ToInt32(await command.ExecuteScalarAsync(ct).ConfigureAwait(false));

					logger.LogDebug($"MercuryControllers_ValidateName @Name={Name} @ID={ID} {c}");
					return c;
				}, ct).ConfigureAwait(false);

			}
			catch (Exception e) { throw ExecutionExceptionHelper.ParseException(command, e, logger); }
			finally
			{
				// DisposeAsync is awaited in finally only when the delegate got far enough to
				// build a command.
				if (command != null)
					await command.DisposeAsync().ConfigureAwait(false);
			}
		}


		#endregion MercuryControllers

		#region MercuryControllerTypes

		/// <summary>
		/// The rows are read in a callback that assigns the captured result variable. The value is
		/// then logged as JSON and returned after the command has run.
		/// </summary>
		public IList<MercuryControllerType> MercuryControllerTypes_GetList()
		{
			IList<MercuryControllerType> result = null;
			IUltraDbCommand command = null;
			try
			{
				return ExecutionExceptionHelper.ExecuteCode(this, () =>
				{
					command ??= this
						.LoadStoredProc("MercuryControllerTypes_GetList");

					// SingleResult tells the reader that only one result set is expected from this
					// procedure.
					command.ExecuteStoredProc(h =>
					{
						result = h.ReadToList<MercuryControllerType>();
					}, CommandBehavior.SingleResult);

					logger.LogDebug($@"MercuryControllerTypes_GetList{Environment.NewLine}{result?.ToJson()}");
					// Callers never receive null: if the callback did not assign a list, an empty
					// one is returned instead.
					return result ?? new List<MercuryControllerType>();
				});
			}
			catch (Exception e) { throw ExecutionExceptionHelper.ParseException(command, e, logger); }
			finally { command?.Dispose(); }
		}

		/// <summary>
		/// Async twin of MercuryControllerTypes_GetList, which reads rows with ReadToListAsync and
		/// falls back to the same empty list.
		/// </summary>
		public async Task<IList<MercuryControllerType>> MercuryControllerTypes_GetListAsync(CancellationToken ct = default)
		{
			IList<MercuryControllerType> result = null;
			IUltraDbCommand command = null;
			try
			{
				return await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
				{
					command ??= this
						.LoadStoredProc("MercuryControllerTypes_GetList");

					await command.ExecuteStoredProcAsync(async h =>
					{
						result = await h.ReadToListAsync<MercuryControllerType>();
					}, ct: ct, commandBehaviour: CommandBehavior.SingleResult);

					logger.LogDebug($@"MercuryControllerTypes_GetList{Environment.NewLine}{result?.ToJson()}");
					return result ?? new List<MercuryControllerType>();
				}, ct).ConfigureAwait(false);
			}
			catch (Exception e) { throw ExecutionExceptionHelper.ParseException(command, e, logger); }
			finally
			{
				if (command != null)
					await command.DisposeAsync().ConfigureAwait(false);
			}
		}


		#endregion MercuryControllerTypes

		#region MercuryDeviceMap

		/// <summary>
		/// Sends every device map property as its own parameter; DeviceType is given an explicit
		/// Int32 DbType and Name a size of 150. The procedure's return value is read in the
		/// callback, and the method itself returns nothing.
		/// </summary>
		public void MercuryDeviceMap_Add(MercuryDeviceMap deviceMap)
        {
			IUltraDbCommand command = null;
			try
			{
				ExecutionExceptionHelper.ExecuteCode(this, () =>
				{
					// The properties are read while the command is being built, so a null
					// deviceMap throws here and reaches the catch before anything is logged.
					command ??= this
						.LoadStoredProc("MercuryDeviceMap_Add")
						.WithSqlParam("DeviceType", (value) => value.DbType = DbType.Int32, deviceMap.DeviceType)
						.WithSqlParam("DevID", deviceMap.DevID)
						.WithSqlParam("ControllerID", deviceMap.ControllerID)
						.WithSqlParam("OutputID", deviceMap.OutputID)
						.WithSqlParam("InputID", deviceMap.InputID)
						.WithSqlParam("ReaderID", deviceMap.ReaderID)
						.WithSqlParam("DataID", deviceMap.DataID)
						.WithSqlParam("Name", p => p.Size = 150, deviceMap.Name)
						.WithSqlParam("DeviceOrder", deviceMap.DeviceOrder)
						.WithSqlParam("ObjectID", deviceMap.ObjectID)
						.WithSqlParam("DeviceNumber", deviceMap.DeviceNumber)
						.WithSqlParam("MRModelID", deviceMap.MRModelID)
						.WithSqlParam("Channel", deviceMap.Channel)
						.WithSqlParam("Sio", deviceMap.Sio)
						.WithSqlParam("Number", deviceMap.Number)
						;

					command.ExecuteStoredProc(h => h.GetReturnValue());
					// The log line is written only after the procedure has run without throwing.
					logger.LogDebug($@"MercuryDeviceMap_Add{Environment.NewLine}{deviceMap?.ToJson()}");
				});
			}
			catch (Exception e) { throw ExecutionExceptionHelper.ParseException(command, e, logger); }
			finally { command?.Dispose(); }
		}
		/// <summary>
		/// Async twin of MercuryDeviceMap_Add; its parameter list must match the sync version one
		/// for one.
		/// </summary>
		public async Task MercuryDeviceMap_AddAsync(MercuryDeviceMap deviceMap, CancellationToken ct = default)
		{
			IUltraDbCommand command = null;
			try
			{
				await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
				{
					command ??= this
						.LoadStoredProc("MercuryDeviceMap_Add")
						.WithSqlParam("DeviceType", (value) => value.DbType = DbType.Int32, deviceMap.DeviceType)
						.WithSqlParam("DevID", deviceMap.DevID)
						.WithSqlParam("ControllerID", deviceMap.ControllerID)
						.WithSqlParam("OutputID", deviceMap.OutputID)
						.WithSqlParam("InputID", deviceMap.InputID)
						.WithSqlParam("ReaderID", deviceMap.ReaderID)
						.WithSqlParam("DataID", deviceMap.DataID)
						.WithSqlParam("Name", p => p.Size = 150, deviceMap.Name)
						.WithSqlParam("DeviceOrder", deviceMap.DeviceOrder)
						.WithSqlParam("ObjectID", deviceMap.ObjectID)
						.WithSqlParam("DeviceNumber", deviceMap.DeviceNumber)
						.WithSqlParam("MRModelID", deviceMap.MRModelID)
						.WithSqlParam("Channel", deviceMap.Channel)
						.WithSqlParam("Sio", deviceMap.Sio)
						.WithSqlParam("Number", deviceMap.Number)
						;

					await command.ExecuteStoredProcAsync(async h => await h.GetReturnValueAsync(),ct: ct);
					logger.LogDebug($@"MercuryDeviceMap_AddAsync{Environment.NewLine}{deviceMap?.ToJson()}");
				},ct).ConfigureAwait(false);
			}
			catch (Exception e) { throw ExecutionExceptionHelper.ParseException(command, e, logger); }
			finally {
				if (command != null)
					await command.DisposeAsync().ConfigureAwait(false);
			}
		}

		/// <summary>
		/// Only ControllerID from the device map is sent to the procedure. The other fields of the
		/// map appear only in the debug log.
		/// </summary>
		public void MercuryDeviceMap_CheckComplete(MercuryDeviceMap deviceMap)
        {
			IUltraDbCommand command = null;
			try
			{
				ExecutionExceptionHelper.ExecuteCode(this, () =>
				{
					command ??= this
						.LoadStoredProc("MercuryDeviceMap_CheckComplete")
						.WithSqlParam("ControllerID", deviceMap.ControllerID)
						;

					command.ExecuteStoredProc(h => h.GetReturnValue());
					logger.LogDebug($@"MercuryDeviceMap_CheckComplete{Environment.NewLine}{deviceMap?.ToJson()}");
				});
			}
			catch (Exception e) { throw ExecutionExceptionHelper.ParseException(command, e, logger); }
			finally { command?.Dispose(); }
		}
		/// <summary>
		/// Async twin of MercuryDeviceMap_CheckComplete, which also sends only ControllerID.
		/// </summary>
		public async Task MercuryDeviceMap_CheckCompleteAsync(MercuryDeviceMap deviceMap, CancellationToken ct = default)
		{
			IUltraDbCommand command = null;
			try
			{
				await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
				{
					command ??= this
						.LoadStoredProc("MercuryDeviceMap_CheckComplete")
						.WithSqlParam("ControllerID", deviceMap.ControllerID)
						;

					await command.ExecuteStoredProcAsync(async h => await h.GetReturnValueAsync(),ct: ct);
					logger.LogDebug($@"MercuryDeviceMap_CheckComplete{Environment.NewLine}{deviceMap?.ToJson()}");
				},ct).ConfigureAwait(false);
			}
			catch (Exception e) { throw ExecutionExceptionHelper.ParseException(command, e, logger); }
			finally {
				if (command != null)
					await command.DisposeAsync().ConfigureAwait(false);
			}
		}

		/// <summary>
		/// The row to delete is identified by five values: ID, ControllerID, DeviceType, ObjectID
		/// and DeviceNumber. DeviceType again gets an explicit Int32 DbType, as in the add call.
		/// </summary>
		public void MercuryDeviceMap_Delete(MercuryDeviceMap deviceMap)
        {
			IUltraDbCommand command = null;
			try
			{
				ExecutionExceptionHelper.ExecuteCode(this, () =>
				{
					command ??= this
						.LoadStoredProc("MercuryDeviceMap_Delete")
						.WithSqlParam("ID", deviceMap.ID)
						.WithSqlParam("ControllerID", deviceMap.ControllerID)
						.WithSqlParam("DeviceType", (value) => value.DbType = DbType.Int32, deviceMap.DeviceType)
						.WithSqlParam("ObjectID", deviceMap.ObjectID)
						.WithSqlParam("DeviceNumber", deviceMap.DeviceNumber)
						;

					command.ExecuteStoredProc(h => h.GetReturnValue());
					logger.LogDebug($@"MercuryDeviceMap_Delete{Environment.NewLine}{deviceMap?.ToJson()}");
				});
			}
			catch (Exception e) { throw ExecutionExceptionHelper.ParseException(command, e, logger); }
			finally { command?.Dispose(); }
		}
		/// <summary>
		/// Async twin of MercuryDeviceMap_Delete with the same five identifying parameters.
		/// </summary>
		public async Task MercuryDeviceMap_DeleteAsync(MercuryDeviceMap deviceMap, CancellationToken ct = default)
		{
			IUltraDbCommand command = null;
			try
			{
				await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
				{
					command ??= this
						.LoadStoredProc("MercuryDeviceMap_Delete")
						.WithSqlParam("ID", deviceMap.ID)
						.WithSqlParam("ControllerID", deviceMap.ControllerID)
						.WithSqlParam("DeviceType", (value) => value.DbType = DbType.Int32, deviceMap.DeviceType)
						.WithSqlParam("ObjectID", deviceMap.ObjectID)
						.WithSqlParam("DeviceNumber", deviceMap.DeviceNumber)
						;

					await command.ExecuteStoredProcAsync(async h => await h.GetReturnValueAsync(),ct: ct);
					logger.LogDebug($@"MercuryDeviceMap_Delete{Environment.NewLine}{deviceMap?.ToJson()}");
				},ct).ConfigureAwait(false);
			}
			catch (Exception e) { throw ExecutionExceptionHelper.ParseException(command, e, logger); }
			finally
			{
				if (command != null)
					await command.DisposeAsync().ConfigureAwait(false);
			}
		}

		/// <summary>
		/// Reads the device map rows for one controller and one device type, and returns an empty
		/// list when the callback assigned nothing.
		/// </summary>
		public IList<MercuryDeviceMap> MercuryDeviceMap_GetAdded(int ControllerID, MercuryDeviceType DeviceType)
		{
			IList<MercuryDeviceMap> result = null;
			IUltraDbCommand command = null;
			try
			{
				return ExecutionExceptionHelper.ExecuteCode(this, () =>
				{
					command ??= this
						.LoadStoredProc("MercuryDeviceMap_GetAdded")
						.WithSqlParam("ControllerID", ControllerID)
						.WithSqlParam("ObjectType", (int)DeviceType)
						;

					command.ExecuteStoredProc(h =>
					{
						// Rows are mapped to MercuryDeviceMap by ReadToList inside the callback,
						// from the single result set requested below.
						result = h.ReadToList<MercuryDeviceMap>();
					}, CommandBehavior.SingleResult);

					logger.LogDebug($@"MercuryDeviceMap_GetAdded @ControllerID={ControllerID}, @DeviceType={DeviceType}{Environment.NewLine}{result?.ToJson()}");
					return result ?? new List<MercuryDeviceMap>();
				});
			}
			catch (Exception e) { throw ExecutionExceptionHelper.ParseException(command, e, logger); }
			finally { command?.Dispose(); }
		}

		#endregion MercuryDeviceMap
	}
}
