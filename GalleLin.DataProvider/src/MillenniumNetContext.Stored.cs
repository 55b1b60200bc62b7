/*
 * Runs report stored procedures and maps each one's single result set to a list of report models,
 * in matching sync and async versions. Each method loads the procedure and adds the filter
 * parameters it was given. It runs the work through ExecutionExceptionHelper, then logs the
 * parameters and mapped rows as JSON at debug level. The command and result are locals captured by
 * the lambda, so the catch block can pass the command to ParseException and the finally block can
 * dispose it whether the call succeeded or threw. Cardholder reports also turn each row's
 * comma-separated card text into a sorted CardList, and visitor reports pass their rows through
 * _GroupVisitors before returning.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using GalleLin.Common;
using GalleLin.DataProvider.Extensions;
using GalleLin.DataProvider.Interfaces;
using static GalleLin.Common.Helpers;

namespace GalleLin.DataProvider;

public partial class MillenniumNetContext
{
    #region Reports

    /// <summary>
    /// Returns access levels for the rpt_AllAccessLevels report. OperatorID is always attached,
    /// even when it is null. TenantID, SearchString and emptyAccessLevel are added only under the
    /// conditions checked below. An empty list is returned when the reader yields nothing.
    /// </summary>
    public async Task<IList<Models.MillenniumNet.Reports.AllAccessLevel>> rpt_AllAccessLevelsAsync(int? OperatorID = null,
        int? TenantID = null, string SearchString = null, bool? emptyAccessLevel = null, CancellationToken ct = default)
    {
        IList<Models.MillenniumNet.Reports.AllAccessLevel> result = null;
        IUltraDbCommand command = null;
        try
        {
            return await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
            {
                if (command == null)
                    command = this.LoadStoredProc("rpt_AllAccessLevels")
                        .WithSqlParam("OperatorID", DbType.Int32, OperatorID);

                // A null TenantID or the value -1 leaves the parameter off. Any other negative
                // value, such as -5, is sent as a database null. A non-negative value, such as 7,
                // is sent unchanged.
                if (TenantID != null && TenantID != -1)
                    command.WithSqlParam("TenantID", DbType.Int32, TenantID is < 0 ? null : TenantID);
                // A null, empty or whitespace-only search text such as "   " is not sent at all.
                if (!string.IsNullOrWhiteSpace(SearchString))
                    command.WithSqlParam("SearchString", DbType.String, SearchString,
                        t => t.Direction = ParameterDirection.Input, true);
                // Only a null flag is omitted, so false is still sent as an explicit filter.
                if (emptyAccessLevel != null)
                    command.WithSqlParam("emptyAccessLevel", DbType.Boolean, emptyAccessLevel);


                // SingleResult means only the first result set is read; the callback stores the
                // mapped rows in the captured result variable.
                await command.ExecuteStoredProcAsync(h =>
                    result = h.ReadToList<Models.MillenniumNet.Reports.AllAccessLevel>(), CommandBehavior.SingleResult, ct);
                logger.LogDebug(
                    $"rpt_AllAccessLevels @TenantID={TenantID}, @SearchString={SearchString}, @OperatorID={OperatorID}, @emptyAccessLevel={emptyAccessLevel}{Environment.NewLine}{result.ToJson()}");
                // If the callback never assigned result, the caller gets an empty list rather than
                // null.
                return result ?? [];
            }, ct).ConfigureAwait(false);
        }
        catch (Exception ex)
        {
            // The command can still be null here when the failure came before LoadStoredProc
            // returned; whatever ParseException builds from the command and exception is what gets
            // thrown.
            throw ExecutionExceptionHelper.ParseException(command, ex, logger);
        }
        finally
        {
            // Disposal runs in finally so the command is released on success, on failure and on
            // cancellation alike.
            if (command != null) await command.DisposeAsync().ConfigureAwait(false);
        }
    }

    /// <summary>
    /// Blocking version of the unused-access-level report. OperatorID is always sent and TenantID
    /// follows the same rule as above: null or -1 is omitted, other negatives become a database
    /// null.
    /// </summary>
    public IList<Models.MillenniumNet.Reports.AllAccessLevel> rpt_NotUsedAccessLevels(int? OperatorID = null, int? TenantID = null)
    {
        IList<Models.MillenniumNet.Reports.AllAccessLevel> result = null;
        IUltraDbCommand command = null;
        try
        {
            return ExecutionExceptionHelper.ExecuteCode(this, () =>
            {
                if (command == null)
                    command = this.LoadStoredProc("rpt_NotUsedAccessLevels")
                        .WithSqlParam("OperatorID", DbType.Int32, OperatorID);

                if (TenantID != null && TenantID != -1)
                    command.WithSqlParam("TenantID", DbType.Int32, TenantID is < 0 ? null : TenantID);

                // Only the first result set is mapped; the rows land in the captured result
                // variable.
                command.ExecuteStoredProc(h => result = h.ReadToList<Models.MillenniumNet.Reports.AllAccessLevel>(), CommandBehavior.SingleResult);
                logger.LogDebug($"rpt_NotUsedAccessLevels @TenantID={TenantID}, @OperatorID={OperatorID}{Environment.NewLine}{result?.ToJson()}");

                return result ?? [];
            });
        }
        catch (Exception ex)
        {
            throw ExecutionExceptionHelper.ParseException(command, ex, logger);
        }
        finally
        {
            // The null-conditional call covers the case where loading the procedure threw before a
            // command existed.
            command?.Dispose();
        }
    }

    /// <summary>
    /// Asynchronous counterpart of rpt_NotUsedAccessLevels with the same parameter rules. The
    /// cancellation token goes both to ExecuteCodeAsync and to the stored procedure execution.
    /// </summary>
    public async Task<IList<Models.MillenniumNet.Reports.AllAccessLevel>> rpt_NotUsedAccessLevelsAsync(int? OperatorID = null,
    int? TenantID = null, CancellationToken ct = default)
    {
        IList<Models.MillenniumNet.Reports.AllAccessLevel> result = null;
        IUltraDbCommand command = null;
        try
        {
            return await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
            {
                if (command == null)
                    command = this.LoadStoredProc("rpt_NotUsedAccessLevels")
                        .WithSqlParam("OperatorID", DbType.Int32, OperatorID);

                if (TenantID != null && TenantID != -1)
                    command.WithSqlParam("TenantID", DbType.Int32, TenantID is < 0 ? null : TenantID);

                await command.ExecuteStoredProcAsync(h =>
                    result = h.ReadToList<Models.MillenniumNet.Reports.AllAccessLevel>(), CommandBehavior.SingleResult, ct);
                logger.LogDebug(
                    $"rpt_NotUsedAccessLevels @TenantID={TenantID}, @OperatorID={OperatorID}{Environment.NewLine}{result.ToJson()}");
                return result ?? [];
            }, ct).ConfigureAwait(false);
        }
        catch (Exception ex)
        {
            throw ExecutionExceptionHelper.ParseException(command, ex, logger);
        }
        finally
        {
            if (command != null) await command.DisposeAsync().ConfigureAwait(false);
        }
    }

    /// <summary>
    /// Blocking cardholder report. Unlike the access-level reports, OperatorID is sent only when it
    /// is non-null, and every filter here is optional. Each returned row gets its CardList built
    /// from its Cards text.
    /// </summary>
    public IList<Models.MillenniumNet.Reports.Cardholder> rpt_Cardholders(int[] ids = null, CardholderType? cardhodlerType = null, int? OperatorID = null)
    {
        IList<Models.MillenniumNet.Reports.Cardholder> result = null;
        IUltraDbCommand command = null;
        try
        {
            return ExecutionExceptionHelper.ExecuteCode(this, () =>
            {
                if (command == null)
                    command = this.LoadStoredProc("rpt_cardholders");

                // A null or empty ids array adds no IDs parameter. A non-empty array is sent as
                // XML built by ArrayToXml with "ids" as the root name and "id" as the element
                // name.
                if (ids != null && ids.Length != 0)
                    command.WithSqlParam("IDs", DbType.Xml, GalleLin.Common.Helpers.ArrayToXml(ids, "ids", "id"));

                // The enum value is bound as an Int32 parameter.
                if (cardhodlerType != null)
                    command.WithSqlParam("CardholderType", DbType.Int32, cardhodlerType.Value);

                if (OperatorID != null)
                    command.WithSqlParam("OperatorID", DbType.Int32, OperatorID);

                command.ExecuteStoredProc(h => result = h.ReadToList<Models.MillenniumNet.Reports.Cardholder>(), CommandBehavior.SingleResult);
                logger.LogDebug($"rpt_cardholders @ids={ids?.ToJson()} @@cardType={cardhodlerType} @OperatorID={OperatorID}{Environment.NewLine}{result?.ToJson()}");

                // For each row, a Cards text shorter than 1500 characters is split on ", ", and a
                // longer one is split on ",". Each piece is trimmed and the pieces are sorted, so
                // "B12, A3" becomes A3, B12. Trimming removes the space that the plain comma split
                // leaves in front of each piece.
                result?.ForEach(t =>
                {
                    // Rows whose Cards is null, empty or whitespace keep whatever CardList they
                    // already had.
                    if (t.Cards != null && !string.IsNullOrWhiteSpace(t.Cards))
                    {
                        t.CardList = t.Cards.Length < 1500
                            ? t.Cards.SplitBy(", ", true).Select(t => t.Trim()).OrderBy(t => t)
                            : t.Cards.SplitBy(",", true).Select(t => t.Trim()).OrderBy(t => t);
                    }
                });

                // When nothing was read, the loop above is skipped because of the null-conditional
                // call, and an empty list is returned.
                return result ?? [];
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
    /// Asynchronous counterpart of rpt_Cardholders. It uses the same optional parameters, the same
    /// XML encoding of ids and the same CardList splitting rule.
    /// </summary>
    public async Task<IList<Models.MillenniumNet.Reports.Cardholder>> rpt_CardholdersAsync(int[] ids = null,
        CardholderType? cardhodlerType = null, int? OperatorID = null,
        CancellationToken ct = default)
    {
        IList<Models.MillenniumNet.Reports.Cardholder> result = null;
        IUltraDbCommand command = null;
        try
        {
            return await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
            {
                if (command == null)
                    command = this.LoadStoredProc("rpt_cardholders");

                if (ids != null && ids.Length != 0)
                    command.WithSqlParam("IDs", DbType.Xml, GalleLin.Common.Helpers.ArrayToXml(ids, "ids", "id"));

                if (cardhodlerType != null)
                    command.WithSqlParam("CardholderType", DbType.Int32, cardhodlerType.Value);

                if (OperatorID != null)
                    command.WithSqlParam("OperatorID", DbType.Int32, OperatorID);

                // The token passed here lets the database call itself be cancelled, not only the
                // surrounding helper.
                await command.ExecuteStoredProcAsync(h =>
                    result = h.ReadToList<Models.MillenniumNet.Reports.Cardholder>(), CommandBehavior.SingleResult, ct);
                logger.LogDebug(
                    $"rpt_cardholders @ids={ids?.ToJson()} @@cardType={cardhodlerType}" +
                    $" @OperatorID={OperatorID}{Environment.NewLine}{result?.ToJson()}");

                result?.ForEach(t =>
                {
                    if (t.Cards != null && !string.IsNullOrWhiteSpace(t.Cards))
                    {
                        // The 1500-character boundary picks the separator exactly as in the
                        // blocking version: ", " below it and "," at or above it.
                        t.CardList = t.Cards.Length < 1500
                            ? t.Cards.SplitBy(", ", true).Select(t => t.Trim()).OrderBy(t => t)
                            : t.Cards.SplitBy(",", true).Select(t => t.Trim()).OrderBy(t => t);
                    }
                });

                return result ?? [];
            }, ct).ConfigureAwait(false);
        }
        catch (Exception ex)
        {
            throw ExecutionExceptionHelper.ParseException(command, ex, logger);
        }
        finally
        {
            if (command != null) await command.DisposeAsync().ConfigureAwait(false);
        }
    }

    /// <summary>
    /// Blocking visitor report. An optional ids array is sent as XML, and the mapped rows are
    /// handed to _GroupVisitors, whose result is returned.
    /// </summary>
    public IList<Models.MillenniumNet.Reports.ReportVisitor> rpt_Visitors(int[] ids = null)
    {
        IList<Models.MillenniumNet.Reports.ReportVisitor> result = null;
        IUltraDbCommand command = null;
        try
        {
            return ExecutionExceptionHelper.ExecuteCode(this, () =>
            {
                if (command == null)
                    command = this.LoadStoredProc("rpt_visitors");

                if (ids != null && ids.Length != 0)
                    command.WithSqlParam("IDs", DbType.Xml, GalleLin.Common.Helpers.ArrayToXml(ids, "ids", "id"));

                command.ExecuteStoredProc(h => result = h.ReadToList<Models.MillenniumNet.Reports.ReportVisitor>(), CommandBehavior.SingleResult);
                logger.LogDebug($"rpt_Visitors @ids={ids?.ToJson()}{Environment.NewLine}{result?.ToJson()}");

                // A missing result is replaced by an empty list, so _GroupVisitors is never called
                // with null.
                return _GroupVisitors(result ?? new List<Models.MillenniumNet.Reports.ReportVisitor>());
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
    /// Asynchronous counterpart of rpt_Visitors with the same ids handling and grouping step.
    /// </summary>
    public async Task<IList<Models.MillenniumNet.Reports.ReportVisitor>> rpt_VisitorsAsync(int[] ids = null,
        CancellationToken ct = default)
    {
        IList<Models.MillenniumNet.Reports.ReportVisitor> result = null;
        IUltraDbCommand command = null;
        try
        {
            return await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
            {
                if (command == null)
                    command = this.LoadStoredProc("rpt_Visitors");

                if (ids != null && ids.Length != 0)
                    command.WithSqlParam("IDs", DbType.Xml, GalleLin.Common.Helpers.ArrayToXml(ids, "ids", "id"));

                await command.ExecuteStoredProcAsync(h =>
                    result = h.ReadToList<Models.MillenniumNet.Reports.ReportVisitor>(), CommandBehavior.SingleResult, ct);
                logger.LogDebug(
                    $"rpt_Visitors @ids={ids?.ToJson()}{Environment.NewLine}{result?.ToJson()}");

                // As in the blocking version, a null result becomes an empty list before grouping.
                return _GroupVisitors(result ?? new List<Models.MillenniumNet.Reports.ReportVisitor>());
            }, ct).ConfigureAwait(false);
        }
        catch (Exception ex)
        {
            throw ExecutionExceptionHelper.ParseException(command, ex, logger);
        }
        finally
        {
            if (command != null) await command.DisposeAsync().ConfigureAwait(false);
        }
    }
    #endregion

}
