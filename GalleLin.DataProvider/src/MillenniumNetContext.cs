/*
 * Data access methods for access levels, each calling one stored procedure through a command built
 * with LoadStoredProc and WithSqlParam. Every method follows the same path: a command variable
 * declared outside the delegate, the work run by ExecutionExceptionHelper inside a transaction,
 * any exception converted by ParseException and thrown, and the command disposed in finally.
 * Synchronous and asynchronous forms share procedure names and parameter lists, so a change to a
 * procedure's parameters must be made in both.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.Common.Core.DataProviderObjects;
using GalleLin.Common.Exceptions;
using GalleLin.Common.Objects;
using GalleLin.DataProvider.Models.MillenniumNet;
using GalleLin.DataProvider.Extensions;
using System.Data.Common;
using Microsoft.EntityFrameworkCore.Infrastructure;
using GalleLin.DataProvider.Exceptions.ErrorCodes;
using GalleLin.DataProvider.Exceptions;
using GalleLin.DataProvider.Interfaces;
using GalleLin.DataProvider.Interfaces.MillenniumNet;

namespace GalleLin.DataProvider
{
    public partial class MillenniumNetContext : DbContext, IMillenniumNet
    {

		#region AccessLevels

		public async Task<IList<AccessLevel>> AccessLevels_GetListAsync(int? ID = null, int? OperatorID = null, CancellationToken ct = default)
		{
            // Stays null if the reader callback never assigns it, which is why the delegate falls
            // back to an empty list.
            IList<AccessLevel>? result = null;
            // Declared outside the delegate so catch can pass it to ParseException for parameter
            // details and finally can dispose it even when the delegate throws.
            IUltraDbCommand? command = null;

            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync<IList<AccessLevel>>(this, async () =>
                {
                    // The ??= builds the command only on the first run of the delegate and reuses
                    // it on any later run.
                    command ??= this.LoadStoredProc("AccessLevels_GetList")
                        .WithSqlParam("ID", DbType.Int32, ID)
                        .WithSqlParam("OperatorID", DbType.Int32, OperatorID);

                    // The callback stores the mapped rows in result; SingleResult tells the
                    // provider to expect one result set.
                    await command.ExecuteListSprocAsync<AccessLevel>(x => result = x, CommandBehavior.SingleResult, ct: ct).ConfigureAwait(false);

                    logger.LogDebug($"AccessLevels_GetList @ID={ID} @OperatorID={OperatorID}{Environment.NewLine}{result?.ToJson()}");
                    // Callers never receive null: an absent result becomes an empty list.
                    return result ?? new List<AccessLevel>();
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                // The helper has already rethrown the raw exception, with no rollback since
                // rollbackOnError is left false, so this is where it becomes a typed exception.
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                // The command is null when building it failed before assignment or the delegate
                // never ran, for example if beginning the transaction threw.
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
		}

		/// <summary>
		/// Name and Description are sent with Size 150, so the parameters are declared at that
		/// length.
		/// </summary>
		public void AccessLevels_Update(AccessLevel accessLevel)
		{
			IUltraDbCommand? command = null;

			try
			{
				ExecutionExceptionHelper.ExecuteCode(this, () =>
				{
					// AssaAbloyAccessLevelTypeID is cast to int and sent as DbType.Byte, the
					// unsigned 8-bit type covering 0 to 255.
					command ??= this.LoadStoredProc("AccessLevels_Update")
						.WithSqlParam("ID", DbType.Int32, accessLevel.ID)
						.WithSqlParam("Name", DbType.String, accessLevel.Name, p => p.Size = 150)
						.WithSqlParam("Description", DbType.String, accessLevel.Description, p => p.Size = 150)
						.WithSqlParam("AssaAbloyAccessLevelTypeID", DbType.Byte, (int)accessLevel.AssaAbloyAccessLevelTypeID)
						.WithSqlParam("CardholdersCount", DbType.Int32, accessLevel.CardholdersCount);

					// The affected row count is discarded; success is judged only by the absence
					// of an exception.
					command.ExecuteNonQuery();
					logger.LogDebug($"AccessLevels_Update @ID={accessLevel.ID} @Name={accessLevel.Name} @Description={accessLevel.Description} @AssaAbloyAccessLevelTypeID={accessLevel.AssaAbloyAccessLevelTypeID}");
				});
			}
            catch (Exception exception)
            {
                throw ExecutionExceptionHelper.ParseException(command, exception, logger);
            }
            finally
			{
				// Runs after the catch, so the command is released even while the converted
				// exception propagates.
				command?.Dispose();
			}
		}

		/// <summary>
		/// Asynchronous twin of AccessLevels_Update with the same parameters; the token reaches the
		/// transaction calls and ExecuteNonQueryAsync.
		/// </summary>
		public async Task AccessLevels_UpdateAsync(AccessLevel accessLevel, CancellationToken ct = default)
		{
            IUltraDbCommand? command = null;

            try
            {
                await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    command ??= this.LoadStoredProc("AccessLevels_Update")
                        .WithSqlParam("ID", DbType.Int32, accessLevel.ID)
                        .WithSqlParam("Name", DbType.String, accessLevel.Name, p => p.Size = 150)
                        .WithSqlParam("Description", DbType.String, accessLevel.Description, p => p.Size = 150)
                        .WithSqlParam("AssaAbloyAccessLevelTypeID", DbType.Byte, (int)accessLevel.AssaAbloyAccessLevelTypeID)
                        .WithSqlParam("CardholdersCount", DbType.Int32, accessLevel.CardholdersCount);

                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                    logger.LogDebug($"AccessLevels_Update @ID={accessLevel.ID} @Name={accessLevel.Name} @Description={accessLevel.Description} @AssaAbloyAccessLevelTypeID={accessLevel.AssaAbloyAccessLevelTypeID}");
                }, ct).ConfigureAwait(false);
            }
            catch (Exception exception)
            {
                throw ExecutionExceptionHelper.ParseException(command, exception, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
		}

		/// <summary>
		/// ID is sent as a nullable parameter and is null when omitted.
		/// </summary>
		public bool AccessLevels_ValidateName(string Name, int? ID = null)
		{
			IUltraDbCommand? command = null;

			try
			{
				return ExecutionExceptionHelper.ExecuteCode(this, () =>
				{
					command ??= this.LoadStoredProc("AccessLevels_ValidateName")
						.WithSqlParam("ID", DbType.Int32, ID)
						.WithSqlParam("Name", DbType.String, Name, p => p.Size = 150);

					// Only a scalar equal to 1 gives true: 1 gives true, while 0, 2 or a null
					// scalar, which Convert.ToInt32 turns into 0, give false.
					var result = 1 == Convert.ToInt32(command.ExecuteScalar());
					logger.LogDebug($"AccessLevels_ValidateName @Name={Name} @ID={ID} {result}");
					return result;
				});
			}
            catch (Exception exception)
            {
                throw ExecutionExceptionHelper.ParseException(command, exception, logger);
            }
            finally
			{
				command?.Dispose();
			}
		}

		/// <summary>
		/// Asynchronous form with the same rule that only a scalar of 1 means true.
		/// </summary>
		public async Task<bool> AccessLevels_ValidateNameAsync(string Name, int? ID = null, CancellationToken ct = default)
		{
			IUltraDbCommand? command = null;

            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    command ??= this.LoadStoredProc("AccessLevels_ValidateName")
                        .WithSqlParam("ID", DbType.Int32, ID)
                        .WithSqlParam("Name", DbType.String, Name, p => p.Size = 150);

                    var result = 1 == Convert.ToInt32(await command.ExecuteScalarAsync(ct).ConfigureAwait(false));
                    logger.LogDebug($"AccessLevels_ValidateName @Name={Name} @ID={ID} {result}");
                    return result;
                }, ct).ConfigureAwait(false);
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
		/// ControllerID is sent as null when not supplied.
		/// </summary>
		public IList<AccessLevelSalto> AccessLevels_SaltoGetList(int? ControllerID = null)
		{
			IList<AccessLevelSalto>? result = null;
			IUltraDbCommand? command = null;

			try
			{
				return ExecutionExceptionHelper.ExecuteCode(this, () =>
				{
					command ??= this.LoadStoredProc("AccessLevels_SaltoGetList")
							.WithSqlParam("ControllerID", DbType.Int32, ControllerID);

					// Unlike AccessLevels_GetListAsync, rows are read through ExecuteStoredProc
					// and mapped with ReadToList inside the callback.
					command.ExecuteStoredProc(h => result = h.ReadToList<AccessLevelSalto>(), CommandBehavior.SingleResult);

					logger.LogDebug($"AccessLevels_SaltoGetList @ControllerID={ControllerID}{Environment.NewLine}{result?.ToJson()}");
					// Same empty-list fallback as the other list readers.
					return result ?? new List<AccessLevelSalto>();
				});
			}
            catch (Exception exception)
            {
                throw ExecutionExceptionHelper.ParseException(command, exception, logger);
            }
            finally
			{
				command?.Dispose();
			}
		}
        /// <summary>
        /// Asynchronous twin; the token goes to both the transaction helper and
        /// ExecuteStoredProcAsync.
        /// </summary>
        public async Task<IList<AccessLevelSalto>> AccessLevels_SaltoGetListAsync(int? ControllerID = null, CancellationToken ct = default)
        {
            IList<AccessLevelSalto>? result = null;
            IUltraDbCommand? command = null;

            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    command ??= this.LoadStoredProc("AccessLevels_SaltoGetList")
                        .WithSqlParam("ControllerID", DbType.Int32, ControllerID);

                    await command.ExecuteStoredProcAsync(h => result = h.ReadToList<AccessLevelSalto>(), CommandBehavior.SingleResult, ct: ct).ConfigureAwait(false);

                    logger.LogDebug($"AccessLevels_SaltoGetList @ControllerID={ControllerID}{Environment.NewLine}{result?.ToJson()}");
                    return result ?? new List<AccessLevelSalto>();
                }, ct).ConfigureAwait(false);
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

        #endregion

    }
}
