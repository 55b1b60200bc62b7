/*
 * Wraps database stored procedures for door controllers, device maps and doors as methods on the
 * context, most of them in both a blocking and an awaitable form. Each method builds its command
 * inside the delegate passed to ExecuteCode or ExecuteCodeAsync, runs it, writes the parameters
 * and the result to the debug log and returns. The command variable lives outside the delegate, so
 * the catch block can give it to ExecutionExceptionHelper.ParseException and the finally block can
 * dispose it. Because of the ??= assignment, if the delegate runs more than once, it reuses the
 * command built on the first run.
 */
using Microsoft.Data.SqlClient;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.Common;
using System.Threading;
using System.Threading.Tasks;
using GalleLin.DataProvider.Interfaces;
using GalleLin.DataProvider.Interfaces.AutoImport;
using GalleLin.DataProvider.Interfaces.CardholderRecognition;
using GalleLin.DataProvider.Interfaces.MillenniumNet;
using GalleLin.DataProvider.Interfaces.Mobile;
using GalleLin.DataProvider.Models;
using GalleLin.DataProvider.Models.MillenniumNet;
using GalleLin.DataProvider.Models.MillenniumNet.Mobile;
using GalleLin.DataProvider.Models.MillenniumNet.Tableau;
using GalleLin.DataProvider.Models.MillenniumNet.Mercury;
using GalleLin.DataProvider.Models.MillenniumNet.Lanlato;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.Common.Models;
using GalleLin.DataProvider.Helpers;
using GalleLin.DataProvider.Extensions;
// using GalleLin.DataProvider.Common; (namespace defined nowhere; see UsingNamespaces.cs)
using GalleLin.DataProvider.Utils;

namespace GalleLin.DataProvider
{
	/// <summary>
	/// This partial section is auto-generated. Do not alter this file. But provide your partial class to do actual customizations.
	/// </summary> 
	public partial class MillenniumNetContext : DbContext, IMillenniumNet
	{
	#region VingCardControllers_CheckDelete

	/// <inheritdoc>VingCardControllers_CheckDelete</inheritdoc>
    public IList<string> VingCardControllers_CheckDelete(int ID)
    {
		// The list exists before the delegate runs, so a procedure that returns no rows yields an
		// empty list rather than null.
		IList<string> result = new List<string>();
		// Declared outside the try so that both catch and finally can reach it; it stays null if
		// LoadStoredProc or WithSqlParam throws, and ParseException then receives null.
		IUltraDbCommand? command = default;
		try
		{
			return this.ExecuteCode(() =>
			{
				// ??= keeps the command from the first run of the delegate instead of building a
				// second one that would never be disposed.
				command ??= this
						.LoadStoredProc("VingCardControllers_CheckDelete")
							.WithSqlParam("ID", System.Data.DbType.Int32, ID);
				command
						.ExecuteStoredProc((handler) =>
						{
							// Only the first column of each row of the first result set is read,
							// because the procedure runs with CommandBehavior.SingleResult.
							while (handler.Reader.Read())
							{
								// A direct cast: a NULL in this column arrives as DBNull.Value and
								// makes the cast throw InvalidCastException, which the catch block
								// then passes to ParseException.
								result.Add((string)handler.Reader[0]);
							}
						}
						, System.Data.CommandBehavior.SingleResult);

				// ID plus Environment.NewLine concatenates into a string, so for ID 5 the log
				// reads "@ID=5", a line break, then the list as JSON.
				logger.LogDebug($"VingCardControllers_CheckDelete @ID={ID+Environment.NewLine}" + result?.ToJson());
                return result;
            });
        } 
		catch (Exception e)
		{
			// ParseException builds the exception to throw from the command and the original
			// error; nothing is returned on failure.
			throw ExecutionExceptionHelper.ParseException(command, e, logger);
		} 
		finally 
		{ 
			// Runs on success and on failure; the null check covers a command that was never
			// built.
			command?.Dispose(); 
		}
    }

