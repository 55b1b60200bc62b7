#nullable disable
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.DataProvider.Interfaces;
using GalleLin.DataProvider.Models.MillenniumNet;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Storage;

namespace GalleLin.DataProvider.Extensions
{
    /// <summary>
    /// The EFExtensions members the contexts call that the first file of the class lacks.
    /// </summary>
    public static partial class EFExtensions
    {
        /// <summary>
        /// LoadStoredProc written with the procedure name first: "Name".LoadStoredProc(context).
        /// </summary>
        public static IUltraDbCommand LoadStoredProc(this string storedProcName, IGetDbConnection context)
        {
            return context.LoadStoredProc(storedProcName);
        }

        /// <summary>
        /// LoadStoredProc on the context's DatabaseFacade: a command on the context's connection,
        /// in its current transaction.
        /// </summary>
        public static IUltraDbCommand LoadStoredProc(this DatabaseFacade database, string storedProcName)
        {
            IUltraDbCommand cmd = new UltraDbCommand(database.GetDbConnection().CreateCommand());
            if (database.CurrentTransaction != null)
                cmd.Transaction = database.CurrentTransaction.GetDbTransaction();

            cmd.CommandText = storedProcName;
            cmd.CommandType = CommandType.StoredProcedure;
            return cmd;
        }

        /// <summary>
        /// LoadStoredProc on a context held as DbContext.
        /// </summary>
        public static IUltraDbCommand LoadStoredProc(this DbContext context, string storedProcName)
        {
            return context.Database.LoadStoredProc(storedProcName);
        }

        /// <summary>
        /// Adds an input parameter whose type the provider takes from the value; null is sent as a
        /// database null.
        /// </summary>
        public static IUltraDbCommand AddInputParameter(this IUltraDbCommand cmd, string paramName, object paramValue)
        {
            var param = cmd.CreateParameter();
            param.ParameterName = paramName;
            param.Direction = ParameterDirection.Input;
            param.Value = ToDbValue(paramValue) ?? DBNull.Value;
            cmd.Parameters.Add(param);
            return cmd;
        }

        /// <summary>
        /// WithSqlParam without a DbType: the provider takes the type from the value. As in the
        /// typed form, a null value adds no parameter.
        /// </summary>
        public static IUltraDbCommand WithSqlParam(this IUltraDbCommand cmd, string paramName, object paramValue,
            Action<IDbDataParameter> configureParam = null)
        {
            if (paramValue == null) return cmd;

            var param = cmd.CreateParameter();
            param.ParameterName = paramName;
            param.Value = ToDbValue(paramValue);
            configureParam?.Invoke(param);
            cmd.Parameters.Add(param);
            return cmd;
        }

        /// <summary>
        /// Enums go to the database as their numbers.
        /// </summary>
        private static object ToDbValue(object value)
        {
            return value is Enum ? Convert.ChangeType(value, Enum.GetUnderlyingType(value.GetType())) : value;
        }

        /// <summary>
        /// For WithSqlParam's configureParam: a parameter without a value is sent as 0.
        /// </summary>
        public static void SetZeroIfNull(this IDbDataParameter parameter)
        {
            if (parameter.Value == null || parameter.Value == DBNull.Value)
                parameter.Value = 0;
        }

        /// <summary>
        /// For WithSqlParam's configureParam: a parameter without a value is sent as an empty text.
        /// </summary>
        public static void SetEmptyIfNull(this IDbDataParameter parameter)
        {
            if (parameter.Value == null || parameter.Value == DBNull.Value)
                parameter.Value = string.Empty;
        }

        /// <summary>
        /// The text, or an empty text for null.
        /// </summary>
        public static string SetEmptyIfNull(this string value)
        {
            return value ?? string.Empty;
        }

        /// <summary>
        /// The text with the XML special characters escaped, for building XML attribute values.
        /// </summary>
        public static string EscapeXml(this string value)
        {
            return System.Security.SecurityElement.Escape(value);
        }

