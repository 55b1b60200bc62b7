/*
 * Wraps stored-procedure calls for operator level rights: adding a right (in blocking and
 * asynchronous forms that bind the same three parameters), listing the rows for a level, and a
 * delete check that collects strings from the first column. Each method loads a fresh command and
 * disposes it when the method ends if it implements IDisposable. After the call completes, each
 * method logs its input or outcome at debug level.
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
    public void OperatorLevelRights_Add(OperatorLevelRight right)
    {
        IUltraDbCommand command = null;
        // UIInterfaceID and RightID are explicitly cast to short and byte so the values match the
        // Int16 and Byte parameter types.
        command ??= this.LoadStoredProc("OperatorLevelRights_Add")
            .WithSqlParam(nameof(right.OperatorLevelID), DbType.Int32, right.OperatorLevelID)
            .WithSqlParam(nameof(right.UIInterfaceID), DbType.Int16, (short)right.UIInterfaceID)
            .WithSqlParam(nameof(right.RightID), DbType.Byte, (byte)right.RightID);

        using var commandDisposable = command as IDisposable;
        command.ExecuteNonQuery();
        // This runs only after ExecuteNonQuery returns, so if it throws, nothing is logged.
        this.logger.LogDebug($"OperatorLevelRights_Add {right.ToJson()}");
    }

    public async Task OperatorLevelRights_AddAsync(OperatorLevelRight right, CancellationToken ct)
    {
        IUltraDbCommand command = null;
        command ??= this.LoadStoredProc("OperatorLevelRights_Add")
            .WithSqlParam(nameof(right.OperatorLevelID), DbType.Int32, right.OperatorLevelID)
            .WithSqlParam(nameof(right.UIInterfaceID), DbType.Int16, (short)right.UIInterfaceID)
            .WithSqlParam(nameof(right.RightID), DbType.Byte, (byte)right.RightID);

        using var commandDisposable = command as IDisposable;
        await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
        this.logger.LogDebug($"OperatorLevelRights_Add {right.ToJson()}");
    }

    public async Task<IList<string>> OperatorLevelRights_CheckDelete(int ID, CancellationToken ct)
    {
        IUltraDbCommand command = null;
        // Starts as an empty list, so an empty result set yields an empty list, never null.
        IList<string> result = new List<string>();
        command ??= this.LoadStoredProc("OperatorLevelRights_CheckDelete")
            .WithSqlParam(nameof(ID), DbType.Int32, ID);

        using var commandDisposable = command as IDisposable;
        await command.ExecuteStoredProcAsync(async (h) =>
        {
            // Each row adds its first column, cast to string, in the order the reader returns
            // rows.
            while (await h.Reader.ReadAsync(ct).ConfigureAwait(false))
                result.Add((string)h.Reader[0]);
        }, CommandBehavior.SingleResult, ct).ConfigureAwait(false);

        this.logger.LogDebug($"OperatorLevelRights_CheckDelete @{nameof(ID)}={ID}{Environment.NewLine}{result?.ToJson()}");
        return result;
    }

    public IList<OperatorLevelRight> OperatorLevelRights_GetList(int? OperatorLevelID)
    {
        IUltraDbCommand command = null;
        IList<OperatorLevelRight> result = null;
        command ??= this.LoadStoredProc("OperatorLevelRights_GetList")
            .WithSqlParam(nameof(OperatorLevelID), DbType.Int32, OperatorLevelID);

        using var commandDisposable = command as IDisposable;
        command.ExecuteStoredProc((h) =>
            result = h.ReadToList<OperatorLevelRight>(null, int.MaxValue), CommandBehavior.SingleResult);
        this.logger.LogDebug($"OperatorLevelRights_GetList @{nameof(OperatorLevelID)}={OperatorLevelID}{Environment.NewLine}{result?.ToJson()}");
        // Falls back to an empty list when the callback never assigned result.
        return result ?? new List<OperatorLevelRight>();
    }
}
