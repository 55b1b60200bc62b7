/*
 * Wraps stored procedures for elevator records and elevator floor assignments as methods on the
 * partial database context, mostly in synchronous and asynchronous pairs. Each method builds a
 * command with LoadStoredProc and typed parameters inside a delegate passed to ExecuteCode or
 * ExecuteCodeAsync, runs it, logs the call at debug level and returns any result. The command
 * variable lives outside the delegate so the catch block can pass it to
 * ExecutionExceptionHelper.ParseException and the finally block can dispose it. Because of the ??=
 * assignment, if the delegate is invoked again the command built the first time is reused rather
 * than rebuilt.
 */
#region Using Directives
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using static GalleLin.Common.Helpers;
using GalleLin.Common.Interfaces;
using GalleLin.Common.Models;
using GalleLin.Common.Models.Sorting;
using GalleLin.DataProvider.Interfaces;
using GalleLin.DataProvider.Extensions;
using GalleLin.DataProvider.Models.MillenniumNet;
using GalleLin.DataProvider.Interfaces.MillenniumNet;
using System.Data.Common;
using GalleLin.Common;
#endregion

#pragma warning disable CA1062 // Disable warning about checking for null in parameters
#pragma warning disable CA2254
namespace GalleLin.DataProvider
{
	public partial class MillenniumNetContext : DbContext, IMillenniumNet
	{
		#region MercuryElevatorFloors

		public async Task MercuryElevatorFloors_UpdateAsync(int ID, int? InputID, int? OutputID = null, CancellationToken ct = default)
        {
			// Stays null until LoadStoredProc returns, so an early failure reaches ParseException
			// with a null command and the finally block skips disposal.
			IUltraDbCommand command = null;
			try
			{
				await this.ExecuteCodeAsync(async () =>
				{
					// Any InputID that is null, zero or negative is sent as null (for example 0
					// becomes null and 5 stays 5), while OutputID is sent unchanged, so an
					// OutputID of 0 reaches the procedure as 0.
					command ??= this.LoadStoredProc("MercuryElevatorFloors_Update")
														.WithSqlParam("ID",System.Data.DbType.Int32, ID)
														.WithSqlParam("InputID",System.Data.DbType.Int32, InputID > 0 ? InputID : null, null, true)
														.WithSqlParam("OutputID",System.Data.DbType.Int32, OutputID);
					await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
					logger.LogDebug($"MercuryElevatorFloors_Update @ID={ID}, @InputID={InputID}, @OutputID={OutputID}");
				}, ct).ConfigureAwait(false);
			}
			catch (Exception e)
			{
				// The exception thrown is whatever ParseException builds from the command and the
				// original error, not the original exception itself.
				throw ExecutionExceptionHelper.ParseException(command, e, logger);
			}
			finally
			{
				if (command != null)
				{
					// Runs on success and on failure, so the command is released even when
					// execution or parsing throws.
					await command.DisposeAsync().ConfigureAwait(false);
				}
			}
		}

		#endregion

		#region MercuryElevators

