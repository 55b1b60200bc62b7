/*
 * Wraps named database commands for gateway update and delete and for lock listing, adding and
 * updating, each run through _PrepareCommand with a callback that binds parameters, executes and
 * writes a debug log entry. Synchronous and asynchronous versions of an operation share the same
 * command name constant and the same parameter-binding helper, so they send identical parameters.
 * Gateway writes bind their fields through _MobileLockOne_Gateways_SetParams, while lock writes
 * use _MobileLockOne_Locks_SetParams with a flag set to true for add and false for update. Lock
 * list reads return an empty list instead of null.
 */
namespace GalleLin.DataProvider
{
    using Common;
    using Microsoft.EntityFrameworkCore;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Threading;
    using System.Threading.Tasks;
    using GalleLin.DataProvider.Extensions;
    using GalleLin.Common.Interfaces;
    using GalleLin.DataProvider.Interfaces;
    using GalleLin.DataProvider.Models.MillenniumNet;
    using static GalleLin.DataProvider.Extensions.EFExtensions;

    public partial class MillenniumNetContext
            : DbContext, IMillenniumNet, ICustomerDatabase, ICommonDb, IGetDbConnection
    {
        /// <summary>
        /// Command names handed to _PrepareCommand; the delete name also serves as the label in its
        /// debug log line.
        /// </summary>
        private const string MobileLockOneGateways_UpdateCmd = "MobileLockOneGateways_Update";
        private const string MobileLockOneGateways_DeleteCmd = "MobileLockOneGateways_Delete";

        public void MobileLockOneGateways_Update(MobileLockOneGateway gateway)
        {
            this._PrepareCommand(MobileLockOneGateways_UpdateCmd, c =>
            {
                this._MobileLockOne_Gateways_SetParams(c, gateway);

                c.ExecuteNonQuery();

                // The logged payload is the whole gateway serialized with ToJson, written after
                // the command has executed.
                logger.LogDebug($"{nameof(MobileLockOneGateways_Update)} {gateway.ToJson()}");
            });
        }

        public async Task MobileLockOneGateways_UpdateAsync(MobileLockOneGateway gateway, CancellationToken ct = default)
        {
            await this._PrepareCommand(MobileLockOneGateways_UpdateCmd, async c =>
            {
                this._MobileLockOne_Gateways_SetParams(c, gateway);

                await c.ExecuteNonQueryAsync(ct).ConfigureAwait(false);

                // Uses the synchronous method's name as the log label, so both update variants
                // write the same prefix.
                logger.LogDebug($"{nameof(MobileLockOneGateways_Update)} {gateway.ToJson()}");
            },ct).ConfigureAwait(false);
        }

        public void MobileLockOneGateways_Delete(int id)
        {
            this._PrepareCommand(MobileLockOneGateways_DeleteCmd, c =>
            {
                // Delete binds only the ID parameter; no other gateway field is sent.
                c.WithSqlParam("ID", DbType.Int32, id);

                c.ExecuteNonQuery();

                logger.LogDebug($"{MobileLockOneGateways_DeleteCmd} {id}");
            });
        }

        public async Task MobileLockOneGateways_DeleteAsync(int id, CancellationToken ct = default)
        {
            await this._PrepareCommand(MobileLockOneGateways_DeleteCmd, async c =>
            {
                c.WithSqlParam("ID", DbType.Int32, id);

                await c.ExecuteNonQueryAsync(ct).ConfigureAwait(false);

                logger.LogDebug($"{MobileLockOneGateways_DeleteCmd} {id}");
            }, ct).ConfigureAwait(false);
        }

        /// <summary>
        /// Shared by both gateway update variants so they always bind the same nine parameters. If
        /// either argument is null nothing is bound, and the caller still goes on to execute the
        /// command.
        /// </summary>
        private void _MobileLockOne_Gateways_SetParams(IUltraDbCommand command, MobileLockOneGateway gateway)
        {
            if (command == null || gateway == null)
            {
                return;
            }

            command
                .WithSqlParam("ID", DbType.Int32, gateway.ID)
                .WithSqlParam("TenantID", DbType.Int32, gateway.TenantID)
                .WithSqlParam("Name", DbType.String, gateway.Name)
                .WithSqlParam("Description", DbType.String, gateway.Description)
                .WithSqlParam("MacAddress", DbType.String, gateway.MacAddress)
                .WithSqlParam("Type", DbType.Byte, (byte)gateway.Type)
                .WithSqlParam("NetworkName", DbType.String, gateway.NetworkName)
                .WithSqlParam("OnLine", DbType.Boolean, gateway.OnLine)
                .WithSqlParam("Locks", DbType.Int32, gateway.Locks);
        }

        private const string MobileLockOneLocks_GetListCmd = "MobileLockOneLocks_GetList";

        /// <summary>
        /// Both filters are optional nullable ints and are bound as given, whether or not they have
        /// a value.
        /// </summary>
        public IList<MobileLockOneLock> MobileLockOneLocks_GetList(int? id = null, int? operatorID = null)
        {
            return this._PrepareCommand<MobileLockOneLock>(MobileLockOneLocks_GetListCmd, c =>
            {
                IList<MobileLockOneLock> result = null;

                c
                    .WithSqlParam("ID", DbType.Int32, id)
                    .WithSqlParam("OperatorID", DbType.Int32, operatorID);
                // CommandBehavior.SingleResult limits the read to the first result set, which is
                // mapped row by row into MobileLockOneLock objects.
                c.ExecuteStoredProc(h =>
                {
                    result = h.ReadToList<MobileLockOneLock>();
                }, CommandBehavior.SingleResult);

                logger.LogDebug($"{MobileLockOneLocks_GetListCmd} @ID={id}, @OperatorID={operatorID}{Environment.NewLine}{result?.ToJson()}");

                // Guarantees a non-null return, so callers can iterate without a null check.
                return result ?? new List<MobileLockOneLock> { };
            });
        }

        public async Task<IList<MobileLockOneLock>> MobileLockOneLocks_GetListAsync(int? id = null, int? operatorID = null, CancellationToken ct = default)
        {
            return await this._PrepareCommand<MobileLockOneLock>(MobileLockOneLocks_GetListCmd, async c =>
            {
                IList<MobileLockOneLock> result = null;

                c
                    .WithSqlParam("ID", DbType.Int32, id)
                    .WithSqlParam("OperatorID", DbType.Int32, operatorID);
                // The list is awaited inside the reader callback and copied to result, which is
                // read once ExecuteStoredProcAsync completes.
                await c.ExecuteStoredProcAsync(async h =>
                {
                    var r = await h.ReadToListAsync<MobileLockOneLock>(ct: ct).ConfigureAwait(false);

                    result = r;
                }, CommandBehavior.SingleResult, ct).ConfigureAwait(false);

                logger.LogDebug($"{MobileLockOneLocks_GetListCmd} @ID={id}, @OperatorID={operatorID}{Environment.NewLine}{result?.ToJson()}");

                return result ?? new List<MobileLockOneLock> { };
            }, ct).ConfigureAwait(false);
        }

        private const string MobileLockOneLock_AddCmd = "MobileLockOneLock_Add";

        /// <summary>
        /// Returns the same instance it was given, with ID filled in when the command reports one.
        /// </summary>
        public MobileLockOneLock MobileLockOneLocks_Add(MobileLockOneLock @lock)
        {
            return this._PrepareCommand(MobileLockOneLock_AddCmd, c =>
            {
                this._MobileLockOne_Locks_SetParams(c, @lock, true);
                
                // ExecuteScalar yields the first column of the first row, which is taken as the
                // new lock's ID.
                var id = c.ExecuteScalar();

                // Only a boxed int is accepted. For example, a scalar of 42 sets ID to 42, while a
                // long or decimal result, or no row at all, leaves the existing ID unchanged.
                if (id != null && id is int intID)
                {
                    @lock.ID = intID;
                }

                logger.LogDebug($"{MobileLockOneLock_AddCmd} {@lock.ToJson()}");
                return @lock;
            });
        }

        public async Task<MobileLockOneLock> MobileLockOneLocks_AddAsync(MobileLockOneLock @lock, CancellationToken ct = default)
        {
            return await this._PrepareCommand(MobileLockOneLock_AddCmd, async c =>
            {
                this._MobileLockOne_Locks_SetParams(c, @lock, true);

                // Same ID handling as the synchronous add, with the token passed through to the
                // scalar call.
                var id = await c.ExecuteScalarAsync(ct).ConfigureAwait(false);

                if (id != null && id is int intID)
                {
                    @lock.ID = intID;
                }

                logger.LogDebug($"{MobileLockOneLock_AddCmd} {@lock.ToJson()}");
                return @lock;
            }, ct).ConfigureAwait(false);
        }

        public void MobileLockOneLocks_Update(MobileLockOneLock @lock)
        {
            this._PrepareCommand(MobileLockOneLock_UpdateCmd, c =>
            {
                // Passes false to the binding helper, unlike add, which passes true.
                this._MobileLockOne_Locks_SetParams(c, @lock, false);

                c.ExecuteNonQuery();

                // Logs the serialized lock after execution; nothing is returned, so callers get no
                // indication of affected rows.
                logger.LogDebug($"{MobileLockOneLock_UpdateCmd} {@lock.ToJson()}");
            });
        }
    }
}
