/*
 * Runs report stored procedures on the context and maps each one's rows into a list of report
 * models. Each method builds its command inside a delegate passed to ExecutionExceptionHelper. The
 * command variable lives outside that delegate, so the catch block can hand it to ParseException
 * and the finally block can dispose it. Inside the delegate, the result is logged at debug level
 * and an empty list stands in for a null result. The async variants follow the same steps, pass
 * the cancellation token to both the helper and the procedure call, and dispose asynchronously.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.DataProvider.Extensions;
using GalleLin.DataProvider.Interfaces;
using GalleLin.DataProvider.Interfaces.MillenniumNet;
using GalleLin.DataProvider.Interfaces.MillenniumNet.Lanlato;
using GalleLin.DataProvider.Models.MillenniumNet.Lanlato;
using GalleLin.DataProvider.Models.MillenniumNet.Reports;

namespace GalleLin.DataProvider;

public partial class MillenniumNetContext : DbContext, IMillenniumNet
{
    /// <summary>
    /// Sends the optional From and To strings as 100-character ANSI parameters, plus the operator
    /// id, to the alarm event definition report procedure.
    /// </summary>
    public IList<AlarmEventDefinition> rpt_AlarmEventDefinitions(string From = null, string To = null, int? OperatorID = null)
    {
        // Declared outside the delegate so the reader callback can assign it. It stays null if
        // that callback never runs.
        IList<AlarmEventDefinition> result = null;
        IUltraDbCommand command = null;
        try
        {
            return ExecutionExceptionHelper.ExecuteCode(this, () =>
            {
                // The ??= means that if the helper calls the delegate again, the command built the
                // first time is reused and its parameters are not appended a second time.
                command ??= this.LoadStoredProc("rpt_AlarmEventDefinitions")
                    .WithSqlParam("From", DbType.AnsiString, From, p => p.Size = 100)
                    .WithSqlParam("To", DbType.AnsiString, To, p => p.Size = 100)
                    .WithSqlParam("OperatorID", DbType.Int32, OperatorID);
                command.ExecuteStoredProc(h =>
                {
                    result = h.ReadToList<AlarmEventDefinition>();
                });
                // The whole result is serialized to JSON in this message, so every returned row
                // appears in the debug log.
                logger.LogDebug($"rpt_AlarmEventDefinitions @From={From}, @To={To}, @OperatorID={OperatorID}{Environment.NewLine}{result?.ToJson()}");
                // Callers get an empty list rather than null when the reader produced nothing.
                return result ?? new List<AlarmEventDefinition>();
            });
        }
        catch (Exception e)
        {
            // The command may still be null here if the failure came from LoadStoredProc or
            // parameter setup, so ParseException receives whatever state was reached.
            throw ExecutionExceptionHelper.ParseException(command, e, logger);
        }
        finally
        {
            // Runs after both success and failure, so the command is released even when
            // ParseException's exception propagates.
            command?.Dispose();
        }
    }

    /// <summary>
    /// Asynchronous form of rpt_AlarmEventDefinitions, with the same parameters and result
    /// handling.
    /// </summary>
    public async Task<IList<AlarmEventDefinition>> rpt_AlarmEventDefinitionsAsync(string From = null, string To = null, int? OperatorID = null, CancellationToken ct = default)
    {
        IList<AlarmEventDefinition> result = null;
        IUltraDbCommand command = null;
        try
        {
            return await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
            {
                command ??= this.LoadStoredProc("rpt_AlarmEventDefinitions")
                    .WithSqlParam("From", DbType.AnsiString, From, p => p.Size = 100)
                    .WithSqlParam("To", DbType.AnsiString, To, p => p.Size = 100)
                    .WithSqlParam("OperatorID", DbType.Int32, OperatorID);
                // The token passed here lets the procedure call itself be cancelled, not only the
                // helper's wrapper.
                await command.ExecuteStoredProcAsync(h =>
                {
                    result = h.ReadToList<AlarmEventDefinition>();
                }, ct: ct).ConfigureAwait(false);
                logger.LogDebug($"rpt_AlarmEventDefinitions @From={From}, @To={To}, @OperatorID={OperatorID}{Environment.NewLine}{result?.ToJson()}");
                return result ?? new List<AlarmEventDefinition>();
            }, ct).ConfigureAwait(false);
        }
        catch (Exception e)
        {
            throw ExecutionExceptionHelper.ParseException(command, e, logger);
        }
        finally
        {
            // The null check covers failures that happen before the command is built.
            if (command != null)
            {
                await command.DisposeAsync().ConfigureAwait(false);
            }
        }
    }
    
    /// <summary>
    /// Same pattern as rpt_AlarmEventDefinitions, but it reads acknowledgement template rows.
    /// </summary>
    public IList<AcknowledgementTemplate> rpt_AcknowledgementTemplates(string From = null, string To = null, int? OperatorID = null)
    {
        IList<AcknowledgementTemplate> result = null;
        IUltraDbCommand command = null;
        try
        {
            return ExecutionExceptionHelper.ExecuteCode(this, () =>
            {
                command ??= this.LoadStoredProc("rpt_AcknowledgementTemplates")
                    .WithSqlParam("From", DbType.AnsiString, From, p => p.Size = 100)
                    .WithSqlParam("To", DbType.AnsiString, To, p => p.Size = 100)
                    .WithSqlParam("OperatorID", DbType.Int32, OperatorID);
                command.ExecuteStoredProc(h =>
                {
                    result = h.ReadToList<AcknowledgementTemplate>();
                });
                logger.LogDebug($"rpt_AcknowledgementTemplates @From={From}, @To={To}, @OperatorID={OperatorID}{Environment.NewLine}{result?.ToJson()}");
                return result ?? new List<AcknowledgementTemplate>();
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

    /// <summary>
    /// Asynchronous form of rpt_AcknowledgementTemplates.
    /// </summary>
    public async Task<IList<AcknowledgementTemplate>> rpt_AcknowledgementTemplatesAsync(string From = null, string To = null, int? OperatorID = null, CancellationToken ct = default)
    {
        IList<AcknowledgementTemplate> result = null;
        IUltraDbCommand command = null;
        try
        {
            return await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
            {
                command ??= this.LoadStoredProc("rpt_AcknowledgementTemplates")
                    .WithSqlParam("From", DbType.AnsiString, From, p => p.Size = 100)
                    .WithSqlParam("To", DbType.AnsiString, To, p => p.Size = 100)
                    .WithSqlParam("OperatorID", DbType.Int32, OperatorID);
                await command.ExecuteStoredProcAsync(h =>
                {
                    result = h.ReadToList<AcknowledgementTemplate>();
                }, ct: ct).ConfigureAwait(false);
                logger.LogDebug($"rpt_AcknowledgementTemplates @From={From}, @To={To}, @OperatorID={OperatorID}{Environment.NewLine}{result?.ToJson()}");
                return result ?? new List<AcknowledgementTemplate>();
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
    
    /// <summary>
    /// Unlike the other reports, this one adds some parameters only under certain conditions.
    /// SearchString is sent as a Unicode string with no size set.
    /// </summary>
    public IList<AllAccessLevel> rpt_AllAccessLevels(int? OperatorID = null, int? TenantID = null, string SearchString = null, bool? emptyAccessLevel = null)
    {
        IList<AllAccessLevel> result = null;
        IUltraDbCommand command = null;
        try
        {
            return ExecutionExceptionHelper.ExecuteCode(this, () =>
            {
                command ??= this.LoadStoredProc("rpt_AllAccessLevels")
                    .WithSqlParam("OperatorID", DbType.Int32, OperatorID)
                    .WithSqlParam("SearchString", DbType.String, SearchString);
                // TenantID is added only when it has a value other than -1. A null or -1 leaves
                // the parameter off entirely. Any other negative value, such as -5, is sent as an
                // explicit null, and non-negative values such as 3 are sent as they are.
                if (TenantID.HasValue && TenantID != -1)
                {
                    command.WithSqlParam("TenantID", DbType.Int32, TenantID < 0 ? null : TenantID);
                }
                if (emptyAccessLevel == true)
                {
                    // The flag is sent only when it is true. Both false and null leave the
                    // parameter off, so the procedure never receives an explicit false.
                    command.WithSqlParam("EmptyAccessLevel", DbType.Boolean, emptyAccessLevel.Value);
                }
                command.ExecuteStoredProc(h =>
                {
                    result = h.ReadToList<AllAccessLevel>();
                });
                // SearchString is not included in this log line, unlike the other parameters.
                logger.LogDebug($"rpt_AllAccessLevels @TenantID={TenantID}, @emptyAccessLevel={emptyAccessLevel}, @OperatorID={OperatorID}{Environment.NewLine}{result?.ToJson()}");
                return result ?? new List<AllAccessLevel>();
            });
        }
        catch (Exception e)
        {
            throw ExecutionExceptionHelper.ParseException(command, e, logger);
        }
        finally
        {
            // Synchronous disposal. This method has no async counterpart in this file.
            command?.Dispose();
        }
    }
}
