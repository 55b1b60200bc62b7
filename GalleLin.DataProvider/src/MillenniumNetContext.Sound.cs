/*
 * Adds alarm-sound operations to the partial database context, each a thin wrapper around one
 * stored procedure, in a synchronous and an asynchronous form. Every method takes the same path:
 * it builds the command inside a delegate handed to ExecutionExceptionHelper, binds the
 * parameters, executes, logs at debug level and returns the result. Any exception is rethrown
 * through ParseException together with the command, and the command is disposed in finally whether
 * or not the call succeeded. The methods share only the context itself and its logger, and no
 * order of calls between them is required.
 */
using System.Collections.Generic;
using System.Data;
using System.Threading;
using System.Threading.Tasks;
using GalleLin.DataProvider;
using GalleLin.DataProvider.Extensions;
using GalleLin.DataProvider.Interfaces;
using GalleLin.DataProvider.Models.MillenniumNet;
using GalleLin.Common.Interfaces;
using GalleLin.Common;
using Microsoft.EntityFrameworkCore;
using System;

namespace GalleLin.DataProvider
{
    public partial class MillenniumNetContext : DbContext, IMillenniumNet, ICustomerDatabase, ICommonDb, IGetDbConnection
    {
        /// <summary>
        /// Reads alarm sounds through AlarmSounds_GetList, passing ID as a nullable Int32
        /// parameter. The result and command are held outside the delegate so that the delegate can
        /// set them and the catch and finally blocks can reach them.
        /// </summary>
        public IList<AlarmSound> AlarmSounds_GetList(int? ID = null)
        {
            IList<AlarmSound> result = null;
            IUltraDbCommand command = null;
            try
            {
                // The delegate's return value becomes the method's return value.
                return ExecutionExceptionHelper.ExecuteCode(this, delegate
                {
                    // If the delegate runs more than once, the command built on the first run is
                    // reused instead of being loaded and bound again.
                    command = (command ?? this.LoadStoredProc("AlarmSounds_GetList").WithSqlParam("ID", DbType.Int32, ID, null, false));
                    command.ExecuteStoredProc(delegate (EFExtensions.SprocResults h)
                    {
                        result = h.ReadToList<AlarmSound>(null, int.MaxValue);
                    }, CommandBehavior.SingleResult);
                    // The log line serializes the whole list, so its size grows with the number of
                    // rows read.
                    logger.LogDebug($"AlarmSounds_GetList @ID={ID}{Environment.NewLine}{ result?.ToJson()}", Array.Empty<object>());
                    // Callers never get null: when no result was assigned, an empty list is
                    // returned instead.
                    return result ?? new List<AlarmSound>();
                });
            }
            catch (Exception e)
            {
                // The command can still be null here if LoadStoredProc or parameter binding threw
                // before the assignment.
                throw ExecutionExceptionHelper.ParseException(command, e, logger);
            }
            finally
            {
                // Runs on success and on failure, so the command is released even when
                // ParseException rethrows.
                command?.Dispose();
            }
        }

        /// <summary>
        /// Asynchronous twin of AlarmSounds_GetList with the same parameters, logging and
        /// empty-list fallback; ct is handed to ExecuteCodeAsync.
        /// </summary>
        public async Task<IList<AlarmSound>> AlarmSounds_GetListAsync(int? ID = null, CancellationToken ct = default)
        {
            IList<AlarmSound> result = null;
            IUltraDbCommand command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync(this, async delegate
                {
                    command = (command ?? this.LoadStoredProc("AlarmSounds_GetList").WithSqlParam("ID", DbType.Int32, ID, null, false));
                    // ExecuteStoredProc is synchronous, so it is run on a thread-pool thread via
                    // Task.Run to keep the caller from blocking.
                    await Task.Run(() => command.ExecuteStoredProc(delegate (EFExtensions.SprocResults h)
                    {
                        result = h.ReadToList<AlarmSound>(null, int.MaxValue);
                    }, CommandBehavior.SingleResult)).ConfigureAwait(false);
                    logger.LogDebug($"AlarmSounds_GetList @ID={ID}{Environment.NewLine}{result?.ToJson()}", Array.Empty<object>());
                    return result ?? new List<AlarmSound>();
                }, ct).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                throw ExecutionExceptionHelper.ParseException(command, e, logger);
            }
            finally
            {
                // Disposal is awaited inside finally, so the returned task completes only after
                // the command is released.
                if (command != null)
                {
                    await command.DisposeAsync().ConfigureAwait(false);
                }
            }
        }

