/*
 * Runs one stored procedure for an operator ID, maps its single result set to
 * OperatorImageVerificationSetting rows, logs them as JSON at debug level and hands back just the
 * first row.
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
using GalleLin.DataProvider.Interfaces.MillenniumNet;
using GalleLin.DataProvider.Models.MillenniumNet;

namespace GalleLin.DataProvider;

public partial class MillenniumNetContext
{
    public async Task<OperatorImageVerificationSetting> OperatorImageVerificationSettings_GetListAsync(int OperatorID, CancellationToken ct)
    {
        IUltraDbCommand command = null;
        IList<OperatorImageVerificationSetting> result = null;
        // command is always null here, so the procedure is always loaded, with the operator ID
        // bound as an Int32 parameter.
        command ??= this.LoadStoredProc("OperatorImageVerificationSettings_GetList")
            .WithSqlParam(nameof(OperatorID), DbType.Int32, OperatorID);
        using var commandDisposable = command as IDisposable;

        await command.ExecuteStoredProcAsync(async (h) =>
            result = await h.ReadToListAsync<OperatorImageVerificationSetting>(null, int.MaxValue, ct).ConfigureAwait(false), CommandBehavior.SingleResult, ct)
            .ConfigureAwait(false);
        this.logger.LogDebug($"OperatorImageVerificationSettings_GetListAsync @{nameof(OperatorID)}={OperatorID}{Environment.NewLine}{result?.ToJson()}");
        // Only the first mapped row is returned, and any further rows are discarded.
        return result[0];
    }
}
