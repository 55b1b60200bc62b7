/*
 * Runs three report stored procedures and returns their rows as typed lists: cards with
 * overlapping access levels, controller configuration, and doors by tenant. Every method follows
 * one pattern. It builds a command with LoadStoredProc and WithSqlParam, runs it through
 * ExecutionExceptionHelper, and reads one result set with ReadToList. It then logs the parameters
 * with the rows as JSON and returns an empty list in place of null. Failures go through
 * ExecutionExceptionHelper.ParseException, and the command is disposed in finally on success or
 * failure.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Diagnostics.CodeAnalysis;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using GalleLin.Common;
using GalleLin.DataProvider.Extensions;
using GalleLin.DataProvider.Interfaces;
using GalleLin.DataProvider.Interfaces.MillenniumNet;
using GalleLin.DataProvider.Models.MillenniumNet.Reports;

namespace GalleLin.DataProvider
{
    public partial class MillenniumNetContext : DbContext, IMillenniumNet
    {
        /// <summary>
        /// Returns rows of rpt_CardsWithOverlappedAccessLevels, binding each of the five nullable
        /// filters as an Int32 parameter under its own name.
        /// </summary>
        public async Task<IList<CardsWithOverlappedAccessLevel>> rpt_CardsWithOverlappedAccessLevelsAsync(int? OperatorID = null, int? tenantID = null, int? controllerID = null, int? doorID = null, int? cardholderID = null, CancellationToken ct = default(CancellationToken))
        {
            // Set by the reader callback and read after it; it stays null if the callback never
            // runs, which the null-coalescing return covers.
            IList<CardsWithOverlappedAccessLevel> result = null;
            // Declared outside try so the catch can pass it to ParseException and finally can
            // dispose it; it is still null if the failure came before it was built.
            IUltraDbCommand command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync(this, () => {
                    // Builds the command only on the delegate's first run; if the helper invokes
                    // the delegate again, the same command is reused instead of having parameters
                    // added twice.
                    if (command == null)
                        command = this
                            .LoadStoredProc("rpt_CardsWithOverlappedAccessLevels")
                            .WithSqlParam("OperatorID", DbType.Int32, (object)OperatorID)
                            .WithSqlParam("tenantID", DbType.Int32, (object)tenantID)
                            .WithSqlParam("controllerID", DbType.Int32, (object)controllerID)
                            .WithSqlParam("doorID", DbType.Int32, (object)doorID)
                            .WithSqlParam("cardholderID", DbType.Int32, (object)cardholderID);

                    command
                        .ExecuteStoredProc((handler) => {
                            // CommandBehavior.SingleResult means only the first result set is read
                            // into the list.
                            result = handler.ReadToList<CardsWithOverlappedAccessLevel>();
                        }, CommandBehavior.SingleResult);

                    // Null arguments interpolate as empty text, and result?. avoids a null
                    // reference when nothing was read.
                    logger.LogDebug($"rpt_CardsWithOverlappedAccessLevels @OperatorID={OperatorID}, @tenantID={tenantID}, @controllerID={controllerID}, @doorID={doorID}, @cardholderID={cardholderID}{Environment.NewLine}{result?.ToJson()}");
                    // The work inside is synchronous, so the finished list is wrapped with
                    // Task.FromResult to give the asynchronous helper a task.
                    return Task.FromResult(result ?? new List<CardsWithOverlappedAccessLevel>());
                }, ct).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                // The command, possibly null, goes with the original exception and the logger, and
                // whatever ParseException returns is thrown in place of the original.
                throw ExecutionExceptionHelper.ParseException(command, e, logger);
            }
            finally
            {
                // Runs after the awaited call completes or fails, so the command lives through the
                // whole execution.
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Synchronous form of rpt_ControllerConfigAsync; From and To are sent as ANSI strings with
        /// Size set to 100, and OperatorID as Int32.
        /// </summary>
        public IList<ControllerConfig> rpt_ControllerConfig(string From = null, string To = null, int? OperatorID = null)
        {
            IList<ControllerConfig> result = null;
            IUltraDbCommand command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode(this, () => {
                    if (command == null)
                        command = this
                            .LoadStoredProc("rpt_ControllerConfig")
                            .WithSqlParam("From", DbType.AnsiString, From, p => p.Size = 100)
                            .WithSqlParam("To", DbType.AnsiString, To, p => p.Size = 100)
                            .WithSqlParam("OperatorID", DbType.Int32, (object)OperatorID);

                    command
                        .ExecuteStoredProc((handler) => {
                            result = handler.ReadToList<ControllerConfig>();
                        }, CommandBehavior.SingleResult);

                    logger.LogDebug($"rpt_ControllerConfig @From={From}, @To={To}, @OperatorID={OperatorID}{Environment.NewLine}{result?.ToJson()}");
                    // An empty list instead of null lets callers iterate without a null check.
                    return result ?? new List<ControllerConfig>();
                });
            }
            catch (Exception e)
            {
                throw ExecutionExceptionHelper.ParseException(command, e, logger);
            }
            finally
            {
                // The null-conditional call skips disposal when the command was never created.
                command?.Dispose();
            }
        }

        /// <summary>
        /// Uses the same procedure, parameters and logging as rpt_ControllerConfig, but runs
        /// through ExecuteCodeAsync with the caller's cancellation token and disposes
        /// asynchronously.
        /// </summary>
        public async Task<IList<ControllerConfig>> rpt_ControllerConfigAsync(string From = null, string To = null, int? OperatorID = null, CancellationToken ct = default(CancellationToken))
        {
            IList<ControllerConfig> result = null;
            IUltraDbCommand command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync(this, () => {
                    if (command == null)
                        command = this
                            .LoadStoredProc("rpt_ControllerConfig")
                            .WithSqlParam("From", DbType.AnsiString, From, p => p.Size = 100)
                            .WithSqlParam("To", DbType.AnsiString, To, p => p.Size = 100)
                            .WithSqlParam("OperatorID", DbType.Int32, (object)OperatorID);

                    command
                        .ExecuteStoredProc((handler) => {
                            result = handler.ReadToList<ControllerConfig>();
                        }, CommandBehavior.SingleResult);

                    logger.LogDebug($"rpt_ControllerConfig @From={From}, @To={To}, @OperatorID={OperatorID}{Environment.NewLine}{result?.ToJson()}");
                    return Task.FromResult(result ?? new List<ControllerConfig>());
                }, ct).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                throw ExecutionExceptionHelper.ParseException(command, e, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        public IList<DoorByTenant> rpt_DoorByTenant(int? OperatorID = null, int? TenantID = null, int? ControllerID = null)
        {
            IList<DoorByTenant> result = null;
            IUltraDbCommand command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode(this, () => {
                    // The ControllerID argument is bound to the stored procedure parameter named
                    // SiteID, and the log line below labels it @SiteID too.
                    if (command == null)
                        command = this
                            .LoadStoredProc("rpt_DoorByTenant")
                            .WithSqlParam("OperatorID", DbType.Int32, (object)OperatorID)
                            .WithSqlParam("TenantID", DbType.Int32, (object)TenantID)
                            .WithSqlParam("SiteID", DbType.Int32, (object)ControllerID);

                    command
                        .ExecuteStoredProc((handler) => {
                            result = handler.ReadToList<DoorByTenant>();
                        }, CommandBehavior.SingleResult);

                    logger.LogDebug($"rpt_DoorByTenant @OperatorID={OperatorID}, @TenantID={TenantID},@SiteID={ControllerID}{Environment.NewLine}{result?.ToJson()}");
                    return result ?? new List<DoorByTenant>();
                });
            }
            catch (Exception e)
            {
                throw ExecutionExceptionHelper.ParseException(command, e, logger);
            }
            finally
            {
                command?.Dispose();
            }
        }

        /// <summary>
        /// Asynchronous twin of rpt_DoorByTenant, with the same ControllerID-to-SiteID binding.
        /// </summary>
        public async Task<IList<DoorByTenant>> rpt_DoorByTenantAsync(int? OperatorID = null, int? TenantID = null, int? ControllerID = null, CancellationToken ct = default(CancellationToken))
        {
            IList<DoorByTenant> result = null;
            IUltraDbCommand command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync(this, () => {
                    if (command == null)
                        command = this
                            .LoadStoredProc("rpt_DoorByTenant")
                            .WithSqlParam("OperatorID", DbType.Int32, (object)OperatorID)
                            .WithSqlParam("TenantID", DbType.Int32, (object)TenantID)
                            .WithSqlParam("SiteID", DbType.Int32, (object)ControllerID);

                    command
                        .ExecuteStoredProc((handler) => {
                            result = handler.ReadToList<DoorByTenant>();
                        }, CommandBehavior.SingleResult);

                    logger.LogDebug($"rpt_DoorByTenant @OperatorID={OperatorID}, @TenantID={TenantID},@SiteID={ControllerID}{Environment.NewLine}{result?.ToJson()}");
                    return Task.FromResult(result ?? new List<DoorByTenant>());
                }, ct).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                throw ExecutionExceptionHelper.ParseException(command, e, logger);
            }
            finally
            {
                // Awaits DisposeAsync only when the command exists, matching the ?.Dispose() in
                // the synchronous version.
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }
    }
}
