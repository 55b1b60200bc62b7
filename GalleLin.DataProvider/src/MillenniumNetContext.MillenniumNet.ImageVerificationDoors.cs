/*
 * Adds and removes image verification door records through the ImageVerificationDoors_Add and
 * ImageVerificationDoors_Delete stored procedures, each in a sync and an async form. Every method
 * builds its command inside ExecutionExceptionHelper, keeps it in a variable outside try so
 * failures go through ParseException with that command, and disposes it in finally.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Threading;
using System.Threading.Tasks;
using GalleLin.Common;
using GalleLin.DataProvider.Extensions;
using GalleLin.DataProvider.Interfaces;
using GalleLin.DataProvider.Interfaces.MillenniumNet;
using GalleLin.DataProvider.Models.MillenniumNet;

namespace GalleLin.DataProvider
{
    public partial class MillenniumNetContext : IImageVerificationDoors
    {
        /// <summary>
        /// Passes the door's DoorID, ReaderId and OperatorID to the procedure and returns nothing;
        /// door must not be null, since its properties are read while the command is built.
        /// </summary>
        public void ImageVerificationDoors_Add(ImageVerificationDoor door)
        {
            IUltraDbCommand command = null;
            try
            {
                ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    // The parameter names are spelled DoorId, ReaderId and OperatorId here, while
                    // the Delete procedure takes OperatorID.
                    command ??= this.LoadStoredProc("ImageVerificationDoors_Add")
                    .WithSqlParam("DoorId", DbType.Int32, door.DoorID)
                    .WithSqlParam("ReaderId", DbType.Int32, door.ReaderId)
                    .WithSqlParam("OperatorId", DbType.Int32, door.OperatorID);

                    command.ExecuteStoredProc();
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
        /// Async form of ImageVerificationDoors_Add with the same three parameters.
        /// </summary>
        public async Task ImageVerificationDoors_AddAsync(ImageVerificationDoor door, CancellationToken ct = default)
        {
            IUltraDbCommand command = null;
            try
            {
                await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    command ??= this.LoadStoredProc("ImageVerificationDoors_Add")
                    .WithSqlParam("DoorId", DbType.Int32, door.DoorID)
                    .WithSqlParam("ReaderId", DbType.Int32, door.ReaderId)
                    .WithSqlParam("OperatorId", DbType.Int32, door.OperatorID);

                    await command.ExecuteStoredProcAsync();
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
        /// Deletes by OperatorID alone, so which rows go is whatever the procedure matches on that
        /// operator; the debug line is logged only after ExecuteNonQuery returns.
        /// </summary>
        public void ImageVerificationDoors_Delete(int OperatorID)
        {
            IUltraDbCommand command = null;
            try
            {
                ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    command ??= this.LoadStoredProc("ImageVerificationDoors_Delete")
                    .WithSqlParam("OperatorID", DbType.Int32, OperatorID);
                    // Runs as a non-query rather than through ExecuteStoredProc as Add does; any
                    // value it returns is discarded.
                    command.ExecuteNonQuery();
                    logger.LogDebug($"ImageVerificationDoors_Delete @OperatorID={OperatorID}");
                });
            }
            catch (Exception e)
            {
                throw ExecutionExceptionHelper.ParseException(command, e, logger);
            }
            finally
            {
                // Disposed whether or not the delete threw; the ?. skips it when building the
                // command failed.
                command?.Dispose();

            }
        }

        /// <summary>
        /// Async form of ImageVerificationDoors_Delete; ct is passed to ExecuteNonQueryAsync as
        /// well as to the helper.
        /// </summary>
        public async Task ImageVerificationDoors_DeleteAsync(int OperatorID, CancellationToken ct = default)
        {
            IUltraDbCommand command = null;
            try
            {
                await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    command ??= this.LoadStoredProc("ImageVerificationDoors_Delete")
                    .WithSqlParam("OperatorID", DbType.Int32, OperatorID);
                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                    logger.LogDebug($"ImageVerificationDoors_Delete @OperatorID={OperatorID}");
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
    }
}
