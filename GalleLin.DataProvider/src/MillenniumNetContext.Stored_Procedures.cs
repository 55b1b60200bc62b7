/*
 * Wraps stored procedures as paired sync and async methods that read lock-to-eKey mappings, update
 * one mapping, list gateways and add a gateway. Each method passes a command name and a lambda to
 * _PrepareCommand, which hands that lambda a command object c; the lambda binds parameters with
 * WithSqlParam, runs the command, logs at debug level and returns the value the method itself
 * returns. List reads ask for a single result set and fill a local variable from inside the reader
 * callback. The add methods bind parameters through a shared helper and copy a returned integer
 * key back onto the gateway they were given.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading;
using System.Threading.Tasks;
using GalleLin.Common;
using GalleLin.Common.Extensions;
using GalleLin.DataProvider.Extensions;
using GalleLin.DataProvider.Interfaces;
using GalleLin.DataProvider.Models;
using GalleLin.DataProvider.Models.MillenniumNet;
using GalleLin.DataProvider.Models.FENRIVEX;
using static GalleLin.Common.Consts;
using static GalleLin.DataProvider.Consts;

namespace GalleLin.DataProvider;

public partial class MillenniumNetContext : IMillenniumNet
{
    #region MobileLockOneEKeyMap_GetList
    public IList<MobileLockOneEKeyMapItem> MobileLockOneEKeyMap_GetList(int lockID)
    {
        logger.LogDebug($"{MobileLockOneEKeyMap_GetList}({lockID})");

        // The closure's return value becomes this method's result; result is only assigned inside
        // the reader callback, so it stays null if that callback never runs.
        return _PrepareCommand<MobileLockOneEKeyMapItem>(MobileLockOneEKeyMap_GetListCmd, c =>
        {
            IList<MobileLockOneEKeyMapItem>? result = null;

            c.WithSqlParam("LockID", DbType.Int32, lockID);

            c.ExecuteStoredProc(h =>
            {
                result = h.ReadToList<MobileLockOneEKeyMapItem>();
            }, CommandBehavior.SingleResult);

            logger.LogDebug($"{MobileLockOneEKeyMap_GetList} => {result?.ToJson()}");
            // Falling back to a new list means callers get an empty list rather than null when
            // nothing was assigned.
            return result ?? new List<MobileLockOneEKeyMapItem>();
        });
    }

    public async Task<IList<MobileLockOneEKeyMapItem>> MobileLockOneEKeyMap_GetListAsync(int lockID, CancellationToken ct = default)
    {
        // The token goes to _PrepareCommand, to execution and to the reader, so cancellation can
        // interrupt any of these steps.
        return await _PrepareCommand<MobileLockOneEKeyMapItem>(MobileLockOneEKeyMap_GetListCmd, async c =>
        {
            IList<MobileLockOneEKeyMapItem>? result = null;

            c.WithSqlParam("LockID", DbType.Int32, lockID);

            await c.ExecuteStoredProcAsync(async h =>
                {
                    var r = await h.ReadToListAsync<MobileLockOneEKeyMapItem>(ct: ct).ConfigureAwait(false);
                    result = r;
                }, CommandBehavior.SingleResult, ct: ct)
                .ConfigureAwait(false);

            // This log line shows the command name and the bound parameter value, so a logged call
            // can be matched to its procedure input.
            logger.LogDebug($"{MobileLockOneEKeyMap_GetListCmd} @LockID={lockID}{Environment.NewLine}{result?.ToJson()}");
            return result ?? new List<MobileLockOneEKeyMapItem>();
        }, ct).ConfigureAwait(false);
    }
    #endregion

    #region MobileLockOneEKeyMap_Update
    public void MobileLockOneEKeyMap_Update(int lockID, int cardID, int lockEKeyID)
    {
        logger.LogDebug($"{MobileLockOneCardMap_Update}({lockID}, {cardID}, {lockEKeyID})");

        // The non-generic overload is used here because nothing is returned; ExecuteNonQuery's
        // affected-row count is discarded.
        _PrepareCommand(MobileLockOneEKeyMap_UpdateCmd, c =>
        {
            c.WithSqlParam("LockID", DbType.Int32, lockID);
            c.WithSqlParam("CardID", DbType.Int32, cardID);
            c.WithSqlParam("LockEKeyID", DbType.Int32, lockEKeyID);

            c.ExecuteNonQuery();
            logger.LogDebug($"{MobileLockOneCardMap_Update} => void");
        });
    }

    public async Task MobileLockOneEKeyMap_UpdateAsync(int lockID, int cardID, int lockEKeyID, CancellationToken ct = default)
    {
        logger.LogDebug($"{MobileLockOneCardMap_Update}({lockID}, {cardID}, {lockEKeyID})");

        await _PrepareCommand(MobileLockOneEKeyMap_UpdateCmd, c =>
        {
            c.WithSqlParam("LockID", DbType.Int32, lockID);
            c.WithSqlParam("CardID", DbType.Int32, cardID);
            c.WithSqlParam("LockEKeyID", DbType.Int32, lockEKeyID);

            // The task is returned without awaiting inside the lambda, so completion is awaited by
            // the outer await on _PrepareCommand.
            return c.ExecuteNonQueryAsync(ct);
        }).ConfigureAwait(false);
    }
    #endregion

    #region MobileLockOneGateways_GetList
    public IList<MobileLockOneGateway> MobileLockOneGateways_GetList(int? id = null, int? operatorID = null)
    {
        return _PrepareCommand<MobileLockOneGateway>(MobileLockOneGateways_GetListCmd, c =>
        {
            IList<MobileLockOneGateway>? result = null;

            // Both optional values are bound even when null; what a null filter means is left to
            // the stored procedure and WithSqlParam.
            c.WithSqlParam("ID", DbType.Int32, id);
            c.WithSqlParam("OperatorID", DbType.Int32, operatorID);

            c.ExecuteStoredProc(h =>
            {
                result = h.ReadToList<MobileLockOneGateway>();
            }, CommandBehavior.SingleResult);

            logger.LogDebug($"{MobileLockOneGateways_GetListCmd} @ID={id}, @OperatorID={operatorID}{Environment.NewLine}{result?.ToJson()}");
            return result ?? new List<MobileLockOneGateway>();
        });
    }

    public async Task<IList<MobileLockOneGateway>> MobileLockOneGateways_GetListAsync(int? id = null, int? operatorID = null, CancellationToken ct = default)
    {
        return await _PrepareCommand<MobileLockOneGateway>(MobileLockOneGateways_GetListCmd, async c =>
        {
            IList<MobileLockOneGateway>? result = null;

            c.WithSqlParam("ID", DbType.Int32, id);
            c.WithSqlParam("OperatorID", DbType.Int32, operatorID);

            await c.ExecuteStoredProcAsync(async h =>
                {
                    var r = await h.ReadToListAsync<MobileLockOneGateway>(ct: ct).ConfigureAwait(false);
                    result = r;
                }, CommandBehavior.SingleResult, ct: ct).ConfigureAwait(false);

            logger.LogDebug($"{MobileLockOneGateways_GetListCmd} @ID={id}, @OperatorID={operatorID}{Environment.NewLine}{result?.ToJson()}");
            // As in the sync version, an unassigned result becomes an empty list instead of null.
            return result ?? new List<MobileLockOneGateway>();
        }, ct).ConfigureAwait(false);
    }
    #endregion

    #region MobileLockOneGateways_Add
    public MobileLockOneGateway MobileLockOneGateways_Add(MobileLockOneGateway gateway)
    {
        return _PrepareCommand(MobileLockOneGateways_AddCmd, c =>
        {
            // Sharing one parameter helper keeps the sync and async add calls sending identical
            // parameters.
            _MobileLockOne_Gateways_SetParams(c, gateway);

            var result = c.ExecuteScalar();

            // Only a boxed int updates the key: a scalar of 42 sets gateway.ID to 42, while a null
            // or another numeric type such as long or decimal leaves ID unchanged.
            if (result != null && result is int id)
                gateway.ID = id;

            logger.LogDebug($"MobileLockOneGateways_Add {gateway.ToJson()}");
            // The same instance passed in is returned, now carrying any new ID, so the caller's
            // object and the return value are one object.
            return gateway;
        });
    }

    public async Task<MobileLockOneGateway> MobileLockOneGateways_AddAsync(MobileLockOneGateway gateway, CancellationToken ct = default)
    {
        return await _PrepareCommand(MobileLockOneGateways_AddCmd, async c =>
        {
            _MobileLockOne_Gateways_SetParams(c, gateway);

            var result = await c.ExecuteScalarAsync(ct).ConfigureAwait(false);

            // Same rule as the sync add: only an int scalar overwrites gateway.ID.
            if (result != null && result is int id)
                gateway.ID = id;

            logger.LogDebug($"MobileLockOneGateways_Add {gateway.ToJson()}");
            return gateway;
        }, ct).ConfigureAwait(false);
    }
    #endregion
}
