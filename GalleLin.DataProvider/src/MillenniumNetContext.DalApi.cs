/*
 * Wraps stored procedures for VingCard access levels, per-cardholder access-level counts and
 * access-level/threat-level links, each in a synchronous and an asynchronous form. Every method
 * follows the same path: it builds the command inside the ExecuteCode or ExecuteCodeAsync
 * delegate, runs it, and writes the parameters (and any rows read) to the debug log. Query methods
 * return an empty list rather than null. Any failure is handed, together with the command, to
 * ExecutionExceptionHelper.ParseException and the exception it returns is thrown. The command is
 * disposed in finally whether the call succeeded or not.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using GalleLin.Common;
using GalleLin.DataProvider.Extensions;
using GalleLin.DataProvider.Interfaces;
using GalleLin.DataProvider.Interfaces.MillenniumNet;
using GalleLin.DataProvider.Models.MillenniumNet;

namespace GalleLin.DataProvider;

public partial class MillenniumNetContext
{
    /// <summary>
    /// Reads the single result set of AccessLevels_VingCardGetList into a list, optionally filtered
    /// by the controller ID passed as an Int32 parameter.
    /// </summary>
    public IList<AccessLevelsVingCard> AccessLevels_VingCardGetList(int? ControllerID = null)
    {
        // Declared outside try so that catch can pass it to ParseException and finally can dispose
        // it; it is still null if the failure happens before LoadStoredProc returns.
        IUltraDbCommand? command = null;
        try
        {
            // Assigned only by the reader callback, so it stays null if that callback never runs.
            IList<AccessLevelsVingCard> result = null;
            return this.ExecuteCode(() => {
                // The ??= builds the command only on the delegate's first run; if the wrapper runs
                // the delegate again, the same command is reused rather than a second one created
                // that finally would not dispose.
                command ??= this.LoadStoredProc("AccessLevels_VingCardGetList")
                    .WithSqlParam("ControllerID", System.Data.DbType.Int32, ControllerID);
                // The cast selects the synchronous Action overload, and SingleResult tells the
                // reader that only the first result set is expected.
                command.ExecuteStoredProc((System.Action<EFExtensions.SprocResults>)(h => {
                    result = h.ReadToList<AccessLevelsVingCard>();
                }), System.Data.CommandBehavior.SingleResult);
                // The null-conditional ToJson keeps logging from throwing when no rows were read;
                // the log then ends with the parameter line.
                logger.LogDebug($"AccessLevels_VingCardGetList @ControllerID={ControllerID}"
                                + Environment.NewLine
                                + result?.ToJson());
                // Callers get an empty list instead of null, so they can iterate without checking.
                return result ?? new List<AccessLevelsVingCard>();
            });
        }
        catch (Exception ex)
        {
            // ParseException returns the exception to throw; command may be null here if loading
            // the procedure itself failed.
            throw ExecutionExceptionHelper.ParseException(command, ex, logger);
        }
        finally
        {
            command?.Dispose();
        }
    }

    /// <summary>
    /// Async mirror of AccessLevels_VingCardGetList; ct reaches both ExecuteCodeAsync and the row
    /// reader.
    /// </summary>
    public async Task<IList<AccessLevelsVingCard>> AccessLevels_VingCardGetListAsync(int? ControllerID = null, CancellationToken ct = default)
    {
        IUltraDbCommand? command = null;
        try
        {
            IList<AccessLevelsVingCard> result = null;
            return await this.ExecuteCodeAsync<IList<AccessLevelsVingCard>>(async () => {
            command ??= this.LoadStoredProc("AccessLevels_VingCardGetList")
                .WithSqlParam("ControllerID", System.Data.DbType.Int32, ControllerID);
            // Casting to Func<SprocResults, Task> selects the async overload so the callback is
            // awaited before result is read below.
            await command.ExecuteStoredProcAsync((System.Func<EFExtensions.SprocResults, Task>)(async h => {
                result = await h.ReadToListAsync<AccessLevelsVingCard>(null, ct: ct);
            }), System.Data.CommandBehavior.SingleResult);
            logger.LogDebug($"AccessLevels_VingCardGetList @ControllerID={ControllerID}"
                            + Environment.NewLine
                            + result?.ToJson());
            return result ?? new List<AccessLevelsVingCard>();
            }, ct: ct).ConfigureAwait(false);

        }
        catch (Exception ex)
        {
            throw ExecutionExceptionHelper.ParseException(command, ex, logger);
        }
        finally
        {
            if (command != null)
            {
                // Awaiting DisposeAsync inside finally means the returned task completes only
                // after the command is released.
                await command.DisposeAsync().ConfigureAwait(false);
            }
        }
    }

    /// <summary>
    /// Runs CardAccessLevel_Count for one cardholder, sending AccessLevels as an Xml-typed
    /// parameter, and returns the rows of its single result set.
    /// </summary>
    public IList<AccessLevelCardholdersCount> CardAccessLevel_Count(int CardholderID, string? AccessLevels)
    {
        IUltraDbCommand? command = null;
        try
        {
            IList<AccessLevelCardholdersCount> result = null;
            return this.ExecuteCode(() => {
                command ??= this.LoadStoredProc("CardAccessLevel_Count")
                    .WithSqlParam("CardholderID", System.Data.DbType.Int32, CardholderID)
                    .WithSqlParam("AccessLevels", System.Data.DbType.Xml, AccessLevels);
                command.ExecuteStoredProc((System.Action<EFExtensions.SprocResults>)(h => {
                    result = h.ReadToList<AccessLevelCardholdersCount>();
                }), System.Data.CommandBehavior.SingleResult);
                // The AccessLevels string is written to the log verbatim, so a large XML payload
                // makes a large log entry.
                logger.LogDebug($"CardAccessLevel_Count @CardholderID={CardholderID},@AccessLevels={AccessLevels}"
                                + Environment.NewLine
                                + result?.ToJson());
                return result ?? new List<AccessLevelCardholdersCount>();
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
    /// Async counterpart of CardAccessLevel_Count with the same parameters, logging and empty-list
    /// fallback.
    /// </summary>
    public async Task<IList<AccessLevelCardholdersCount>> CardAccessLevel_CountAsync(int CardholderID, string? AccessLevels, CancellationToken ct = default)
    {
        IUltraDbCommand? command = null;
        try
        {
            IList<AccessLevelCardholdersCount> result = null;
            return await this.ExecuteCodeAsync<IList<AccessLevelCardholdersCount>>(async () => {
            command ??= this.LoadStoredProc("CardAccessLevel_Count")
                .WithSqlParam("CardholderID", System.Data.DbType.Int32, CardholderID)
                .WithSqlParam("AccessLevels", System.Data.DbType.Xml, AccessLevels);
            await command.ExecuteStoredProcAsync((System.Func<EFExtensions.SprocResults, Task>)(async h => {
                result = await h.ReadToListAsync<AccessLevelCardholdersCount>(null, ct: ct);
            }), System.Data.CommandBehavior.SingleResult);
            logger.LogDebug($"CardAccessLevel_Count @CardholderID={CardholderID},@AccessLevels={AccessLevels}"
                            + Environment.NewLine
                            + result?.ToJson());
            return result ?? new List<AccessLevelCardholdersCount>();
            }, ct: ct).ConfigureAwait(false);

        }
        catch (Exception ex)
        {
            throw ExecutionExceptionHelper.ParseException(command, ex, logger);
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
    /// Links an access level to a threat level by running AccessLevelThreatLevels_Add; nothing is
    /// read back.
    /// </summary>
    public void AccessLevelThreatLevels_Add(AccessLevelThreatLevel accessLevelThreatLevel)
    {
        IUltraDbCommand? command = null;
        try
        {
            this.ExecuteCode(() => {
                command ??= this.LoadStoredProc("AccessLevelThreatLevels_Add")
                    .WithSqlParam("AccessLevelID", System.Data.DbType.Int32, accessLevelThreatLevel.AccessLevelID)
                    .WithSqlParam("ThreatLevelID", System.Data.DbType.Int32, (int)accessLevelThreatLevel.ThreatLevelID);
                // Any affected-row count is discarded, and the log line below is written only if
                // execution did not throw.
                command.ExecuteNonQuery();
                logger.LogDebug($"AccessLevelThreatLevels_Add {accessLevelThreatLevel.ToJson()}");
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
    /// Async form of AccessLevelThreatLevels_Add; ct is passed to both the wrapper and
    /// ExecuteNonQueryAsync.
    /// </summary>
    public async Task AccessLevelThreatLevels_AddAsync(AccessLevelThreatLevel accessLevelThreatLevel, CancellationToken ct = default)
    {
        IUltraDbCommand? command = null;
        try
        {
            await this.ExecuteCodeAsync(async () => {
            command ??= this.LoadStoredProc("AccessLevelThreatLevels_Add")
                .WithSqlParam("AccessLevelID", System.Data.DbType.Int32, accessLevelThreatLevel.AccessLevelID)
                .WithSqlParam("ThreatLevelID", System.Data.DbType.Int32, (int)accessLevelThreatLevel.ThreatLevelID);
            await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
            logger.LogDebug($"AccessLevelThreatLevels_Add {accessLevelThreatLevel.ToJson()}");
            }, ct).ConfigureAwait(false);

        }
        catch (Exception ex)
        {
            throw ExecutionExceptionHelper.ParseException(command, ex, logger);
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
    /// Removes a link by running AccessLevelThreatLevels_Delete with the same AccessLevelID and
    /// ThreatLevelID pair that the add method sends.
    /// </summary>
    public void AccessLevelThreatLevels_Delete(AccessLevelThreatLevel accessLevelThreatLevel)
    {
        IUltraDbCommand? command = null;
        try
        {
            this.ExecuteCode(() => {
                command ??= this.LoadStoredProc("AccessLevelThreatLevels_Delete")
                    .WithSqlParam("AccessLevelID", System.Data.DbType.Int32, accessLevelThreatLevel.AccessLevelID)
                    .WithSqlParam("ThreatLevelID", System.Data.DbType.Int32, (int)accessLevelThreatLevel.ThreatLevelID);
                command.ExecuteNonQuery();
                logger.LogDebug($"AccessLevelThreatLevels_Delete {accessLevelThreatLevel.ToJson()}");
            });
        }
        catch (Exception ex)
        {
            // Same error path as the other methods: the command, possibly null, is passed to
            // ParseException with the caught exception.
            throw ExecutionExceptionHelper.ParseException(command, ex, logger);
        }
        finally
        {
            command?.Dispose();
        }
    }
}
