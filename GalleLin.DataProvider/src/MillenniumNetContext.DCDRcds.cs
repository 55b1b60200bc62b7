/*
 * Reads, adds, updates and deletes DCD records through the DCDRcds_Add, DCDRcds_Delete,
 * DCDRcds_GetList and DCDRcds_Update stored procedures, with a sync and an async form of delete,
 * list and update. Each method builds its command inside a delegate handed to
 * ExecutionExceptionHelper.ExecuteCode or ExecuteCodeAsync. It disposes that command in finally
 * and rethrows any failure as the exception ParseException builds from the command and the
 * original error. The model's ControllerID is sent and read as SiteID.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlTypes;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.DataProvider.Extensions;

namespace GalleLin.DataProvider
{
    public partial class MillenniumNetContext
    {
        #region DCDRcds
        /// <summary>
        /// Inserts the record and writes the scalar returned by DCDRcds_Add into rcd.ID, so the
        /// caller's own instance comes back carrying the new key.
        /// </summary>
        public async Task<Models.MillenniumNet.DCDRcd> DCDRcds_AddAsync(Models.MillenniumNet.DCDRcd rcd, CancellationToken ct = default)
        {
            // Declared outside try so catch can hand ParseException the command and finally can
            // dispose it; it stays null if the failure happens before the command is built.
            Interfaces.IUltraDbCommand cmd = null!;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    // The ??= means that if the delegate is invoked again, the command already
                    // built is reused rather than rebuilt. Name and Description are sized to 150
                    // characters, and Address goes as a single byte.
                    cmd ??= this
                        .LoadStoredProc("DCDRcds_Add")
                        .WithSqlParam("Name", DbType.String, rcd.Name, p => p.Size = 150)
                        .WithSqlParam("Description", DbType.String, rcd.Description, p => p.Size = 150)
                        .WithSqlParam("SiteID", DbType.Int32, rcd.ControllerID)
                        .WithSqlParam("Address", DbType.Byte, rcd.Address);

                    // The scalar is unboxed straight to int, so the procedure's first returned
                    // value must be a non-null int; anything else throws here and is routed
                    // through ParseException.
                    rcd.ID = (int)await cmd.ExecuteScalarAsync(ct).ConfigureAwait(false)!;
                    logger.LogDebug("DCDRcds_Add " + rcd.ToJson());
                    return rcd;
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                // Throws the exception that ParseException returns, not the original one.
                throw ExecutionExceptionHelper.ParseException(cmd, ex, logger);
            }
            finally { if (cmd is not null) await cmd.DisposeAsync().ConfigureAwait(false); }
        }

        /// <summary>
        /// Synchronous delete of one record by ID; nothing is returned, so a missing ID is not
        /// reported by this method itself.
        /// </summary>
        public void DCDRcds_Delete(int ID)
        {
            Interfaces.IUltraDbCommand cmd = null!;
            try
            {
                ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    cmd ??= this
                        .LoadStoredProc("DCDRcds_Delete")
                        .WithSqlParam("ID", DbType.Int32, ID);

                    cmd.ExecuteNonQuery();
                    logger.LogDebug($"DCDRcds_Delete @ID={ID}");
                });
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(cmd, ex, logger);
            }
            finally { cmd?.Dispose(); }
        }
        /// <summary>
        /// Asynchronous twin of DCDRcds_Delete; ct is passed both to the helper and to the command
        /// execution.
        /// </summary>
        public async Task DCDRcds_DeleteAsync(int ID, CancellationToken ct = default)
        {
            Interfaces.IUltraDbCommand cmd = null!;
            try
            {
                await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    cmd ??= this
                        .LoadStoredProc("DCDRcds_Delete")
                        .WithSqlParam("ID", DbType.Int32, ID);

                    await cmd.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                    logger.LogDebug($"DCDRcds_Delete @ID={ID}");
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(cmd, ex, logger);
            }
            finally { if (cmd is not null) await cmd.DisposeAsync().ConfigureAwait(false); }
        }

        /// <summary>
        /// Lists records, passing each optional filter to the procedure as a parameter even when it
        /// is null. ControllerID is sent as SiteID.
        /// </summary>
        public IList<Models.MillenniumNet.DCDRcd> DCDRcds_GetList(int? ID = null, int? OperatorID = null, int? ControllerID = null)
        {
            // Set inside the reader callback; it stays null if the callback never assigns it,
            // which the return below turns into an empty list.
            IList<Models.MillenniumNet.DCDRcd>? result = null;
            Interfaces.IUltraDbCommand cmd = null!;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    cmd ??= this
                        .LoadStoredProc("DCDRcds_GetList")
                        .WithSqlParam("ID", DbType.Int32, ID)
                        .WithSqlParam("OperatorID", DbType.Int32, OperatorID)
                        .WithSqlParam("SiteID", DbType.Int32, ControllerID);
                    // SingleResult tells the reader only the first result set is wanted.
                    cmd.ExecuteStoredProc((h) =>
                    {
                        // ReadToList builds one model per row; the extra callback runs per row to
                        // fill fields the generic mapping does not cover.
                        result = h.ReadToList<Models.MillenniumNet.DCDRcd>((o, r) =>
                        {
                            // The SiteID column is copied into ControllerID by hand; the cast
                            // needs a non-null int in every row, or the read fails.
                            o.ControllerID = (int)r["SiteID"];
                        });
                    }, CommandBehavior.SingleResult);

                    // Logs the filters and the rows as JSON; with a null result the JSON part is
                    // empty.
                    logger.LogDebug($"DCDRcds_GetList @ID={ID}, @OperatorID={OperatorID}, @SiteID={ControllerID}{Environment.NewLine}{result?.ToJson()}");
                    // Callers get an empty list, never null, when nothing was read.
                    return result ?? new List<Models.MillenniumNet.DCDRcd>();
                });
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(cmd, ex, logger);
            }
            finally { cmd?.Dispose(); }
        }
        /// <summary>
        /// Async form of DCDRcds_GetList with the same parameters, mapping and empty-list fallback.
        /// </summary>
        public async Task<IList<Models.MillenniumNet.DCDRcd>> DCDRcds_GetListAsync(int? ID = null, int? OperatorID = null, int? ControllerID = null, CancellationToken ct = default)
        {
            IList<Models.MillenniumNet.DCDRcd>? result = null;
            Interfaces.IUltraDbCommand cmd = null!;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    cmd ??= this
                        .LoadStoredProc("DCDRcds_GetList")
                        .WithSqlParam("ID", DbType.Int32, ID)
                        .WithSqlParam("OperatorID", DbType.Int32, OperatorID)
                        .WithSqlParam("SiteID", DbType.Int32, ControllerID);
                    await cmd.ExecuteStoredProcAsync((h) =>
                    {
                        result = h.ReadToList<Models.MillenniumNet.DCDRcd>((o, r) =>
                        {
                            o.ControllerID = (int)r["SiteID"];
                        });
                    }, CommandBehavior.SingleResult).ConfigureAwait(false);

                    logger.LogDebug($"DCDRcds_GetList @ID={ID}, @OperatorID={OperatorID}, @SiteID={ControllerID}{Environment.NewLine}{result?.ToJson()}");
                    return result ?? new List<Models.MillenniumNet.DCDRcd>();
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(cmd, ex, logger);
            }
            finally { if (cmd is not null) await cmd.DisposeAsync().ConfigureAwait(false); }
        }

        /// <summary>
        /// Sends every field, ID included, to DCDRcds_Update; the record to change is chosen by
        /// rcd.ID.
        /// </summary>
        public void DCDRcds_Update(Models.MillenniumNet.DCDRcd rcd)
        {
            Interfaces.IUltraDbCommand cmd = null!;
            try
            {
                // Same field sizes and SiteID mapping as in DCDRcds_AddAsync, so the two parameter
                // lists must be kept in step.
                ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    cmd ??= this
                        .LoadStoredProc("DCDRcds_Update")
                        .WithSqlParam("ID", DbType.Int32, rcd.ID)
                        .WithSqlParam("Name", DbType.String, rcd.Name, p => p.Size = 150)
                        .WithSqlParam("Description", DbType.String, rcd.Description, p => p.Size = 150)
                        .WithSqlParam("SiteID", DbType.Int32, rcd.ControllerID)
                        .WithSqlParam("Address", DbType.Byte, rcd.Address);

                    cmd.ExecuteNonQuery();
                    logger.LogDebug("DCDRcds_Update " + rcd.ToJson());
                });
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(cmd, ex, logger);
            }
            finally { cmd?.Dispose(); }
        }
        /// <summary>
        /// Asynchronous twin of DCDRcds_Update.
        /// </summary>
        public async Task DCDRcds_UpdateAsync(Models.MillenniumNet.DCDRcd rcd, CancellationToken ct = default)
        {
            Interfaces.IUltraDbCommand cmd = null!;
            try
            {
                await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    cmd ??= this
                        .LoadStoredProc("DCDRcds_Update")
                        .WithSqlParam("ID", DbType.Int32, rcd.ID)
                        .WithSqlParam("Name", DbType.String, rcd.Name, p => p.Size = 150)
                        .WithSqlParam("Description", DbType.String, rcd.Description, p => p.Size = 150)
                        .WithSqlParam("SiteID", DbType.Int32, rcd.ControllerID)
                        .WithSqlParam("Address", DbType.Byte, rcd.Address);

                    // The record is logged only after this call completes, so a failed update
                    // leaves no debug entry.
                    await cmd.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                    logger.LogDebug("DCDRcds_Update " + rcd.ToJson());
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(cmd, ex, logger);
            }
            finally { if (cmd is not null) await cmd.DisposeAsync().ConfigureAwait(false); }
        }
        #endregion DCDRcds
    }
}
