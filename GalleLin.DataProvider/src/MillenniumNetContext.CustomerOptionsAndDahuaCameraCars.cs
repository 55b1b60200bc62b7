/*
 * Wraps stored procedures that update a customer option, add or delete a camera's vehicle records,
 * list those records, and fetch the cars held for a door's hardware. Each method declares its
 * command outside a delegate that it hands to ExecutionExceptionHelper, builds the command only
 * when none exists yet, runs it, and logs the call at debug level. Any exception is passed with
 * the command to ParseException and whatever that returns is thrown, while finally disposes the
 * command. Synchronous and asynchronous variants call the same procedures with the same
 * parameters.
 */
using System.Data;
using Microsoft.EntityFrameworkCore;
using GalleLin.DataProvider.Extensions;
using GalleLin.DataProvider.Models.MillenniumNet;
using GalleLin.Common;
using GalleLin.DataProvider.Interfaces;
using GalleLin.DataProvider.Interfaces.MillenniumNet;
using CustomerOption = GalleLin.DataProvider.Models.MillenniumNet.CustomerOption;

namespace GalleLin.DataProvider
{
    public partial class MillenniumNetContext
    {
        /// <summary>
        /// Writes one option's Value under its Name through CustomerOptions_Update and returns
        /// nothing once the write is done.
        /// </summary>
        public async Task CustomerOptions_UpdateAsync(CustomerOption setting, CancellationToken ct = default)
        {
            // A null Value ends the method before any command is built, so this method never sends
            // a NULL value to the database.
            if (setting.Value == null)
            {
                return;
            }

            IUltraDbCommand? command = null;
            try
            {
                await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                 {
                     // The ??= means that if the delegate runs more than once, the first command
                     // is reused instead of built again. Name is sent as its ToString text with
                     // size 50.
                     command ??= this.LoadStoredProc("CustomerOptions_Update")
                     .WithSqlParam("Name", DbType.String, setting.Name.ToString(), p => p.Size = 50)
                     .WithSqlParam("Value", DbType.String, setting.Value, null, true);

                     _ = await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);

                     // The JSON text of the whole setting is concatenated before LogDebug is
                     // called, so it is built on every call whatever the log level.
                     logger.LogDebug("CustomerOptions_Update " + setting.ToJson());
                 }, ct).ConfigureAwait(false);

            }
            catch (Exception e) { throw ExecutionExceptionHelper.ParseException(command!, e, logger); }
            finally
            {
                // Disposal is awaited here, while the other methods in this class call the
                // synchronous Dispose.
                if (command != null)
                {
                    await command.DisposeAsync().ConfigureAwait(false);
                }
            }
        }

        /// <summary>
        /// The camera ID is passed apart from the car record, so the camera that gets the plate is
        /// chosen by the caller and not read from cameraCar.
        /// </summary>
        public void DahuaCameraCars_Add(Int32 CameraID, DahuaCameraCar cameraCar)
        {
            IUltraDbCommand? command = null;
            try
            {
                ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    command = command ?? this.LoadStoredProc("DahuaCameraCars_Add")
                        .WithSqlParam("CameraID", DbType.Int32, CameraID)
                        .WithSqlParam("LicensePlate", DbType.String, cameraCar.LicensePlate, p => p.Size = 50)
                        .WithSqlParam("ActivationDate", DbType.DateTime, cameraCar.ActivationDate)
                        .WithSqlParam("ExpirationDate", DbType.DateTime, cameraCar.ExpirationDate);

                    // The value that ExecuteNonQuery returns is discarded, so the caller gets no
                    // row count back.
                    _ = command.ExecuteNonQuery();

                    logger.LogDebug("DahuaCameraCars_Add " + cameraCar.ToJson());
                });
            }
            catch (Exception e) { throw ExecutionExceptionHelper.ParseException(command!, e, logger); }
            finally { command?.Dispose(); }
        }

        /// <summary>
        /// Runs the same procedure with the same four parameters as DahuaCameraCars_Add, but awaits
        /// the command and passes ct to it.
        /// </summary>
        public async Task DahuaCameraCars_AddAsync(Int32 CameraID, DahuaCameraCar cameraCar, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    command = command ?? this.LoadStoredProc("DahuaCameraCars_Add")
                        .WithSqlParam("CameraID", DbType.Int32, CameraID)
                        .WithSqlParam("LicensePlate", DbType.String, cameraCar.LicensePlate, p => p.Size = 50)
                        .WithSqlParam("ActivationDate", DbType.DateTime, cameraCar.ActivationDate)
                        .WithSqlParam("ExpirationDate", DbType.DateTime, cameraCar.ExpirationDate);

                    _ = await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);

                    logger.LogDebug("DahuaCameraCars_Add " + cameraCar.ToJson());
                }, ct).ConfigureAwait(false);
            }
            catch (Exception e) { throw ExecutionExceptionHelper.ParseException(command!, e, logger); }
            finally { command?.Dispose(); }
        }

        /// <summary>
        /// CameraID is the only parameter sent, so the rows this removes are the ones the procedure
        /// matches to that camera.
        /// </summary>
        public void DahuaCameraCars_Delete(Int32 CameraID)
        {
            IUltraDbCommand? command = null;
            try
            {
                ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    command = command ?? this.LoadStoredProc("DahuaCameraCars_Delete")
                        .WithSqlParam("CameraID", DbType.Int32, CameraID);

                    _ = command.ExecuteNonQuery();

                    logger.LogDebug($@"DahuaCameraCars_Delete @CameraID={CameraID}");
                });
            }
            catch (Exception e) { throw ExecutionExceptionHelper.ParseException(command!, e, logger); }
            finally { command?.Dispose(); }
        }

        /// <summary>
        /// Awaits the same delete as DahuaCameraCars_Delete and passes ct to both the helper and
        /// the command.
        /// </summary>
        public async Task DahuaCameraCars_DeleteAsync(Int32 CameraID, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;
            try
            {
                await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    command = command ?? this.LoadStoredProc("DahuaCameraCars_Delete")
                        .WithSqlParam("CameraID", DbType.Int32, CameraID);

                    _ = await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);

                    logger.LogDebug($@"DahuaCameraCars_Delete @CameraID={CameraID}");
                }, ct).ConfigureAwait(false);
            }
            catch (Exception e) { throw ExecutionExceptionHelper.ParseException(command!, e, logger); }
            finally { command?.Dispose(); }
        }

        /// <summary>
        /// Builds a display name as "Last First" from the current reader row. For example, "Smith"
        /// and "John" give "Smith John", and "Smith" with "Smith" gives "Smith". If both names are
        /// blank the result is an empty string.
        /// </summary>
        string CarOwnerName(IDataReader reader)
        {
            _ = reader.GetString("MiddleName");
            string lastName = reader.GetString("LastName");
            string firstName = reader.GetString("FirstName");
            if (string.IsNullOrWhiteSpace(lastName) && string.IsNullOrWhiteSpace(firstName))
            {
                return string.Empty;
            }
            // This equality check runs before trimming, so "Smith " and "Smith" are treated as
            // different and give "Smith Smith".
            if (lastName == firstName)
            {
                return lastName?.Trim() ?? string.Empty;
            }
            // When only the last name is empty, the separator stays in the result: "" and "Ann"
            // give " Ann".
            return lastName?.Trim() + " " + firstName?.Trim();
        }


        /// <summary>
        /// When CameraID is omitted, the null is still sent as a parameter, and the procedure
        /// decides which rows a null ID selects.
        /// </summary>
        public IList<DahuaCameraCar> DahuaCameraCars_GetList(Int32? CameraID = default)
        {
            IList<DahuaCameraCar>? result = null;
            IUltraDbCommand? command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    command = command ?? this.LoadStoredProc("DahuaCameraCars_GetList")
                        .WithSqlParam("CameraID", DbType.Int32, CameraID);

                    // SingleResult tells the provider that only the first result set is read. The
                    // callback stores the rows in the captured result variable.
                    command.ExecuteStoredProc((h) =>
                    {
                        result = h.ReadToList<DahuaCameraCar>(null, int.MaxValue);
                    }, CommandBehavior.SingleResult);
                    logger.LogDebug($@"DahuaCameraCars_GetList @CameraID={CameraID}{Environment.NewLine}{result?.ToJson()}");

                    // If the callback never set result, an empty list is returned, so callers of
                    // this method never receive null.
                    return result ?? new List<DahuaCameraCar>();
                });
            }
            catch (Exception e) { throw ExecutionExceptionHelper.ParseException(command!, e, logger); }
            finally { command?.Dispose(); }
        }

        /// <summary>
        /// Mirrors DahuaCameraCars_GetList, with ct passed to the helper and to
        /// ExecuteStoredProcAsync.
        /// </summary>
        public async Task<IList<DahuaCameraCar>> DahuaCameraCars_GetListAsync(Int32? CameraID = default, CancellationToken ct = default)
        {
            IList<DahuaCameraCar>? result = null;
            IUltraDbCommand? command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    command = command ?? this.LoadStoredProc("DahuaCameraCars_GetList")
                        .WithSqlParam("CameraID", DbType.Int32, CameraID);

                    _ = await command.ExecuteStoredProcAsync((h) =>
                    {
                        result = h.ReadToList<DahuaCameraCar>(null, int.MaxValue);
                    }, CommandBehavior.SingleResult, ct).ConfigureAwait(false);
                    logger.LogDebug($@"DahuaCameraCars_GetList @CameraID={CameraID}{Environment.NewLine}{result?.ToJson()}");

                    return result ?? new List<DahuaCameraCar>();
                }, ct).ConfigureAwait(false);
            }
            catch (Exception e) { throw ExecutionExceptionHelper.ParseException(command!, e, logger); }
            finally { command?.Dispose(); }
        }

        /// <summary>
        /// The enum arguments are cast to int before they are bound as Int32 parameters.
        /// </summary>
        public IList<DahuaCameraCarDownload> DahuaCamera_GetCars(int DoorID, HardwareType HardwareTypeID, ObjectType ObjectTypeID)
        {
            IList<DahuaCameraCarDownload>? result = null;
            IUltraDbCommand? command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    command = command ?? this.LoadStoredProc("DahuaCamera_GetCars")
                    .WithSqlParam("DoorID", DbType.Int32, DoorID)
                    .WithSqlParam("HardwareTypeID", DbType.Int32, (int)HardwareTypeID)
                    .WithSqlParam("ObjectTypeID", DbType.Int32, (int)ObjectTypeID);

                    command.ExecuteStoredProc((h) =>
                    {
                        // Passes 10000 to ReadToList where the list methods pass int.MaxValue. No
                        // CommandBehavior is given here.
                        result = h.ReadToList<DahuaCameraCarDownload>(null, 10000);
                    });

                    // The three parameters are turned into pairs with ToLongPair and
                    // ToStringValue, combined with +, and their Data is logged before the result's
                    // JSON.
                    logger.LogDebug($@"DahuaCamera_GetCars {(DoorID.ToLongPair(nameof(DoorID)) + HardwareTypeID.ToStringValue(nameof(HardwareTypeID)) + ObjectTypeID.ToStringValue(nameof(ObjectTypeID))).Data}{Environment.NewLine}{result.ToJson()}");

                    // The result is returned as it is, without the empty-list fallback that the
                    // list methods use.
                    return result;
                });
            }
            catch (Exception e) { throw ExecutionExceptionHelper.ParseException(command!, e, logger); }
            finally { command?.Dispose(); }
        }
    }

}
