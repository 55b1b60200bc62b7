/*
 * Runs three report stored procedures and maps their rows onto report model lists: doors with
 * overlapping access levels, elevator configuration and elevator status. The first two reports
 * come in blocking and async forms. Each method builds a command with LoadStoredProc and
 * WithSqlParam inside a delegate run by ExecuteCode or ExecuteCodeAsync, then executes it with a
 * callback that reads rows through ReadToList into a captured result variable. The method logs its
 * parameters and the JSON rows at debug level and returns an empty list when nothing was read.
 * Failures go through ExecutionExceptionHelper.ParseException together with the command, and a
 * finally block disposes the command whether the call succeeds or fails.
 */
using Microsoft.EntityFrameworkCore;
using MillenniumCollector.Models.MillenniumNet.Reports;
using MillenniumCollector.Models.MillenniumNet.Structs;
using GalleLin.Common.Interfaces;
using GalleLin.DataProvider.Extensions;
using GalleLin.DataProvider.Interfaces;
using GalleLin.DataProvider.Interfaces.MillenniumNet;
using GalleLin.DataProvider.Models.MillenniumNet;
using GalleLin.DataProvider.Models.MillenniumNet.Custom;
using GalleLin.DataProvider.Models.MillenniumNet.Models;
using GalleLin.DataProvider.Models.MillenniumNet.Reports;
using System.Data.Common;
using System.Data;
using GalleLin.DataProvider.Structs;

namespace GalleLin.DataProvider
{
    public partial class MillenniumNetContext : DbContext, IMillenniumNet
    {
        /// <summary>
        /// רשימת דלתות עם רמות גישה חופפות
        /// </summary>
        /// <param name="OperatorID"><p class="xs-description">מזהה קצין</p></param>
        /// <param name="tenantID"><p class="xs-description">מזהה שוכר באתר</p></param>
        /// <param name="controllerID"><p class="xs-description">מזהה בקר</p></param>
        /// <param name="doorID"><p class="xs-description">מזהה דלת</p></param>
        /// <returns>GalleLin.DataProvider.Models.MillenniumNet.Reports.DoorsWithOverlappedAccessLevels</returns>
        public IList<DoorsWithOverlappedAccessLevels> rpt_DoorsWithOverlappedAccessLevels(int? OperatorID = null, int? tenantID = null, int? controllerID = null, int? doorID = null)
        {
            // Declared outside the delegate so the reader callback given to ExecuteStoredProc can
            // assign it and the delegate can return it afterwards.
            IList<DoorsWithOverlappedAccessLevels> result = null;

            // Kept outside the try so the catch, which hands it to ParseException, and the
            // finally, which disposes it, can both reach it; it stays null if a failure happens
            // before LoadStoredProc returns.
            IUltraDbCommand command = null;
            try
            {
                return this.ExecuteCode(() =>
                {
                    // Builds the command only on the first run of the delegate, so if ExecuteCode
                    // invokes the delegate again, the command from the earlier run is reused.
                    // OperatorID is always attached, even when it is null.
                    if (command == null)
                    {
                        command = this.LoadStoredProc("rpt_DoorsWithOverlappedAccessLevels")
                            .WithSqlParam("OperatorID", DbType.Int32, OperatorID);
                    }

                    // -1 is treated like null, so no TenantID parameter is added. For example,
                    // tenantID = -1 and tenantID = null both omit the filter, while tenantID = 5
                    // sends TenantID = 5.
                    if (tenantID.HasValue && tenantID != -1)
                    {
                        command.WithSqlParam("TenantID", DbType.Int32, tenantID.Value);
                    }

                    // The controller identifier is sent under the parameter name SiteID and
                    // follows the same -1 and null rule as the tenant filter.
                    if (controllerID.HasValue && controllerID != -1)
                    {
                        command.WithSqlParam("SiteID", DbType.Int32, controllerID.Value);
                    }

                    if (doorID.HasValue && doorID != -1)
                    {
                        command.WithSqlParam("DoorID", DbType.Int32, doorID.Value);
                    }

                    // ReadToList runs inside the callback, while the reader is available, and its
                    // output is stored in result for the return below.
                    command.ExecuteStoredProc((h) =>
                    {
                        result = h.ReadToList<DoorsWithOverlappedAccessLevels>();
                    });

                    // Only OperatorID is written into the debug line; the tenant, controller and
                    // door filters do not appear. The null-conditional keeps a null result from
                    // throwing while the log text is built.
                    this.logger.LogDebug($"rpt_DoorsWithOverlappedAccessLevels @OperatorID={OperatorID}" + Environment.NewLine + $"{result?.ToJson()}");

                    // Callers get an empty list rather than null when the callback left result
                    // unset.
                    return result ?? new List<DoorsWithOverlappedAccessLevels>();
                });
            }
            catch (Exception e)
            {
                // Whatever ParseException returns is thrown, so the caller sees that exception
                // rather than e itself; command may still be null at this point.
                throw ExecutionExceptionHelper.ParseException(command, e, this.logger);
            }
            finally
            {
                // Runs after the return value is produced or the exception is thrown, so the
                // command is released on both paths.
                command?.Dispose();
            }
        }

