/*
 * Wraps stored procedures for schedule name checks, time periods to download to a controller, and
 * auto-import settings, as members of the MillenniumNetContext partial class. Each method builds
 * its command through LoadStoredProc and WithSqlParam, runs it inside
 * ExecutionExceptionHelper.ExecuteCode or ExecuteCodeAsync, logs the call at debug level, and
 * disposes the command in finally. The command variable is declared outside the try so the catch
 * can pass it, possibly still null, to ParseException, whose returned exception is thrown. List
 * readers capture rows through a callback into a local and fall back to an empty list. Most
 * operations come in a blocking and an async form that use the same procedure and parameters.
 */
using Microsoft.EntityFrameworkCore;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.DataProvider.Extensions;
using GalleLin.DataProvider.Interfaces;
using GalleLin.DataProvider.Interfaces.MillenniumNet;
using GalleLin.DataProvider.Models.MillenniumNet;

namespace GalleLin.DataProvider;

public partial class MillenniumNetContext : DbContext, IMillenniumNet
{
    /// <summary>
    /// Asks AssaAbloySchedules_ValidateName whether Name is acceptable, optionally together with an
    /// ID; a null ID is sent as given.
    /// </summary>
    public async Task<bool> AssaAbloySchedules_ValidateNameAsync(string Name, int? ID = null, CancellationToken ct = default)
    {
        // Kept outside the try so both catch and finally can reach the command built inside the
        // delegate.
        IUltraDbCommand command = null;
        try
        {
            return await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
            {
                // With ??=, if the helper invokes this delegate more than once, the command built
                // the first time is reused rather than loaded again. Name is sized to 150
                // characters.
                command ??= this.LoadStoredProc("AssaAbloySchedules_ValidateName")
                    .WithSqlParam("ID", System.Data.DbType.Int32, ID)
                    .WithSqlParam("Name", System.Data.DbType.String, Name, p => p.Size = 150);


                // Only a scalar that converts to exactly 1 counts as valid: 1 gives true, while 0
                // or 2 give false. Convert.ToInt32 turns a null scalar into 0, so that also yields
                // false.
                var isNameValid = 1 == Convert.ToInt32(await command.ExecuteScalarAsync(ct).ConfigureAwait(false));
                logger.LogDebug($"AssaAbloySchedules_ValidateName @Name={Name} @ID={ID} {isNameValid}");
                return isNameValid;
            }, ct).ConfigureAwait(false);
        }
        catch (Exception ex)
        {
            // The command is still null here if LoadStoredProc or WithSqlParam failed; the
            // exception ParseException returns is thrown in place of the original one.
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
    /// Reads the time periods that AssaAbloyTimePeriod_GetToDownload returns for one controller,
    /// blocking the caller.
    /// </summary>
    public IList<AssaAbloyTimePeriod> AssaAbloyTimePeriod_GetToDownload(int ControllerID)
    {
        // Assigned only inside the reader callback, so it stays null if the callback never runs.
        IList<AssaAbloyTimePeriod> result = null;
        IUltraDbCommand command = null;
        try
        {
            return ExecutionExceptionHelper.ExecuteCode(this, () =>
            {
                command ??= this.LoadStoredProc("AssaAbloyTimePeriod_GetToDownload")
                    .WithSqlParam("ControllerID", System.Data.DbType.Int32, ControllerID);

                // SingleResult tells the reader to expect one result set, so only that set is
                // mapped to AssaAbloyTimePeriod rows.
                EFExtensions.ExecuteStoredProc(command, h =>
                {
                    result = h.ReadToList<AssaAbloyTimePeriod>();
                }, System.Data.CommandBehavior.SingleResult);


                // The null-conditional ToJson leaves the JSON part of the message empty when the
                // callback set nothing.
                logger.LogDebug($"AssaAbloyTimePeriods_GetList @ControllerID={ControllerID}{Environment.NewLine}{result?.ToJson()}");
                // Callers get an empty list instead of null when the callback left result unset.
                return result ?? new List<AssaAbloyTimePeriod>();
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
    /// Async form of AssaAbloyTimePeriod_GetToDownload; ct is passed both to the helper and to the
    /// stored procedure execution.
    /// </summary>
    public async Task<IList<AssaAbloyTimePeriod>> AssaAbloyTimePeriod_GetToDownloadAsync(int ControllerID, CancellationToken ct = default)
    {
        IList<AssaAbloyTimePeriod> result = null;
        IUltraDbCommand command = null;
        try
        {
            return await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
            {
                command ??= this.LoadStoredProc("AssaAbloyTimePeriod_GetToDownload")
                    .WithSqlParam("ControllerID", System.Data.DbType.Int32, ControllerID);

                await EFExtensions.ExecuteStoredProcAsync(command, h =>
                {
                    result = h.ReadToList<AssaAbloyTimePeriod>();
                }, System.Data.CommandBehavior.SingleResult, ct).ConfigureAwait(false);


                logger.LogDebug($"AssaAbloyTimePeriods_GetList @ControllerID={ControllerID}{Environment.NewLine}{result?.ToJson()}");
                return result ?? new List<AssaAbloyTimePeriod>();
            }, ct).ConfigureAwait(false);
        }
        catch (Exception ex)
        {
            throw ExecutionExceptionHelper.ParseException(command, ex, logger);
        }
        finally
        {
            // DisposeAsync is awaited here, so disposal completes before the task finishes or the
            // exception leaves the method.
            if (command != null)
            {
                await command.DisposeAsync().ConfigureAwait(false);
            }
        }
    }

    /// <summary>
    /// Loads every row that AutoImportConfig_GetList returns; the procedure is called with no
    /// parameters.
    /// </summary>
    public IList<AutoImportConfig> AutoImportConfig_GetList()
    {
        IList<AutoImportConfig> result = null;
        IUltraDbCommand command = null;
        try
        {
            return ExecutionExceptionHelper.ExecuteCode(this, () =>
            {
                command ??= this.LoadStoredProc("AutoImportConfig_GetList");

                EFExtensions.ExecuteStoredProc(command, h =>
                {
                    result = h.ReadToList<AutoImportConfig>();
                }, System.Data.CommandBehavior.SingleResult);


                logger.LogDebug($"AutoImportConfig_GetList{Environment.NewLine}{result?.ToJson()}");
                // Same fallback as the time-period readers: a null result becomes an empty list.
                return result ?? new List<AutoImportConfig>();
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
    /// Async form of AutoImportConfig_GetList with the same empty-list fallback; ct reaches the
    /// helper and the procedure execution.
    /// </summary>
    public async Task<IList<AutoImportConfig>> AutoImportConfig_GetListAsync(CancellationToken ct = default)
    {
        IList<AutoImportConfig> result = null;
        IUltraDbCommand command = null;
        try
        {
            return await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
            {
                command ??= this.LoadStoredProc("AutoImportConfig_GetList");

                await EFExtensions.ExecuteStoredProcAsync(command, h =>
                {
                    result = h.ReadToList<AutoImportConfig>();
                }, System.Data.CommandBehavior.SingleResult, ct).ConfigureAwait(false);


                logger.LogDebug($"AutoImportConfig_GetList{Environment.NewLine}{result?.ToJson()}");
                return result ?? new List<AutoImportConfig>();
            }, ct).ConfigureAwait(false);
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
    /// Stores one setting through AutoImportConfig_Add; a config whose Value is null returns at
    /// once, with no database call and no log entry.
    /// </summary>
    public void AutoImportConfig_Add(AutoImportConfig config)
    {
        if (config.Value == null) return;

        IUltraDbCommand command = null;
        try
        {
            ExecutionExceptionHelper.ExecuteCode(this, () =>
            {
                // Name is converted with ToString and sized to 50 characters; Value gets no size
                // setter and an extra flag whose effect lies in WithSqlParam.
                command ??= this.LoadStoredProc("AutoImportConfig_Add")
                    .WithSqlParam("Name", System.Data.DbType.String, config.Name.ToString(), p => p.Size = 50)
                    .WithSqlParam("Value", System.Data.DbType.String, config.Value, null, true);

                command.ExecuteNonQuery();
                // Logged only after ExecuteNonQuery returns, so a failing call is reported through
                // ParseException instead of this line.
                logger.LogDebug("AutoImportConfig_Add " + config.ToJson());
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
    /// Async form of AutoImportConfig_Add with the same early return for a null Value.
    /// </summary>
    public async Task AutoImportConfig_AddAsync(AutoImportConfig config, CancellationToken ct = default)
    {
        if (config.Value == null) return;

        IUltraDbCommand command = null;
        try
        {
            await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
            {
                command ??= this.LoadStoredProc("AutoImportConfig_Add")
                    .WithSqlParam("Name", System.Data.DbType.String, config.Name.ToString(), p => p.Size = 50)
                    .WithSqlParam("Value", System.Data.DbType.String, config.Value, null, true);

                await command.ExecuteNonQueryAsync().ConfigureAwait(false);
                logger.LogDebug("AutoImportConfig_Add " + config.ToJson());
            }, ct).ConfigureAwait(false);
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
    /// Runs AutoImportConfig_Delete with no parameters, so which rows go is decided entirely by the
    /// procedure.
    /// </summary>
    public void AutoImportConfig_Delete()
    {
        IUltraDbCommand command = null;
        try
        {
            ExecutionExceptionHelper.ExecuteCode(this, () =>
            {
                command ??= this.LoadStoredProc("AutoImportConfig_Delete");
                command.ExecuteNonQuery();
                logger.LogDebug("AutoImportConfig_Delete");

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
    /// Async form of AutoImportConfig_Delete, with the same command handling and disposal.
    /// </summary>
    public async Task AutoImportConfig_DeleteAsync(CancellationToken ct = default)
    {
        IUltraDbCommand command = null;
        try
        {
            await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
            {
                command ??= this.LoadStoredProc("AutoImportConfig_Delete");
                await command.ExecuteNonQueryAsync().ConfigureAwait(false);
                logger.LogDebug("AutoImportConfig_Delete");
            }).ConfigureAwait(false);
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
