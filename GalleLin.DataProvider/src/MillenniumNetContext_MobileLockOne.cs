/*
 * Runs stored procedures for `MobileLockOneLock` records: update, delete, list by operator access
 * level, and list lock IDs for a time period. Each public method passes a procedure name and a
 * callback to `_PrepareCommand`, which hands the callback a command `c`. The callback binds
 * parameters, executes, logs at debug level and, for reads, returns the rows read. The sync and
 * async forms of a call use the same procedure and parameters. The async forms also pass the
 * cancellation token down and await with `ConfigureAwait(false)`.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading;
using System.Threading.Tasks;
using GalleLin.Common;
using GalleLin.DataProvider.Extensions;
using GalleLin.DataProvider.Interfaces;
using GalleLin.DataProvider.Models.MillenniumNet;

namespace GalleLin.DataProvider
{
  public partial class MillenniumNetContext
  {

    /// <summary>
    /// These procedure names are handed to `_PrepareCommand`, and most are reused as the prefix of
    /// the debug log lines.
    /// </summary>
    const string MobileLockOneLocks_GetListForAccessLevelCmd = "MobileLockOneLocks_GetListForAccessLevel";
    const string MobileLockOneLock_UpdateCmd = "MobileLockOneLock_Update";
    const string MobileLockOneLock_DeleteCmd = "MobileLockOneLock_Delete";

    const string MobileLockOneTimePeriod_GetLocksCmd = "MobileLockOneTimePeriod_GetLocks";

    /// <summary>
    /// Parameters come from `_MobileLockOne_Locks_SetParams` with `add` left false, so `TenantID`
    /// is never sent on update.
    /// </summary>
    public async Task MobileLockOneLocks_UpdateAsync(MobileLockOneLock @lock, CancellationToken ct = default)
    {
      await _PrepareCommand(MobileLockOneLock_UpdateCmd, async c =>
      {
        _MobileLockOne_Locks_SetParams(c, @lock);

        await c.ExecuteNonQueryAsync(ct).ConfigureAwait(false);

        logger.LogDebug($"MobileLockOneLock_Update {@lock.ToJson()}");
      }, ct).ConfigureAwait(false);
    }

    /// <summary>
    /// Only the `ID` parameter is bound, so the procedure alone decides what else the delete
    /// affects.
    /// </summary>
    public void MobileLockOneLocks_Delete(Int32 id)
    {
      _PrepareCommand(MobileLockOneLock_DeleteCmd, c =>
      {
        c.WithSqlParam("ID", DbType.Int32, id);

        c.ExecuteNonQuery();

        logger.LogDebug($"{MobileLockOneLock_DeleteCmd} {id}");
      });
    }

    public async Task MobileLockOneLocks_DeleteAsync(Int32 id, CancellationToken ct = default)
    {
      await _PrepareCommand(MobileLockOneLock_DeleteCmd, async c =>
      {
        c.WithSqlParam("ID", DbType.Int32, id);

        await c.ExecuteNonQueryAsync(ct).ConfigureAwait(false);

        logger.LogDebug($"{MobileLockOneLock_DeleteCmd} {id}");
      }, ct).ConfigureAwait(false);
    }

    /// <summary>
    /// A null `operatorID` is still handed to `WithSqlParam` as the parameter value, not skipped.
    /// </summary>
    public IList<MobileLockOneLock> MobileLockOneLocks_GetListForAccessLevel(Int32? operatorID = default)
    {
      return _PrepareCommand(MobileLockOneLocks_GetListForAccessLevelCmd, c =>
      {
        IList<MobileLockOneLock> result = null;

        c.WithSqlParam("OperatorID", DbType.Int32, operatorID);

        // `result` is set only inside this callback; with `SingleResult`, only the first result
        // set is read into it.
        c.ExecuteStoredProc(h =>
        {
          result = h.ReadToList<MobileLockOneLock>();
        }, CommandBehavior.SingleResult);

        logger.LogDebug($"{MobileLockOneLocks_GetListForAccessLevelCmd} @OperatorID={operatorID}{Environment.NewLine}{result?.ToJson()}");

        // If the callback never assigned `result`, callers get an empty list rather than null.
        return result ?? new List<MobileLockOneLock>();
      });
    }

    public async Task<IList<MobileLockOneLock>> MobileLockOneLocks_GetListForAccessLevelAsync(Int32? operatorID = default, CancellationToken ct = default)
    {
      return await _PrepareCommand(MobileLockOneLocks_GetListForAccessLevelCmd, async c =>
      {
        IList<MobileLockOneLock> result = null;

        c.WithSqlParam("OperatorID", DbType.Int32, operatorID);

        // The token reaches both the execution and the row reading, so cancellation can stop
        // either step.
        await c.ExecuteStoredProcAsync(async h =>
        {
          result = await h.ReadToListAsync<MobileLockOneLock>(ct: ct).ConfigureAwait(false);
        }, CommandBehavior.SingleResult, ct).ConfigureAwait(false);

        logger.LogDebug($"{MobileLockOneLocks_GetListForAccessLevelCmd} @OperatorID={operatorID}{Environment.NewLine}{result?.ToJson()}");

        return result ?? new List<MobileLockOneLock>();
      }, ct).ConfigureAwait(false);
    }

    void _MobileLockOne_Locks_SetParams(IUltraDbCommand command, MobileLockOneLock @lock, Boolean @add = default)
    {
      if (command == null || @lock == null)
        return;

      command
        .WithSqlParam("ID", DbType.Int32, @lock.ID)
        .WithSqlParam("Name", DbType.String, @lock.Name)
        .WithSqlParam("LockNumber", DbType.String, @lock.LockNumber)
        .WithSqlParam("Description", DbType.String, @lock.Description)
        .WithSqlParam("MacAddress", DbType.String, @lock.MacAddress)
        .WithSqlParam("FeatureValue", DbType.String, @lock.FeatureValue)
        .WithSqlParam("HasGateway", DbType.Boolean, @lock.HasGateway)
        .WithSqlParam("LockData", DbType.String, @lock.LockData)
        .WithSqlParam("TimezoneRawOffset", DbType.Int32, @lock.TimezoneRawOffset)
        .WithSqlParam("AltTenantID", DbType.Int32, @lock.AltTenantID)
        .WithSqlParam("OnLine", DbType.Boolean, @lock.OnLine)
        ;

      if (add)
      {
        command
            .WithSqlParam("TenantID", DbType.Int32, @lock.TenantID)
          ;
      }
    }

    /// <summary>
    /// The request is logged before execution, so the time period ID appears in the log even if the
    /// call throws.
    /// </summary>
    public IList<Int32> MobileLockOneTimePeriod_GetLocks(Int32 timePeriodID)
    {
      logger.LogDebug($"{MobileLockOneTimePeriod_GetLocksCmd}({timePeriodID})");

      return _PrepareCommand(MobileLockOneTimePeriod_GetLocksCmd, c =>
      {
        IList<Int32> result = null;

        c.WithSqlParam("TimePeriodID", DbType.Int32, timePeriodID);

        c.ExecuteStoredProc(h =>
        {
          // Each row of the single result set is read as one `Int32` lock ID.
          result = h.ReadToList<Int32>();
        }, CommandBehavior.SingleResult);

        logger.LogDebug($"{MobileLockOneTimePeriod_GetLocksCmd} => {result?.ToJson()}");

        return result ?? new List<Int32>();
      });
    }

    /// <summary>
    /// Mirrors the sync version, except that the token is passed to the execution and to
    /// `ReadToListAsync`.
    /// </summary>
    public async Task<IList<Int32>> MobileLockOneTimePeriod_GetLocksAsync(Int32 timePeriodID, CancellationToken ct = default)
    {
      logger.LogDebug($"{MobileLockOneTimePeriod_GetLocksCmd}({timePeriodID})");

      return await _PrepareCommand(MobileLockOneTimePeriod_GetLocksCmd, async c =>
      {
        IList<Int32> result = null;

        c.WithSqlParam("TimePeriodID", DbType.Int32, timePeriodID);

        await c.ExecuteStoredProcAsync(async h =>
        {
          result = await h.ReadToListAsync<Int32>(ct: ct).ConfigureAwait(false);
        }, CommandBehavior.SingleResult, ct).ConfigureAwait(false);

        logger.LogDebug($"{MobileLockOneTimePeriod_GetLocksCmd} => {result?.ToJson()}");

        return result ?? new List<Int32>();
      }, ct).ConfigureAwait(false);
    }



  }
}