        /// <summary>
        /// רשימת דלתות עם רמות גישה חופפות
        /// </summary>
        /// <param name="OperatorID"><p class="xs-description">מזהה קצין</p></param>
        /// <param name="tenantID"><p class="xs-description">מזהה שוכר באתר</p></param>
        /// <param name="controllerID"><p class="xs-description">מזהה בקר</p></param>
        /// <param name="doorID"><p class="xs-description">מזהה דלת</p></param>
        /// <returns>GalleLin.DataProvider.Models.MillenniumNet.Reports.DoorsWithOverlappedAccessLevels</returns>
        public async Task<IList<DoorsWithOverlappedAccessLevels>> rpt_DoorsWithOverlappedAccessLevelsAsync(int? OperatorID = null, int? tenantID = null, int? controllerID = null, int? doorID = null, System.Threading.CancellationToken ct = default(System.Threading.CancellationToken))
        {
            IList<DoorsWithOverlappedAccessLevels> result = null;

            IUltraDbCommand command = null;
            try
            {
                // Same flow as the blocking overload. The cancellation token is handed to
                // ExecuteCodeAsync, and ConfigureAwait(false) lets the continuation resume without
                // the captured synchronization context.
                return await this.ExecuteCodeAsync(async () =>
                {
                    if (command == null)
                    {
                        command = this.LoadStoredProc("rpt_DoorsWithOverlappedAccessLevels")
                            .WithSqlParam("OperatorID", DbType.Int32, OperatorID);
                    }

                    if (tenantID.HasValue && tenantID != -1)
                    {
                        command.WithSqlParam("TenantID", DbType.Int32, tenantID.Value);
                    }

                    if (controllerID.HasValue && controllerID != -1)
                    {
                        command.WithSqlParam("SiteID", DbType.Int32, controllerID.Value);
                    }

                    if (doorID.HasValue && doorID != -1)
                    {
                        command.WithSqlParam("DoorID", DbType.Int32, doorID.Value);
                    }

                    // Awaited so that result is assigned before the log line and the return below
                    // read it.
                    await command.ExecuteStoredProcAsync((h) =>
                    {
                        result = h.ReadToList<DoorsWithOverlappedAccessLevels>();
                    });

                    this.logger.LogDebug($"rpt_DoorsWithOverlappedAccessLevels @OperatorID={OperatorID}" + Environment.NewLine + $"{result?.ToJson()}");

                    return result ?? new List<DoorsWithOverlappedAccessLevels>();
                }, ct).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                throw ExecutionExceptionHelper.ParseException(command, e, this.logger);
            }
            finally
            {
                // Disposes asynchronously, and only when a command was actually created.
                if (command != null)
                {
                    await command.DisposeAsync().ConfigureAwait(false);
                }
            }
        }

