/*
 * Wraps the stored procedures for reader records. They check that a name or an address is free,
 * read download information, and add a card format to a site elevator. Every method follows one
 * pattern: it builds the command inside a delegate passed to ExecutionExceptionHelper, runs it,
 * logs the parameters and result at debug level, and returns. Any exception is handed with the
 * command to ParseException, and the exception that comes back is thrown instead. The command is
 * disposed in finally whether the call succeeds or fails, so no command outlives its call. Each
 * async variant sends the same parameters to the same procedure as its synchronous twin.
 */
using Microsoft.EntityFrameworkCore;
using System.Data;

using GalleLin.Common;
using GalleLin.DataProvider.Interfaces;
using GalleLin.DataProvider.Interfaces.MillenniumNet;
using GalleLin.DataProvider.Models.MillenniumNet;
using GalleLin.DataProvider.Extensions;

namespace GalleLin.DataProvider
{
    public partial class MillenniumNetContext : DbContext, 
        IMillenniumNet,
        ICCTVFaceRecCardholders
    {
        /// <summary>
        /// Validate, that name is free
        /// </summary>
        public bool DCDRcds_ValidateName(string Name, int? ID = null)
        {
            // Declared outside the try so the catch can pass it to ParseException and the finally
            // can dispose it; it stays null if loading the procedure throws.
            IUltraDbCommand? command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    // With ??=, if the helper invokes this delegate more than once, later runs
                    // reuse the first command instead of creating ones that finally would never
                    // dispose.
                    command ??= this.LoadStoredProc("DCDRcds_ValidateName")
                        .WithSqlParam("ID", DbType.Int32, ID)
                        .WithSqlParam("Name", DbType.String, Name, p => p.Size = 150);

                    // The procedure reports a free name with a scalar of 1; any other number gives
                    // false, and a null scalar converts to 0 and so also gives false.
                    var result = Convert.ToInt32(command.ExecuteScalar()) == 1;
                    logger.LogDebug($"DCDRcds_ValidateName @Name={Name} @ID={ID} {result}");
                    return result;
                });
            }
            catch (Exception ex)
            {
                // The command may still be null here when the failure happened while loading the
                // procedure or adding its parameters.
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                // Runs after the value is returned or the exception is thrown, so the command is
                // released on both paths.
                command?.Dispose();
            }
        }

        /// <summary>
        /// Validate, that name is free (Async)
        /// </summary>
        public async Task<bool> DCDRcds_ValidateNameAsync(string Name, int? ID = null, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    command ??= this.LoadStoredProc("DCDRcds_ValidateName")
                        .WithSqlParam("ID", DbType.Int32, ID)
                        .WithSqlParam("Name", DbType.String, Name, p => p.Size = 150);

                    // Same rule as the synchronous version: only a scalar of 1 means free. The
                    // token goes to both the helper and the query.
                    var result = Convert.ToInt32(await command.ExecuteScalarAsync(ct).ConfigureAwait(false)) == 1;
                    logger.LogDebug($"DCDRcds_ValidateName @Name={Name} @ID={ID} {result}");
                    return result;
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command is not null)
                {
                    // Awaited in finally, so disposal happens only after the delegate, including
                    // its awaited query, has finished or failed.
                    await command.DisposeAsync().ConfigureAwait(false);
                }
            }
        }



        /// <summary>
        /// Validate, that address is free
        /// </summary>
        public bool DCDRcds_ValidateAddress(byte Address, int ControllerID, int? ID = null)
        {
            IUltraDbCommand? command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    // ControllerID is sent under the parameter name SiteID. The address is a byte,
                    // so only values 0 to 255 can be checked.
                    command ??= this.LoadStoredProc("DCDRcds_ValidateAddress")
                        .WithSqlParam("ID", DbType.Int32, ID)
                        .WithSqlParam("Address", DbType.Byte, Address)
                        .WithSqlParam("SiteID", DbType.Int32, ControllerID);

                    // For example, a scalar of 1 returns true, while 0 or 2 returns false.
                    var result = Convert.ToInt32(command.ExecuteScalar()) == 1;
                    logger.LogDebug($"DCDRcds_ValidateName @Address={Address}, @SiteID={ControllerID} @ID={ID} {result}");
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
        /// Validate, that address is free (Async)
        /// </summary>
        public async Task<bool> DCDRcds_ValidateAddressAsync(byte Address, int ControllerID, int? ID = null, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    // Built the same way as the synchronous version, so both variants check the
                    // same ID, address and site combination.
                    command ??= this.LoadStoredProc("DCDRcds_ValidateAddress")
                        .WithSqlParam("ID", DbType.Int32, ID)
                        .WithSqlParam("Address", DbType.Byte, Address)
                        .WithSqlParam("SiteID", DbType.Int32, ControllerID);

                    var result = Convert.ToInt32(await command.ExecuteScalarAsync(ct).ConfigureAwait(false)) == 1;
                    logger.LogDebug($"DCDRcds_ValidateName @Address={Address}, @SiteID={ControllerID} @ID={ID} {result}");
                    return result;
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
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
        /// Download information
        /// </summary>
        public IList<DCDRcdDownloadInfo> DCDRcds_GetDownloadInfo(int? ControllerID = null, int? ID = null, int? RelayID = null)
        {
            // Kept outside the delegate so the reader callback can assign it; it stays null if the
            // callback never runs.
            IList<DCDRcdDownloadInfo>? result = null;
            IUltraDbCommand? command = null;

            try
            {
                return ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    // All three filters are optional and are sent even when null. ControllerID
                    // again travels as SiteID.
                    command ??= this.LoadStoredProc("DCDRcds_GetDownloadInfo")
                        .WithSqlParam("ID", DbType.Int32, ID)
                        .WithSqlParam("RelayID", DbType.Int32, RelayID)
                        .WithSqlParam("SiteID", DbType.Int32, ControllerID);

                    // SingleResult tells the reader only one result set is expected, and the
                    // callback maps its rows to DCDRcdDownloadInfo.
                    command.ExecuteStoredProc(handler =>
                    {
                        result = handler.ReadToList<DCDRcdDownloadInfo>();
                    }, CommandBehavior.SingleResult);

                    logger.LogDebug($"DCDRcds_GetDownloadInfo @ID={ID}, @SiteID={ControllerID}{Environment.NewLine}" +
                        $"{result?.ToJson()}");
                    // A null result is replaced with an empty list, so callers never receive null;
                    // a callback that never runs yields a list with count 0.
                    return result ?? new List<DCDRcdDownloadInfo>();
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
        /// Download information (Async)
        /// </summary>
        public async Task<IList<DCDRcdDownloadInfo>> DCDRcds_GetDownloadInfoAsync(int? ControllerID = null, int? ID = null, int? RelayID = null, CancellationToken ct = default)
        {
            IList<DCDRcdDownloadInfo>? result = null;
            IUltraDbCommand? command = null;

            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    command ??= this.LoadStoredProc("DCDRcds_GetDownloadInfo")
                        .WithSqlParam("ID", DbType.Int32, ID)
                        .WithSqlParam("RelayID", DbType.Int32, RelayID)
                        .WithSqlParam("SiteID", DbType.Int32, ControllerID);

                    // A local function, so the delegate given to ExecuteStoredProcAsync can await
                    // the row read. Its ct parameter shadows the method's token, so the read uses
                    // whichever token it is handed.
                    async Task Action(EFExtensions.SprocResults handler, CancellationToken ct)
                    {
                        result = await handler.ReadToListAsync<DCDRcdDownloadInfo>(ct: ct).ConfigureAwait(false);
                    }

                    await command.ExecuteStoredProcAsync(Action, CommandBehavior.SingleResult, ct: ct).ConfigureAwait(false);

                    logger.LogDebug($"DCDRcds_GetDownloadInfo @ID={ID}, @SiteID={ControllerID}{Environment.NewLine}" +
                        $"{result?.ToJson()}");
                    // Same fallback as the synchronous version: an empty list instead of null.
                    return result ?? new List<DCDRcdDownloadInfo>();

                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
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
        /// Add card format to site elevator
        /// </summary>
        public void DCDSiteElevatorCardFormats_Add(DCDSiteElevatorCardFormat cardFormat)
        {
            IUltraDbCommand? command = null;

            try
            {
                // Nothing is returned, and the row count from ExecuteNonQuery is discarded, so
                // success is signalled only by the absence of an exception.
                ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    // cardFormat is first dereferenced inside the delegate. A null argument
                    // therefore throws there and reaches the catch with command still null.
                    command ??= this.LoadStoredProc("DCDSiteElevatorCardFormats_Add")
                        .WithSqlParam("SiteID", DbType.Int32, cardFormat.SiteID)
                        .WithSqlParam("CardFormatID", DbType.Int32, cardFormat.CardFormatID)
                        .WithSqlParam("RowNumber", DbType.Byte, cardFormat.RowNumber);

                    command.ExecuteNonQuery();

                    // Logged only after ExecuteNonQuery completes, so a failed insert leaves no
                    // debug entry for the card format.
                    logger.LogDebug($"DCDSiteElevatorCardFormats_Add " + cardFormat.ToJson());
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
    }
}
