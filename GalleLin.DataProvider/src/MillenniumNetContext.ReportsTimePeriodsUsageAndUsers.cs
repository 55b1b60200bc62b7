/*
 * Runs three report stored procedures, each in a blocking and an asynchronous form, and returns
 * each one's single result set as a typed list. Every method follows the same path. It builds a
 * command from the procedure name and its parameters and runs it inside an
 * ExecutionExceptionHelper delegate. It then reads the rows into the report type through the
 * handler, logs the parameters and the serialized rows at debug level, and returns the rows or an
 * empty list. The command variable lives outside the delegate, so the catch block can pass it to
 * ParseException and the finally block can dispose it, whether the run succeeded or failed.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Data;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using GalleLin.DataProvider.Extensions;
using GalleLin.Common;
using GalleLin.DataProvider.Interfaces;
using GalleLin.DataProvider.Models.MillenniumNet;
using GalleLin.DataProvider.Models.MillenniumNet.Configuration;
using GalleLin.DataProvider.Models.MillenniumNet.Events;
using GalleLin.DataProvider.Models.MillenniumNet.Events.Data;
using GalleLin.DataProvider.Models.MillenniumNet.Reports;
using GalleLin.Common.Interfaces;
using System.Threading;
using GalleLin.DataProvider.Models.MillenniumNet.Parking;
using GalleLin.DataProvider.Models.MillenniumNet.Hardware.CCTV.Dahua;
using GalleLin.DataProvider.Models.MillenniumNet.Hardware.Assa;
using GalleLin.DataProvider.Models.MillenniumNet.Hardware.BioEntry;
using GalleLin.DataProvider.Models.MillenniumNet.Hardware.Intercom;
using GalleLin.DataProvider.Models.MillenniumNet.Hardware.MobileLockOne;
using GalleLin.DataProvider.Models.MillenniumNet.Hardware.Mercury;
using GalleLin.DataProvider.Models.MillenniumNet.Hardware.Salto;
using GalleLin.DataProvider.Models.MillenniumNet.Hardware.VingCard.Models;
using GalleLin.DataProvider.Interfaces.MillenniumNet;
using GalleLin.DataProvider.Models.MillenniumNet.Hardware.Lanlato;

namespace GalleLin.DataProvider
{
    public partial class MillenniumNetContext : IMillenniumNet
    {
        /// <summary>
        /// Report 'TimePeriods Usage' in period [From - To]
        /// </summary>
        public IList<ReportTimePeriodUsage> rpt_TimePeriodsUsage(string? From = null, string? To = null, int? tenantID = null, int? OperatorID = null)
        {
            // Assigned inside the reader callback below. It stays null if the handler never
            // assigns it, and the return statement turns that case into an empty list.
            IList<ReportTimePeriodUsage>? result = null;
            // Declared outside the try so that catch and finally can reach it. It is still null if
            // the failure happens before the command is built.
            IUltraDbCommand? command = null;

            try
            {
                // The query runs as a delegate handed to ExecuteCode, whose return value becomes
                // this method's result. Any exception that escapes it goes to the catch below.
                return ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    // The command is built only while the variable is still null, so another
                    // invocation of the delegate uses the command object that already exists.
                    if (command is null)
                    {
                        // From and To are sent as non-Unicode strings with a parameter size of
                        // 100. The null defaults are handed to WithSqlParam as they are.
                        command = this
                        .LoadStoredProc("rpt_TimePeriodsUsage")
                        .WithSqlParam("From", DbType.AnsiString, From, p => p.Size = 100)
                        .WithSqlParam("To", DbType.AnsiString, To, p => p.Size = 100)
                        .WithSqlParam("OperatorID", DbType.Int32, OperatorID);
                    }
                    // TenantID is added only for a non-negative value: tenantID = 5 or 0 sends the
                    // parameter, while null or -1 leaves it out of the call.
                    if (tenantID is not null && tenantID >= 0)
                    {
                        command.WithSqlParam("TenantID", DbType.Int32, tenantID);
                    }
                    // SingleResult tells the data reader that only the first result set is
                    // expected. The callback maps that set's rows to ReportTimePeriodUsage
                    // objects.
                    command.ExecuteStoredProc(handler =>
                    {
                        result = handler.ReadToList<ReportTimePeriodUsage>();
                    }, CommandBehavior.SingleResult);

                    // Logs every parameter plus the rows as JSON at debug level. When result is
                    // null, the interpolated JSON part is an empty string.
                    logger.LogDebug($"rpt_TimePeriodsUsageAsync @From={From}, @To={To}, @TenantID={tenantID}" +
                        $" @OperatorID={OperatorID}" +
                        $"{Environment.NewLine}{result?.ToJson()}");

                    // Callers never receive null: a missing result becomes an empty list.
                    return result ?? [];
                });
            }
            catch (Exception e)
            {
                // ParseException builds the exception that is rethrown. It gets the command, which
                // may still be null, together with the logger.
                throw ExecutionExceptionHelper.ParseException(command, e, logger);
            }
            finally
            {
                // Runs on both success and failure. The null check covers failures raised before
                // the command was created.
                if (command is not null)
                {
                    command.Dispose();
                }
            }
        }

        /// <summary>
        /// Report 'TimePeriods Usage' in period [From - To]
        /// </summary>
        public async Task<IList<ReportTimePeriodUsage>> rpt_TimePeriodsUsageAsync(string? From = null, string? To = null, int? tenantID = null, int? OperatorID = null, CancellationToken ct = default)
        {
            IList<ReportTimePeriodUsage>? result = null;
            IUltraDbCommand? command = null;

            try
            {
                // Same flow as the blocking version, but awaited. The token goes both to
                // ExecuteCodeAsync and to the stored procedure call, and ConfigureAwait(false)
                // keeps the continuation off the caller's context.
                return await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    if (command is null)
                    {
                        command = this
                        .LoadStoredProc("rpt_TimePeriodsUsage")
                        .WithSqlParam("From", DbType.AnsiString, From, p => p.Size = 100)
                        .WithSqlParam("To", DbType.AnsiString, To, p => p.Size = 100)
                        .WithSqlParam("OperatorID", DbType.Int32, OperatorID);
                    }

                    // Same non-negative rule as the blocking version. Here the value returned by
                    // WithSqlParam is stored back into command.
                    if (tenantID is not null && tenantID >= 0)
                    {
                        command = command.WithSqlParam("TenantID", DbType.Int32, tenantID);
                    }

                    // The cancellation token reaches the stored procedure execution, so cancelling
                    // can stop the query itself and not only the wait for it.
                    await command.ExecuteStoredProcAsync(handler =>
                    {
                        result = handler.ReadToList<ReportTimePeriodUsage>();
                    }, CommandBehavior.SingleResult, ct);

                    logger.LogDebug($"rpt_TimePeriodsUsageAsync @From={From}, @To={To}, @TenantID={tenantID}" +
                        $" @OperatorID={OperatorID}" +
                        $"{Environment.NewLine}{result?.ToJson()}");

                    return result ?? [];
                }, ct).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                throw ExecutionExceptionHelper.ParseException(command, e, logger);
            }
            finally
            {
                if (command is not null)
                {
                    // DisposeAsync is awaited in finally, so the command is released even when the
                    // query or a cancellation throws.
                    await command.DisposeAsync().ConfigureAwait(false);
                }
            }
        }

        /// <summary>
        /// Report 'Users by Access Group'
        /// </summary>
        public IList<UserByAccessGroup> rpt_UserByAccessGroup(string? AccessLevelsXml = null, int? OperatorID = null, bool? IsActive = null)
        {
            IList<UserByAccessGroup>? result = null;
            IUltraDbCommand? command = null;

            try
            {
                // Same shape as the time period report: the delegate builds, runs and logs the
                // command, and the exception and disposal handling sit outside it.
                return ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    if (command is null)
                    {
                        // AccessLevelsXml is sent as an XML-typed parameter and IsActive as a
                        // nullable boolean. All three parameters always go to WithSqlParam, null
                        // values included, and this report has no tenant rule.
                        command = this
                        .LoadStoredProc("rpt_UserByAccessGroup")
                        .WithSqlParam("AccessLevelsXml", DbType.Xml, AccessLevelsXml)
                        .WithSqlParam("OperatorID", DbType.Int32, OperatorID)
                        .WithSqlParam("IsActive", DbType.Boolean, IsActive);
                    }
                    // Rows of the single result set are mapped to UserByAccessGroup objects.
                    command.ExecuteStoredProc(handler =>
                    {
                        result = handler.ReadToList<UserByAccessGroup>();
                    }, CommandBehavior.SingleResult);

                    logger.LogDebug($"rpt_UserByAccessGroup @AccessLevelsXml={AccessLevelsXml}" +
                        $", @OperatorID={OperatorID}, @IsActive={IsActive}" +
                        $"{Environment.NewLine}{result?.ToJson()}");

                    // An unassigned result is replaced by an empty list here as well.
                    return result ?? [];
                });
            }
            catch (Exception e)
            {
                // The command, possibly null, is passed so that ParseException can use it when
                // building the rethrown exception.
                throw ExecutionExceptionHelper.ParseException(command, e, logger);
            }
            finally
            {
                // The null-conditional call disposes only a command that was actually built.
                command?.Dispose();
            }
        }

        /// <summary>
        /// Report 'Users by Access Group'
        /// </summary>
        public async Task<IList<UserByAccessGroup>> rpt_UserByAccessGroupAsync(string? AccessLevelsXml = null, int? OperatorID = null, bool? IsActive = null, CancellationToken ct = default)
        {
            IList<UserByAccessGroup>? result = null;
            IUltraDbCommand? command = null;

            try
            {
                // Asynchronous counterpart of rpt_UserByAccessGroup, with the same parameters plus
                // a cancellation token passed to both the helper and the query.
                return await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    if (command is null)
                    {
                        command = this
                            .LoadStoredProc("rpt_UserByAccessGroup")
                            .WithSqlParam("AccessLevelsXml", DbType.Xml, AccessLevelsXml)
                            .WithSqlParam("OperatorID", DbType.Int32, OperatorID)
                            .WithSqlParam("IsActive", DbType.Boolean, IsActive);
                    }
                    // The token also reaches ExecuteStoredProcAsync, and the callback reads the
                    // first result set into UserByAccessGroup rows.
                    await command.ExecuteStoredProcAsync(handler =>
                    {
                        result = handler.ReadToList<UserByAccessGroup>();
                    }, CommandBehavior.SingleResult, ct);

                    logger.LogDebug($"rpt_UserByAccessGroup @AccessLevelsXml={AccessLevelsXml}" +
                        $", @OperatorID={OperatorID}, @IsActive={IsActive}" +
                        $"{Environment.NewLine}{result?.ToJson()}");

                    return result ?? [];
                }, ct).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                throw ExecutionExceptionHelper.ParseException(command, e, logger);
            }
            finally
            {
                // Awaited disposal runs after success, failure or cancellation, but only for a
                // command that exists.
                if (command is not null)
                {
                    await command.DisposeAsync().ConfigureAwait(false);
                }
            }
        }

        /// <summary>
        /// Report 'Users by AccessPoint'
        /// </summary>
        public IList<UserByAccessPoint> rpt_UserByAccessPoint(int? OperatorID = null, HardwareType HardwareTypeId = HardwareType.GlobalHardware, int? DeviceId = null, bool? IsActive = null, GlobalHardwareType GlobalHardwareType = GlobalHardwareType.Undefined)
        {
            IList<UserByAccessPoint>? result = null;
            IUltraDbCommand? command = null;

            try
            {
                // Same shape again: build once, run with a single result set, log, then return the
                // rows or an empty list.
                return ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    if (command is null)
                    {
                        // HardwareTypeId and GlobalHardwareType are enum values sent as Int32
                        // parameters. When the caller omits them, they default to
                        // HardwareType.GlobalHardware and GlobalHardwareType.Undefined, so a value
                        // is always sent for both, unlike DeviceId and IsActive, which may be
                        // null.
                        command = this
                        .LoadStoredProc("rpt_UserByAccessPoint")
                        .WithSqlParam("OperatorID", DbType.Int32, OperatorID)
                        .WithSqlParam("HardwareTypeId", DbType.Int32, HardwareTypeId)
                        .WithSqlParam("DeviceId", DbType.Int32, DeviceId)
                        .WithSqlParam("GlobalHardwareType", DbType.Int32, GlobalHardwareType)
                        .WithSqlParam("IsActive", DbType.Boolean, IsActive);
                    }
                    // Rows of the single result set become UserByAccessPoint objects.
                    command.ExecuteStoredProc(handler =>
                    {
                        result = handler.ReadToList<UserByAccessPoint>();
                    }, CommandBehavior.SingleResult);

                    // Interpolation formats the enum arguments through ToString, so the log shows
                    // their names rather than the integers sent to the procedure.
                    logger.LogDebug($"rpt_UserByAccessPoint @OperatorID={OperatorID}" +
                        $", @HardwareTypeId={HardwareTypeId}, @DeviceId={DeviceId}, @IsActive={IsActive}" +
                        $", @GlobalHardwareType={GlobalHardwareType}" +
                        $"{Environment.NewLine}{result?.ToJson()}");

                    return result ?? [];
                });
            }
            catch (Exception e)
            {
                // The exception produced by ParseException is what the caller receives, not the
                // original one.
                throw ExecutionExceptionHelper.ParseException(command, e, logger);
            }
            finally
            {
                // Disposes only a command that was actually created.
                command?.Dispose();
            }
        }

        /// <summary>
        /// Report 'Users by AccessPoint'
        /// </summary>
        public async Task<IList<UserByAccessPoint>> rpt_UserByAccessPointAsync(int? OperatorID = null, HardwareType HardwareTypeId = HardwareType.GlobalHardware, int? DeviceId = null, bool? IsActive = null, GlobalHardwareType GlobalHardwareType = GlobalHardwareType.Undefined, CancellationToken ct = default)
        {
            IList<UserByAccessPoint>? result = null;
            IUltraDbCommand? command = null;

            try
            {
                // Asynchronous counterpart of rpt_UserByAccessPoint, with the same defaults and
                // the same parameter list.
                return await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    if (command is null)
                    {
                        command = this
                        .LoadStoredProc("rpt_UserByAccessPoint")
                        .WithSqlParam("OperatorID", DbType.Int32, OperatorID)
                        .WithSqlParam("HardwareTypeId", DbType.Int32, HardwareTypeId)
                        .WithSqlParam("DeviceId", DbType.Int32, DeviceId)
                        .WithSqlParam("GlobalHardwareType", DbType.Int32, GlobalHardwareType)
                        .WithSqlParam("IsActive", DbType.Boolean, IsActive);
                    }
                    // The cancellation token is passed through to the query, and SingleResult
                    // limits reading to the first result set.
                    await command.ExecuteStoredProcAsync(handler =>
                    {
                        result = handler.ReadToList<UserByAccessPoint>();
                    }, CommandBehavior.SingleResult, ct);

                    logger.LogDebug($"rpt_UserByAccessPoint @OperatorID={OperatorID}" +
                        $", @HardwareTypeId={HardwareTypeId}, @DeviceId={DeviceId}, @IsActive={IsActive}" +
                        $", @GlobalHardwareType={GlobalHardwareType}" +
                        $"{Environment.NewLine}{result?.ToJson()}");

                    // Returns an empty list when the callback left result unassigned.
                    return result ?? [];
                }, ct).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                throw ExecutionExceptionHelper.ParseException(command, e, logger);
            }
            finally
            {
                if (command is not null)
                {
                    // The awaited disposal closes out the command after every outcome, including a
                    // cancelled query.
                    await command.DisposeAsync().ConfigureAwait(false);
                }
            }
        }
    }
}