        /// <summary>
        /// ExecuteStoredProcAsync for a handler that reads synchronously.
        /// </summary>
        public static async Task<int> ExecuteStoredProcAsync(this IUltraDbCommand command, Action<SprocResults> handleResults,
            CommandBehavior commandBehaviour = CommandBehavior.Default, CancellationToken ct = default)
        {
            // The callers that keep the awaited value get the records affected, as ExecuteStoredProc
            // reports them.
            var affected = 0;
            await command.ExecuteStoredProcAsync(h =>
            {
                handleResults(h);
                affected = h.Reader.RecordsAffected;
                return Task.CompletedTask;
            }, commandBehaviour, ct).ConfigureAwait(false);
            return affected;
        }

        /// <summary>
        /// ExecuteStoredProcAsync with the token before the command behaviour.
        /// </summary>
        public static Task ExecuteStoredProcAsync(this IUltraDbCommand command, Func<SprocResults, Task> handleResults,
            CancellationToken cancellationToken, CommandBehavior commandBehaviour = CommandBehavior.Default)
        {
            return command.ExecuteStoredProcAsync(handleResults, commandBehaviour, cancellationToken);
        }

        /// <summary>
        /// ExecuteStoredProcAsync for a synchronous handler, with the token before the command
        /// behaviour.
        /// </summary>
        public static Task<int> ExecuteStoredProcAsync(this IUltraDbCommand command, Action<SprocResults> handleResults,
            CancellationToken cancellationToken, CommandBehavior commandBehaviour = CommandBehavior.Default)
        {
            return command.ExecuteStoredProcAsync(handleResults, commandBehaviour, cancellationToken);
        }

        /// <summary>
        /// ExecuteStoredMultiplyResultSetProcAsync for a synchronous handler.
        /// </summary>
        public static Task ExecuteStoredMultiplyResultSetProcAsync(this IUltraDbCommand command, Action<SprocResults> handleResults,
            CommandBehavior commandBehaviour = CommandBehavior.Default, CancellationToken ct = default)
        {
            return command.ExecuteStoredMultiplyResultSetProcAsync(h =>
            {
                handleResults(h);
                return Task.CompletedTask;
            }, commandBehaviour, ct);
        }

        /// <summary>
        /// ExecuteStoredProc called on the context with the command as first argument.
        /// </summary>
        public static void ExecuteStoredProc(this DbContext context, IUltraDbCommand command, Action<SprocResults> handleResults,
            CommandBehavior commandBehaviour = CommandBehavior.Default)
        {
            command.ExecuteStoredProc(handleResults, commandBehaviour);
        }

        /// <summary>
        /// ExecuteStoredProcAsync for a handler that returns the list it read.
        /// </summary>
        public static async Task<IList<T>> ExecuteStoredProcAsync<T>(this IUltraDbCommand command, Func<SprocResults, IList<T>> handleResults = null,
            CommandBehavior commandBehaviour = CommandBehavior.Default, CancellationToken ct = default)
        {
            // Without a handler the rows are mapped to T by name, as ReadToList does.
            IList<T> result = null;
            await command.ExecuteStoredProcAsync(h =>
            {
                result = handleResults != null ? handleResults(h) : h.ReadToList<T>();
                return Task.CompletedTask;
            }, commandBehaviour, ct).ConfigureAwait(false);
            return result;
        }

        /// <summary>
        /// ExecuteStoredProcAsync for a handler that takes the token as well.
        /// </summary>
        public static Task ExecuteStoredProcAsync(this IUltraDbCommand command, Func<SprocResults, CancellationToken, Task> handleResults,
            CommandBehavior commandBehaviour = CommandBehavior.Default, CancellationToken ct = default)
        {
            return command.ExecuteStoredProcAsync(h => handleResults(h, ct), commandBehaviour, ct);
        }

