#nullable disable
using System.Data;
using System.Reflection;
using GalleLin.Common;
using GalleLin.DataProvider.Extensions;
using GalleLin.DataProvider.Interfaces;
using GalleLin.DataProvider.Models.MillenniumNet;
using Microsoft.EntityFrameworkCore;

namespace GalleLin.DataProvider
{
    /// <summary>
    /// The private helpers that the stored-procedure methods of this context call, written from
    /// those calls.
    /// </summary>
    public partial class MillenniumNetContext
    {
        /// <summary>
        /// Set once a DCD relay has been written, so the relays in the database are taken up again.
        /// </summary>
        private bool handleDatabaseRelays;

        /// <summary>
        /// The operator AssaAbloySchedules_Add falls back to when a schedule names none. The data
        /// layer is not told who the current operator is, so nothing sets it: a schedule without
        /// OperatorID fails there and ParseException reports it.
        /// </summary>
        private Operator _user = null;

        private void SetHandleDatabaseRelays()
        {
            handleDatabaseRelays = true;
        }

        /// <summary>
        /// LoadStoredProc(this, "name") as the TimePeriodItem methods write it.
        /// </summary>
        private static IUltraDbCommand LoadStoredProc(IGetDbConnection context, string storedProcName)
        {
            return context.LoadStoredProc(storedProcName);
        }