		public MercuryElevator MercuryElevators_Add(MercuryElevator elevator)
		{
			IUltraDbCommand command = null;
			try
			{
				return this.ExecuteCode(() =>
				{
					// Name and Description are sized to 150 and Comment to int.MaxValue, which
					// leaves the comment length effectively unbounded on the parameter side.
					command ??= LoadStoredProc("MercuryElevators_Add")
								.WithSqlParam("ReaderID",System.Data.DbType.Int32, elevator.ReaderID)
								.WithSqlParam("Name",System.Data.DbType.String, elevator.Name, p =>
								{
									p.Size = 150;
								})
								.WithSqlParam("Description",System.Data.DbType.String, elevator.Description, p =>
								{
									p.Size = 150;
								})
								.WithSqlParam("OnLine",System.Data.DbType.Boolean, elevator.OnLine)
								.WithSqlParam("NoFeedback",System.Data.DbType.Boolean, elevator.NoFeedback)
								.WithSqlParam("InputSelectionTime",System.Data.DbType.Byte, elevator.InputSelectionTime)
								.WithSqlParam("OutputPulseTime",System.Data.DbType.Byte, elevator.OutputPulseTime)
								.WithSqlParam("Comment",System.Data.DbType.String, elevator.Comment, p =>
								{
									p.Size = int.MaxValue;
								});

					// The scalar returned by the procedure is unboxed to int and written back into
					// the caller's object; a null result throws NullReferenceException and a
					// DBNull or non-int result throws InvalidCastException, both of which go
					// through ParseException.
					elevator.ID = (int)command.ExecuteScalar();
					logger.LogDebug("MercuryElevators_Add " + elevator.ToJson());
					// The same instance that was passed in is returned, now carrying its new ID.
					return elevator;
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
		public async Task<MercuryElevator> MercuryElevators_AddAsync(MercuryElevator elevator, CancellationToken ct = default)
		{
			IUltraDbCommand command = null;
			try
			{
				return await this.ExecuteCodeAsync(async () =>
					{
						command ??= LoadStoredProc("MercuryElevators_Add")
										.WithSqlParam("ReaderID",System.Data.DbType.Int32, elevator.ReaderID)
										.WithSqlParam("Name",System.Data.DbType.String, elevator.Name, p =>
										{
											p.Size = 150;
										})
										.WithSqlParam("Description",System.Data.DbType.String, elevator.Description, p =>
										{
											p.Size = 150;
										})
										.WithSqlParam("OnLine",System.Data.DbType.Boolean, elevator.OnLine)
										.WithSqlParam("NoFeedback",System.Data.DbType.Boolean, elevator.NoFeedback)
										.WithSqlParam("InputSelectionTime",System.Data.DbType.Byte, elevator.InputSelectionTime)
										.WithSqlParam("OutputPulseTime",System.Data.DbType.Byte, elevator.OutputPulseTime)
										.WithSqlParam("Comment",System.Data.DbType.String, elevator.Comment, p =>
										{
											p.Size = int.MaxValue;
										});

						// Same write-back as the synchronous version, so the caller's object is
						// mutated even if it ignores the returned value.
						elevator.ID = (int)await command.ExecuteScalarAsync(ct).ConfigureAwait(false);
						logger.LogDebug("MercuryElevators_Add " + elevator.ToJson());
						return elevator;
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

		public void MercuryElevators_Delete(int ID)
		{
			IUltraDbCommand command = null;
			try
			{
				this.ExecuteCode(() =>
				{
					command ??= this.LoadStoredProc("MercuryElevators_Delete")
														.WithSqlParam("ID",System.Data.DbType.Int32, ID);
					// The affected-row count is discarded, so this method reports nothing about
					// whether a row matched the ID.
					command.ExecuteNonQuery();
					logger.LogDebug($"MercuryElevators_Delete @ID={ID}");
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
		public async Task MercuryElevators_DeleteAsync(int ID, CancellationToken ct = default)
		{
			IUltraDbCommand command = null;
			try
			{
				await this.ExecuteCodeAsync(async () =>
				{
					command ??= this.LoadStoredProc("MercuryElevators_Delete")
														.WithSqlParam("ID",System.Data.DbType.Int32, ID);
					await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
					logger.LogDebug($"MercuryElevators_Delete @ID={ID}");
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

		public IList<MercuryElevator> MercuryElevators_GetList(int? ID = null, int? ControllerID = null, int? OperatorID = null)
		{
			// Declared outside the delegate so the reader callback in ExecuteStoredProc can assign
			// it.
			IList<MercuryElevator> result = null;
			IUltraDbCommand command = null;
			try
			{
				return this.ExecuteCode(() =>
				{
					 // A null argument is passed to the procedure as a null parameter.
					 command ??= this.LoadStoredProc("MercuryElevators_GetList")
														.WithSqlParam("ID",System.Data.DbType.Int32, ID)
														.WithSqlParam("ControllerID",System.Data.DbType.Int32, ControllerID)
														.WithSqlParam("OperatorID",System.Data.DbType.Int32, OperatorID);
					 // ReadToList maps rows of the first result set into MercuryElevator objects,
					 // and SingleResult tells the provider that only one result set is expected.
					 command.ExecuteStoredProc(h => result = h.ReadToList<MercuryElevator>(), CommandBehavior.SingleResult);
					// The whole list is serialized into the debug message, so large results
					// produce large log entries.
					logger.LogDebug($"MercuryElevators_GetList @ID={ID}, @ControllerID={ControllerID}, @OperatorID={OperatorID}{Environment.NewLine}{result?.ToJson()}");
					// If the callback never assigned a list, an empty list is returned, so callers
					// never receive null.
					return result ?? new List<MercuryElevator>();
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
