/*
 * Wraps stored procedures for elevator name checks, floor lists and input–output link add, delete
 * and list calls, most with an async twin that takes a CancellationToken. Every method follows the
 * same shape. It builds the command with LoadStoredProc and WithSqlParam inside a delegate handed
 * to ExecuteCode or ExecuteCodeAsync, runs it, logs the parameters and outcome at debug level, and
 * returns. The command variable sits outside the delegate so the catch block can hand it to
 * ParseException and the finally block can dispose it after success or failure.
 */
using GalleLin.Common;
using GalleLin.DataProvider.Extensions;
using GalleLin.DataProvider.Interfaces;

namespace GalleLin.DataProvider;

public partial class MillenniumNetContext
{
	public bool MercuryElevators_ValidateName(string Name, int? ID = default)
	{
		// Declared outside the delegate so catch and finally can reach it; it is still null if the
		// failure happens before LoadStoredProc returns, so ParseException may receive null and
		// disposal is null-checked.
		IUltraDbCommand? command = default;
		try
		{
			return this.ExecuteCode(() =>
			{
				// The ??= builds the command only on the first run of the delegate, so if
				// ExecuteCode runs it again the same command and parameters are reused rather than
				// a second command being created. Name is sent as a String parameter sized to 150.
				command ??= this.LoadStoredProc("MercuryElevators_ValidateName")
								.WithSqlParam("ID", System.Data.DbType.Int32, ID)
								.WithSqlParam("Name", System.Data.DbType.String, Name, p => p.Size = 150);

				// True only when the scalar converts to exactly 1: a result of 0 or 2 gives false,
				// and a null scalar converts to 0 and so also gives false.
				var c = 1 == Convert.ToInt32(command.ExecuteScalar());
				this.logger.LogDebug($"MercuryElevators_ValidateName @Name={Name} @ID={ID} {c}");

				return c;
			});
		}
		catch (Exception e)
		{
			// ParseException gets the command for context and returns the exception that is thrown
			// in place of e; finally still runs after this throw, so the command is disposed
			// either way.
			throw ExecutionExceptionHelper.ParseException(command, e, this.logger);
		}
		finally
		{
			command?.Dispose();
		}
	}

	/// <summary>
	/// Async counterpart of the method above: ct goes both to ExecuteCodeAsync and to the scalar
	/// query, and ConfigureAwait(false) keeps continuations off the caller's synchronization
	/// context.
	/// </summary>
	public async Task<bool> MercuryElevators_ValidateNameAsync(string Name, int? ID = default, CancellationToken ct = default)
	{
		IUltraDbCommand? command = default;
		try
		{
			return await this.ExecuteCodeAsync(async () =>
			{
				command ??= this.LoadStoredProc("MercuryElevators_ValidateName")
								.WithSqlParam("ID", System.Data.DbType.Int32, ID)
								.WithSqlParam("Name", System.Data.DbType.String, Name, p => p.Size = 150);

				var c = 1 == Convert.ToInt32(await command.ExecuteScalarAsync(ct).ConfigureAwait(false));
				this.logger.LogDebug($"MercuryElevators_ValidateName @Name={Name} @ID={ID} {c}");

				return c;
			}, ct).ConfigureAwait(false);
		}
		catch (Exception e)
		{
			throw ExecutionExceptionHelper.ParseException(command, e, this.logger);
		}
		finally
		{
			if (command is not null)
			{
				// Awaited in finally, so the returned task completes only after the command has
				// been released, on success and on failure alike.
				await command.DisposeAsync().ConfigureAwait(false);
			}
		}
	}

	/// <summary>
	/// Reads the rows of MercuryFloors_GetList for the given ID into MercuryFloor objects.
	/// </summary>
	public IList<GalleLin.DataProvider.Models.MillenniumNet.MercuryFloor> MercuryFloors_GetList(int ID)
	{
		IList<GalleLin.DataProvider.Models.MillenniumNet.MercuryFloor>? result = default;

		IUltraDbCommand? command = default;
		try
		{
			return this.ExecuteCode(() =>
			{
				command ??= this.LoadStoredProc("MercuryFloors_GetList")
								.WithSqlParam("ID", System.Data.DbType.Int32, ID);

				// The callback assigns result from the reader, and SingleResult tells the provider
				// only the first result set is wanted; if the callback never runs, result stays
				// null.
				EFExtensions.ExecuteStoredProc(command, (h) => result = h.ReadToList<GalleLin.DataProvider.Models.MillenniumNet.MercuryFloor>(), System.Data.CommandBehavior.SingleResult);

				this.logger.LogDebug($"MercuryFloors_GetList @ID={ID}{System.Environment.NewLine}{result?.ToJson()}");

				// Callers always get a list back, an empty one when result stayed null.
				return result ?? new List<GalleLin.DataProvider.Models.MillenniumNet.MercuryFloor>();
			});
		}
		catch (Exception e)
		{
			throw ExecutionExceptionHelper.ParseException(command, e, this.logger);
		}
		finally
		{
			command?.Dispose();
		}
	}

