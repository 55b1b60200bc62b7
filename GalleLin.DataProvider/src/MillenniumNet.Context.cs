/*
 * Updates operator image-verification settings and adds, deletes and lists operator-level report
 * permissions and rights by running named stored procedures through this context. Every method
 * follows one shape: a command variable declared outside a delegate, built inside it with
 * LoadStoredProc and typed WithSqlParam calls, executed, logged at debug level, and disposed in a
 * finally block. The delegate is run by ExecuteCode or ExecuteCodeAsync, and any exception is
 * passed with the command to ExecutionExceptionHelper.ParseException, whose returned exception is
 * thrown. The list readers fill an outer result variable from a reader callback and fall back to
 * an empty list when nothing was read.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.DataProvider.Extensions;
using GalleLin.DataProvider.Interfaces;
using GalleLin.DataProvider.Interfaces.MillenniumNet;
using GalleLin.DataProvider.Models;
using GalleLin.DataProvider.Models.MillenniumNet;

namespace GalleLin.DataProvider
{
    public partial class MillenniumNetContext : DbContext, IMillenniumNet
    {
        /// <summary>
        /// Sends the five settings values together with the operator ID to the update procedure and
        /// returns nothing. The procedure's rows, if any, are not read.
        /// </summary>
        public async Task OperatorImageVerificationSettings_UpdateAsync(
            OperatorImageVerificationSetting settings,
            int OperatorID,
            CancellationToken ct = default
        )
        {
            // Declared outside the delegate so that both the catch and finally blocks can reach
            // it. It stays null if the failure happens before LoadStoredProc returns.
            IUltraDbCommand? command = null;
            try
            {
                await this.ExecuteCodeAsync(
                        async () =>
                        {
                            // The ??= means that if the delegate runs more than once, the command
                            // built on the first run is reused rather than built again.
                            // WindowsOnScreen is sent as Byte and SecondsToDisplay as Int16, so
                            // their values must fit those database types.
                            command ??= this.LoadStoredProc("OperatorImageVerificationSettings_Update")
                                .WithSqlParam("OperatorID", DbType.Int32, OperatorID)
                                .WithSqlParam("Enabled", DbType.Boolean, settings.Enabled)
                                .WithSqlParam("ShowInPopup", DbType.Boolean, settings.ShowInPopup)
                                .WithSqlParam("WindowsOnScreen", DbType.Byte, settings.WindowsOnScreen)
                                .WithSqlParam("SecondsToDisplay", DbType.Int16, settings.SecondsToDisplay);
                            await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                            // Logging comes after execution, so only calls that completed reach
                            // the debug log.
                            logger.LogDebug(
                                $"OperatorImageVerificationSettings_Update @OperatorID={OperatorID}, {settings?.ToJson()}"
                            );
                        },
                        ct
                    )
                    .ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                // ParseException receives the command, which may still be null, and returns the
                // exception that is thrown in place of the original.
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                // The null check covers failures that happen before the command was built. The
                // await form of dispose cannot use the ?. shorthand that the synchronous methods
                // use.
                if (command != null)
                {
                    await command.DisposeAsync().ConfigureAwait(false);
                }
            }
        }

        /// <summary>
        /// This is the blocking form of OperatorLevelReportAllowed_AddAsync. It sends one level and
        /// report pair to the add procedure.
        /// </summary>
        public void OperatorLevelReportAllowed_Add(OperatorLevelReportAllowed report)
        {
            IUltraDbCommand? command = null;
            try
            {
                this.ExecuteCode(() =>
                {
                    command ??= this.LoadStoredProc("OperatorLevelReportAllowed_Add")
                        .WithSqlParam("OperatorLevelID", DbType.Int32, report.OperatorLevelID)
                        .WithSqlParam("ReportID", DbType.Int32, report.ReportID);

                    command.ExecuteNonQuery();
                    logger.LogDebug("OperatorLevelReportAllowed_Add " + report.ToJson());
                    return report;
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
        /// This is the asynchronous form of OperatorLevelReportAllowed_Add. The token is passed
        /// both to ExecuteCodeAsync and to the query execution.
        /// </summary>
        public async Task OperatorLevelReportAllowed_AddAsync(
            OperatorLevelReportAllowed report,
            CancellationToken ct = default
        )
        {
            IUltraDbCommand? command = null;
            try
            {
                await this.ExecuteCodeAsync(
                        async () =>
                        {
                            command ??= this.LoadStoredProc("OperatorLevelReportAllowed_Add")
                                .WithSqlParam("OperatorLevelID", DbType.Int32, report.OperatorLevelID)
                                .WithSqlParam("ReportID", DbType.Int32, report.ReportID);

                            await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                            logger.LogDebug("OperatorLevelReportAllowed_Add " + report.ToJson());
                        },
                        ct
                    )
                    .ConfigureAwait(false);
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
        /// Removes report permissions by operator ID. OperatorLevelID is optional and is passed to
        /// WithSqlParam as given, including when it is null.
        /// </summary>
        public void OperatorLevelReportAllowed_Delete(int OperatorID, int? OperatorLevelID = null)
        {
            IUltraDbCommand? command = null;
            try
            {
                this.ExecuteCode(() =>
                {
                    command ??= this.LoadStoredProc("OperatorLevelReportAllowed_Delete")
                        .WithSqlParam("OperatorID", DbType.Int32, OperatorID)
                        .WithSqlParam("OperatorLevelID", DbType.Int32, OperatorLevelID);

                    command.ExecuteNonQuery();
                    logger.LogDebug(
                        $"OperatorLevelReportAllowed_Delete @OperatorID={OperatorID}, @OperatorLevelID={OperatorLevelID}"
                    );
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
        /// This is the asynchronous form of OperatorLevelReportAllowed_Delete and uses the same two
        /// parameters.
        /// </summary>
        public async Task OperatorLevelReportAllowed_DeleteAsync(
            int OperatorID,
            int? OperatorLevelID = null,
            CancellationToken ct = default
        )
        {
            IUltraDbCommand? command = null;
            try
            {
                await this.ExecuteCodeAsync(
                        async () =>
                        {
                            command ??= this.LoadStoredProc("OperatorLevelReportAllowed_Delete")
                                .WithSqlParam("OperatorID", DbType.Int32, OperatorID)
                                .WithSqlParam("OperatorLevelID", DbType.Int32, OperatorLevelID);

                            await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                            logger.LogDebug(
                                $"OperatorLevelReportAllowed_Delete @OperatorID={OperatorID}, @OperatorLevelID={OperatorLevelID}"
                            );
                        },
                        ct
                    )
                    .ConfigureAwait(false);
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
        /// Returns the report permissions for one operator level, or for an unfiltered call when
        /// OperatorLevel is null. The value is passed through unchanged.
        /// </summary>
        public IList<OperatorLevelReportAllowed> OperatorLevelReportAllowed_GetList(
            int? OperatorLevel = null
        )
        {
            // This variable is assigned only inside the reader callback. It is null afterwards if
            // the callback never ran.
            IList<OperatorLevelReportAllowed>? result = null;
            IUltraDbCommand? command = null;
            try
            {
                return this.ExecuteCode(() =>
                {
                    command ??= this.LoadStoredProc("OperatorLevelReportAllowed_GetList")
                        .WithSqlParam("OperatorLevel", DbType.Int32, OperatorLevel);

                    // CommandBehavior.SingleResult tells the reader to expect one result set, so
                    // any later sets are not read into the list.
                    command.ExecuteStoredProc(
                        h =>
                        {
                            result = h.ReadToList<OperatorLevelReportAllowed>();
                        },
                        CommandBehavior.SingleResult
                    );
                    logger.LogDebug(
                        $"HotCommands_GetList @OperatorLevel={OperatorLevel}{Environment.NewLine}{result?.ToJson()}"
                    );
                    // Callers get an empty list instead of null when no rows were mapped or the
                    // callback did not run.
                    return result ?? new List<OperatorLevelReportAllowed>();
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
        /// This is the asynchronous form of OperatorLevelReportAllowed_GetList, with the same
        /// fallback to an empty list.
        /// </summary>
        public async Task<IList<OperatorLevelReportAllowed>> OperatorLevelReportAllowed_GetListAsync(
            int? OperatorLevel = null,
            CancellationToken ct = default
        )
        {
            IList<OperatorLevelReportAllowed>? result = null;
            IUltraDbCommand? command = null;
            try
            {
                return await this.ExecuteCodeAsync(
                        () =>
                        {
                            command ??= this.LoadStoredProc("OperatorLevelReportAllowed_GetList")
                                .WithSqlParam("OperatorLevel", DbType.Int32, OperatorLevel);

                            // Inside this delegate the procedure runs through the synchronous
                            // ExecuteStoredProc. The cancellation token only reaches
                            // ExecuteCodeAsync.
                            command.ExecuteStoredProc(
                                h =>
                                {
                                    result = h.ReadToList<OperatorLevelReportAllowed>();
                                },
                                CommandBehavior.SingleResult
                            );
                            logger.LogDebug(
                                $"HotCommands_GetList @OperatorLevel={OperatorLevel}{Environment.NewLine}{result?.ToJson()}"
                            );
                            // The delegate is not async, so the result is wrapped in a completed
                            // task to match what ExecuteCodeAsync expects.
                            return Task.FromResult(result ?? new List<OperatorLevelReportAllowed>());
                        },
                        ct
                    )
                    .ConfigureAwait(false);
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
        /// Adds one right to an operator level by sending all six fields. It then reads back a
        /// single row describing the stored right.
        /// </summary>
        public void OperatorLevelRights_Add(OperatorLevelRight right)
        {
            IUltraDbCommand? command = null;
            try
            {
                this.ExecuteCode(() =>
                {
                    command ??= this.LoadStoredProc("OperatorLevelRight_Add")
                        .WithSqlParam("OperatorLevelID", DbType.Int32, right.OperatorLevelID)
                        .WithSqlParam("RightID", DbType.Int32, right.RightID)
                        .WithSqlParam("ReportID", DbType.Int32, right.ReportID)
                        .WithSqlParam("Allowed", DbType.Boolean, right.Allowed)
                        .WithSqlParam("Selected", DbType.Boolean, right.Selected)
                        .WithSqlParam("Active", DbType.Boolean, right.Active);
                    // CommandBehavior.SingleRow tells the reader that only the first row of the
                    // first result set is expected.
                    command.ExecuteStoredProc(
                        reader =>
                        {
                            // If the procedure returns a row, the mapped object replaces the local
                            // right. If no row comes back, the input object is kept. Reassigning
                            // the parameter does not change what the caller holds, so the returned
                            // values are only seen by the log line below.
                            right = reader.ReadToList<OperatorLevelRight>()?.FirstOrDefault() ?? right;
                        },
                        CommandBehavior.SingleRow
                    );
                    // The logged values are those of the returned row when one came back, not
                    // necessarily the values that were sent.
                    logger.LogDebug(
                        $"OperatorLevelRights_Add @OperatorLevelID={right.OperatorLevelID}, @RightID={right.RightID}, @ReportID={right.ReportID}, @Allowed={right.Allowed}, @Selected={right.Selected}, @Active={right.Active}"
                    );
                });
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                // This disposes the command whether the call succeeded or threw. The command may
                // be null if the failure came before LoadStoredProc returned.
                command?.Dispose();
            }
        }
    }
}
