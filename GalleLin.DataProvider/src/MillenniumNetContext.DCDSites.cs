/*
 * Exposes the DCD site stored procedures of the Millennium database as typed methods. They read
 * the site list, save one site, check whether a name or an address is accepted, and list the time
 * period IDs linked to a site. Each method builds its command inside a delegate passed to
 * ExecuteCode or ExecuteCodeAsync. The command is held in a local declared outside that delegate,
 * so the catch block can hand it to ExecutionExceptionHelper.ParseException and the finally block
 * can dispose it. Every procedure except the list read has a synchronous and an asynchronous form
 * that send the same parameters.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using GalleLin;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.DataProvider.Extensions;
using GalleLin.DataProvider.Interfaces;
using GalleLin.DataProvider.Interfaces.MillenniumNet;
using GalleLin.DataProvider.Models.MillenniumNet;

namespace GalleLin.DataProvider
{
	/// <summary>Данный класс является посредником для доступа к БД Millennium
	/// </summary> 	
	public partial class MillenniumNetContext : DbContext,IMillenniumNet
	{
	// sp_helptext 'DCDSites_GetList'
	public async Task<IList<DCDSite>> DCDSites_GetListAsync(int? ID = null,int? OperatorID = null,CancellationToken ct = default)
	{
		// Assigned only inside the reader callback; if that callback never runs, the method
		// returns null rather than an empty list.
		IList<DCDSite>? result = null;
		// Declared outside the delegate so catch and finally can reach it. It stays null when the
		// failure happens before LoadStoredProc returns; ParseException then receives null and
		// nothing is disposed.
		IUltraDbCommand? command = null;
		try
		{
			return await this.ExecuteCodeAsync(async () =>
			{
				// The ??= builds the command only on the first run of the delegate, so a repeated
				// run reuses the same command and parameters instead of creating a second one.
				command ??= this.LoadStoredProc("DCDSites_GetList")
					.WithSqlParam("ID", ID)
					.WithSqlParam("OperatorID", OperatorID);

				// CommandBehavior.SingleResult tells the provider that only the first result set
				// is read.
				await command.ExecuteStoredProcAsync(async (handler) =>
					{
						// Columns are read by position, so indexes 0 to 18 must match the column
						// order of the procedure's result set; renaming a column does not matter,
						// reordering does.
						result = (await handler.ReadToListAsync<DCDSite>((app, reader) =>
							{
								// Each value goes through "as" and then "?? default". A DBNull, or
								// a value of another CLR type such as a bigint where Int32 is
								// expected, becomes null and then the type's default, so ID would
								// read as 0 with no error.
								app.ID = reader[0] as System.Int32? ?? default/*null*/; // ID
								// Address is read as Int16, so the column must arrive as smallint;
								// an int column would silently give 0.
								app.Address = reader[1] as System.Int16? ?? default/*null*/; // Address
								app.SortID = reader[2] as System.Int32? ?? default/*null*/; // SortID
								// For strings the default is null, so a NULL Name stays null
								// rather than becoming an empty string.
								app.Name = reader[3] as System.String ?? default/*null*/; // Name
								app.HWOptions = reader[4] as System.Int32? ?? default/*null*/; // HWOptions
								app.Timeout = reader[5] as System.Int32? ?? default/*null*/; // Timeout
								app.LowBattery = reader[6] as System.Int32? ?? default/*null*/; // LowBattery
								app.EventLockdownTimeout = reader[7] as System.Int32? ?? default/*null*/; // EventLockdownTimeout
								app.AccessDeniedAutocloseTimeoutMs = reader[8] as System.Int32? ?? default/*null*/; // AccessDeniedAutocloseTimeoutMs
								app.TroublesMask = reader[9] as System.Int32? ?? default/*null*/; // TroublesMask
								app.RelaysConflictMask = reader[10] as System.Int32? ?? default/*null*/; // RelaysConflictMask
								// Boolean columns fall back to false on NULL, so after loading a
								// NULL flag cannot be told apart from a false one.
								app.ControllerToHost = reader[11] as System.Boolean? ?? default/*null*/; // ControllerToHost
								app.IPAddress = reader[12] as System.String ?? default/*null*/; // IPAddress
								// IPPort, like Address, only survives when the column arrives as
								// smallint.
								app.IPPort = reader[13] as System.Int16? ?? default/*null*/; // IPPort
								app.PanicButtonDevice1 = reader[14] as System.Int32? ?? default/*null*/; // PanicButtonDevice1
								app.PanicButtonDevice2 = reader[15] as System.Int32? ?? default/*null*/; // PanicButtonDevice2
								app.PanicButtonDevice1UseCFGL = reader[16] as System.Boolean? ?? default/*null*/; // PanicButtonDevice1UseCFGL
								app.PanicButtonDevice2UseCFGL = reader[17] as System.Boolean? ?? default/*null*/; // PanicButtonDevice2UseCFGL
								app.DoorAlarmDeviceUseCFGL = reader[18] as System.Boolean? ?? default/*null*/; // DoorAlarmDeviceUseCFGL
							}).ConfigureAwait(false)).ToList();
					}, CommandBehavior.SingleResult).ConfigureAwait(false);

				 // result is already set here because ExecuteStoredProcAsync is awaited before
				 // this line runs.
				 return result;
			}, ct).ConfigureAwait(false);
		}
		catch (Exception e)
		{
			// The exception built by ParseException replaces the original one, which is passed in
			// together with the possibly null command.
			throw ExecutionExceptionHelper.ParseException(command, e, logger);
		}
		finally
		{
			if (command is not null)
			{
				// Asynchronous disposal runs whether the call succeeded or failed.
				await command.DisposeAsync().ConfigureAwait(false);
			}
		}
	}

	// sp_helptext 'DCDSites_Update'
	public void DCDSites_Update(DCDSite site)
	{
		IUltraDbCommand? command = null;
		try
		{
			this.ExecuteCode(() =>
			{
				// Sends the same 19 fields that DCDSites_GetListAsync reads, each with an explicit
				// DbType, and Name and IPAddress with fixed sizes of 150 and 39. A null site
				// throws at site.ID before the command exists, so ParseException gets a null
				// command.
				command = this.LoadStoredProc("DCDSites_Update")
				.WithSqlParam("ID", System.Data.DbType.Int32, site.ID)
				.WithSqlParam("Address", System.Data.DbType.Int16, site.Address)
				.WithSqlParam("SortID", System.Data.DbType.Int32, site.SortID)
				.WithSqlParam("Name", System.Data.DbType.String, site.Name, p => p.Size = 150)
				.WithSqlParam("HWOptions", System.Data.DbType.Int32, site.HWOptions)
				.WithSqlParam("Timeout", System.Data.DbType.Int32, site.Timeout)
				.WithSqlParam("LowBattery", System.Data.DbType.Int32, site.LowBattery)
				.WithSqlParam("EventLockdownTimeout", System.Data.DbType.Int32, site.EventLockdownTimeout)
				.WithSqlParam("AccessDeniedAutocloseTimeoutMs", System.Data.DbType.Int32, site.AccessDeniedAutocloseTimeoutMs)
				.WithSqlParam("TroublesMask", System.Data.DbType.Int32, site.TroublesMask)
				.WithSqlParam("RelaysConflictMask", System.Data.DbType.Int32, site.RelaysConflictMask)
				.WithSqlParam("ControllerToHost", System.Data.DbType.Boolean, site.ControllerToHost)
				.WithSqlParam("IPAddress", System.Data.DbType.String, site.IPAddress, p => p.Size = 39)
				.WithSqlParam("IPPort", System.Data.DbType.Int16, site.IPPort)
				.WithSqlParam("PanicButtonDevice1", System.Data.DbType.Int32, site.PanicButtonDevice1)
				.WithSqlParam("PanicButtonDevice2", System.Data.DbType.Int32, site.PanicButtonDevice2)
				.WithSqlParam("PanicButtonDevice1UseCFGL", System.Data.DbType.Boolean, site.PanicButtonDevice1UseCFGL)
				.WithSqlParam("PanicButtonDevice2UseCFGL", System.Data.DbType.Boolean, site.PanicButtonDevice2UseCFGL)
				.WithSqlParam("DoorAlarmDeviceUseCFGL", System.Data.DbType.Boolean, site.DoorAlarmDeviceUseCFGL);
				// The affected row count is not checked, so an update that matches no row still
				// completes without an error.
				int result = command.ExecuteNonQuery();
			});
		}
		catch (Exception e)
		{
			throw ExecutionExceptionHelper.ParseException(command, e, logger);
		}
		finally
		{
			// Disposal of the command built on the last run of the delegate, if one was built.
			command?.Dispose();
		}
	}

	// sp_helptext 'DCDSites_Update'
	public async Task DCDSites_UpdateAsync(DCDSite site,CancellationToken ct = default)
	{
		IUltraDbCommand? command = null;
		try
		{
			await this.ExecuteCodeAsync(async () =>
			{
				// Same parameter set and sizes as the synchronous DCDSites_Update; changes to one
				// should be mirrored in the other.
				command = this.LoadStoredProc("DCDSites_Update")
					.WithSqlParam("ID", System.Data.DbType.Int32, site.ID)
					.WithSqlParam("Address", System.Data.DbType.Int16, site.Address)
					.WithSqlParam("SortID", System.Data.DbType.Int32, site.SortID)
					.WithSqlParam("Name", System.Data.DbType.String, site.Name, p => p.Size = 150)
					.WithSqlParam("HWOptions", System.Data.DbType.Int32, site.HWOptions)
					.WithSqlParam("Timeout", System.Data.DbType.Int32, site.Timeout)
					.WithSqlParam("LowBattery", System.Data.DbType.Int32, site.LowBattery)
					.WithSqlParam("EventLockdownTimeout", System.Data.DbType.Int32, site.EventLockdownTimeout)
					.WithSqlParam("AccessDeniedAutocloseTimeoutMs", System.Data.DbType.Int32, site.AccessDeniedAutocloseTimeoutMs)
					.WithSqlParam("TroublesMask", System.Data.DbType.Int32, site.TroublesMask)
					.WithSqlParam("RelaysConflictMask", System.Data.DbType.Int32, site.RelaysConflictMask)
					.WithSqlParam("ControllerToHost", System.Data.DbType.Boolean, site.ControllerToHost)
					.WithSqlParam("IPAddress", System.Data.DbType.String, site.IPAddress, p => p.Size = 39)
					.WithSqlParam("IPPort", System.Data.DbType.Int16, site.IPPort)
					.WithSqlParam("PanicButtonDevice1", System.Data.DbType.Int32, site.PanicButtonDevice1)
					.WithSqlParam("PanicButtonDevice2", System.Data.DbType.Int32, site.PanicButtonDevice2)
					.WithSqlParam("PanicButtonDevice1UseCFGL", System.Data.DbType.Boolean, site.PanicButtonDevice1UseCFGL)
					.WithSqlParam("PanicButtonDevice2UseCFGL", System.Data.DbType.Boolean, site.PanicButtonDevice2UseCFGL)
					.WithSqlParam("DoorAlarmDeviceUseCFGL", System.Data.DbType.Boolean, site.DoorAlarmDeviceUseCFGL);
				// ct is passed both to ExecuteCodeAsync and to the command itself, so cancellation
				// can stop the wrapper or the running statement.
				int result = await command.ExecuteNonQueryAsync(cancellationToken: ct).ConfigureAwait(false);
			}, ct).ConfigureAwait(false);
		}
		catch (Exception e)
		{
			// Cancellation surfaces through ParseException as well, since the catch takes every
			// exception type.
			throw ExecutionExceptionHelper.ParseException(command, e, logger);
		}
		finally
		{
			if (command is not null)
			{
				await command.DisposeAsync().ConfigureAwait(false);
			}
		}
	}

	// sp_helptext 'DCDSites_ValidateName'
	public bool DCDSites_ValidateName(string Name,int? ID = null)
	{
		IUltraDbCommand? command = null;
		try
		{
			return this.ExecuteCode(() =>
			{
				// ID is optional and is sent even when null; Name is declared with size 150, the
				// same as in the update.
				command ??= this.LoadStoredProc("DCDSites_ValidateName")
					.WithSqlParam("ID", System.Data.DbType.Int32, ID)
					.WithSqlParam("Name", System.Data.DbType.String, Name, p => p.Size = 150);

				// Only a scalar equal to exactly 1 gives true. A scalar of 0 or 2, or a null
				// scalar (Convert.ToInt32(null) is 0), gives false. A DBNull scalar makes Convert
				// throw InvalidCastException, which the catch then wraps.
				bool result = (Convert.ToInt32(command.ExecuteScalar()) == 1);
				// The checked name, ID and outcome go to the debug log.
				logger.LogDebug($"DCDSites_ValidateName @Name={Name} @ID={ID} {result}");

				return result;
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

	// sp_helptext 'DCDSites_ValidateName'
	public async Task<bool> DCDSites_ValidateNameAsync(string Name,int? ID = null,CancellationToken ct = default)
	{
		IUltraDbCommand? command = null;
		try
		{
			return await this.ExecuteCodeAsync(async () =>
			{
				command ??= this.LoadStoredProc("DCDSites_ValidateName")
					.WithSqlParam("ID", System.Data.DbType.Int32, ID)
					.WithSqlParam("Name", System.Data.DbType.String, Name, p => p.Size = 150);

				// Same rule as the synchronous form: only a scalar of 1 is true.
				bool result = (Convert.ToInt32(await command.ExecuteScalarAsync(ct).ConfigureAwait(false)) == 1);
				logger.LogDebug($"DCDSites_ValidateName @Name={Name} @ID={ID} {result}");

				return result;
			}, ct).ConfigureAwait(false);
		}
		catch (Exception e)
		{
			throw ExecutionExceptionHelper.ParseException(command, e, logger);
		}
		finally
		{
			if (command is not null)
			{
				await command.DisposeAsync().ConfigureAwait(false);
			}
		}
	}

	// sp_helptext 'DCDSites_ValidateAddress'
	public bool DCDSites_ValidateAddress(short Address,int? ID = null,string? IPAddress = null,short? IPPort = null,bool? ControllerToHost = null)
	{
		IUltraDbCommand? command = null;
		try
		{
			return this.ExecuteCode(() =>
			{
				// Address is always sent. ID, IPAddress, IPPort and ControllerToHost are optional
				// and are sent even when null; IPAddress uses the same size 39 as in the update.
				command ??= this.LoadStoredProc("DCDSites_ValidateAddress")
					.WithSqlParam("Address", System.Data.DbType.Int16, Address)
					.WithSqlParam("ID", System.Data.DbType.Int32, ID)
					.WithSqlParam("IPAddress", System.Data.DbType.String, IPAddress, p => p.Size = 39)
					.WithSqlParam("IPPort", System.Data.DbType.Int16, IPPort)
					.WithSqlParam("ControllerToHost", System.Data.DbType.Boolean, ControllerToHost);

				// As in the name check, only a scalar equal to exactly 1 gives true.
				bool result = (Convert.ToInt32(command.ExecuteScalar()) == 1);
				logger.LogDebug($"DCDSites_ValidateName @Address={Address}, @ID={ID}, @IPAddress={IPAddress}, @IPPort={IPPort}, @ControllerToHost={ControllerToHost} {result}");

				return result;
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

	// sp_helptext 'DCDSites_ValidateAddress'
	public async Task<bool> DCDSites_ValidateAddressAsync(short Address,int? ID = null,string? IPAddress = null,short? IPPort = null,bool? ControllerToHost = null,CancellationToken ct = default)
	{
		IUltraDbCommand? command = null;
		try
		{
			return await this.ExecuteCodeAsync(async () =>
			{
				// Same parameters as the synchronous address check, with ct added to the scalar
				// call.
				command ??= this.LoadStoredProc("DCDSites_ValidateAddress")
					.WithSqlParam("Address", System.Data.DbType.Int16, Address)
					.WithSqlParam("ID", System.Data.DbType.Int32, ID)
					.WithSqlParam("IPAddress", System.Data.DbType.String, IPAddress, p => p.Size = 39)
					.WithSqlParam("IPPort", System.Data.DbType.Int16, IPPort)
					.WithSqlParam("ControllerToHost", System.Data.DbType.Boolean, ControllerToHost);

				bool result = (Convert.ToInt32(await command.ExecuteScalarAsync(ct).ConfigureAwait(false)) == 1);
				logger.LogDebug($"DCDSites_ValidateName @Address={Address}, @ID={ID}, @IPAddress={IPAddress}, @IPPort={IPPort}, @ControllerToHost={ControllerToHost} {result}");

				return result;
			}, ct).ConfigureAwait(false);
		}
		catch (Exception e)
		{
			throw ExecutionExceptionHelper.ParseException(command, e, logger);
		}
		finally
		{
			if (command is not null)
			{
				await command.DisposeAsync().ConfigureAwait(false);
			}
		}
	}

	// sp_helptext 'DCDSites_GetTimePeriods'
	public IList<int> DCDSites_GetTimePeriods(int ID,int? NoInTenantID = null)
	{
		// Stays null if the handler is never called; the return below replaces that with an empty
		// list.
		IList<int>? result = null;
		IUltraDbCommand? command = null;
		try
		{
			return this.ExecuteCode(() =>
			{
				// ID is required here, while NoInTenantID may be null.
				command ??= this.LoadStoredProc("DCDSites_GetTimePeriods")
					.WithSqlParam("ID", System.Data.DbType.Int32, ID)
					.WithSqlParam("NoInTenantID", System.Data.DbType.Int32, NoInTenantID);

				command.ExecuteStoredProc((handler) =>
				{
					// (int)r[0] unboxes, so a NULL or non-int first column throws
					// InvalidCastException instead of becoming 0 as in the list reader. helperInt
					// only carries the value until Select projects it out.
					result = handler.ReadToList<helperInt>((o, r) => o.ID = (int)r[0])
						.Select(x => x.ID).ToList();
				}, CommandBehavior.SingleResult);

				// The IDs are serialized with ToJson for the debug log; result?. covers the case
				// where the handler never ran.
				logger.LogDebug($"Cardholders_GetListByEncoderCardNumber @ID={ID}, @NoInTenantID={NoInTenantID}{Environment.NewLine}{result?.ToJson()}");

				// Callers always receive a list, never null.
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

	// sp_helptext 'DCDSites_GetTimePeriods'
	public async Task<IList<int>> DCDSites_GetTimePeriodsAsync(int ID,int? NoInTenantID = null,CancellationToken ct = default)
	{
		IList<int>? result = null;
		IUltraDbCommand? command = null;
		try
		{
			return await this.ExecuteCodeAsync(async () =>
			{
				command ??= this.LoadStoredProc("DCDSites_GetTimePeriods")
					.WithSqlParam("ID", System.Data.DbType.Int32, ID)
					.WithSqlParam("NoInTenantID", System.Data.DbType.Int32, NoInTenantID);

				await command.ExecuteStoredProcAsync(async (handler) =>
				{
					// The cast (int)r[0] has the same strict rule as the synchronous form: a NULL
					// ID fails the whole read.
					var temp = await handler.ReadToListAsync<helperInt>((o, r) => o.ID = (int)r[0]).ConfigureAwait(false);
					// Projects the helper objects to their IDs so the caller receives plain
					// integers.
					result = temp.Select(x => x.ID).ToList();
				}, CommandBehavior.SingleResult).ConfigureAwait(false);

				logger.LogDebug($"Cardholders_GetListByEncoderCardNumber @ID={ID}, @NoInTenantID={NoInTenantID}{Environment.NewLine}{result?.ToJson()}");

				// Empty list when the handler never assigned result.
				return result ?? new List<int>();
			}, ct).ConfigureAwait(false);
		}
		catch (Exception e)
		{
			throw ExecutionExceptionHelper.ParseException(command, e, logger);
		}
		finally
		{
			if (command is not null)
			{
				await command.DisposeAsync().ConfigureAwait(false);
			}
		}
	}
	}
}