        /// <summary>
        /// ExecuteStoredProcAsync with the token first.
        /// </summary>
        public static Task ExecuteStoredProcAsync(this IUltraDbCommand command, CancellationToken cancellationToken,
            Func<SprocResults, Task> handleResults, CommandBehavior commandBehaviour = CommandBehavior.Default)
        {
            return command.ExecuteStoredProcAsync(handleResults, commandBehaviour, cancellationToken);
        }

        /// <summary>
        /// Runs the procedure when nothing is read back from it.
        /// </summary>
        public static void ExecuteStoredProc(this IUltraDbCommand command)
        {
            command.ExecuteStoredProc(h => { });
        }

        /// <summary>
        /// Async form of ExecuteStoredProc() when nothing is read back.
        /// </summary>
        public static Task ExecuteStoredProcAsync(this IUltraDbCommand command)
        {
            return command.ExecuteStoredProcAsync(h => Task.CompletedTask);
        }

        /// <summary>
        /// Runs the procedure and maps its first result set.
        /// </summary>
        public static async Task<IList<T>> ToListAsync<T>(this IUltraDbCommand command, CancellationToken ct = default)
        {
            IList<T> result = null;
            await command.ExecuteStoredProcAsync(async h => result = await h.ReadToListAsync<T>(ct: ct).ConfigureAwait(false),
                CommandBehavior.SingleResult, ct).ConfigureAwait(false);
            return result ?? new List<T>();
        }

        /// <summary>
        /// Runs the procedure and maps the first row of its result, or default when it has none.
        /// </summary>
        public static T FirstOrDefault<T>(this IUltraDbCommand command)
        {
            IList<T> result = null;
            command.ExecuteStoredProc(h => result = h.ReadToList<T>(), CommandBehavior.SingleResult);
            return result == null ? default : result.FirstOrDefault();
        }

        /// <summary>
        /// Async form of FirstOrDefault.
        /// </summary>
        public static async Task<T> FirstOrDefaultAsync<T>(this IUltraDbCommand command, CancellationToken ct = default)
        {
            var result = await command.ToListAsync<T>(ct).ConfigureAwait(false);
            return result.FirstOrDefault();
        }

        /// <summary>
        /// The scalar of the command converted to T.
        /// </summary>
        public static T ExecuteScalar<T>(this IUltraDbCommand command)
        {
            return ConvertTo<T>(command.ExecuteScalar());
        }

        /// <summary>
        /// Async form of ExecuteScalar&lt;T&gt;.
        /// </summary>
        public static async Task<T> ExecuteScalarAsync<T>(this IUltraDbCommand command, CancellationToken ct = default)
        {
            return ConvertTo<T>(await command.ExecuteScalarAsync(ct).ConfigureAwait(false));
        }

        private static T ConvertTo<T>(object value)
        {
            if (value == null || value == DBNull.Value) return default;
            if (value is T t) return t;
            var type = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
            return (T)(type.IsEnum ? Enum.ToObject(type, value) : Convert.ChangeType(value, type));
        }

        /// <summary>
        /// ExecuteReaderAsync with only a token.
        /// </summary>
        public static Task<IUltraDbDataReader> ExecuteReaderAsync(this IUltraDbCommand command, CancellationToken ct)
        {
            return command.ExecuteReaderAsync(CommandBehavior.Default, ct);
        }

        /// <summary>
        /// Maps the rows of a reader got from the command.
        /// </summary>
        public static IList<T> LoadList<T>(this IUltraDbCommand command, IDataReader reader)
        {
            using var results = new SprocResults(reader) { Command = command };
            return results.ReadToList<T>();
        }

        /// <summary>
        /// Async form of LoadList.
        /// </summary>
        public static async Task<IList<T>> LoadListAsync<T>(this IUltraDbCommand command, IUltraDbDataReader reader, CancellationToken ct = default)
        {
            using var results = new SprocResults(reader) { Command = command };
            return await results.ReadToListAsync<T>(ct: ct).ConfigureAwait(false);
        }

