/*
 * Wraps the stored procedures that update a CCTV camera, check a camera name, and add or delete
 * face-recognition camera entries, each in a blocking and an awaitable form. Every method follows
 * one pattern: build the command lazily inside ExecuteCode or ExecuteCodeAsync, run it, and write
 * a debug log line only after it succeeds. On any exception, the method throws whatever
 * ExecutionExceptionHelper.ParseException returns, passing it the command and the logger. The
 * finally block disposes the command whether the call succeeded or failed.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Diagnostics;
using Npgsql;
using Npgsql.EntityFrameworkCore.PostgreSQL;
using System;
using System.Data;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.DataProvider.Extensions;
using GalleLin.DataProvider.Interfaces;
using GalleLin.DataProvider.Models.MillenniumNet;
using GalleLin.DataProvider.Tables.Millennium;

namespace GalleLin.DataProvider
{
    public partial class MillenniumNetContext : DbContext, IMillenniumNet, ICustomerDatabase
    {

        public void CCTVCameras_Update(CCTVCamera camera)
        {
            // Declared outside the try so that catch and finally can reach it; it is still null if
            // LoadStoredProc or a WithSqlParam call throws, so ParseException may receive null and
            // disposal is skipped.
            IUltraDbCommand command = null;
            try
            {
                this.ExecuteCode(() =>
                {
                    // The ??= means that if the delegate is invoked again, the command built first
                    // is reused rather than rebuilt. Name and Description are sized at 150.
                    // DoorObjectTypeID is sent as its value cast to int but declared Int16, for
                    // example 3 becomes a boxed int 3; when it has no value, null is passed.
                    command ??= this.LoadStoredProc("CCTVCameras_Update")
                        .WithSqlParam("ID", DbType.Int32, camera.ID)
                        .WithSqlParam("Name", DbType.String, camera.Name, param => param.Size = 150)
                        .WithSqlParam("Description", DbType.String, camera.Description, param => param.Size = 150)
                        .WithSqlParam("TenantID", DbType.Int32, camera.TenantID)
                        .WithSqlParam("Extra", DbType.String, camera.Extra)
                        .WithSqlParam("DoorID", DbType.Int32, camera.DoorID)
                        .WithSqlParam("DoorObjectTypeID", DbType.Int16, camera.DoorObjectTypeID.HasValue ? (int)camera.DoorObjectTypeID : null);

                    command.ExecuteNonQuery();
                    // Serializes the whole camera with ToJson, but only after ExecuteNonQuery has
                    // returned without throwing.
                    logger.LogDebug($"CCTVCameras_Update {camera.ToJson()}");
                });
            }
            catch (Exception e)
            {
                // The exception thrown here is the one ParseException returns, which may not be
                // the original e.
                throw ExecutionExceptionHelper.ParseException(command, e, logger);
            }
            finally
            {
                // Runs on success and on failure, so the command built inside the delegate is
                // always released once this method exits.
                command?.Dispose();
            }
        }

        /// <summary>
        /// Same parameters and procedure as CCTVCameras_Update; ct is passed both to
        /// ExecuteCodeAsync and to the command execution.
        /// </summary>
        public async Task CCTVCameras_UpdateAsync(CCTVCamera camera, CancellationToken ct = default)
        {
            IUltraDbCommand command = null;
            try
            {
                await this.ExecuteCodeAsync(async () =>
                {
                    command ??= this.LoadStoredProc("CCTVCameras_Update")
                        .WithSqlParam("ID", DbType.Int32, camera.ID)
                        .WithSqlParam("Name", DbType.String, camera.Name, param => param.Size = 150)
                        .WithSqlParam("Description", DbType.String, camera.Description, param => param.Size = 150)
                        .WithSqlParam("TenantID", DbType.Int32, camera.TenantID)
                        .WithSqlParam("Extra", DbType.String, camera.Extra)
                        .WithSqlParam("DoorID", DbType.Int32, camera.DoorID)
                        .WithSqlParam("DoorObjectTypeID", DbType.Int16, camera.DoorObjectTypeID.HasValue ? (int)camera.DoorObjectTypeID : null);

                    // ConfigureAwait(false) lets the rest of the delegate, including the log call,
                    // run without the captured synchronization context.
                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);

                    logger.LogDebug($"CCTVCameras_Update {camera.ToJson()}");
                }, ct).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                throw ExecutionExceptionHelper.ParseException(command, e, logger);
            }
            finally
            {
                // The finally block awaits disposal, so the method's task completes only after the
                // command is released.
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Returns true only when the procedure's scalar converts to exactly 1. For example, 1
        /// gives true, while 0 or 2 gives false. A null reference converts to 0 and gives false.
        /// DBNull makes Convert.ToInt32 throw, which reaches the catch block.
        /// </summary>
        public bool CCTVCameras_ValidateName(string Name, int? ID = null)
        {
            IUltraDbCommand command = null;
            try
            {
                return this.ExecuteCode(() =>
                {
                    // ID is optional and goes to the procedure as a nullable Int32. Name is sized
                    // at 150, the same as in CCTVCameras_Update.
                    command ??= this.LoadStoredProc("CCTVCameras_ValidateName")
                        .WithSqlParam("ID", DbType.Int32, ID)
                        .WithSqlParam("Name", DbType.String, Name, param => param.Size = 150);

                    // The result is computed and logged inside the delegate, and ExecuteCode hands
                    // it back as this method's return value.
                    var ret = Convert.ToInt32(command.ExecuteScalar()) == 1;
                    logger.LogDebug($"CCTVCameras_ValidateName @Name={Name} @ID={ID} {ret}");
                    return ret;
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
        /// Async counterpart of CCTVCameras_ValidateName with the same rule that only a scalar
        /// equal to 1 yields true.
        /// </summary>
        public async Task<bool> CCTVCameras_ValidateNameAsync(string Name, int? ID = null, CancellationToken ct = default)
        {
            IUltraDbCommand command = null;
            try
            {
                return await this.ExecuteCodeAsync(async () =>
                {
                    command ??= this.LoadStoredProc("CCTVCameras_ValidateName")
                        .WithSqlParam("ID", DbType.Int32, ID)
                        .WithSqlParam("Name", DbType.String, Name, param => param.Size = 150);
                    // The scalar is awaited with ct before conversion, so a cancellation surfaces
                    // as an exception and goes through ParseException.
                    var ret = Convert.ToInt32(await command.ExecuteScalarAsync(ct).ConfigureAwait(false)) == 1;

                    logger.LogDebug($"CCTVCameras_ValidateName @Name={Name} @ID={ID} {ret}");
                    return ret;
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

        // ---  CCTVFaceRecCameras  ---  //
        public void CCTVFaceRecCameras_Add(int CameraID)
        {
            // Same lifetime rule as above: the command stays null until the stored procedure and
            // its CameraID parameter are built.
            IUltraDbCommand command = null;
            try
            {
                this.ExecuteCode(() =>
                {
                    // CameraID is the only parameter, sent as Int32. The method returns nothing,
                    // so any result from the procedure is ignored.
                    command ??= this.LoadStoredProc("CCTVFaceRecCameras_Add")
                        .WithSqlParam("CameraID", DbType.Int32, CameraID);

                    command.ExecuteNonQuery();
                    logger.LogDebug($"CCTVFaceRecCameras_Add {CameraID}");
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

        public async Task CCTVFaceRecCameras_AddAsync(int CameraID, CancellationToken ct = default)
        {
            IUltraDbCommand command = null;
            try
            {
                await this.ExecuteCodeAsync(async () =>
                {
                    command ??= this.LoadStoredProc("CCTVFaceRecCameras_Add")
                        .WithSqlParam("CameraID", DbType.Int32, CameraID);

                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                    // The log label carries the Async suffix, unlike the synchronous version, so
                    // the two paths can be told apart in debug output.
                    logger.LogDebug($"CCTVFaceRecCameras_AddAsync {CameraID}");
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
        /// Sends only OperatorID as Int32 to CCTVFaceRecCameras_Delete and returns nothing; which
        /// rows are removed is decided by the procedure.
        /// </summary>
        public void CCTVFaceRecCameras_Delete(int OperatorID)
        {
            IUltraDbCommand command = null;
            try
            {
                this.ExecuteCode(() =>
                {
                    // Built lazily for the same reason as in the other methods: catch and finally
                    // see whatever command exists when a failure occurs.
                    command ??= this.LoadStoredProc("CCTVFaceRecCameras_Delete")
                        .WithSqlParam("OperatorID", DbType.Int32, OperatorID);

                    command.ExecuteNonQuery();
                    logger.LogDebug($"CCTVFaceRecCameras_Delete {OperatorID}");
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
        /// Async counterpart of CCTVFaceRecCameras_Delete; ct flows to both ExecuteCodeAsync and
        /// ExecuteNonQueryAsync.
        /// </summary>
        public async Task CCTVFaceRecCameras_DeleteAsync(int OperatorID, CancellationToken ct = default)
        {
            IUltraDbCommand command = null;
            try
            {
                await this.ExecuteCodeAsync(async () =>
                {
                    command ??= this.LoadStoredProc("CCTVFaceRecCameras_Delete")
                        .WithSqlParam("OperatorID", DbType.Int32, OperatorID);

                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                    logger.LogDebug($"CCTVFaceRecCameras_DeleteAsync {OperatorID}");
                }, ct).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                throw ExecutionExceptionHelper.ParseException(command, e, logger);
            }
            finally
            {
                // Disposal is awaited here as in the other async methods, even when the delete
                // threw or was cancelled.
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }
    }
}
