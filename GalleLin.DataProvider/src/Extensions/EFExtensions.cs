/*
 * Builds stored-procedure commands on an IGetDbConnection, attaches parameters to them fluently
 * and runs them. Each run hands the reader to a caller delegate, wrapped in SprocResults, which
 * can map each result set to a list of objects by reflection. The expected order is
 * LoadStoredProc, any number of WithSqlParam calls, then one execute method. The reader and its
 * wrapper are disposed as soon as the delegate returns, so all reading must happen inside it. On
 * PostgreSQL the multi-result methods first read the cursor names the procedure returns, then
 * rewrite the command to fetch each cursor inside a transaction.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Reflection;
using System.Text;

using System.Threading.Tasks;
using System.Threading;

using Microsoft.Data.SqlClient;
using Microsoft.EntityFrameworkCore.Storage;
using Npgsql;
using GalleLin.DataProvider.Interfaces;

namespace GalleLin.DataProvider.Extensions
{
    public static partial class EFExtensions
    {


        /// <summary>
        /// The command joins the context's current transaction when one exists, so the procedure
        /// runs inside that transaction rather than beside it.
        /// </summary>
        public static IUltraDbCommand LoadStoredProc(this IGetDbConnection context, string storedProcName)
        {
            var cmd = context.CreateCommand();

            if (context.CurrentTransaction != null)
                cmd.Transaction = context.CurrentTransaction.GetDbTransaction();


            cmd.CommandText = storedProcName;
            cmd.CommandType = CommandType.StoredProcedure;
            return cmd;
        }

        /// <summary>
        /// Returns the same command so calls can be chained. A null value with PassNullValue false
        /// adds no parameter at all; with PassNullValue true, null is sent as DBNull.Value.
        /// </summary>
        public static IUltraDbCommand WithSqlParam(this IUltraDbCommand cmd, string paramName, DbType paramType, object paramValue
                                , Action<IDbDataParameter> configureParam = null
                                , bool PassNullValue = false)
        {
            // Only a command that has no text and is also not a stored procedure is rejected; a
            // command from LoadStoredProc always passes.
            if (string.IsNullOrEmpty(cmd.CommandText) && cmd.CommandType != CommandType.StoredProcedure)
                throw new InvalidOperationException("Call LoadStoredProc before using this method");

            if (paramValue == null && PassNullValue == false) return cmd;

            var passnillValue = new Action<IDbDataParameter>(parameter =>
            {
                if (paramValue == null)
                    parameter.Value = DBNull.Value;
                else
                    // Npgsql, unlike SqlClient, takes no enum for a typed parameter: its number goes.
                    parameter.Value = ToDbValue(paramValue);
            });

            // A name already present only has its value replaced; paramType and configureParam are
            // ignored on this path, so the first call for a name fixes its type.
            if (cmd.Parameters.Contains(paramName))
            {
                passnillValue((IDbDataParameter)cmd.Parameters[paramName]);
            }
            else
            {
                IDbDataParameter param = cmd.CreateParameter();
                param.ParameterName = paramName;
                param.DbType = CheckDbParameter(cmd, paramType);
                passnillValue(param);

                // configureParam runs after name, type and value are set, so it can override any
                // of them, or set things such as Size or Direction, before the parameter is added.
                if (configureParam != null)
                    configureParam(param);

                cmd.Parameters.Add(param);
            }

            return cmd;
        }

        /// <summary>
        /// SqlClient connections keep the requested type. Any other connection, including a command
        /// that is not a DbCommand or has no connection yet, gets signed types in place of byte and
        /// unsigned ones: Byte and UInt16 become Int16, UInt32 becomes Int32 and UInt64 becomes
        /// Int64. Every other type passes through unchanged.
        /// </summary>
        private static DbType CheckDbParameter(IUltraDbCommand cmd, DbType paramType)
        {
            if (((cmd as DbCommand)?.Connection) is SqlConnection)
            {
                return paramType;
            }

            switch (paramType)
            {
                case DbType.Byte:
                    paramType = DbType.Int16;
                    break;
                case DbType.UInt16:
                    paramType = DbType.Int16;
                    break;
                case DbType.UInt32:
                    paramType = DbType.Int32;
                    break;
                case DbType.UInt64:
                    paramType = DbType.Int64;
                    break;
                case DbType.AnsiString:
                    break;
                case DbType.Binary:
                    break;
                case DbType.VarNumeric:
                    break;
                case DbType.AnsiStringFixedLength:
                    break;
                case DbType.StringFixedLength:
                    break;
                case DbType.Xml:
                    break;
                case DbType.DateTime2:
                    break;
                case DbType.DateTimeOffset:
                    break;
                default:
                    break;
            }
            return paramType;
        }




        public static IUltraDbCommand WithSqlParam(this IUltraDbCommand cmd, string paramName, DbType paramType,
                                        Action<IDbDataParameter> configureParam = null)
        {
            // Passes a null value with PassNullValue set to true, so the parameter is added with
            // DBNull.Value and configureParam runs.
            return cmd.WithSqlParam(paramName, paramType, null, configureParam, true);
        }


        /// <summary>
        /// Extension method that runs a delegate which handles the sql's results.
        /// </summary>
        /// <param name="command"></param>
        /// <param name="handleResults"></param>
        /// <returns></returns>
        public static SprocExecution ExecuteStoredProc(this IUltraDbCommand command, Action<SprocResults> handleResults
                                            , CommandBehavior commandBehaviour = CommandBehavior.Default)
        {
            // Unlike the other execute methods, this one neither opens nor closes the connection,
            // so the caller must have it open.
            if (handleResults == null) throw new ArgumentNullException("handleResults");

            using (var reader = command.ExecuteReader(commandBehaviour))
            using (var sprocResults = new SprocResults(reader) { Command = command })
            {
                handleResults(sprocResults);
                // RecordsAffected is read after the delegate has consumed the results and before
                // the reader is disposed.
                return new SprocExecution(reader.RecordsAffected);
            }
        }


        public static void ExecuteStoredMultiplyResultSetProc(this IUltraDbCommand command, Action<SprocResults> handleResults
                                            , CommandBehavior commandBehaviour = CommandBehavior.Default)
        {
            if (handleResults == null) throw new ArgumentNullException("handleResults");

            // isClosed remembers whether this call opened the connection, so the finally block
            // closes it only in that case and leaves a caller's open connection as it was.
            var isClosed = command.Connection.State == ConnectionState.Closed;
            if (isClosed)
            {
                command.Connection.Open();
                // The language statement runs only on a freshly opened SqlClient connection; for
                // any other non-Npgsql connection the cast yields null and the helper is skipped.
                if (!(command.Connection is NpgsqlConnection))
                {
                    using (var helper = new SqlCommand("SET LANGUAGE us_english;"))
                    {
                        helper.Connection = command.Connection as SqlConnection;
                        if (helper.Connection != null)
                            helper.ExecuteNonQuery();
                    }
                }
            }


            IDbTransaction trans = null;
            try
            {
                // PostgreSQL procedures hand back result sets as refcursors whose names arrive as
                // rows, and these cursors live only inside a transaction. So the transaction
                // begins before the first execution and is held until the fetched rows have been
                // read.
                if (command.Connection is NpgsqlConnection)
                {
                    var sql = new StringBuilder();
                    trans = command.Connection.BeginTransaction();
                    using (var outterReader = command.ExecuteReader(CommandBehavior.SequentialAccess))
                    {
                        while (outterReader.Read())
                        {
                            // One FETCH per cursor name, taken from the first column. Rows c1 and
                            // c2 produce FETCH ALL IN "c1"; and FETCH ALL IN "c2";, which the
                            // second execution returns as two result sets.
                            sql.AppendLine($@"FETCH ALL IN ""{outterReader.GetString(0)}"";");
                        }
                    }

                    // The command itself is rewritten as plain text, so after this method it no
                    // longer names the procedure and must be built again with LoadStoredProc
                    // before reuse.
                    command.CommandText = sql.ToString();
                    command.CommandType = CommandType.Text;
                }

                // On PostgreSQL this runs the FETCH text; on other providers it runs the procedure
                // once, and its result sets come back in order through NextResult.
                using (var reader = command.ExecuteReader(commandBehaviour))
                using (var sprocResults = new SprocResults(reader) { Command = command })
                {
                    handleResults(sprocResults);
                }

                // Setting trans to null after the commit tells the finally block the work is done;
                // any exception before this point leaves it set and triggers a rollback.
                if (trans != null)
                {
                    trans.Commit();
                    trans.Dispose();
                    trans = null;
                }

            }
            finally
            {
                if (trans != null)
                {
                    // Rollback and Dispose failures are swallowed so the exception that caused the
                    // rollback is the one the caller sees.
                    try
                    {
                        trans.Rollback();
                    }
                    catch
                    {
                    }
                    try
                    {
                        trans.Dispose();
                    }
                    catch
                    {
                    }
                    trans = null;
                }

                if (isClosed) command.Connection.Close();
            }
        }

        /// <summary>
        /// Async single-result path. Unlike ExecuteStoredProc, it opens a closed connection itself
        /// and closes it in finally, and it returns no SprocExecution.
        /// </summary>
        public static async Task ExecuteStoredProcAsync(this IUltraDbCommand command, Func<SprocResults, Task> handleResults
                                    , CommandBehavior commandBehaviour = CommandBehavior.Default, CancellationToken ct = default(CancellationToken))
        {


            if (handleResults == null)
            {
                throw new ArgumentNullException("handleResults");
            }

            var isClosed = command.Connection.State == ConnectionState.Closed;
            if (isClosed)
            {
                // A DbConnection opens asynchronously with the token; any other connection is
                // opened synchronously on a task.
                if (command.Connection is DbConnection)
                    await ((DbConnection)command.Connection).OpenAsync(ct).ConfigureAwait(false);
                else
                    await Task.Factory.StartNew(() => { command.Connection.Open(); }, ct).ConfigureAwait(false);

                if (!(command.Connection is NpgsqlConnection))
                {
                    using (var cmd = new SqlCommand("SET LANGUAGE us_english;"))
                    {
                        cmd.Connection = command.Connection as SqlConnection;
                        if (cmd.Connection != null)
                            await cmd.ExecuteNonQueryAsync().ConfigureAwait(false);
                    }
                }
            }

            try
            {
                using (var reader = await command.ExecuteReaderAsync(commandBehaviour, ct).ConfigureAwait(false))
                using (var sprocResults = new SprocResults(reader) { Command = command })
                {
                    // The reader stays open until the returned task completes, so the delegate
                    // must await all of its reads.
                    await handleResults(sprocResults);
                }

            }
            finally
            {
                if (isClosed)
                {
                    if (command.Connection is DbConnection)
                        await ((DbConnection)command.Connection).CloseAsync().ConfigureAwait(false);
                    else
                        command.Connection.Close();
                }

            }
        }

        /// <summary>
        /// Same flow as ExecuteStoredMultiplyResultSetProc, with asynchronous open, read, commit,
        /// rollback and close. Here a connection that is not a DbConnection is opened synchronously
        /// on the calling thread.
        /// </summary>
        public static async Task ExecuteStoredMultiplyResultSetProcAsync(this IUltraDbCommand command
                        , Func<SprocResults, Task> handleResults
                        , CommandBehavior commandBehaviour = CommandBehavior.Default, CancellationToken ct = default(CancellationToken))
        {
            if (handleResults == null) throw new ArgumentNullException("handleResults");

            var isClosed = command.Connection.State == ConnectionState.Closed;

            if (isClosed)
            {
                if (command.Connection is DbConnection)
                    await ((DbConnection)command.Connection).OpenAsync(ct).ConfigureAwait(false);
                else
                    command.Connection.Open();

                if (!(command.Connection is NpgsqlConnection))
                {
                    using (var cmd = new SqlCommand("SET LANGUAGE us_english;"))
                    {
                        cmd.Connection = command.Connection as SqlConnection;
                        if (cmd.Connection != null)
                            await cmd.ExecuteNonQueryAsync().ConfigureAwait(false);
                    }
                }
            }


            IDbTransaction transaction = null;
            try
            {
                if (command.Connection is NpgsqlConnection)
                {
                    var sql = new StringBuilder();
                    // Begun before the cursor names are read, so the cursors are still alive when
                    // the FETCH statements built below run.
                    transaction = await ((NpgsqlConnection)command.Connection).BeginTransactionAsync(ct).ConfigureAwait(false);
                    using (var outterReader = await command.ExecuteReaderAsync(CommandBehavior.SequentialAccess, ct).ConfigureAwait(false))
                    {
                        while (await outterReader.ReadAsync(ct).ConfigureAwait(false))
                        {
                            sql.AppendLine($@"FETCH ALL IN ""{outterReader.GetString(0)}"";");
                        }
                    }

                    command.CommandText = sql.ToString();
                    command.CommandType = CommandType.Text;
                }

                using (var reader = await command.ExecuteReaderAsync(commandBehaviour, ct).ConfigureAwait(false))
                using (var sprocResults = new SprocResults(reader) { Command = command })
                {
                    await handleResults(sprocResults).ConfigureAwait(false);
                }

                // A committed and disposed transaction is set to null so the finally block skips
                // rollback; a failure anywhere earlier leaves it set.
                if (transaction != null)
                {
                    await ((DbTransaction)transaction).CommitAsync(ct).ConfigureAwait(false);
                    await ((DbTransaction)transaction).DisposeAsync().ConfigureAwait(false);
                    transaction = null;
                }
            }
            finally
            {
                if (transaction != null)
                {
                    try
                    {
                        // Rollback and dispose errors are swallowed so the original exception
                        // keeps propagating.
                        await ((DbTransaction)transaction).RollbackAsync(ct).ConfigureAwait(false);
                    }
                    catch
                    {
                    }
                    try
                    {
                        await ((DbTransaction)transaction).DisposeAsync().ConfigureAwait(false);
                    }
                    catch
                    {
                    }
                }

                if (isClosed)
                {
                    if (command.Connection is DbConnection)
                        await ((DbConnection)command.Connection).CloseAsync().ConfigureAwait(false);
                    else
                        command.Connection.Close();
                }
            }
        }



        #region Results

        public partial class SprocResults : IDisposable
        {
            /// <summary>
            /// Set on every Dispose(bool) call, including the finalizer's, so the reader is
            /// disposed at most once.
            /// </summary>
            private bool isDisposed;
            private IUltraDbDataReader _reader;
            public IUltraDbDataReader Reader
            {
                get { return _reader; }
            }

            /// <summary>
            /// A plain IDataReader is wrapped in UltraDbDataReader, so both constructors leave
            /// _reader as an IUltraDbDataReader.
            /// </summary>
            public SprocResults(IDataReader reader)
            {
                _reader = new UltraDbDataReader(reader); ;
            }

            public SprocResults(IUltraDbDataReader reader)
            {
                _reader = reader;
            }

            /// <summary>
            /// Maps the results of stored proc in a dr in form of objects
            /// </summary>
            /// <typeparam name="T">the object type that the record should be mapped to</typeparam>
            /// <param name="configuteItem"></param>
            /// <param name="RowsToRead"> how many rows to be read from dr</param>
            /// <returns></returns>
            public IList<T> ReadToList<T>(Action<T, IDataReader> configuteItem = null, int RowsToRead = int.MaxValue)
            {
                // Reads only the current result set, from wherever the reader stands; NextResult
                // or NextResultAsync moves to the next one.
                return this.MapToList(_reader, configuteItem, RowsToRead);
            }

            public async Task<IList<T>> ReadToListAsync<T>(Action<T, IDataReader> configuteItem = null, int RowsToRead = int.MaxValue, CancellationToken ct = default)
            {
                return await this.MapToListAsync<T>(_reader, configuteItem, RowsToRead, ct);
            }

            /// <summary>
            /// Uses the provider's own NextResultAsync when the reader is a DbDataReader; otherwise
            /// the synchronous NextResult runs on a task.
            /// </summary>
            public Task<bool> NextResultAsync(CancellationToken ct = default(CancellationToken))
            {
                var dbdr = _reader as DbDataReader;
                if (dbdr != null)
                    return dbdr.NextResultAsync(ct);

                return Task.Factory.StartNew(() => _reader.NextResult(), ct);
            }

            public bool NextResult()
            {
                return _reader.NextResult();
            }

            private IList<T> MapToList<T>(IDataReader dr, Action<T, IDataReader> configuteItem, int RowsToRead)
            {
                IList<T> rVal = new List<T>();

                // A number or a string has no properties to map: each row gives its first column.
                if (typeof(T).IsPrimitive || typeof(T) == typeof(string))
                {
                    // The count test comes before Read here, so no row past RowsToRead is consumed
                    // and a later call starts at the next row.
                    while (rVal.Count < RowsToRead && dr.Read())
                        rVal.Add((T)Convert.ChangeType(dr.GetValue(0), typeof(T)));
                    return rVal;
                }

                // Properties are matched to result columns by name, ignoring case, through a
                // dictionary keyed by the lower-cased column name that holds the column's ordinal.
                // Columns with no matching property are dropped, and two columns whose names
                // differ only in case make ToDictionary throw.
                IEnumerable<PropertyInfo> props = typeof(T).GetRuntimeProperties();
                List<Tuple<string, int>> cols = new List<Tuple<string, int>>();
                foreach (DataRow record in dr.GetSchemaTable().Rows)
                    cols.Add(new Tuple<string, int>((string)record["ColumnName"], (int)record["ColumnOrdinal"]));

                Dictionary<string, Tuple<string, int>> colMapping = cols.Where(x => props.Any(y => y.Name.ToLower() == x.Item1.ToLower())).ToDictionary(key => key.Item1.ToLower());
                int curCount = 0;
                while (dr.Read())
                {
                    // The limit is checked after Read: with RowsToRead 2, rows one and two are
                    // mapped, and row three is read and dropped when the loop breaks, so a later
                    // call starts at row four.
                    if (RowsToRead <= curCount++) break;

                    // T needs a public parameterless constructor for Activator.CreateInstance.
                    T obj = Activator.CreateInstance<T>();

                    foreach (PropertyInfo prop in props.Where<PropertyInfo>(x => colMapping.ContainsKey(x.Name.ToLower())))
                    {
                        object val = dr.GetValue(colMapping[prop.Name.ToLower()].Item2);

                        if (val == null)
                        {
                            prop.SetValue(obj, null);
                            continue;
                        }

                        // If the val is a Date and the type that Kind it then sync with the kind setting
                        if (val.GetType() == typeof(DateTime))
                        {
                            // Example: a Utc value keeps its clock time but comes out with Kind
                            // Unspecified.
                            val = DateTime.SpecifyKind((DateTime)val, DateTimeKind.Unspecified);
                        }

                        // Nullable properties use their underlying type, e.g. int? uses int, so
                        // the enum, bool and ChangeType branches below treat T? and T alike.
                        Type typeToUse = prop.PropertyType;
                        Type undeType = Nullable.GetUnderlyingType(prop.PropertyType);
                        if (undeType != null)
                            typeToUse = undeType;


                        // A string is parsed by enum name. A number is first converted to the
                        // enum's underlying type, because Enum.IsDefined needs a matching type.
                        // With an int enum {A = 1, B = 2}, a long 2 becomes int 2 and maps to B; 5
                        // is undefined and falls back to the first value from Enum.GetValues, here
                        // A. Any exception, such as an unknown name, also yields that first value.
                        if (typeToUse.IsEnum)
                        {
                            try
                            {
                                if (val is string)
                                {
                                    prop.SetValue(obj, val == DBNull.Value ? null : Enum.Parse(typeToUse, (string)val));
                                }
                                else
                                {
                                    if (val == DBNull.Value)
                                    {
                                        prop.SetValue(obj, null);
                                    }
                                    else
                                    {
                                        if (Enum.GetUnderlyingType(typeToUse) != val.GetType())
                                        {
                                            val = Convert.ChangeType(val, Enum.GetUnderlyingType(typeToUse));
                                        }

                                        if (Enum.IsDefined(typeToUse, val))
                                        {
                                            prop.SetValue(obj, Enum.ToObject(typeToUse, val));
                                        }
                                        else
                                        {
                                            prop.SetValue(obj, Enum.GetValues(typeToUse).GetValue(0));
                                        }
                                    }
                                }

                            }
                            catch
                            {
                                prop.SetValue(obj, Enum.GetValues(typeToUse).GetValue(0));
                            }
                            continue;
                        }

                        // A bool reads DBNull as false rather than null, even for bool?
                        // properties. Other types set null on DBNull, assign directly when the
                        // column type already matches, and otherwise go through
                        // Convert.ChangeType, e.g. a decimal column into a double property.
                        if (typeToUse == typeof(bool))
                        {
                            prop.SetValue(obj, val != DBNull.Value && Convert.ToBoolean(val));
                        }
                        else if (val == DBNull.Value || val == null)
                        {
                            prop.SetValue(obj, null);
                        }
                        else if (typeToUse == val.GetType())
                            prop.SetValue(obj, val);
                        else
                            prop.SetValue(obj, Convert.ChangeType(val, typeToUse));

                    }

                    if (configuteItem != null)
                    {
                        // Runs after the matched properties are set, with the reader still on the
                        // current row, so it can fill members the name match missed or adjust
                        // mapped ones.
                        configuteItem(obj, dr);

                    }
                    rVal.Add(obj);

                }
                return rVal;
            }

            private async Task<IList<T>> MapToListAsync<T>(IUltraDbDataReader dr, Action<T, IDataReader> configuteItem, int RowsToRead, CancellationToken ct = default)
            {
                // Readers that are not DbDataReader fall back to the synchronous MapToList on a
                // task.
                if (!(dr is DbDataReader))
                    return await Task.Factory.StartNew(() => this.MapToList(dr, configuteItem, RowsToRead), ct).ConfigureAwait(false);

                IList<T> rVal = new List<T>();

                if (typeof(T).IsPrimitive || typeof(T) == typeof(string))
                {
                    while (rVal.Count < RowsToRead && await dr.ReadAsync(ct))
                        rVal.Add((T)Convert.ChangeType(dr.GetValue(0), typeof(T)));
                    return rVal;
                }

                IEnumerable<PropertyInfo> props = typeof(T).GetRuntimeProperties();
                List<Tuple<string, int>> cols = new List<Tuple<string, int>>();
                foreach (DataRow record in dr.GetSchemaTable().Rows)
                {
                    // A cancelled token ends mapping early and returns the rows gathered so far
                    // instead of throwing; at this stage that list is empty.
                    if (ct.IsCancellationRequested)
                        return rVal;

                    cols.Add(new Tuple<string, int>((string)record["ColumnName"], (int)record["ColumnOrdinal"]));
                }

                Dictionary<string, Tuple<string, int>> colMapping = cols.Where(x => props.Any(y => y.Name.ToLower() == x.Item1.ToLower())).ToDictionary(key => key.Item1.ToLower());
                int count = 0;

                while (await dr.ReadAsync(ct))
                {
                    if (ct.IsCancellationRequested)
                        break;
                    // Same after-Read limit check as MapToList, so one extra row is consumed when
                    // the limit is reached.
                    if (RowsToRead <= count++) break;

                    T obj = Activator.CreateInstance<T>();

                    foreach (PropertyInfo prop in props.Where<PropertyInfo>(x => colMapping.ContainsKey(x.Name.ToLower())))
                    {
                        // Unlike MapToList, DateTime values keep the kind the provider gave them
                        // here. Enum conversion also has no catch, so an unknown name or a failed
                        // conversion reaches the caller.
                        object val = dr.GetValue(colMapping[prop.Name.ToLower()].Item2);

                        Type typeToUse = prop.PropertyType;
                        Type undeType = Nullable.GetUnderlyingType(prop.PropertyType);
                        if (undeType != null)
                            typeToUse = undeType;


                        if (typeToUse.IsEnum)
                        {
                            if (val is string)
                            {
                                prop.SetValue(obj, val == DBNull.Value ? null : Enum.Parse(typeToUse, (string)val));
                            }
                            else
                            {
                                if (val == DBNull.Value)
                                {
                                    prop.SetValue(obj, null);
                                }
                                else
                                {
                                    if (Enum.GetUnderlyingType(typeToUse) != val.GetType())
                                    {
                                        val = Convert.ChangeType(val, Enum.GetUnderlyingType(typeToUse));
                                    }

                                    if (Enum.IsDefined(typeToUse, val))
                                    {
                                        prop.SetValue(obj, Enum.ToObject(typeToUse, val));
                                    }
                                    else
                                    {
                                        prop.SetValue(obj, Enum.GetValues(typeToUse).GetValue(0));
                                    }
                                }
                            }

                        }
                        else if (typeToUse == typeof(bool))
                        {

                            prop.SetValue(obj, val != DBNull.Value && Convert.ToBoolean(val));
                        }
                        else if (val == DBNull.Value || val == null)
                        {
                            prop.SetValue(obj, null);
                        }
                        else if (typeToUse == val.GetType())
                            prop.SetValue(obj, val);
                        else
                            prop.SetValue(obj, Convert.ChangeType(val, typeToUse));



                    }

                    if (configuteItem != null)
                    {
                        configuteItem(obj, dr);

                    }
                    rVal.Add(obj);

                }

                return rVal;
            }

            #region Dispose

            /// <summary>
            /// Disposes the reader and suppresses the finalizer; afterwards Reader returns null.
            /// </summary>
            public void Dispose()
            {
                Dispose(true);
                GC.SuppressFinalize(this);
            }
            protected void Dispose(bool disposing)
            {
                if (!this.isDisposed)
                {
                    if (disposing)
                    {
                        if (_reader != null)
                        {
                            _reader.Dispose();
                            _reader = null;
                        }
                    }
                }

                isDisposed = true;
            }

            ~SprocResults()
            {
                // Passes false, so the finalizer never touches _reader and only marks the object
                // disposed.
                Dispose(false);
            }

            #endregion

        }

        #endregion

    }
}
