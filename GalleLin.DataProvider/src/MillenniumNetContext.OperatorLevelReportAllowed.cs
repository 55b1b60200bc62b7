/*
 * Reads the report entries allowed for an operator level through one stored procedure, maps its
 * single result set to a list, logs it as JSON and returns it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Threading;
using System.Threading.Tasks;
using GalleLin.Common;
using GalleLin.DataProvider.Extensions;
using GalleLin.DataProvider.Interfaces;
using GalleLin.DataProvider.Models.MillenniumNet;

namespace GalleLin.DataProvider;

public partial class MillenniumNetContext
{
    public async Task<IList<OperatorLevelReportAllowed>> OperatorLevelReportAllowed_GetListAsync(int? OperatorLevel, CancellationToken ct)
    {
        IUltraDbCommand command = null;
        IList<OperatorLevelReportAllowed> result = null;
        // OperatorLevel is nullable and goes to WithSqlParam as it is, with no null check here.
        command ??= this.LoadStoredProc("OperatorLevelReportAllowed_GetList")
            .WithSqlParam(nameof(OperatorLevel), DbType.Int32, OperatorLevel);
        using var commandDisposable = command as IDisposable;

        await command.ExecuteStoredProcAsync(async (h) =>
            result = await h.ReadToListAsync<OperatorLevelReportAllowed>(null, int.MaxValue, ct).ConfigureAwait(false), CommandBehavior.SingleResult, ct)
            .ConfigureAwait(false);
        this.logger.LogDebug($"HotCommands_GetList @{nameof(OperatorLevel)}={OperatorLevel}{Environment.NewLine}{result?.ToJson()}");
        // When nothing was assigned to result, callers get an empty list instead of null.
        return result ?? new List<OperatorLevelReportAllowed>();
    }
}