        /// <summary>
        /// LoadStoredProc with load options: every simple public property of the options' source
        /// object is sent as a parameter of the same name; withReturn adds the return value
        /// parameter.
        /// </summary>
        private IUltraDbCommand LoadStoredProc(string storedProcName, bool withReturn, StoredProcExtensions.LoadOptions loadOptions)
        {
            var command = this.LoadStoredProc(storedProcName);
            var source = loadOptions?.Source;
            if (source != null && !(source is string) && !source.GetType().IsPrimitive && !source.GetType().IsEnum)
            {
                foreach (var property in source.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
                {
                    var type = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
                    if (property.GetIndexParameters().Length == 0 && (type.IsPrimitive || type.IsEnum || type == typeof(string)
                        || type == typeof(decimal) || type == typeof(DateTime) || type == typeof(Guid)))
                        command.WithSqlParam(property.Name, property.GetValue(source));
                }
            }

            if (withReturn)
            {
                var parameter = command.CreateParameter();
                parameter.ParameterName = "ReturnValue";
                parameter.DbType = DbType.Int32;
                parameter.Direction = ParameterDirection.ReturnValue;
                command.Parameters.Add(parameter);
            }

            return command;
        }

        /// <summary>
        /// Runs a command whose procedure maps no rows back.
        /// </summary>
        private static void ExecuteSprocAccessor(IUltraDbCommand command)
        {
            command.ExecuteNonQuery();
        }

        /// <summary>
        /// The exception for a procedure that handed back no result.
        /// </summary>
        private static ExecutionException GetEmptyTableException(string procedureName)
        {
            return new ExecutionException($"{procedureName} returned no result");
        }

        /// <summary>
        /// One cardholder read back by ID.
        /// </summary>
        private Cardholder Cardholders_Get(int ID)
        {
            return Cardholders_GetList(ID).FirstOrDefault();
        }

        private DbSynchro dbSynchro => new DbSynchro(this);

        /// <summary>
        /// Reads cardholder rows for the synchronous cardholder methods.
        /// </summary>
        private sealed class DbSynchro(MillenniumNetContext context)
        {
            public Task<IList<CardholderImage>> SyncCardholderImage(IUltraDbCommand command) => command.ToListAsync<CardholderImage>();

            public Task<IList<Cardholder>> SyncCardholders(IUltraDbCommand command) => command.ToListAsync<Cardholder>();

            public async Task<Cardholder> GetCardholderAsync(int ID) =>
                (await context.Cardholders_GetListAsync(ID).ConfigureAwait(false)).FirstOrDefault();
        }

        private Task _PrepareCommandAsync(string commandName, Func<IUltraDbCommand, Task> action, CancellationToken ct = default)
        {
            return _PrepareCommand(commandName, action, ct);
        }

        private Task<T> _PrepareCommandAsync<T>(string commandName, Func<IUltraDbCommand, Task<T>> action, CancellationToken ct = default)
        {
            return _PrepareCommand<T>(commandName, action, ct);
        }

        /// <summary>
        /// Loads the procedure, lets prepare set its parameters and name the reader callback, runs
        /// it and hands the open reader to that callback; the callback keeps what it reads.
        /// </summary>
        private async Task _PrepareCommandAsync<TItem, TState>(string commandName,
            Func<IUltraDbCommand, ValueTask<(TState, Func<IDataReader, ValueTask>)>> prepare, CancellationToken ct = default)
        {
            await _PrepareCommand(commandName, async c =>
            {
                var (_, readResults) = await prepare(c).ConfigureAwait(false);
                await using var reader = await c.ExecuteReaderAsync(CommandBehavior.SingleResult, ct).ConfigureAwait(false);
                await readResults(reader).ConfigureAwait(false);
            }, ct).ConfigureAwait(false);
        }

        /// <summary>
        /// Binds the lock's columns to the command, as _MobileLockOne_Locks_SetParams does for
        /// MobileLockOne locks: TenantID is bound only when add is true.
        /// </summary>
        private static void _Lanlato_Locks_SetParams(IUltraDbCommand command, LanlatoLock @lock, bool add = default)
        {
            if (command == null || @lock == null)
                return;

            command
                .WithSqlParam("ID", DbType.Int32, @lock.ID)
                .WithSqlParam("AltTenantID", DbType.Int32, @lock.AltTenantID)
                .WithSqlParam("ControllerID", DbType.Int32, @lock.ControllerID)
                .WithSqlParam("Name", DbType.String, @lock.Name)
                .WithSqlParam("OnLine", DbType.Boolean, @lock.OnLine)
                .WithSqlParam("DeviceID", DbType.String, @lock.DeviceID)
                .WithSqlParam("MacAddress", DbType.String, @lock.MacAddress);

            if (add)
                command.WithSqlParam("TenantID", DbType.Int32, @lock.TenantID);
        }

        /// <summary>
        /// UPDATE of one table: each Updatable sets a column, the Whereable picks the rows. Column
        /// names come from the callers; every value goes as a parameter.
        /// </summary>
        private void UpdateTable(string tableName, Whereable where, params Updatable[] sets)
        {
            using var command = BuildUpdateTable(tableName, where, sets);
            var wasClosed = command.Connection.State == ConnectionState.Closed;
            if (wasClosed) command.Connection.Open();
            try
            {
                command.ExecuteNonQuery();
            }
            finally
            {
                if (wasClosed) command.Connection.Close();
            }
        }

        private async Task UpdateTableAsync(string tableName, Whereable where, CancellationToken ct, params Updatable[] sets)
        {
            var command = BuildUpdateTable(tableName, where, sets);
            var wasClosed = command.Connection.State == ConnectionState.Closed;
            try
            {
                if (wasClosed) await command.Connection.OpenAsync(ct).ConfigureAwait(false);
                await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
            }
            finally
            {
                if (wasClosed) command.Connection.Close();
                await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        private IUltraDbCommand BuildUpdateTable(string tableName, Whereable where, Updatable[] sets)
        {
            string Quote(string name) => IsPostgreSql() ? $"\"{name}\"" : $"[{name}]";

            var command = CreateCommand();
            if (CurrentTransaction != null)
                command.Transaction = Microsoft.EntityFrameworkCore.Storage.DbContextTransactionExtensions.GetDbTransaction(CurrentTransaction);

            var assignments = new List<string>();
            for (var i = 0; i < sets.Length; i++)
            {
                assignments.Add($"{Quote(sets[i].Column)} = @p{i}");
                AddValue(command, $"p{i}", sets[i].Value);
            }
            AddValue(command, "w", where.Value);
            command.CommandText = $"UPDATE {Quote(tableName)} SET {string.Join(", ", assignments)} WHERE {Quote(where.Column)} {where.Operator} @w";
            command.CommandType = CommandType.Text;
            return command;
        }

        private static void AddValue(IUltraDbCommand command, string name, object value)
        {
            var parameter = command.CreateParameter();
            parameter.ParameterName = name;
            parameter.Value = value ?? DBNull.Value;
            command.Parameters.Add(parameter);
        }

        /// <summary>
        /// The WHERE part of UpdateTable: column, comparison operator and value.
        /// </summary>
        private sealed record Whereable(string Column, string Operator, object Value);

        /// <summary>
        /// One SET column = value of UpdateTable.
        /// </summary>
        private sealed record Updatable(string Column, object Value);
    }

    /// <summary>
    /// Load options for LoadStoredProc(name, withReturn, options): the object whose values are sent
    /// as the procedure's parameters.
    /// </summary>
    internal static class StoredProcExtensions
    {
        internal sealed record LoadOptions(object Source);

        internal static LoadOptions GetLoadOptions(object source)
        {
            return new LoadOptions(source);
        }
    }

    /// <summary>
    /// The "no state" type argument of _PrepareCommandAsync&lt;TItem, TState&gt;.
    /// </summary>
    internal readonly struct DataVoid
    {
    }
}