        /// <summary>
        /// The reader wrapped as SprocResults.
        /// </summary>
        public static SprocResults GetSprocResults(this IUltraDbDataReader reader)
        {
            return new SprocResults(reader);
        }

        /// <summary>
        /// Adds an output parameter; its value is read after the command has run.
        /// </summary>
        public static IUltraDbCommand WithOutputSqlParam(this IUltraDbCommand cmd, string paramName, DbType paramType)
        {
            cmd.AddParameter(paramName, paramType);
            return cmd;
        }

        /// <summary>
        /// Adds an output parameter and returns it.
        /// </summary>
        public static IDbDataParameter AddParameter(this IUltraDbCommand cmd, string paramName, DbType paramType)
        {
            var param = cmd.CreateParameter();
            param.ParameterName = paramName;
            param.DbType = paramType;
            param.Direction = ParameterDirection.Output;
            cmd.Parameters.Add(param);
            return param;
        }

        /// <summary>
        /// The value of the named parameter converted to T; "@ID" and "ID" name the same parameter.
        /// </summary>
        public static T Get<T>(this IDataParameterCollection parameters, string paramName)
        {
            foreach (IDataParameter parameter in parameters)
                if (string.Equals(parameter.ParameterName.TrimStart('@'), paramName.TrimStart('@'), StringComparison.OrdinalIgnoreCase))
                    return ConvertTo<T>(parameter.Value);
            throw new ArgumentException($"No parameter {paramName}", nameof(paramName));
        }

        /// <summary>
        /// WithSqlParam with a direction, for parameters the procedure also writes back.
        /// </summary>
        public static IUltraDbCommand WithSqlParam(this IUltraDbCommand cmd, string paramName, DbType paramType, ParameterDirection direction,
            object paramValue, Action<IDbDataParameter> configureParam = null)
        {
            return cmd.WithSqlParam(paramName, paramType, paramValue, p =>
            {
                p.Direction = direction;
                configureParam?.Invoke(p);
            }, true);
        }

        /// <summary>
        /// WithSqlParam with the size of a text parameter given before its value.
        /// </summary>
        public static IUltraDbCommand WithSqlParam(this IUltraDbCommand cmd, string paramName, DbType paramType, int size, object paramValue)
        {
            return cmd.WithSqlParam(paramName, paramType, paramValue, p => p.Size = size);
        }

        /// <summary>
        /// WithSqlParam for a table-valued parameter: on SQL Server the parameter is sent as a
        /// structured value of the table type typeName; other providers take the value as it stands.
        /// </summary>
        public static IUltraDbCommand WithSqlParam(this IUltraDbCommand cmd, string paramName, string typeName, DbType paramType, object paramValue)
        {
            return cmd.WithSqlParam(paramName, paramType, paramValue, p =>
            {
                if (p is Microsoft.Data.SqlClient.SqlParameter sqlParameter)
                {
                    sqlParameter.SqlDbType = SqlDbType.Structured;
                    sqlParameter.TypeName = typeName;
                }
            });
        }

        /// <summary>
        /// Runs HotCommands_Add and gives the hot command row it returns (null when it returns none).
        /// </summary>
        public static HotCommand ToCommand(this IUltraDbCommand command)
        {
            HotCommand result = null;
            command.ExecuteStoredProc(h => result = h.ReadToList<HotCommand>().FirstOrDefault(), CommandBehavior.SingleResult);
            return result;
        }

        /// <summary>
        /// The async form of ToCommand.
        /// </summary>
        public static async Task<HotCommand> ToCommandAsync(this IUltraDbCommand command, CancellationToken ct)
        {
            HotCommand result = null;
            await command.ExecuteStoredProcAsync(h => result = h.ReadToList<HotCommand>().FirstOrDefault(), CommandBehavior.SingleResult, ct).ConfigureAwait(false);
            return result;
        }