	public async Task<IList<GalleLin.DataProvider.Models.MillenniumNet.MercuryFloor>> MercuryFloors_GetListAsync(int ID, CancellationToken ct = default)
	{
		IList<GalleLin.DataProvider.Models.MillenniumNet.MercuryFloor>? result = default;

		IUltraDbCommand? command = default;
		try
		{
			return await this.ExecuteCodeAsync(async () =>
			{
				command ??= this.LoadStoredProc("MercuryFloors_GetList")
								.WithSqlParam("ID", System.Data.DbType.Int32, ID);

				// Same read as the synchronous version, with ct passed through to the stored
				// procedure call.
				await EFExtensions.ExecuteStoredProcAsync(command, (h) => result = h.ReadToList<GalleLin.DataProvider.Models.MillenniumNet.MercuryFloor>(), System.Data.CommandBehavior.SingleResult, ct);

				this.logger.LogDebug($"MercuryFloors_GetList @ID={ID}{System.Environment.NewLine}{result?.ToJson()}");

				return result ?? new List<GalleLin.DataProvider.Models.MillenniumNet.MercuryFloor>();
			}, ct).ConfigureAwait(false);
		}
		catch (Exception e)
		{
			throw ExecutionExceptionHelper.ParseException(command, e, this.logger);
		}
		finally
		{
			if (command is not null)
			{
				await command.DisposeAsync().ConfigureAwait(false);
			}
		}
	}

	/// <summary>
	/// Inserts one link by sending seven Int32 fields of Link to MercuryInputOutputLinks_Add; the
	/// row count from ExecuteNonQuery is discarded and nothing is returned.
	/// </summary>
	public void MercuryInputOutputLinks_Add(GalleLin.DataProvider.Models.MillenniumNet.MercuryInputOutputLink Link)
	{
		IUltraDbCommand? command = default;
		try
		{
			this.ExecuteCode(() =>
			{
				command ??= this.LoadStoredProc("MercuryInputOutputLinks_Add")
								.WithSqlParam("ControllerID", System.Data.DbType.Int32, Link.ControllerID)
								.WithSqlParam("InputID", System.Data.DbType.Int32, Link.InputID)
								.WithSqlParam("OutputID", System.Data.DbType.Int32, Link.OutputID)
								.WithSqlParam("PulseTime", System.Data.DbType.Int32, Link.PulseTime)
								.WithSqlParam("InactiveTime", System.Data.DbType.Int32, Link.InactiveTime)
								.WithSqlParam("InputStatus", System.Data.DbType.Int32, Link.InputStatus)
								.WithSqlParam("OutputStatus", System.Data.DbType.Int32, Link.OutputStatus);

				command.ExecuteNonQuery();
				// Logged only after ExecuteNonQuery returns, so a failed insert is never logged as
				// added; the whole Link is serialized to JSON for the message.
				this.logger.LogDebug($"MercuryInputOutputLinks_Add Link={Link.ToJson()}");
			});
		}
		catch (Exception e)
		{
			throw ExecutionExceptionHelper.ParseException(command, e, this.logger);
		}
		finally
		{
			command?.Dispose();
		}
	}

