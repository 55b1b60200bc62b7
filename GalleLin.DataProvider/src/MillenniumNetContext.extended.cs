/*
 * Adds dashboard, Dahua camera and database-size queries to the context, each running one stored
 * procedure inside ExecuteCode or ExecuteCodeAsync, logging at debug level and returning the value
 * it read. The list queries bind their arguments with WithSqlParam, map the single result set
 * through ReadToList and return an empty list instead of null. Every method keeps its command in a
 * variable outside the lambda so that the catch block can pass it, possibly still null, to
 * ExecutionExceptionHelper.ParseException and throw what that returns, and so that the finally
 * block can dispose it. Synchronous methods call Dispose; asynchronous ones await DisposeAsync.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Npgsql;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.DataProvider.Extensions;
using GalleLin.DataProvider.Interfaces;
using GalleLin.DataProvider.Models.MillenniumNet;

namespace GalleLin.DataProvider
{
    public partial class MillenniumNetContext
    {
        /// <summary>
        /// Runs DahuaCamera_GetCars for one door, hardware type and object type and returns the
        /// cars it lists, or an empty list when the reader callback yields nothing.
        /// </summary>
        public async Task<IList<DahuaCameraCarDownload>> DahuaCamera_GetCarsAsync(int DoorID, HardwareType HardwareTypeID, ObjectType ObjectTypeID, CancellationToken ct = default)
        {
            // Declared outside the lambda so the reader callback can assign it; it stays null if
            // the callback never sets it, which the coalesce before the return covers.
            IList<DahuaCameraCarDownload>? result = null;
            // Kept outside the try so the catch and finally blocks can reach the command even
            // though it is created inside the delegate.
            IUltraDbCommand? command = null;

            try
            {
                return await this.ExecuteCodeAsync(async () =>
                {
                    // The enum arguments go straight to WithSqlParam without an explicit DbType,
                    // unlike OperatorID in the synchronous dashboard status query.
                    command = this.LoadStoredProc("DahuaCamera_GetCars")
                    .WithSqlParam("DoorID", DoorID)
                                                    .WithSqlParam("HardwareTypeID", HardwareTypeID)
                                                    .WithSqlParam("ObjectTypeID", ObjectTypeID);
                    await command.ExecuteSprocAsync(reader =>
                    {
                        result = reader.ReadToList<DahuaCameraCarDownload>();
                    }, CommandBehavior.SingleResult, ct);

                    // The null-conditional call on logger skips logging when no logger is set;
                    // ToMigrationString renders the executed command ahead of the JSON of the
                    // rows.
                    logger?.LogDebug($"{command.ToMigrationString()}{Environment.NewLine}{result.ToJson()}");

                    // An empty list rather than null lets callers iterate the result without a
                    // null check.
                    return result ?? new List<DahuaCameraCarDownload>();
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                // ParseException gets the command, which is null when the failure came before
                // LoadStoredProc returned, and the exception it builds is what the caller sees.
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                // Runs after ExecuteCodeAsync completes or throws, so the command is disposed on
                // both paths.
                command?.Dispose();
            }
        }

        /// <summary>
        /// Synchronous form of the dashboard status query; a null OperatorID is still sent as a
        /// parameter.
        /// </summary>
        public IList<DashboardStatus> DashboardStatus_GetList(int? OperatorID = default)
        {
            IList<DashboardStatus>? result = null;
            IUltraDbCommand? command = null;

            try
            {
                return this.ExecuteCode(() =>
                {
                    // If the delegate is invoked more than once, the command built on the first
                    // run is reused instead of being loaded again.
                    if (command == null)
                    {
                        // The explicit DbType.Int32 gives the parameter a declared type even when
                        // OperatorID is null; the async overload passes only the value.
                        command = this.LoadStoredProc("DashboardStatus_GetList")
                        .WithSqlParam("OperatorID", DbType.Int32, OperatorID);
                    }
                    command.ExecuteStoredProc(reader =>
                    {
                        result = reader.ReadToList<DashboardStatus>();
                    }, CommandBehavior.SingleResult);

                    // Logs the parameter value by hand, where the async overload logs
                    // command.ToMigrationString() instead.
                    logger.LogDebug($"DashboardStatus_GetList @OperatorID={OperatorID}{Environment.NewLine}{result?.ToJson()}");

                    return result ?? new List<DashboardStatus>();
                });
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                command?.Dispose();
            }
        }

        /// <summary>
        /// Async form of DashboardStatus_GetList; the token reaches both ExecuteCodeAsync and the
        /// procedure call.
        /// </summary>
        public async Task<IList<DashboardStatus>> DashboardStatus_GetListAsync(int? OperatorID = default, CancellationToken ct = default)
        {
            IList<DashboardStatus>? result = null;
            IUltraDbCommand? command = null;

            try
            {
                return await this.ExecuteCodeAsync(async () =>
                {
                    command = this.LoadStoredProc("DashboardStatus_GetList")
                    .WithSqlParam("OperatorID", OperatorID);
                    await command.ExecuteSprocAsync(reader =>
                    {
                        result = reader.ReadToList<DashboardStatus>();
                    }, CommandBehavior.SingleResult, ct);

                    logger?.LogDebug($"{command.ToMigrationString()}{Environment.NewLine}{result?.ToJson()}");

                    return result ?? new List<DashboardStatus>();
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                // The null check matters because the command is never created if ExecuteCodeAsync
                // fails before the delegate assigns it.
                if (command != null)
                {
                    await command.DisposeAsync().ConfigureAwait(false);
                }
            }
        }

        /// <summary>
        /// Returns the database size as text from the first row of a provider-specific procedure,
        /// or an empty string when there is no row or the value is not a string.
        /// </summary>
        public string? DatabaseSize_Get()
        {
            // PostgreSQL calls databasesize_get; any other provider calls sp_spaceused, whose
            // first result set has a database_size column.
            var sp_name = IsPostgreSql() ? "databasesize_get"
                        : "sp_spaceused";
            // Starts as an empty string, so the method never returns null even though its
            // signature allows it.
            var result = string.Empty;
            IUltraDbCommand? command = null;

            try
            {
                return this.ExecuteCode(() =>
                {
                    // As in the dashboard status query, a repeated run of the delegate reuses the
                    // first command.
                    if (command == null)
                    {
                        command = this.LoadStoredProc(sp_name);
                    }
                    // SingleRow is enough because only the first row of the first result set is
                    // read.
                    using (var reader = command.ExecuteReader(CommandBehavior.SingleRow))
                    {
                        if (reader.Read())
                        {
                            // PostgreSQL is read by position, column 0, and the other provider by
                            // the column name database_size.
                            var os = IsPostgreSql() ? reader[0] : reader["database_size"];
                            // A non-string value such as DBNull makes the as cast yield null, and
                            // result becomes an empty string; for example a DBNull in
                            // database_size gives "".
                            result = os as string ?? string.Empty;
                        }
                    }

                    logger.LogDebug($"DatabaseSize_Get {Environment.NewLine}{result}");
                    return result;
                });
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                command?.Dispose();
            }
        }

        /// <summary>
        /// Async mirror of DatabaseSize_Get with the same procedure choice and column lookup; ct
        /// also cancels the reader and the row read.
        /// </summary>
        public async Task<string?> DatabaseSize_GetAsync(CancellationToken ct = default)
        {
            var sp_name = IsPostgreSql() ? "databasesize_get"
                        : "sp_spaceused";
            var result = string.Empty;
            IUltraDbCommand? command = null;

            try
            {
                return await this.ExecuteCodeAsync(async () =>
                {
                    if (command == null)
                    {
                        command = this.LoadStoredProc(sp_name);
                    }
                    // The reader is disposed by the using block before the method returns, and the
                    // command is disposed after that in the finally block.
                    using (var reader = await command.ExecuteReaderAsync(CommandBehavior.SingleRow, ct).ConfigureAwait(false))
                    {
                        if (await reader.ReadAsync(ct).ConfigureAwait(false))
                        {
                            var os = IsPostgreSql() ? reader[0] : reader["database_size"];
                            result = os as string ?? string.Empty;
                        }
                    }

                    logger.LogDebug($"DatabaseSize_Get {Environment.NewLine}{result}");
                    return result;
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                {
                    await command.DisposeAsync().ConfigureAwait(false);
                }
            }
        }

        /// <summary>
        /// Runs DashboardCards_Detail_GetList for one global object type, narrowed by OperatorID
        /// when one is given; a null OperatorID is still passed through.
        /// </summary>
        public IList<DashboardCardDetail> DashboardCards_Detail_GetList(GlobalHardwareType GlobalObjectTypeID, int? OperatorID = default)
        {
            IList<DashboardCardDetail>? result = null;
            IUltraDbCommand? command = null;

            try
            {
                return this.ExecuteCode(() =>
                {
                    // A new command is created on every run of the delegate, and the variable is
                    // overwritten each time.
                    command = this.LoadStoredProc("DashboardCards_Detail_GetList")
                    .WithSqlParam("GlobalObjectTypeID", GlobalObjectTypeID)
                    .WithSqlParam("OperatorID", OperatorID);
                    command.ExecuteStoredProc(reader =>
                    {
                        result = reader.ReadToList<DashboardCardDetail>();
                    }, CommandBehavior.SingleResult);

                    logger?.LogDebug($"DashboardCards_Detail_GetList @GlobalObjectTypeID={GlobalObjectTypeID}, @OperatorID={OperatorID}{Environment.NewLine}{result?.ToJson()}");

                    return result ?? new List<DashboardCardDetail>();
                });
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                command?.Dispose();
            }
        }

        /// <summary>
        /// Async form of the card detail query, with the same parameters and the same empty-list
        /// fallback.
        /// </summary>
        public async Task<IList<DashboardCardDetail>> DashboardCards_Detail_GetListAsync(GlobalHardwareType GlobalObjectTypeID, int? OperatorID = default, CancellationToken ct = default)
        {
            IList<DashboardCardDetail>? result = null;
            IUltraDbCommand? command = null;

            try
            {
                return await this.ExecuteCodeAsync(async () =>
                {
                    command = this.LoadStoredProc("DashboardCards_Detail_GetList")
                    .WithSqlParam("GlobalObjectTypeID", GlobalObjectTypeID)
                    .WithSqlParam("OperatorID", OperatorID);
                    await command.ExecuteSprocAsync(reader =>
                    {
                        result = reader.ReadToList<DashboardCardDetail>();
                    }, CommandBehavior.SingleResult, ct);

                    logger?.LogDebug($"{command.ToMigrationString()}{Environment.NewLine}{result?.ToJson()}");

                    return result ?? new List<DashboardCardDetail>();
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                {
                    await command.DisposeAsync().ConfigureAwait(false);
                }
            }
        }

        /// <summary>
        /// Both filters are optional, and their null values go straight to WithSqlParam; how the
        /// procedure treats nulls is decided on the database side.
        /// </summary>
        public IList<DashboardCards> DashboardCards_GetList(int? ObjectID = default, ObjectType? ObjectTypeID = default)
        {
            IList<DashboardCards>? result = null;
            IUltraDbCommand? command = null;

            try
            {
                return this.ExecuteCode(() =>
                {
                    command = this.LoadStoredProc("DashboardCards_GetList")
                    .WithSqlParam("ObjectID", ObjectID)
                    .WithSqlParam("ObjectTypeID", ObjectTypeID);
                    command.ExecuteStoredProc(reader =>
                    {
                        result = reader.ReadToList<DashboardCards>();
                    }, CommandBehavior.SingleResult);

                    // The log line holds the values exactly as passed, nulls included, together
                    // with the JSON of the rows returned.
                    logger?.LogDebug($"DashboardCards_GetList @ObjectID={ObjectID}, @ObjectTypeID={ObjectTypeID}{Environment.NewLine}{result?.ToJson()}");

                    return result ?? new List<DashboardCards>();
                });
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                command?.Dispose();
            }
        }

        /// <summary>
        /// Async form of DashboardCards_GetList, disposing its command through DisposeAsync once
        /// ExecuteCodeAsync returns or throws.
        /// </summary>
        public async Task<IList<DashboardCards>> DashboardCards_GetListAsync(int? ObjectID = default, ObjectType? ObjectTypeID = default, CancellationToken ct = default)
        {
            IList<DashboardCards>? result = null;
            IUltraDbCommand? command = null;

            try
            {
                return await this.ExecuteCodeAsync(async () =>
                {
                    command = this.LoadStoredProc("DashboardCards_GetList")
                    .WithSqlParam("ObjectID", ObjectID)
                    .WithSqlParam("ObjectTypeID", ObjectTypeID);
                    await command.ExecuteSprocAsync(reader =>
                    {
                        result = reader.ReadToList<DashboardCards>();
                    }, CommandBehavior.SingleResult, ct);

                    logger?.LogDebug($"{command.ToMigrationString()}{Environment.NewLine}{result?.ToJson()}");

                    return result ?? new List<DashboardCards>();
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                {
                    await command.DisposeAsync().ConfigureAwait(false);
                }
            }
        }
    }
}