        /// <summary>
        /// WithSqlParam with the parameter's configuration given before its value.
        /// </summary>
        public static IUltraDbCommand WithSqlParam(this IUltraDbCommand cmd, string paramName, Action<IDbDataParameter> configureParam, object paramValue)
        {
            return cmd.WithSqlParam(paramName, paramValue, configureParam);
        }

        /// <summary>
        /// Adds the parameter only when the value is not null; the same rule as WithSqlParam.
        /// </summary>
        public static IUltraDbCommand WithSqlParamWhereNotNull(this IUltraDbCommand cmd, string paramName, DbType paramType, object paramValue)
        {
            return cmd.WithSqlParam(paramName, paramType, paramValue);
        }

        /// <summary>
        /// ReadToList limited to take rows; 0 or less reads them all.
        /// </summary>
        public static IList<T> ReadToListTake<T>(this SprocResults results, Action<T, IDataReader> configuteItem, int take)
        {
            return results.ReadToList(configuteItem, take <= 0 ? int.MaxValue : take);
        }

        /// <summary>
        /// ReadToList with a callback that sees the reader on each row.
        /// </summary>
        public static IList<T> ReadToList<T>(this SprocResults results, Action<IDataReader> onRow)
        {
            return results.ReadToList<T>((item, reader) => onRow?.Invoke(reader));
        }

        /// <summary>
        /// ReadToListAsync with only a token.
        /// </summary>
        public static Task<IList<T>> ReadToListAsync<T>(this SprocResults results, CancellationToken ct)
        {
            return results.ReadToListAsync<T>(null, int.MaxValue, ct);
        }

        /// <summary>
        /// The first column of the first row converted to T, or default when there is no row.
        /// </summary>
        public static T ReadToValue<T>(this SprocResults results)
        {
            return results.Reader.Read() ? ConvertTo<T>(results.Reader.GetValue(0)) : default;
        }

        /// <summary>
        /// The value in the given column converted to T.
        /// </summary>
        public static T Get<T>(this IDataReader reader, int ordinal)
        {
            return ConvertTo<T>(reader.GetValue(ordinal));
        }

        /// <summary>
        /// The text in the given column, or null when the column holds a database null.
        /// </summary>
        public static string GetStringOrDefault(this IDataReader reader, int ordinal)
        {
            return reader.IsDBNull(ordinal) ? null : Convert.ToString(reader.GetValue(ordinal));
        }

        /// <summary>
        /// Maps the rows of the reader's current result set as SprocResults.ReadToListAsync does;
        /// the reader stays with the caller.
        /// </summary>
        public static Task<IList<T>> ReadToListAsync<T>(this IDataReader reader, Action<T, IDataReader> configuteItem = null,
            int RowsToRead = int.MaxValue, CancellationToken ct = default)
        {
            return new SprocResults(reader).ReadToListAsync(configuteItem, RowsToRead, ct);
        }

        extension(IDbDataParameter parameter)
        {
            /// <summary>
            /// DbParameter.SourceColumnNullMapping for the parameters that are DbParameters.
            /// </summary>
            public bool SourceColumnNullMapping
            {
                get => parameter is DbParameter dbParameter && dbParameter.SourceColumnNullMapping;
                set
                {
                    if (parameter is DbParameter dbParameter)
                        dbParameter.SourceColumnNullMapping = value;
                }
            }
        }

        /// <summary>
        /// Runs the procedure and maps its first row, or default when it returns none.
        /// </summary>
        public static T ExecuteToEntity<T>(this IUltraDbCommand command) => command.FirstOrDefault<T>();

        public static Task<T> ExecuteToEntityAsync<T>(this IUltraDbCommand command, CancellationToken ct = default) => command.FirstOrDefaultAsync<T>(ct);

        public static T ExecuteStoredProcAsObject<T>(this IUltraDbCommand command) => command.FirstOrDefault<T>();

        public static Task<T> ExecuteStoredProcAsObjectAsync<T>(this IUltraDbCommand command, CancellationToken ct = default) => command.FirstOrDefaultAsync<T>(ct);

