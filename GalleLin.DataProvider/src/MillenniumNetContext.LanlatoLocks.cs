/*
 * Gives the context its lock data access: listing, adding, updating and deleting lock records by
 * running named stored-procedure commands, with a synchronous and an asynchronous form of each
 * operation. Each public method hands a command name and a callback to _PrepareCommand, and the
 * callback binds parameters, executes the command and logs the call at debug level. Add and update
 * bind the lock's fields through _Lanlato_Locks_SetParams, while list and delete bind only their
 * identifiers. Add writes the returned key back into the lock it was given.
 */
using System.Data;
using GalleLin.Common;
using GalleLin.DataProvider.Extensions;
using GalleLin.DataProvider.Interfaces;
using GalleLin.DataProvider.Interfaces.MillenniumNet;
using GalleLin.DataProvider.Models.MillenniumNet;

namespace GalleLin.DataProvider;

public partial class MillenniumNetContext : ILanlatoLocks
{
    /// <summary>
    /// Binds each hub property to a parameter of the same name; when either argument is null it
    /// returns at once and leaves the command untouched.
    /// </summary>
    private void _Lanlato_Gateways_SetParams(IUltraDbCommand command, LanlatoHub hub)
    {
        if (command == null || hub == null)
            return;
        command.WithSqlParam("ID", DbType.Int32, hub.ID)
             .WithSqlParam("TenantID", DbType.Int32, hub.TenantID)
             .WithSqlParam("Name", DbType.String, hub.Name)
             .WithSqlParam("Description", DbType.String, hub.Description)
             .WithSqlParam("OnLine", DbType.Boolean, hub.OnLine)
             .WithSqlParam("DeviceID", DbType.String, hub.DeviceID)
             .WithSqlParam("MacAddress", DbType.String, hub.MacAddress)
             .WithSqlParam("Locks", DbType.Int32, hub.Locks);
    }
    /// <summary>
    /// Both filters are optional and are sent as Int32 parameters even when null, so the stored
    /// procedure receives every parameter on each call.
    /// </summary>
    public IList<LanlatoLock> LanlatoLocks_GetList(int? id = null, int? operatorID = null)
    {
        return _PrepareCommand<LanlatoLock>(LanlatoLocks_GetListCmd, c =>
        {
            IList<LanlatoLock> result = null;
            c.WithSqlParam("ID", DbType.Int32, id)
             .WithSqlParam("OperatorID", DbType.Int32, operatorID);
            c.ExecuteStoredProc(h =>
            {
                // SingleResult tells the provider that only the first result set is read, so any
                // further sets the procedure returns are not consumed here.
                result = h.ReadToList<LanlatoLock>(null, int.MaxValue);
            }, CommandBehavior.SingleResult);
            logger.LogDebug($"{LanlatoLocks_GetListCmd} @ID={id}, @OperatorID={operatorID}{Environment.NewLine}{result?.ToJson()}");
            // Callers never receive null: an empty list is returned when the reader produced
            // nothing.
            return result ?? new List<LanlatoLock>();
        });
    }

    public async System.Threading.Tasks.Task<IList<LanlatoLock>> LanlatoLocks_GetListAsync(int? id = null, int? operatorID = null, CancellationToken ct = default)
    {
        return await _PrepareCommand<LanlatoLock>(LanlatoLocks_GetListCmd, async c =>
        {
            IList<LanlatoLock> result = null;
            c.WithSqlParam("ID", DbType.Int32, id)
             .WithSqlParam("OperatorID", DbType.Int32, operatorID);
            await c.ExecuteStoredProcAsync(async h =>
            {
                // The callback cannot return a value, so the list it reads is stored in the
                // captured result variable and picked up after ExecuteStoredProcAsync completes.
                var r = await h.ReadToListAsync<LanlatoLock>(null, int.MaxValue, ct).ConfigureAwait(false);
                result = r;
            }, CommandBehavior.SingleResult, ct).ConfigureAwait(false);
            logger.LogDebug($"{LanlatoLocks_GetListCmd} @ID={id}, @OperatorID={operatorID}{Environment.NewLine}{result?.ToJson()}");
            return result ?? new List<LanlatoLock>();
        }, ct).ConfigureAwait(false);
    }
    public LanlatoLock LanlatoLocks_Add(LanlatoLock @lock)
    {
        return _PrepareCommand<LanlatoLock>(LanlatoLock_AddCmd, c =>
        {
            // The third argument is true here and false in the update methods, so the same binder
            // serves both operations.
            _Lanlato_Locks_SetParams(c, @lock, true);
            var id = c.ExecuteScalar();
            // ExecuteScalar yields an object; only a boxed int is copied into ID, so null, DBNull
            // or another numeric type such as long leaves the lock's ID as it was.
            if (id is int)
                @lock.ID = (int)id;
            logger.LogDebug($"{LanlatoLock_AddCmd} {@lock.ToJson()}");
            // The caller's own instance is returned, now carrying the new ID when one came back.
            return @lock;
        });
    }

    public async System.Threading.Tasks.Task<LanlatoLock> LanlatoLocks_AddAsync(LanlatoLock @lock, CancellationToken ct = default)
    {
        return await _PrepareCommand<LanlatoLock>(LanlatoLock_AddCmd, async c =>
        {
            _Lanlato_Locks_SetParams(c, @lock, true);
            var id = await c.ExecuteScalarAsync(ct).ConfigureAwait(false);
            if (id is int)
                @lock.ID = (int)id;
            logger.LogDebug($"{LanlatoLock_AddCmd} {@lock.ToJson()}");
            return @lock;
        }, ct).ConfigureAwait(false);
    }
    public void LanlatoLocks_Update(LanlatoLock @lock)
    {
        _PrepareCommand(LanlatoLock_UpdateCmd, c =>
        {
            _Lanlato_Locks_SetParams(c, @lock, false);
            // The affected-row count from ExecuteNonQuery is discarded, so nothing here reports
            // whether a row matched.
            c.ExecuteNonQuery();
            logger.LogDebug($"{LanlatoLock_UpdateCmd} {@lock.ToJson()}");
        });
    }

    public async System.Threading.Tasks.Task LanlatoLocks_UpdateAsync(LanlatoLock @lock, CancellationToken ct = default)
    {
        await _PrepareCommand(LanlatoLock_UpdateCmd, async c =>
        {
            _Lanlato_Locks_SetParams(c, @lock, false);
            await c.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
            logger.LogDebug($"{LanlatoLock_UpdateCmd} {@lock.ToJson()}");
        }, ct).ConfigureAwait(false);
    }

    public void LanlatoLocks_Delete(int id)
    {
        _PrepareCommand(LanlatoLock_DeleteCmd, c =>
        {
            c.WithSqlParam("ID", DbType.Int32, id);
            c.ExecuteNonQuery();
            logger.LogDebug($"{LanlatoLock_DeleteCmd} {id}");
        });
    }

    public async System.Threading.Tasks.Task LanlatoLocks_DeleteAsync(int id, CancellationToken ct = default)
    {
        // The token goes both to _PrepareCommand and to the execute call, so cancellation applies
        // during setup and while the command runs.
        await _PrepareCommand(LanlatoLock_DeleteCmd, async c =>
        {
            c.WithSqlParam("ID", DbType.Int32, id);
            await c.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
            logger.LogDebug($"{LanlatoLock_DeleteCmd} {id}");
        }, ct).ConfigureAwait(false);
    }
}