        /// <summary>
        /// הגדרות מעליות
        /// </summary>
        /// <param name="From"><p class="xs-description">שדה התחלה</p></param>
        /// <param name="To"><p class="xs-description">שדה סיום</p></param>
        /// <param name="OperatorID"><p class="xs-description">מזהה קצין</p></param>
        /// <returns>GalleLin.DataProvider.Models.MillenniumNet.Reports.ElevatorsConfig</returns>
        public IList<ElevatorsConfig> rpt_ElevatorsConfig(string From = null, string To = null, int? OperatorID = null)
        {
            IList<ElevatorsConfig> result = null;

            IUltraDbCommand command = null;
            try
            {
                return this.ExecuteCode(() =>
                {
                    if (command == null)
                    {
                        // From and To are sent as non-Unicode strings with a declared size of 100,
                        // followed by OperatorID. All three are added even when null, unlike the
                        // optional filters of the doors report.
                        command = this.LoadStoredProc("rpt_ElevatorsConfig")
                            .WithSqlParam("From", DbType.AnsiString, From, p => p.Size = 100)
                            .WithSqlParam("To", DbType.AnsiString, To, p => p.Size = 100)
                            .WithSqlParam("OperatorID", DbType.Int32, OperatorID);
                    }

                    command.ExecuteStoredProc((h) =>
                    {
                        result = h.ReadToList<ElevatorsConfig>();
                    });

                    // Unlike the doors report, every parameter sent to the procedure appears in
                    // the debug line.
                    this.logger.LogDebug($"rpt_ElevatorsConfig @From={From}, @To={To}, @OperatorID={OperatorID}" + Environment.NewLine + $"{result?.ToJson()}");

                    return result ?? new List<ElevatorsConfig>();
                });
            }
            catch (Exception e)
            {
                throw ExecutionExceptionHelper.ParseException(command, e, this.logger);
            }
            finally
            {
                command?.Dispose();
            }
        }

        /// <summary>
        /// הגדרות מעליות
        /// </summary>
        /// <param name="From"><p class="xs-description">שדה התחלה</p></param>
        /// <param name="To"><p class="xs-description">שדה סיום</p></param>
        /// <param name="OperatorID"><p class="xs-description">מזהה קצין</p></param>
        /// <returns>GalleLin.DataProvider.Models.MillenniumNet.Reports.ElevatorsConfig</returns>
        public async Task<IList<ElevatorsConfig>> rpt_ElevatorsConfigAsync(string From = null, string To = null, int? OperatorID = null, System.Threading.CancellationToken ct = default(System.Threading.CancellationToken))
        {
            IList<ElevatorsConfig> result = null;

            IUltraDbCommand command = null;
            try
            {
                // Mirrors the blocking rpt_ElevatorsConfig with the same three parameters, running
                // the delegate through ExecuteCodeAsync with the token ct.
                return await this.ExecuteCodeAsync(async () =>
                {
                    if (command == null)
                    {
                        command = this.LoadStoredProc("rpt_ElevatorsConfig")
                            .WithSqlParam("From", DbType.AnsiString, From, p => p.Size = 100)
                            .WithSqlParam("To", DbType.AnsiString, To, p => p.Size = 100)
                            .WithSqlParam("OperatorID", DbType.Int32, OperatorID);
                    }

                    await command.ExecuteStoredProcAsync((h) =>
                    {
                        result = h.ReadToList<ElevatorsConfig>();
                    });

                    this.logger.LogDebug($"rpt_ElevatorsConfig @From={From}, @To={To}, @OperatorID={OperatorID}" + Environment.NewLine + $"{result?.ToJson()}");

                    return result ?? new List<ElevatorsConfig>();
                }, ct).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                throw ExecutionExceptionHelper.ParseException(command, e, this.logger);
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
        /// Elevator status report with the same From, To and OperatorID parameters, sizes and flow
        /// as rpt_ElevatorsConfig, offered only in blocking form and mapped to ElevatorStatus rows.
        /// </summary>
        public IList<ElevatorStatus> rpt_ElevatorStatus(string From = null, string To = null, int? OperatorID = null)
        {
            IList<ElevatorStatus> result = null;

            IUltraDbCommand command = null;
            try
            {
                return this.ExecuteCode(() =>
                {
                    if (command == null)
                    {
                        command = this.LoadStoredProc("rpt_ElevatorStatus")
                            .WithSqlParam("From", DbType.AnsiString, From, p => p.Size = 100)
                            .WithSqlParam("To", DbType.AnsiString, To, p => p.Size = 100)
                            .WithSqlParam("OperatorID", DbType.Int32, OperatorID);
                    }

                    command.ExecuteStoredProc((h) =>
                    {
                        result = h.ReadToList<ElevatorStatus>();
                    });

                    this.logger.LogDebug($"rpt_ElevatorStatus @From={From}, @To={To}, @OperatorID={OperatorID}" + Environment.NewLine + $"{result?.ToJson()}");

                    // Returns an empty list when the reader callback did not assign result.
                    return result ?? new List<ElevatorStatus>();
                });
            }
            catch (Exception e)
            {
                throw ExecutionExceptionHelper.ParseException(command, e, this.logger);
            }
            finally
            {
                // Disposes the command if LoadStoredProc returned one; a failure before that point
                // leaves nothing to release.
                command?.Dispose();
            }
        }
    }
}