        /// <summary>
        /// Runs the procedure and maps its first result set.
        /// </summary>
        public static IList<T> ExecuteStoredProcedureList<T>(this IUltraDbCommand command)
        {
            IList<T> result = null;
            command.ExecuteStoredProc(h => result = h.ReadToList<T>(), CommandBehavior.SingleResult);
            return result ?? new List<T>();
        }

        public static IList<T> ExecuteStoredProc<T>(this IUltraDbCommand command) => command.ExecuteStoredProcedureList<T>();

        /// <summary>
        /// "@Name=value" for the debug lines that list a call's parameters; + joins them.
        /// </summary>
        public static ParameterText ToLongPair(this int value, string name) => new ParameterText($"@{name}={value}");

        public static ParameterText ToLongPair(this long value, string name) => new ParameterText($"@{name}={value}");

        public static ParameterText ToStringValue<T>(this T value, string name) => new ParameterText($"@{name}={value}");

        public static IList<T> ExecuteSqlList<T>(this IUltraDbCommand command) => command.ExecuteStoredProcedureList<T>();

        public static Task<IList<T>> ExecuteSqlListAsync<T>(this IUltraDbCommand command, CancellationToken ct = default) => command.ToListAsync<T>(ct);

        public static Task<IList<CardholderImage>> ExecuteCardholderImageAsync(this IUltraDbCommand command, CancellationToken ct = default) => command.ToListAsync<CardholderImage>(ct);

        public static Task<IList<Cardholder>> ExecuteCardholdersAsync(this IUltraDbCommand command, CancellationToken ct = default) => command.ToListAsync<Cardholder>(ct);

        public static Task<CardholderParkingPlaces> ExecuteCardholderParkingPlacesAsync(this IUltraDbCommand command, CancellationToken ct = default) => command.FirstOrDefaultAsync<CardholderParkingPlaces>(ct);

        /// <summary>
        /// Runs the procedure, maps its rows and hands the list to setResult as well as returning it.
        /// </summary>
        public static async Task<IList<T>> ExecuteReaderToListAsync<T>(this IUltraDbCommand command, Action<IList<T>> setResult, CancellationToken ct = default)
        {
            var result = await command.ToListAsync<T>(ct).ConfigureAwait(false);
            setResult?.Invoke(result);
            return result;
        }

        /// <summary>
        /// Runs the procedure and hands the mapped rows to setResult.
        /// </summary>
        public static Task ExecuteListSprocAsync<T>(this IUltraDbCommand command, Action<IList<T>> setResult,
            CommandBehavior commandBehaviour = CommandBehavior.Default, CancellationToken ct = default)
        {
            return command.ExecuteStoredProcAsync(async h => setResult(await h.ReadToListAsync<T>(ct: ct).ConfigureAwait(false)), commandBehaviour, ct);
        }

        /// <summary>
        /// ExecuteStoredProcAsync under the name the extended methods use.
        /// </summary>
        public static Task ExecuteSprocAsync(this IUltraDbCommand command, Action<SprocResults> handleResults,
            CommandBehavior commandBehaviour = CommandBehavior.Default, CancellationToken ct = default)
        {
            return command.ExecuteStoredProcAsync(handleResults, commandBehaviour, ct);
        }

        /// <summary>
        /// Maps every row of the procedure's first result set with map.
        /// </summary>
        public static IList<T> GetList<T>(this IUltraDbCommand command, Func<IDataRecord, T> map)
        {
            var result = new List<T>();
            command.ExecuteStoredProc(h =>
            {
                while (h.Reader.Read())
                    result.Add(map(h.Reader));
            }, CommandBehavior.SingleResult);
            return result;
        }

        public static async Task<IList<T>> GetListAsync<T>(this IUltraDbCommand command, Func<IDataRecord, T> map, CancellationToken ct = default)
        {
            var result = new List<T>();
            await command.ExecuteStoredProcAsync(async h =>
            {
                while (await h.Reader.ReadAsync(ct).ConfigureAwait(false))
                    result.Add(map(h.Reader));
            }, CommandBehavior.SingleResult, ct).ConfigureAwait(false);
            return result;
        }