    /// <inheritdoc>VingCardControllers_CheckDeleteAsync</inheritdoc>
    public async Task<IList<string>> VingCardControllers_CheckDeleteAsync(int ID, CancellationToken ct = default)
    {
		IList<string> result = new List<string>();
		IUltraDbCommand? command = default;
		try
		{
			return await this.ExecuteCodeAsync(async () =>
			{
				command ??= this
						.LoadStoredProc("VingCardControllers_CheckDelete")
							.WithSqlParam("ID", ID);

				await command
						.ExecuteStoredProcAsync((handler) =>
						{
							while (handler.Reader.Read())
							{
								result.Add((string)handler.Reader[0]);
							}
						}
						, System.Data.CommandBehavior.SingleResult, ct).ConfigureAwait(false);

				logger.LogDebug($"VingCardControllers_CheckDelete @ID={ID+Environment.NewLine}" + result?.ToJson());
                return result ?? throw GetEmptyTableException(nameof(VingCardControllers_CheckDelete));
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
				// Awaited in finally so the command is released before the task completes, whether
				// it succeeds or fails.
				await command.DisposeAsync().ConfigureAwait(false);
			}
		}
    }

	#endregion
    

	#region VingCardControllers_ValidateIPAddress

	/// <inheritdoc>VingCardControllers_ValidateIPAddress</inheritdoc>
    public bool VingCardControllers_ValidateIPAddress(string IPAddress, short? IPPort = default, int? ID = default)
    {
		IUltraDbCommand? command = default;
		try
		{
			return this.ExecuteCode(() =>
			{
				command ??= this
						.LoadStoredProc("VingCardControllers_ValidateIPAddress")
							.WithSqlParam("ID", System.Data.DbType.Int32, ID)
							.WithSqlParam("IPAddress", System.Data.DbType.String, IPAddress, p => p.Size = 39)
							.WithSqlParam("IPPort", System.Data.DbType.Int16, IPPort);

                // ExecuteScalar returns the first column of the first row. Only a value equal to 1
                // gives true, so 0 or 2 give false, and a null from an empty result converts to 0
                // and also gives false.
                var lresult = 1 == Convert.ToInt32(command.ExecuteScalar());

				logger.LogDebug($"VingCardControllers_ValidateIPAddress @ID={ID}, @IPAddress={IPAddress}, @IPPort={IPPort} {lresult}");
                return lresult;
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

    /// <inheritdoc>VingCardControllers_ValidateIPAddressAsync</inheritdoc>
    public async Task<bool> VingCardControllers_ValidateIPAddressAsync(string IPAddress, short? IPPort = default, int? ID = default, CancellationToken ct = default)
    {
		IUltraDbCommand? command = default;
		try
		{
			return await this.ExecuteCodeAsync(async () =>
			{
				command ??= this
						.LoadStoredProc("VingCardControllers_ValidateIPAddress")
							.WithSqlParam("ID", System.Data.DbType.Int32, ID)
							.WithSqlParam("IPAddress", System.Data.DbType.String, IPAddress, p => p.Size = 39)
							.WithSqlParam("IPPort", System.Data.DbType.Int16, IPPort);

                // Same rule as the blocking form; the token also reaches ExecuteScalarAsync, so
                // cancelling stops the query itself.
                var lresult = 1 == Convert.ToInt32(await command.ExecuteScalarAsync(ct).ConfigureAwait(false));

				logger.LogDebug($"VingCardControllers_ValidateIPAddress @ID={ID}, @IPAddress={IPAddress}, @IPPort={IPPort} {lresult}");
                return lresult;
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

	#endregion
    

	#region VingCardDeviceMap_GetList

	/// <inheritdoc>VingCardDeviceMap_GetList</inheritdoc>
    public IList<VingCardDeviceMap> VingCardDeviceMap_GetList(int ControllerID, ObjectType ObjectTypeID, int? ObjectID = default)
    {
		// Stays null until the delegate runs; the delegate sets it to a list before it returns.
		IList<VingCardDeviceMap> result = default;
		IUltraDbCommand? command = default;
		try
		{
			return this.ExecuteCode(() =>
			{
				command ??= this
						.LoadStoredProc("VingCardDeviceMap_GetList")
							.WithSqlParam("ObjectID", ObjectID)
							.WithSqlParam("ControllerID", ControllerID)
							.WithSqlParam("ObjectTypeID", ObjectTypeID);

				// Starts as an empty list so that result is not null before the reader callback
				// replaces it with the mapped rows.
				result = new List<VingCardDeviceMap>();
				command
						.ExecuteStoredProc((handler) =>
						{
							// ReadToList maps every row of the single result set to a
							// VingCardDeviceMap and replaces the placeholder list.
							result = handler.ReadToList<VingCardDeviceMap>();
						}
						, System.Data.CommandBehavior.SingleResult);

				logger.LogDebug($"VingCardDeviceMap_GetList @ControllerID={ControllerID}, @ObjectID={ObjectID}, @ObjectTypeID={ObjectTypeID+Environment.NewLine}" + result?.ToJson());
                // The exception is thrown only if ReadToList returned null.
                return result ?? throw GetEmptyTableException(nameof(VingCardDeviceMap_GetList));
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

    /// <inheritdoc>VingCardDeviceMap_GetListAsync</inheritdoc>
    public async Task<IList<VingCardDeviceMap>> VingCardDeviceMap_GetListAsync(int ControllerID, ObjectType ObjectTypeID, int? ObjectID = default, CancellationToken ct = default)
    {
		IList<VingCardDeviceMap> result = default;
		IUltraDbCommand? command = default;
		try
		{
			return await this.ExecuteCodeAsync(async () =>
			{
				command ??= this
						.LoadStoredProc("VingCardDeviceMap_GetList")
							.WithSqlParam("ObjectID", ObjectID)
							.WithSqlParam("ControllerID", ControllerID)
							.WithSqlParam("ObjectTypeID", ObjectTypeID);

				result = new List<VingCardDeviceMap>();
				await command
						.ExecuteStoredProcAsync((handler) =>
						{
							// Same mapping as the blocking form; the handler itself is
							// synchronous, and only the execution of the procedure is awaited.
							result = handler.ReadToList<VingCardDeviceMap>();
						}
						, System.Data.CommandBehavior.SingleResult, ct).ConfigureAwait(false);

				logger.LogDebug($"VingCardDeviceMap_GetList @ControllerID={ControllerID}, @ObjectID={ObjectID}, @ObjectTypeID={ObjectTypeID+Environment.NewLine}" + result?.ToJson());
                return result ?? throw GetEmptyTableException(nameof(VingCardDeviceMap_GetList));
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

	#endregion
    

	#region VingCardDeviceMap_Update

	/// <inheritdoc>VingCardDeviceMap_Update</inheritdoc>
    public void VingCardDeviceMap_Update(int ControllerID, ObjectType TypeID, int? ObjectID = default)
    {
		// Null until the delegate builds it; catch and finally both allow for that.
		IUltraDbCommand command = null;
		try
		{
			this.ExecuteCode(() =>
			{
				command ??= this
						.LoadStoredProc("VingCardDeviceMap_Update")
							.WithSqlParam("ControllerID", ControllerID)
							.WithSqlParam("TypeID", TypeID)
							.WithSqlParam("ObjectID", ObjectID);
				// The count of affected rows is discarded; success is judged only by the absence
				// of an exception.
				command.ExecuteNonQuery();
				logger.LogDebug($"VingCardDeviceMap_Update @ControllerID={ControllerID}, @TypeID={TypeID}, @ObjectID={ObjectID}");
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

    /// <inheritdoc>VingCardDeviceMap_UpdateAsync</inheritdoc>
    public async Task VingCardDeviceMap_UpdateAsync(int ControllerID, ObjectType TypeID, int? ObjectID = default, CancellationToken ct = default)
    {
		IUltraDbCommand command = null;
		try
		{
			await this.ExecuteCodeAsync(async () =>
			{
				command ??= this
						.LoadStoredProc("VingCardDeviceMap_Update")
							.WithSqlParam("ControllerID", ControllerID)
							.WithSqlParam("TypeID", TypeID)
							.WithSqlParam("ObjectID", ObjectID);
				// The token reaches both ExecuteNonQueryAsync and ExecuteCodeAsync, so
				// cancellation can stop the statement or the wrapper around it.
				await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
				logger.LogDebug($"VingCardDeviceMap_Update @ControllerID={ControllerID}, @TypeID={TypeID}, @ObjectID={ObjectID}");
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

	#endregion
    

	#region VingCardDoors_Add

	/// <inheritdoc>VingCardDoors_Add</inheritdoc>
    public VingCardDoor VingCardDoors_Add(VingCardDoor door)
    {
		IUltraDbCommand? command = default;
		try
		{
			return this.ExecuteCode(() =>
			{
				// Name and Description are sent as Unicode strings and VingCardID as a non-Unicode
				// AnsiString, each limited to 150 characters.
				command ??= this
						.LoadStoredProc("VingCardDoors_Add")
							.WithSqlParam("Name", System.Data.DbType.String, door.Name, p => p.Size = 150)
							.WithSqlParam("Description", System.Data.DbType.String, door.Description, p => p.Size = 150)
							.WithSqlParam("ControllerID", System.Data.DbType.Int32, door.ControllerID)
							.WithSqlParam("AltTenantID", System.Data.DbType.Int32, door.AltTenantID)
							.WithSqlParam("VingCardID", System.Data.DbType.AnsiString, door.VingCardID, p => p.Size = 150);

				// The scalar is unboxed directly to int, so the procedure must return a boxed
				// Int32. A null, a long or a decimal throws InvalidCastException here.
				door.ID = (int)command.ExecuteScalar();

				// Logged after the ID is assigned, so the log shows the stored key along with the
				// other fields.
				logger.LogDebug($"VingCardDoors_Add " + door.ToJson());
                // The caller's own object is changed in place and returned, not a copy.
                return door;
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

	#endregion
    
	}
}
