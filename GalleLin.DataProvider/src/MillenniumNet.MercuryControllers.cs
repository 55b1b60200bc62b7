/*
 * Runs the MercuryControllers stored procedures (delete, list, update and address validation)
 * through the shared context, each in a sync and an async form. Every method follows the same
 * shape: a command declared before the try is built lazily inside the delegate passed to
 * ExecuteCode or ExecuteCodeAsync, then executed and logged at debug level. Any exception is
 * rethrown as whatever ExecutionExceptionHelper.ParseException returns for that command. The
 * command is disposed in finally, whether the call succeeded or failed.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.DataProvider.Extensions;
using GalleLin.DataProvider.Interfaces;
using GalleLin.DataProvider.Models.MillenniumNet;
using static GalleLin.DataProvider.Extensions.EFExtensions;

namespace GalleLin.DataProvider
{
	public partial class MillenniumNetContext
	{
		/// <summary>
		/// Deletes the controller row identified by ID by running MercuryControllers_Delete as a
		/// non-query.
		/// </summary>
		public void MercuryControllers_Delete(int ID)
		{
			// Declared outside the try so that both catch and finally can reach whatever command
			// was built.
			IUltraDbCommand command = null;

			try
			{
				this.ExecuteCode(() =>
				{
					// The ??= builds the command only the first time the delegate runs; if the
					// delegate is invoked again, the same command object is reused rather than
					// loaded and parameterised a second time.
					command ??= this.LoadStoredProc("MercuryControllers_Delete")
                                    .WithSqlParam("ID", DbType.Int32, ID);

					command.ExecuteNonQuery();
					logger.LogDebug($@"MercuryControllers_Delete @ID={ID}");
				});
			}
			catch (Exception ex)
			{
				// The command is still null here when the failure happened before it was assigned,
				// and ParseException receives it as such.
				throw ExecutionExceptionHelper.ParseException(command, ex, logger);
			}
			finally
			{
				// Disposal runs on success and on failure; the null check covers a command that
				// was never created.
				command?.Dispose();
			}
		}

		/// <summary>
		/// Async twin of MercuryControllers_Delete; the token is passed both to ExecuteCodeAsync
		/// and to the command's own execution.
		/// </summary>
		public async Task MercuryControllers_DeleteAsync(int ID, CancellationToken ct = default)
		{
			IUltraDbCommand command = null;

			try
			{
				await this.ExecuteCodeAsync(async () =>
				{					
					command ??= this.LoadStoredProc("MercuryControllers_Delete")
                                    .WithSqlParam("ID", DbType.Int32, ID);

					await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
					logger.LogDebug($@"MercuryControllers_Delete @ID={ID}");
				},
				ct)
				.ConfigureAwait(false);
			}
			catch (Exception ex)
			{
				throw ExecutionExceptionHelper.ParseException(command, ex, logger);
			}
			finally
			{
				// Uses DisposeAsync so cleanup is awaited, and skips it when building the command
				// never completed.
				if (command != null)
					await command.DisposeAsync().ConfigureAwait(false);
			}
		}

		/// <summary>
		/// Returns controllers from MercuryControllers_GetList, filtered by the optional ID and
		/// OperatorID; null filters are still sent as parameters.
		/// </summary>
		public IList<MercuryController> MercuryControllers_GetList(int? ID = default, int? OperatorID = default)
        {
            IList<MercuryController> result = null;
            IUltraDbCommand command = null;

            try
            {
                return this.ExecuteCode(() =>
                {
                    command ??= this.LoadStoredProc("MercuryControllers_GetList")
                                        .WithSqlParam("ID", DbType.Int32, ID)
                                        .WithSqlParam("OperatorID", DbType.Int32, OperatorID);

                    // Only the first result set is read (CommandBehavior.SingleResult), and its
                    // rows are mapped into MercuryController objects by ReadToList.
                    command.ExecuteStoredProc((handler) =>
                    {
                        result = handler.ReadToList<MercuryController>();
                    }
                    , CommandBehavior.SingleResult);

                	// The JSON logged here is taken before MacAddress trimming, so it shows the
                	// values exactly as the procedure returned them.
                	logger.LogDebug($@"MercuryControllers_GetList @ID={ID}, @OperatorID={OperatorID}" + Environment.NewLine + result?.ToJson());
                    // Strips surrounding whitespace from each MacAddress in parallel, so that, for
                    // example, "00:11:22 " becomes "00:11:22"; a null address stays null.
                    if (result != null)
                        Parallel.ForEach(result, x => x.MacAddress = x.MacAddress?.Trim());

                    // The delegate hands back an empty list rather than null when nothing was
                    // read.
                    return result ?? new List<MercuryController>();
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

        /// <summary>
        /// Async twin of MercuryControllers_GetList with the same filtering, trimming and
        /// empty-list result.
        /// </summary>
        public async Task<IList<MercuryController>> MercuryControllers_GetListAsync(int? ID = default, int? OperatorID = default, CancellationToken ct = default)
        {
            IList<MercuryController> result = null;
            IUltraDbCommand command = null;

            try
            {
                return await this.ExecuteCodeAsync(async () =>
                {
                    command ??= this.LoadStoredProc("MercuryControllers_GetList")
                                        .WithSqlParam("ID", DbType.Int32, ID)
                                        .WithSqlParam("OperatorID", DbType.Int32, OperatorID);

                    // The row-mapping callback is synchronous; only the command execution itself
                    // is awaited.
                    await command.ExecuteStoredProcAsync((handler) =>
                    {
                        result = handler.ReadToList<MercuryController>();
                    }
                    , CommandBehavior.SingleResult, ct)
                        .ConfigureAwait(false);

                    logger.LogDebug($@"MercuryControllers_GetList @ID={ID}, @OperatorID={OperatorID}" + Environment.NewLine + result?.ToJson());                    
                    if (result != null)
                        Parallel.ForEach(result, x => x.MacAddress = x.MacAddress?.Trim());

                    return result ?? new List<MercuryController>();
                },
                ct)
                .ConfigureAwait(false);
            }
            catch (Exception ex)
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
		/// Writes a controller's values through MercuryControllers_Update as a non-query.
		/// </summary>
		public void MercuryControllers_Update(MercuryController controller)
		{
			IUltraDbCommand command = null;

			try
			{
				this.ExecuteCode(() =>
				{
					// The procedure parameters are all taken from the given controller by
					// AddControllerParameters.
					command ??= this.LoadStoredProc("MercuryControllers_Update")
                                    .AddControllerParameters(controller);

					command.ExecuteNonQuery();
					// Logs the whole controller serialised to JSON rather than listing individual
					// parameters.
					logger.LogDebug($@"MercuryControllers_Update{controller.ToJson()}");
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

		/// <summary>
		/// Async twin of MercuryControllers_Update.
		/// </summary>
		public async Task MercuryControllers_UpdateAsync(MercuryController controller, CancellationToken ct = default)
		{
			IUltraDbCommand command = null;

			try
			{
				await this.ExecuteCodeAsync(async () =>
				{
					command ??= this.LoadStoredProc("MercuryControllers_Update")
                                    .AddControllerParameters(controller);

					await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
					logger.LogDebug($@"MercuryControllers_Update{controller.ToJson()}");
				},
				ct)
				.ConfigureAwait(false);
			}
			catch (Exception ex)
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
		/// Asks MercuryControllers_ValidateAddress for a verdict on an address combination and
		/// returns true only when the procedure's scalar result equals 1.
		/// </summary>
		public bool MercuryControllers_ValidateAddress(int Address, int? ID = default, string IPAddress = default, short? IPPort = default, bool? ControllerToHost = default)
		{
			IUltraDbCommand command = null;

			try
			{
				return this.ExecuteCode(() =>
				{
					// IPAddress is sent as a string parameter sized to 150 and IPPort as a 16-bit
					// integer, matching the short argument.
					command ??= this.LoadStoredProc("MercuryControllers_ValidateAddress")
                                        .WithSqlParam("Address", DbType.Int32, Address)
                                        .WithSqlParam("ID", DbType.Int32, ID)
                                        .WithSqlParam("IPAddress", DbType.String, IPAddress, p => p.Size = 150)
                                        .WithSqlParam("IPPort", DbType.Int16, IPPort)
                                        .WithSqlParam("ControllerToHost", DbType.Boolean, ControllerToHost);

                	// A scalar of 1 gives true, while 0 or 2 give false. A null scalar becomes 0
                	// through Convert.ToInt32 and also gives false.
                	var result = 1 == Convert.ToInt32(command.ExecuteScalar());
					logger.LogDebug($@"MercuryControllers_ValidateName @Address={Address}, @ID={ID}, @IPAddress={IPAddress}, @IPPort={IPPort}, @ControllerToHost={ControllerToHost} {result}");
					
					return result;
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

		/// <summary>
		/// Async twin of MercuryControllers_ValidateAddress with the same parameters and the same
		/// equal-to-1 rule.
		/// </summary>
		public async Task<bool> MercuryControllers_ValidateAddressAsync(int Address, int? ID = default, string IPAddress = default, short? IPPort = default, bool? ControllerToHost = default, CancellationToken ct = default)
		{
			IUltraDbCommand command = null;

			try
			{
				return await this.ExecuteCodeAsync(async () =>
				{
					command ??= this.LoadStoredProc("MercuryControllers_ValidateAddress")
                                        .WithSqlParam("Address", DbType.Int32, Address)
                                        .WithSqlParam("ID", DbType.Int32, ID)
                                        .WithSqlParam("IPAddress", DbType.String, IPAddress, p => p.Size = 150)
                                        .WithSqlParam("IPPort", DbType.Int16, IPPort)
                                        .WithSqlParam("ControllerToHost", DbType.Boolean, ControllerToHost);
                					
					// The scalar is awaited first and converted separately, so a conversion
					// failure lands in the same catch as a database failure.
					var value = await command.ExecuteScalarAsync(ct).ConfigureAwait(false);
                	var result = 1 == Convert.ToInt32(value);
					logger.LogDebug($@"MercuryControllers_ValidateName @Address={Address}, @ID={ID}, @IPAddress={IPAddress}, @IPPort={IPPort}, @ControllerToHost={ControllerToHost} {result}");
					
					return result;
                },
                ct)
                .ConfigureAwait(false);
			}
			catch (Exception ex)
			{
				throw ExecutionExceptionHelper.ParseException(command, ex, logger);
			}
			finally
			{
				// Same null-guarded async disposal as the other async methods, run after the
				// result has been produced or the exception rethrown.
				if (command != null)
					await command.DisposeAsync().ConfigureAwait(false);
			}
		}
	}
}