        /// <summary>
        /// The value in the given column of the record converted to T.
        /// </summary>
        public static T Field<T>(this IDataRecord record, int ordinal) => ConvertTo<T>(record.GetValue(ordinal));

        /// <summary>
        /// Runs the procedure and maps its first result set into a TResult's Results.
        /// </summary>
        public static TResult ExecuteStoredProc<TResult, T>(this IUltraDbCommand command) where TResult : GetListSprocResult<T>, new()
        {
            return new TResult { Results = command.ExecuteStoredProcedureList<T>() };
        }

        public static async Task<TResult> ExecuteStoredProcAsync<TResult, T>(this IUltraDbCommand command, CancellationToken ct = default) where TResult : GetListSprocResult<T>, new()
        {
            return new TResult { Results = await command.ToListAsync<T>(ct).ConfigureAwait(false) };
        }

        /// <summary>
        /// The command as a line that can be run again by hand: procedure name and parameters.
        /// </summary>
        public static string ToMigrationString(this IUltraDbCommand command)
        {
            var parameters = new List<string>();
            foreach (IDataParameter parameter in command.Parameters)
                parameters.Add($"@{parameter.ParameterName.TrimStart('@')}={(parameter.Value == null || parameter.Value == DBNull.Value ? "NULL" : parameter.Value)}");
            return $"{command.CommandText} {string.Join(", ", parameters)}";
        }

        /// <summary>
        /// The parameters of a controller for MercuryControllers_Add / _Update.
        /// </summary>
        public static IUltraDbCommand AddControllerParameters(this IUltraDbCommand command, MercuryController controller)
        {
            return command
                .WithSqlParam("ID", DbType.Int32, controller.ID)
                .WithSqlParam("Name", DbType.String, controller.Name)
                .WithSqlParam("Description", DbType.String, controller.Description)
                .WithSqlParam("TenantID", DbType.Int32, controller.TenantID)
                .WithSqlParam("OnLine", DbType.Boolean, controller.OnLine)
                .WithSqlParam("TypeID", DbType.Int32, (int)controller.TypeID)
                .WithSqlParam("Address", DbType.Byte, controller.Address)
                .WithSqlParam("EnableCardTimeExpiration", DbType.Boolean, controller.EnableCardTimeExpiration)
                .WithSqlParam("TimeZoneID", DbType.String, controller.TimeZoneID)
                .WithSqlParam("DayLightSavingEnabled", DbType.Boolean, controller.DayLightSavingEnabled)
                .WithSqlParam("UserName", DbType.String, controller.UserName)
                .WithSqlParam("Password", DbType.String, controller.Password)
                .WithSqlParam("ControllerToHost", DbType.Boolean, controller.ControllerToHost)
                .WithSqlParam("IPAddress", DbType.String, controller.IPAddress)
                .WithSqlParam("IPPort", DbType.Int16, controller.IPPort)
                .WithSqlParam("MacAddress", DbType.String, controller.MacAddress)
                .WithSqlParam("Comment", DbType.String, controller.Comment);
        }

        /// <summary>
        /// The first-letter filter as the procedures take it: the letter itself, or null for All.
        /// </summary>
        public static string EnumToDatabaseString(this CardholderFistLetter? letter)
        {
            return letter == null || (int)letter.Value < 0 ? null : ((char)(int)letter.Value).ToString();
        }

        extension(IUltraDbCommand command)
        {
            /// <summary>
            /// The provider's command under the wrapper.
            /// </summary>
            public DbCommand SqlDbCommand => command.Command;
        }

        /// <summary>
        /// Runs the action on every item of the list.
        /// </summary>
        public static void ForEach<T>(this IList<T> items, Action<T> action)
        {
            foreach (var item in items)
                action(item);
        }