	public async Task MercuryInputOutputLinks_AddAsync(GalleLin.DataProvider.Models.MillenniumNet.MercuryInputOutputLink Link, CancellationToken ct = default)
	{
		IUltraDbCommand? command = default;
		try
		{
			await this.ExecuteCodeAsync(async () =>
			{
				command ??= this.LoadStoredProc("MercuryInputOutputLinks_Add")
								.WithSqlParam("ControllerID", System.Data.DbType.Int32, Link.ControllerID)
								.WithSqlParam("InputID", System.Data.DbType.Int32, Link.InputID)
								.WithSqlParam("OutputID", System.Data.DbType.Int32, Link.OutputID)
								.WithSqlParam("PulseTime", System.Data.DbType.Int32, Link.PulseTime)
								.WithSqlParam("InactiveTime", System.Data.DbType.Int32, Link.InactiveTime)
								.WithSqlParam("InputStatus", System.Data.DbType.Int32, Link.InputStatus)
								.WithSqlParam("OutputStatus", System.Data.DbType.Int32, Link.OutputStatus);

				await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
				this.logger.LogDebug($"MercuryInputOutputLinks_Add Link={Link.ToJson()}");
			}, ct).ConfigureAwait(false);
		}
		catch (Exception e)
		{
			throw ExecutionExceptionHelper.ParseException(command, e, this.logger);
		}
		finally
		{
			if (command is not null)
			{
				await command.DisposeAsync().ConfigureAwait(false);
			}
		}
	}

	/// <summary>
	/// Deletes through MercuryInputOutputLinks_Delete keyed only by InputID; which rows that
	/// matches is decided inside the procedure.
	/// </summary>
	public void MercuryInputOutputLinks_Delete(int InputID)
	{
		IUltraDbCommand? command = default;
		try
		{
			this.ExecuteCode(() =>
			{
				command ??= this.LoadStoredProc("MercuryInputOutputLinks_Delete")
								.WithSqlParam("InputID", System.Data.DbType.Int32, InputID);

				command.ExecuteNonQuery();
				this.logger.LogDebug($"MercuryInputOutputLinks_Delete InputID={InputID}");
			});
		}
		catch (Exception e)
		{
			throw ExecutionExceptionHelper.ParseException(command, e, this.logger);
		}
		finally
		{
			command?.Dispose();
		}
	}

	public async Task MercuryInputOutputLinks_DeleteAsync(int InputID, CancellationToken ct = default)
	{
		IUltraDbCommand? command = default;
		try
		{
			await this.ExecuteCodeAsync(async () =>
			{
				command ??= this.LoadStoredProc("MercuryInputOutputLinks_Delete")
								.WithSqlParam("InputID", System.Data.DbType.Int32, InputID);

				// ct cancels the non-query itself, and the debug line is written only if it
				// completes.
				await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
				this.logger.LogDebug($"MercuryInputOutputLinks_Delete InputID={InputID}");
			}, ct).ConfigureAwait(false);
		}
		catch (Exception e)
		{
			throw ExecutionExceptionHelper.ParseException(command, e, this.logger);
		}
		finally
		{
			if (command is not null)
			{
				await command.DisposeAsync().ConfigureAwait(false);
			}
		}
	}

	/// <summary>
	/// Both filters default to null and are handed to WithSqlParam as they are; how a null filter
	/// narrows the list is left to the procedure.
	/// </summary>
	public IList<GalleLin.DataProvider.Models.MillenniumNet.MercuryInputOutputLink> MercuryInputOutputLinks_GetList(int? ControllerID = default, int? OperatorID = default)
	{
		IList<GalleLin.DataProvider.Models.MillenniumNet.MercuryInputOutputLink>? result = default;

		IUltraDbCommand? command = default;
		try
		{
			return this.ExecuteCode(() =>
			{
				command ??= this.LoadStoredProc("MercuryInputOutputLinks_GetList")
								.WithSqlParam("ControllerID", System.Data.DbType.Int32, ControllerID)
								.WithSqlParam("OperatorID", System.Data.DbType.Int32, OperatorID);

				EFExtensions.ExecuteStoredProc(command, (h) => result = h.ReadToList<GalleLin.DataProvider.Models.MillenniumNet.MercuryInputOutputLink>(), System.Data.CommandBehavior.SingleResult);

				this.logger.LogDebug($"MercuryInputOutputLinks_GetList @ControllerID={ControllerID}, @OperatorID={OperatorID}{System.Environment.NewLine}{result?.ToJson()}");

				// Same empty-list fallback as the floor list, so callers never see null.
				return result ?? new List<GalleLin.DataProvider.Models.MillenniumNet.MercuryInputOutputLink>();
			});
		}
		catch (Exception e)
		{
			throw ExecutionExceptionHelper.ParseException(command, e, this.logger);
		}
		finally
		{
			command?.Dispose();
		}
	}
}
