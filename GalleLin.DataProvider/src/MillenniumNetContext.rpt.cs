/*
 * Runs the rpt_DoorsConfig and rpt_DoorsStatus stored procedures, each in a sync and an async
 * form, and maps their single result set to lists of DoorsConfig or DoorsStatus rows. Each method
 * builds its command with LoadStoredProc and WithSqlParam inside a delegate that it hands to
 * ExecutionExceptionHelper. It then reads the rows with ReadToList, logs the parameters and the
 * JSON of the rows at debug level, and returns an empty list in place of null. Exceptions are
 * passed through ParseException together with the command, and the command is disposed in finally
 * after success or failure.
 */
using System.Data;

using Microsoft.EntityFrameworkCore;

using GalleLin.Common;
using GalleLin.DataProvider.Extensions;
using GalleLin.DataProvider.Interfaces;
using GalleLin.DataProvider.Interfaces.MillenniumNet;
using GalleLin.DataProvider.Models.MillenniumNet.Reports;


namespace GalleLin.DataProvider
{
    public partial class MillenniumNetContext
    {
        /// <summary>
        /// Tenant, site and door IDs that are negative are sent as null, while OperatorID is passed
        /// through unchanged; for example TenantID -1 is sent as null, and TenantID 0 or 5 is sent
        /// as given.
        /// </summary>
        public IList<DoorsConfig> rpt_DoorsConfig(int? TenantID = null, int? SiteID = null, int? DoorID = null, int? OperatorID = null)
        {
            IList<DoorsConfig> result = null;
            // Declared outside the delegate so that the catch and finally blocks can reach it; it
            // stays null if LoadStoredProc never ran, and the null-conditional dispose then does
            // nothing.
            IUltraDbCommand? command = null;

            try
            {
                return ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    // If the helper runs this delegate again, the command built on the first run
                    // is reused rather than built a second time.
                    if (command is null)
                    {
                        // These are lifted comparisons: null >= 0 is false, so a null ID stays
                        // null, and -3 >= 0 is false, so -3 also becomes null.
                        command= this.LoadStoredProc("rpt_DoorsConfig")
                            .WithSqlParam("TenantID", DbType.Int32, TenantID>=0?TenantID:null)
                            .WithSqlParam("SiteID", DbType.Int32, SiteID >= 0 ? SiteID : null)
                            .WithSqlParam("DoorID", DbType.Int32, DoorID >= 0 ? DoorID : null)
                            .WithSqlParam("OperatorID", DbType.Int32, OperatorID);
                    }

                    // The callback assigns the captured result variable, so result is only set
                    // once the reader has been consumed.
                    command.ExecuteStoredProc((handler) =>
                    {
                        result = handler.ReadToList<DoorsConfig>();
                    }, CommandBehavior.SingleResult);

                    logger.LogDebug($"rpt_DoorsConfig @TenantID={TenantID}, @SiteID={SiteID}, @DoorID={DoorID}, @OperatorID={OperatorID}{Environment.NewLine}{result?.ToJson()}");
                    // If the callback never assigned result, callers get an empty list rather than
                    // null.
                    return result??new List<DoorsConfig>();
                });
            }
            catch (Exception e)
            {
                // The command may still be null here when building it failed, so ParseException
                // receives whatever state the command reached.
                throw ExecutionExceptionHelper.ParseException(command, e, logger);
            }
            finally
            {
                command?.Dispose();
            }
        }
        /// <summary>
        /// This is the async version of rpt_DoorsConfig. Here the tenant, site and door values are
        /// sent as null when negative, as in the sync version. The cancellation token goes to the execution
        /// helper.
        /// </summary>
        public async Task<IList<DoorsConfig>> rpt_DoorsConfigAsync(int? TenantID = null, int? SiteID = null, int? DoorID = null, int? OperatorID = null, CancellationToken ct = default)
        {
            IList<DoorsConfig> result = null;
            IUltraDbCommand? command = null;

            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    if (command is null)
                    {
                        command = this.LoadStoredProc("rpt_DoorsConfig")
                            .WithSqlParam("TenantID", DbType.Int32, TenantID >= 0 ? TenantID : null)
                            .WithSqlParam("SiteID", DbType.Int32, SiteID >= 0 ? SiteID : null)
                            .WithSqlParam("DoorID", DbType.Int32, DoorID >= 0 ? DoorID : null)
                            .WithSqlParam("OperatorID", DbType.Int32, OperatorID);
                    }

                    // The callback runs inside the awaited call and fills the outer result before
                    // the log line below reads it.
                    await command.ExecuteStoredProcAsync((handler) =>
                    {
                        result = handler.ReadToList<DoorsConfig>();
                    }, CommandBehavior.SingleResult);

                    logger.LogDebug($"rpt_DoorsConfig @TenantID={TenantID}, @SiteID={SiteID}, @DoorID={DoorID}, @OperatorID={OperatorID}{Environment.NewLine}{result?.ToJson()}");
                    return result ?? new List<DoorsConfig>();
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
                    // The command is disposed asynchronously so that disposal is awaited within
                    // this method rather than blocking it.
                    await command.DisposeAsync().ConfigureAwait(false);
                }
            }
        }

        /// <summary>
        /// Unlike rpt_DoorsConfig, optional parameters are added only when a value is present:
        /// tenantID and controllerID are skipped when they are null or exactly -1, so -2 is still
        /// sent, and controllerID is bound to the procedure's SiteID parameter.
        /// </summary>
        public IList<DoorsStatus> rpt_DoorsStatus(int? tenantID = null, int? controllerID = null, int[] doorIDs = null, int? OperatorID = null)
        {
            IList<DoorsStatus> result = null;
            IUltraDbCommand? command = null;

            try
            {
                return ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    if (command is null)
                    {
                        command = this.LoadStoredProc("rpt_DoorsStatus")
                            .WithSqlParam("OperatorID", DbType.Int32, OperatorID);
                    }

                    // Only OperatorID is bound when the command is created; these additions follow
                    // it on the same command.
                    if (tenantID.HasValue && tenantID!=-1) command.WithSqlParam("TenantID", DbType.Int32, tenantID.Value);
                    if (controllerID.HasValue && controllerID!=-1) command.WithSqlParam("SiteID", DbType.Int32, controllerID.Value);
                    // Door IDs are sent as one XML parameter built with root "ids" and element
                    // "id"; a null or empty array leaves the parameter off.
                    if ((doorIDs?.Length??0)>0) command.WithSqlParam("IDs", DbType.Xml, doorIDs.ArrayToXml<int>("ids", "id"));

                    command.ExecuteStoredProc((handler) =>
                    {
                        result = handler.ReadToList<DoorsStatus>();
                    }, CommandBehavior.SingleResult);

                    // Only the door IDs and OperatorID are logged; the tenant and controller
                    // values do not appear in this line.
                    logger.LogDebug($"rpt_DoorsStatus @ids={doorIDs.ArrayToString()}, @OperatorID={OperatorID}{Environment.NewLine}{result?.ToJson()}");
                    return result??new List<DoorsStatus>();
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
        /// Async counterpart of rpt_DoorsStatus with the same parameter rules: -1 or null skips
        /// TenantID and SiteID, and an empty door array skips IDs; the token goes to the execution
        /// helper.
        /// </summary>
        public async Task<IList<DoorsStatus>> rpt_DoorsStatusAsync(int? tenantID = null, int? controllerID = null, int[] doorIDs = null, int? OperatorID = null, CancellationToken ct = default)
        {
            IList<DoorsStatus> result = null;
            IUltraDbCommand? command = null;

            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    
                    if (command is null)
                    {
                        command = this.LoadStoredProc("rpt_DoorsStatus")
                            .WithSqlParam("OperatorID", DbType.Int32, OperatorID);

                        
                    }
                    if (tenantID.HasValue && tenantID != -1) command.WithSqlParam("TenantID", DbType.Int32, tenantID.Value);
                    if (controllerID.HasValue && controllerID != -1) command.WithSqlParam("SiteID", DbType.Int32, controllerID.Value);
                    if ((doorIDs?.Length ?? 0) > 0) command.WithSqlParam("IDs", DbType.Xml, doorIDs.ArrayToXml<int>("ids", "id"));

                    await command.ExecuteStoredProcAsync((handler) =>
                    {
                        result = handler.ReadToList<DoorsStatus>();
                    }, CommandBehavior.SingleResult);

                    logger.LogDebug($"rpt_DoorsStatus @ids={doorIDs.ArrayToString()}, @OperatorID={OperatorID}{Environment.NewLine}{result?.ToJson()}");
                    return result ?? new List<DoorsStatus>();
                }, ct).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                throw ExecutionExceptionHelper.ParseException(command, e, logger);
            }
            finally
            {
                // The null check is needed because the command may never have been built if the
                // helper failed before the delegate created it.
                if (command is not null)
                {
                    await command.DisposeAsync().ConfigureAwait(false);
                }
            }
        }

    }
}
