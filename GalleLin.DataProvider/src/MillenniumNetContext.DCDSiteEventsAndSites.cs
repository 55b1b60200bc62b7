/*
 * Exposes stored procedures for site events and sites as methods on the context, with sync and
 * async forms of most of them. Each method builds a command with LoadStoredProc and chained
 * WithSqlParam calls, then runs it inside ExecutionExceptionHelper.ExecuteCode or ExecuteCodeAsync
 * and writes a debug log. Any exception is passed, together with the command, to
 * ExecutionExceptionHelper.ParseException, and the exception that call returns is thrown. The
 * command is disposed in the finally block whether the call succeeded or failed. Read methods map
 * rows with ReadToList. The add methods copy the procedure's ID output back into the object the
 * caller passed in.
 */
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading;
using System.Threading.Tasks;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.DataProvider.Extensions;
using GalleLin.DataProvider.Interfaces;
using GalleLin.DataProvider.Interfaces.MillenniumNet;
using GalleLin.DataProvider.Models.MillenniumNet;

namespace GalleLin.DataProvider
{
    /// <summary>
    /// Represents the Entity Framework Core database context for the MillenniumNet application.
    /// Provides access to tenant data and database operations.
    /// </summary>
    public partial class MillenniumNetContext : DbContext
        , IMillenniumNet
    {
        #region Partial -> SiteEvents

        /// <summary>
        /// Removes the event that matches a controller and event type. ControllerID is sent as the
        /// SiteID parameter, and the enum EventTypeID is cast to its int value. The log line runs
        /// after the execute, so only deletes that did not throw are logged.
        /// </summary>
        public async Task DCDSiteEvents_DeleteAsync(DCDSiteEvent siteEvent, CancellationToken ct = default)
        {
            // The command is declared outside the try so that catch can give it to ParseException
            // and finally can dispose it. It is still null if the failure happens before the
            // command is built.
            IUltraDbCommand? command = null;
            try
            {
                await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    // The ??= keeps the first command if the delegate runs again. Only one command
                    // is then built per call, and that is the one the finally block disposes.
                    command ??= this.LoadStoredProc("DCDSiteEvents_Delete")
                        .WithSqlParam("SiteID", DbType.Int32, siteEvent.ControllerID)
                        .WithSqlParam("EventTypeID", DbType.Int32, (int)siteEvent.EventTypeID);

                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                    logger.LogDebug("DCDSiteEvents_Delete @" + siteEvent.ToJson());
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

        /// <summary>
        /// Returns the events for one controller, or passes a null SiteID when ControllerID is
        /// null. What the procedure does with null is decided in the database.
        /// </summary>
        public IList<DCDSiteEvent> DCDSiteEvents_GetList(int? ControllerID = null)
        {
            // result is assigned inside the reader callback and read after ExecuteStoredProc
            // returns, so it must be captured outside both lambdas.
            IList<DCDSiteEvent>? result = null;
            IUltraDbCommand? command = null;

            try
            {
                return ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    command ??= this.LoadStoredProc("DCDSiteEvents_GetList")
                        .WithSqlParam("SiteID", DbType.Int32, ControllerID);

                    command.ExecuteStoredProc(h =>
                    {
                        // After ReadToList builds each model, the callback copies the SiteID
                        // column into ControllerID, because the property and the column have
                        // different names. The unboxing cast needs that column to hold a non-null
                        // int.
                        result = h.ReadToList<DCDSiteEvent>(
                            (m, r) =>
                            {
                                m.ControllerID = (int)r["SiteID"];
                            });
                    }, CommandBehavior.SingleResult);

                    logger.LogDebug("DCDSiteEvents_GetList @SiteID=" + ControllerID + Environment.NewLine + result?.ToJson());
                    // When the reader callback set no list, the caller gets an empty list instead
                    // of null.
                    return result ?? new List<DCDSiteEvent>();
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
        /// Async counterpart of DCDSiteEvents_GetList. It uses the same parameter and row mapping,
        /// and the token is passed both to the helper and to the reader.
        /// </summary>
        public async Task<IList<DCDSiteEvent>> DCDSiteEvents_GetListAsync(int? ControllerID = null, CancellationToken ct = default)
        {
            IList<DCDSiteEvent>? result = null;
            IUltraDbCommand? command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    command ??= this.LoadStoredProc("DCDSiteEvents_GetList")
                        .WithSqlParam("SiteID", DbType.Int32, ControllerID);

                    await command.ExecuteStoredProcAsync(h =>
                    {
                        result = h.ReadToList<DCDSiteEvent>(
                            (m, r) =>
                            {
                                m.ControllerID = (int)r["SiteID"];
                            });
                    }, CommandBehavior.SingleResult, ct).ConfigureAwait(false);

                    logger.LogDebug("DCDSiteEvents_GetList @SiteID=" + ControllerID + Environment.NewLine + result?.ToJson());
                    return result ?? new List<DCDSiteEvent>();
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
        #endregion Partial -> SiteEvents

        #region Partial -> Sites

        /// <summary>
        /// Inserts a site and returns the same instance with ID filled from the procedure's output.
        /// The parameter order follows the model's fields. Each nullable value is passed as given.
        /// </summary>
        public DCDSite DCDSites_Add(DCDSite site)
        {
            IUltraDbCommand? command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    // ID is an InputOutput parameter, so site.ID goes in and the procedure's value
                    // comes back on the same parameter. SourceColumn and SourceColumnNullMapping
                    // are the standard DbParameter settings that tie it to an ID column.
                    command ??= this.LoadStoredProc("DCDSites_Add")
                        .WithSqlParam("ID", DbType.Int32, ParameterDirection.InputOutput, site.ID, p =>
                        {
                            p.SourceColumn = "ID";
                            p.SourceColumnNullMapping = true;
                        })
                        .WithSqlParam("OperatorID", DbType.Int32, site.OperatorID)
                        .WithSqlParam("ScpEnabled", DbType.Boolean, site.ScpEnabled)
                        .WithSqlParam("Description", DbType.String, site.Description)
                        .WithSqlParam("Address", DbType.String, site.Address)
                        .WithSqlParam("IP", DbType.String, site.IP)
                        .WithSqlParam("PortNr", DbType.Int32, site.PortNr)
                        .WithSqlParam("TimeZoneID", DbType.Int32, site.TimeZoneID)
                        .WithSqlParam("DSTAdjust", DbType.Int32, site.DSTAdjust)
                        .WithSqlParam("GroupOperation", DbType.Boolean, site.GroupOperation)
                        .WithSqlParam("Disabled", DbType.Boolean, site.Disabled)
                        .WithSqlParam("LastDataUpdate", DbType.Int32, site.LastDataUpdate)
                        .WithSqlParam("SaveCardsList", DbType.Boolean, site.SaveCardsList)
                        .WithSqlParam("MacAddress", DbType.String, site.MacAddress)
                        .WithSqlParam("EncryptionKey", DbType.String, site.EncryptionKey)
                        .WithSqlParam("BackupBatteryTest", DbType.Boolean, site.BackupBatteryTest)
                        .WithSqlParam("BackupBatteryTestDay", DbType.Int32, site.BackupBatteryTestDay)
                        .WithSqlParam("BackupBatteryTestTime", DbType.DateTime, site.BackupBatteryTestTime);

                    command.ExecuteNonQuery();
                    // The output is looked up under "@ID" even though the parameter was added as
                    // "ID", so this lookup relies on WithSqlParam adding the @ prefix. When the
                    // value is non-null it is unboxed into site.ID.
                    var Id = ((IDbDataParameter)command.SqlDbCommand.Parameters["@ID"]).Value;
                    if (Id != null)
                        site.ID = (int)Id;

                    var newId = site.ToJson();
                    // Unlike the other methods, this one logs through Kernel.WebServer's
                    // application logger. The log is skipped entirely when WebServer is null.
                    Kernel.WebServer?.Loggers.LogApplication.Debug($"DCDSites_Add @{newId}");
                    return site;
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
        /// Async counterpart of DCDSites_Add. It binds the same parameters and writes the output ID
        /// back the same way. Here the parameter is read from the collection without the
        /// IDbDataParameter cast.
        /// </summary>
        public async Task<DCDSite> DCDSites_AddAsync(DCDSite site, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;

            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    command ??= this.LoadStoredProc("DCDSites_Add")
                        .WithSqlParam("ID", DbType.Int32, ParameterDirection.InputOutput, site.ID, p =>
                        {
                            p.SourceColumn = "ID";
                            p.SourceColumnNullMapping = true;
                        })
                        .WithSqlParam("OperatorID", DbType.Int32, site.OperatorID)
                        .WithSqlParam("ScpEnabled", DbType.Boolean, site.ScpEnabled)
                        .WithSqlParam("Description", DbType.String, site.Description)
                        .WithSqlParam("Address", DbType.String, site.Address)
                        .WithSqlParam("IP", DbType.String, site.IP)
                        .WithSqlParam("PortNr", DbType.Int32, site.PortNr)
                        .WithSqlParam("TimeZoneID", DbType.Int32, site.TimeZoneID)
                        .WithSqlParam("DSTAdjust", DbType.Int32, site.DSTAdjust)
                        .WithSqlParam("GroupOperation", DbType.Boolean, site.GroupOperation)
                        .WithSqlParam("Disabled", DbType.Boolean, site.Disabled)
                        .WithSqlParam("LastDataUpdate", DbType.Int32, site.LastDataUpdate)
                        .WithSqlParam("SaveCardsList", DbType.Boolean, site.SaveCardsList)
                        .WithSqlParam("MacAddress", DbType.String, site.MacAddress)
                        .WithSqlParam("EncryptionKey", DbType.String, site.EncryptionKey)
                        .WithSqlParam("BackupBatteryTest", DbType.Boolean, site.BackupBatteryTest)
                        .WithSqlParam("BackupBatteryTestDay", DbType.Int32, site.BackupBatteryTestDay)
                        .WithSqlParam("BackupBatteryTestTime", DbType.DateTime, site.BackupBatteryTestTime);

                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                    // The output value can only be read after ExecuteNonQueryAsync has completed,
                    // which is why the await comes first.
                    var Id = command.SqlDbCommand.Parameters["@ID"].Value;
                    if (Id != null)
                        site.ID = (int)Id;
                    var newId = site.ToJson();

                    Kernel.WebServer?.Loggers.LogApplication.Debug($"DCDSites_Add @{newId}");
                    return site;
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

        /// <summary>
        /// Deletes one site by its key. The log line is written only after the procedure runs
        /// without throwing.
        /// </summary>
        public void DCDSites_Delete(int ID)
        {
            IUltraDbCommand? command = null;
            try
            {
                ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    // Only the ID parameter is sent. Which rows go with the site, such as its
                    // events, is decided by the procedure.
                    command ??= this.LoadStoredProc("DCDSites_Delete")
                        .WithSqlParam("ID", DbType.Int32, ID);

                    command.ExecuteNonQuery();
                    logger.LogDebug($"DCDSites_Delete @ID={ID}");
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
        /// Async counterpart of DCDSites_Delete. It forwards the token to both the helper and the
        /// execute call.
        /// </summary>
        public async Task DCDSites_DeleteAsync(int ID, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    command ??= this.LoadStoredProc("DCDSites_Delete")
                        .WithSqlParam("ID", DbType.Int32, ID);

                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                    logger.LogDebug($"DCDSites_Delete @ID={ID}");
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

        /// <summary>
        /// Lists sites filtered by ID, OperatorID, both, or neither, passing null for each filter
        /// that is left out.
        /// </summary>
        public IList<DCDSite> DCDSites_GetList(int? ID = null, int? OperatorID = null)
        {
            IList<DCDSite>? result = null;
            IUltraDbCommand? command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    command ??= this.LoadStoredProc("DCDSites_GetList")
                        .WithSqlParam("ID", DbType.Int32, ID)
                        .WithSqlParam("OperatorID", DbType.Int32, OperatorID);

                    command.ExecuteStoredProc(h =>
                    {
                        // Unlike the site event lists, no row callback is given, so every property
                        // comes from ReadToList's own mapping.
                        result = h.ReadToList<DCDSite>();
                    }, CommandBehavior.SingleResult);

                    // The list is logged before trimming, so the logged MacAddress and
                    // EncryptionKey values still carry any trailing padding the database returned.
                    logger.LogDebug($"DCDSites_GetList @ID={ID}, @OperatorID={OperatorID}" + Environment.NewLine + result?.ToJson());
                    // Each site is handled by exactly one iteration and only its own fields are
                    // written, so the parallel loop shares no state between items. For example, a
                    // MacAddress read as "AA-BB-CC  " is stored as "AA-BB-CC".
                    Parallel.ForEach(result, x =>
                    {
                        x.MacAddress = x.MacAddress.Trim();
                        x.EncryptionKey = x.EncryptionKey.Trim();
                    });

                    // The ?? keeps the return type non-null when the reader callback set no list,
                    // matching the other list methods.
                    return result ?? new List<DCDSite>();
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
    }
    #endregion Partial -> Sites
}