        /// <summary>
        /// The items joined into one string.
        /// </summary>
        public static string Join<T>(this IEnumerable<T> items, string separator)
        {
            return string.Join(separator, items);
        }

        /// <summary>
        /// The value as an int.
        /// </summary>
        public static int ToInt(this object value)
        {
            return Convert.ToInt32(value);
        }

        /// <summary>
        /// Copies the value into target, for use at the end of an expression.
        /// </summary>
        public static void Set(this int value, out int target)
        {
            target = value;
        }

        /// <summary>
        /// Opens a connection asynchronously where the provider can.
        /// </summary>
        public static Task OpenAsync(this IDbConnection connection, CancellationToken ct = default)
        {
            if (connection is DbConnection dbConnection)
                return dbConnection.OpenAsync(ct);
            connection.Open();
            return Task.CompletedTask;
        }

        /// <summary>
        /// The rows a list procedure returned, as ExecuteStoredProc&lt;TResult, T&gt; reads them.
        /// </summary>
        public class GetListSprocResult<T>
        {
            public IList<T> Results { get; set; } = new List<T>();
        }

        /// <summary>
        /// Parameters of a call as text, as ToLongPair and ToStringValue give them.
        /// </summary>
        public readonly record struct ParameterText(string Data)
        {
            public static ParameterText operator +(ParameterText left, ParameterText right) =>
                new ParameterText(string.IsNullOrEmpty(left.Data) ? right.Data : $"{left.Data}, {right.Data}");
        }

        /// <summary>
        /// What ExecuteStoredProc reports once the results have been read.
        /// </summary>
        public sealed record SprocExecution(int AffectedRecords);

        public partial class SprocResults
        {
            /// <summary>
            /// The command whose results these are; set by the methods that run it.
            /// </summary>
            public IUltraDbCommand Command { get; init; }

            /// <summary>
            /// The values of the command's output, input-output and return parameters by name.
            /// </summary>
            public IReadOnlyDictionary<string, object> OutputParameters
            {
                get
                {
                    var values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
                    if (Command == null) return values;
                    foreach (IDataParameter parameter in Command.Parameters)
                        if (parameter.Direction != ParameterDirection.Input)
                            values[parameter.ParameterName.TrimStart('@')] = parameter.Value == DBNull.Value ? null : parameter.Value;
                    return values;
                }
            }

            /// <summary>
            /// The value of the command's return parameter, or null when it has none.
            /// </summary>
            public object GetReturnValue()
            {
                if (Command == null) return null;
                foreach (IDataParameter parameter in Command.Parameters)
                    if (parameter.Direction == ParameterDirection.ReturnValue)
                        return parameter.Value;
                return null;
            }

            public Task<object> GetReturnValueAsync()
            {
                return Task.FromResult(GetReturnValue());
            }
        }

        /// <summary>
        /// ReadToListAsync for the callers that hand over their logger; the rows are read as by
        /// ReadToListAsync.
        /// </summary>
        public static Task<IList<T>> ReadToListAsync<T>(this SprocResults results, ILoggerAdapter logger,
            Action<T, IDataReader> configuteItem = null, int RowsToRead = int.MaxValue, CancellationToken ct = default)
        {
            return results.ReadToListAsync(configuteItem, RowsToRead, ct);
        }

        /// <summary>
        /// ExecutionExceptionHelper.ParseException called on the command.
        /// </summary>
        public static ExecutionException ParseException(this IUltraDbCommand command, Exception ex, ILoggerAdapter logger)
        {
            return ExecutionExceptionHelper.ParseException(command, ex, logger);
        }

        /// <summary>
        /// ExecutionExceptionHelper.ParseException called on the context.
        /// </summary>
        public static ExecutionException ParseException(this DbContext context, IUltraDbCommand command, Exception ex, ILoggerAdapter logger)
        {
            return ExecutionExceptionHelper.ParseException(command, ex, logger);
        }
    }
}