        /// <summary>
        /// Calls AlarmSounds_Recreate with the sound's ID and Name and writes the returned scalar
        /// into Revision. The same object that was passed in is returned, changed in place.
        /// </summary>
        public AlarmSound AlarmSounds_Recreate(AlarmSound alarmSound)
        {
            IUltraDbCommand command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode(this, delegate
                {
                    command = (command ?? this.LoadStoredProc("AlarmSounds_Recreate").WithSqlParam("ID", DbType.Int32, alarmSound.ID, null, false).WithSqlParam("Name", DbType.String, alarmSound.Name, delegate (IDbDataParameter p)
                    {
                        // Name is bound as a String parameter with its size fixed at 150.
                        p.Size = 150;
                    }, false));
                    // The direct cast unboxes the scalar, so it succeeds only when the procedure
                    // returns a boxed int; a null scalar throws NullReferenceException and a value
                    // of another type throws InvalidCastException.
                    alarmSound.Revision = (int)command.ExecuteScalar();
                    logger.LogDebug("AlarmSounds_Recreate " + alarmSound.ToJson(), Array.Empty<object>());
                    return alarmSound;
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
        /// Asynchronous twin of AlarmSounds_Recreate; the passed object's Revision is set from the
        /// scalar before the same object is returned.
        /// </summary>
        public async Task<AlarmSound> AlarmSounds_RecreateAsync(AlarmSound alarmSound, CancellationToken ct = default)
        {
            IUltraDbCommand command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync(this, async delegate
                {
                    command = (command ?? this.LoadStoredProc("AlarmSounds_Recreate").WithSqlParam("ID", DbType.Int32, alarmSound.ID, null, false).WithSqlParam("Name", DbType.String, alarmSound.Name, delegate (IDbDataParameter p)
                    {
                        p.Size = 150;
                    }, false));
                    // ct reaches both the scalar execution and ExecuteCodeAsync, and the same
                    // unboxing rule as in the synchronous version applies.
                    alarmSound.Revision = (int)await command.ExecuteScalarAsync(ct).ConfigureAwait(false);
                    logger.LogDebug("AlarmSounds_Recreate " + alarmSound.ToJson(), Array.Empty<object>());
                    return alarmSound;
                }, ct).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                throw ExecutionExceptionHelper.ParseException(command, e, logger);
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
        /// Sends the sound's ID and Name to AlarmSounds_Update and returns nothing; the passed
        /// object is left unchanged.
        /// </summary>
        public void AlarmSounds_Update(AlarmSound alarmSound)
        {
            IUltraDbCommand command = null;
            try
            {
                ExecutionExceptionHelper.ExecuteCode(this, delegate
                {
                    command = (command ?? this.LoadStoredProc("AlarmSounds_Update").WithSqlParam("ID", DbType.Int32, alarmSound.ID, null, false).WithSqlParam("Name", DbType.String, alarmSound.Name, delegate (IDbDataParameter p)
                    {
                        p.Size = 150;
                    }, false));
                    // Any result set or row count from the procedure is discarded.
                    command.ExecuteNonQuery();
                    logger.LogDebug("AlarmSounds_Update " + alarmSound.ToJson(), Array.Empty<object>());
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
        /// Asynchronous twin of AlarmSounds_Update; ct is passed to ExecuteNonQueryAsync and to
        /// ExecuteCodeAsync.
        /// </summary>
        public async Task AlarmSounds_UpdateAsync(AlarmSound alarmSound, CancellationToken ct = default)
        {
            IUltraDbCommand command = null;
            try
            {
                await ExecutionExceptionHelper.ExecuteCodeAsync(this, async delegate
                {
                    command = (command ?? this.LoadStoredProc("AlarmSounds_Update").WithSqlParam("ID", DbType.Int32, alarmSound.ID, null, false).WithSqlParam("Name", DbType.String, alarmSound.Name, delegate (IDbDataParameter p)
                    {
                        p.Size = 150;
                    }, false));
                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                    logger.LogDebug("AlarmSounds_Update " + alarmSound.ToJson(), Array.Empty<object>());
                }, ct).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                throw ExecutionExceptionHelper.ParseException(command, e, logger);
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
        /// Calls AlarmSounds_ValidateName with Name and an optional ID and turns the scalar it
        /// returns into a bool.
        /// </summary>
        public bool AlarmSounds_ValidateName(string Name, int? ID = null)
        {
            IUltraDbCommand command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode(this, delegate
                {
                    command = (command ?? this.LoadStoredProc("AlarmSounds_ValidateName").WithSqlParam("ID", DbType.Int32, ID, null, false).WithSqlParam("Name", DbType.String, Name, delegate (IDbDataParameter p)
                    {
                        p.Size = 150;
                    }, false));
                    // Only a scalar equal to 1 yields true. A null scalar converts to 0, so it
                    // gives false, and any other number, such as 0 or 2, also gives false.
                    bool flag = 1 == Convert.ToInt32(command.ExecuteScalar());
                    logger.LogDebug($"AccessLevels_ValidateName @Name={Name} @ID={ID} {flag}", Array.Empty<object>());
                    return flag;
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
        /// Asynchronous twin of AlarmSounds_ValidateName with the same parameters and the same rule
        /// for turning the scalar into a bool.
        /// </summary>
        public async Task<bool> AlarmSounds_ValidateNameAsync(string Name, int? ID = null, CancellationToken ct = default)
        {
            IUltraDbCommand command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync(this, async delegate
                {
                    command = (command ?? this.LoadStoredProc("AlarmSounds_ValidateName").WithSqlParam("ID", DbType.Int32, ID, null, false).WithSqlParam("Name", DbType.String, Name, delegate (IDbDataParameter p)
                    {
                        p.Size = 150;
                    }, false));
                    bool flag;
                    object value = await command.ExecuteScalarAsync(ct).ConfigureAwait(false);
                    // Same conversion as the synchronous version: 1 gives true, while null or any
                    // other number gives false.
                    flag = (1 == Convert.ToInt32(value));
                    logger.LogDebug($"AccessLevels_ValidateName @Name={Name} @ID={ID} {flag}", Array.Empty<object>());
                    return flag;
                }, ct).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                throw ExecutionExceptionHelper.ParseException(command, e, logger);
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
