/*
 * Runs stored procedures for cardholder images, parking checks and cardholder records on this
 * context, mostly in both synchronous and asynchronous forms. Each method that talks to the
 * database builds its command with LoadStoredProc and chained WithSqlParam calls inside a lambda
 * handed to ExecutionExceptionHelper, runs it, writes a debug log line and returns any mapped
 * result. The command variable lives outside the lambda so the catch block can hand it to
 * ParseException and the finally block can dispose it. Two synchronous methods block on their
 * async twins, while the list readers, the add pair and the delete pair have separate sync and
 * async bodies.
 */
using Microsoft.EntityFrameworkCore;
using System;
using System.Data;
using System.Data.Common;
using static GalleLin.DataProvider.Extensions.EFExtensions;
using System.Collections.Generic;
using GalleLin.Common;
using GalleLin.DataProvider.Models.MillenniumNet;
using System.Threading;
using System.Threading.Tasks;
using GalleLin.Common.Interfaces;
using GalleLin.DataProvider.Extensions;
using GalleLin.DataProvider.Interfaces;
using GalleLin.DataProvider.Interfaces.MillenniumNet;

namespace GalleLin.DataProvider
{
    public partial class MillenniumNetContext : DbContext, IMillenniumNet
    {
        /// <summary>
        /// Removes images for one cardholder through CardholderImages_Delete. imageTypeID is passed
        /// on as given, null included, so what a null type removes is up to the procedure.
        /// </summary>
        public async Task CardholderImages_DeleteAsync(int CardholderID, ImageType? imageTypeID = null, CancellationToken ct = default)
        {
            // Declared outside the lambda and the try so the catch can pass it to ParseException
            // and the finally can dispose it. It stays null if the failure happens before the
            // command is built.
            IUltraDbCommand command = null;
            try
            {
                // The helper receives the context and the token. Everything that touches the
                // database runs inside this lambda.
                await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    // If the helper runs the lambda more than once, the command built on the first
                    // run is reused rather than a second one being built and left undisposed.
                    if (command == null)
                    {
                        command = this.LoadStoredProc("CardholderImages_Delete")
                            .WithSqlParam("CardholderID", CardholderID)
                            .WithSqlParam("imageTypeID", imageTypeID);
                    }

                    // The procedure returns nothing the code reads, so no result is taken.
                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                    // Logged only after the call succeeds, so a failed delete leaves no debug line
                    // here.
                    logger.LogDebug($"CardholderImages_Delete @CardholderID={CardholderID}, @imageTypeID={imageTypeID}");
                    return;
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                // ParseException gets the command, which may still be null, plus the logger. The
                // exception it returns is what the caller sees, not the raw one.
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                // Runs on success and on failure. The null check covers a failure inside
                // LoadStoredProc or WithSqlParam, before the command was assigned.
                if (command != null) { await command.DisposeAsync().ConfigureAwait(false); }
            }
        }
        /// <summary>
        /// This method is synchronous
        /// </summary>
        public IList<CardholderImage> CardholderImages_GetList(int? CardholderID = null, ImageType? imageTypeID = null)
        {
            // Same shared-command pattern as the delete above. Null filters are passed to the
            // procedure unchanged.
            IUltraDbCommand command = null;
            IList<CardholderImage> result = null;
            try
            {
                // Uses the synchronous helper overload, so nothing here takes a cancellation
                // token.
                return ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    if (command == null)
                    {
                        command = this.LoadStoredProc("CardholderImages_GetList")
                            .WithSqlParam("CardholderID", CardholderID)
                            .WithSqlParam("imageTypeID", imageTypeID);
                    }
                    // Unlike the async version, rows are mapped through
                    // dbSynchro.SyncCardholderImage, and this blocks the calling thread.
                    // GetAwaiter().GetResult() rethrows the original exception rather than an
                    // AggregateException, so the catch still sees the real error. The list is
                    // complete before the finally disposes the command.
                    result = this.dbSynchro.SyncCardholderImage(command).GetAwaiter().GetResult();
                    logger.LogDebug($"CardholderImages_GetList @CardholderID={CardholderID}, @imageTypeID={imageTypeID}");
                    return result;
                });
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                // Synchronous dispose, matching the synchronous path.
                command?.Dispose();
            }
        }
        /// <summary>
        /// Reads the same procedure as CardholderImages_GetList but maps rows with the
        /// ExecuteCardholderImageAsync extension instead of going through dbSynchro. This means the
        /// two versions can differ in anything dbSynchro does beyond reading.
        /// </summary>
        public async Task<IList<CardholderImage>> CardholderImages_GetListAsync(int? CardholderID = null, ImageType? imageTypeID = null, CancellationToken ct = default)
        {
            IUltraDbCommand command = null;
            IList<CardholderImage> result = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync<IList<CardholderImage>>(this, async () =>
                {
                    if (command == null)
                    {
                        command = this.LoadStoredProc("CardholderImages_GetList")
                            .WithSqlParam("CardholderID", CardholderID)
                            .WithSqlParam("imageTypeID", imageTypeID);
                    }
                    // Awaited inside the try, so the result is fully read before the finally
                    // disposes the command.
                    result = await command.ExecuteCardholderImageAsync(ct).ConfigureAwait(false);
                    logger.LogDebug($"CardholderImages_GetList @CardholderID={CardholderID}, @imageTypeID={imageTypeID}");
                    return result;
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null) { await command.DisposeAsync().ConfigureAwait(false); }
            }
        }

        /// <summary>
        /// This method is synchronous
        /// </summary>
        public bool CardholderParking_ValidCard(int carID, int doorID, ObjectType doorTypeID)
        {
            // Blocks on the async version with .Result and no token. A failure reaches the caller
            // wrapped in an AggregateException, as Task.Result does, rather than as the exception
            // ParseException produced.
            return CardholderParking_ValidCardAsync(carID, doorID, doorTypeID).Result;
        }
        /// <summary>
        /// Asks CardholderParking_ValidCard whether the car may use the given door and turns the
        /// procedure's integer scalar into a bool.
        /// </summary>
        public async Task<bool> CardholderParking_ValidCardAsync(int carID, int doorID, ObjectType doorTypeID, CancellationToken ct = default)
        {
            IUltraDbCommand command = null;
            int result = 0;
            try
            {
                // Passes an async lambda to the ExecuteCode overload and awaits the task it
                // returns. The token is used by ExecuteScalarAsync but is not handed to the helper
                // itself.
                return await ExecutionExceptionHelper.ExecuteCode(this, async () =>
                {
                    if (command == null)
                    {
                        // Parameters are given explicit DbTypes here, unlike the untyped
                        // WithSqlParam calls elsewhere in this file. DoorTypeID is sent as Int16
                        // from the enum's int value.
                        command = this.LoadStoredProc("CardholderParking_ValidCard")
                            .WithSqlParam("CarID", DbType.Int32, carID)
                            .WithSqlParam("DoorID", DbType.Int32, doorID)
                            .WithSqlParam("DoorTypeID", DbType.Int16, (int)doorTypeID);
                    }

                    // Only the first column of the first row is read.
                    Object retObj = await command.ExecuteScalarAsync(ct).ConfigureAwait(false);
                    // An unboxing cast: the scalar must be a boxed Int32. A null, DBNull or other
                    // numeric type throws InvalidCastException, which ends up in the catch and
                    // ParseException.
                    result = (int)retObj;
                    logger.LogDebug($"CardholderParking_ValidCard @CarID={carID}, @DoorID={doorID}, @DoorTypeID={doorTypeID} Result: {result}");
                    // Any positive count means valid. For example, 2 gives true, while 0 or -1
                    // gives false. The raw integer is logged on the line above for tracing.
                    return result > 0;
                }).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null) { await command.DisposeAsync().ConfigureAwait(false); }
            }
        }
        /// <summary>
        /// This method is synchronous
        /// </summary>
        public CardholderParkingPlaces CardholderParking_GetFreePlaces(int carID, int doorID, ObjectType doorTypeID)
        {
            // Same blocking .Result wrapper as CardholderParking_ValidCard, with the same
            // AggregateException behaviour on failure.
            return CardholderParking_GetFreePlacesAsync(carID, doorID, doorTypeID).Result;
        }
        /// <summary>
        /// Same parameters and DbTypes as the validity check, but the result comes back as a
        /// CardholderParkingPlaces object built by ExecuteCardholderParkingPlacesAsync.
        /// </summary>
        public async Task<CardholderParkingPlaces> CardholderParking_GetFreePlacesAsync(int carID, int doorID, ObjectType doorTypeID, CancellationToken ct = default)
        {
            IUltraDbCommand command = null;
            CardholderParkingPlaces result = null;
            try
            {
                // Like the validity check, this uses the ExecuteCode overload with an async
                // lambda, and the token only reaches the read call.
                return await ExecutionExceptionHelper.ExecuteCode(this, async () =>
                {
                    if (command == null)
                    {
                        command = this.LoadStoredProc("CardholderParking_GetFreePlaces")
                            .WithSqlParam("CarID", DbType.Int32, carID)
                            .WithSqlParam("DoorID", DbType.Int32, doorID)
                            .WithSqlParam("DoorTypeID", DbType.Int16, (int)doorTypeID);
                    }
                    // Mapping from the reader to CardholderParkingPlaces happens in the extension,
                    // so whether an empty result comes back as null is decided there.
                    result = await command.ExecuteCardholderParkingPlacesAsync(ct).ConfigureAwait(false);
                    logger.LogDebug($"CardholderParking_GetFreePlacesAsync @CarID={carID}, @DoorID={doorID}, @doorTypeID={doorTypeID}");
                    return result;
                }).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null) { await command.DisposeAsync().ConfigureAwait(false); }
            }
        }

        /// <summary>
        /// Inserts a cardholder through Cardholders_Add, then reloads the stored row by the new ID,
        /// so the caller gets the saved record rather than the object it passed in. A null
        /// cardholder throws NullReferenceException while parameters are built, which goes to
        /// ParseException with a null command.
        /// </summary>
        public Cardholder Cardholders_Add(Cardholder cardholder)
        {
            IUltraDbCommand command = null;
            try
            {
                // The lambda returns the reloaded Cardholder, so the helper's return value is the
                // method's result.
                return ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    if (command == null)
                    {
                        // Each model property maps to a procedure parameter of the same name,
                        // except isALocker, which keeps a lower-case first letter. Changing a name
                        // here without changing the procedure breaks parameter binding.
                        command = this.LoadStoredProc("Cardholders_Add")
                            .WithSqlParam("EmployeeID", cardholder.EmployeeID)
                            .WithSqlParam("FirstName", cardholder.FirstName)
                            .WithSqlParam("MiddleName", cardholder.MiddleName)
                            .WithSqlParam("LastName", cardholder.LastName)
                            .WithSqlParam("Company", cardholder.Company)
                            .WithSqlParam("OperatorID", cardholder.OperatorID)
                            .WithSqlParam("DateFrom", cardholder.DateFrom)
                            .WithSqlParam("DateTo", cardholder.DateTo)
                            .WithSqlParam("Notes", cardholder.Notes)
                            .WithSqlParam("DateOfBirth", cardholder.DateOfBirth)
                            .WithSqlParam("Department", cardholder.Department)
                            .WithSqlParam("Position", cardholder.Position)
                            .WithSqlParam("Street", cardholder.Street)
                            .WithSqlParam("County", cardholder.County)
                            .WithSqlParam("City", cardholder.City)
                            .WithSqlParam("State", cardholder.State)
                            .WithSqlParam("PostalCode", cardholder.PostalCode)
                            .WithSqlParam("CountryCode", cardholder.CountryCode)
                            .WithSqlParam("EditDate", cardholder.EditDate)
                            .WithSqlParam("IsDeleted", cardholder.IsDeleted)
                            .WithSqlParam("Reference", cardholder.Reference)
                            .WithSqlParam("BuildingName", cardholder.BuildingName)
                            .WithSqlParam("RoomNumber", cardholder.RoomNumber)
                            .WithSqlParam("IsHostUser", cardholder.IsHostUser)
                            .WithSqlParam("LockCount", cardholder.LockCount)
                            .WithSqlParam("EmergencyInformation", cardholder.EmergencyInformation)
                            .WithSqlParam("SuppressPartialBlockingAlarms", cardholder.SuppressPartialBlockingAlarms)
                            .WithSqlParam("CCTVVoipID", cardholder.CCTVVoipID)
                            .WithSqlParam("CCTVDefaultCamera", cardholder.CCTVDefaultCamera)
                            .WithSqlParam("CCTVOperatorControl", cardholder.CCTVOperatorControl)
                            .WithSqlParam("EmailAddress", cardholder.EmailAddress)
                            .WithSqlParam("isALocker", cardholder.IsALocker)
                            .WithSqlParam("TenantsString", cardholder.TenantsString)
                            .WithSqlParam("CardholderType", cardholder.CardholderType);
                        // The procedure writes the new cardholder's ID into this parameter. It
                        // must be added so it can be looked up by name after execution.
                        var returnParam = command.AddParameter("ReturnID", DbType.Int32);
                    }

                    // Must run before ReturnID is read, because the parameter only holds the new
                    // ID after execution.
                    command.ExecuteNonQuery();
                    // Unboxes the output value as int. If the procedure leaves it unset (null or
                    // DBNull), the cast throws and the insert is reported through ParseException
                    // even though the row may already exist.
                    var retVal = (int)((IDataParameter)command.Parameters["ReturnID"]).Value;
                    // Null strings are logged as the text NULL so the line shows which parameters
                    // were empty. Dates and flags go through ToUltraDebugString.
                    logger.LogDebug($"Cardholders_Add @EmployeeID={cardholder.EmployeeID ?? "NULL"}, @FirstName={cardholder.FirstName ?? "NULL"}, @MiddleName={cardholder.MiddleName ?? "NULL"}, @LastName={cardholder.LastName ?? "NULL"}, @Company={cardholder.Company ?? "NULL"}, @OperatorID={cardholder.OperatorID}, @DateFrom={cardholder.DateFrom.ToUltraDebugString()}, @DateTo={cardholder.DateTo.ToUltraDebugString()}, @Notes={cardholder.Notes ?? "NULL"}, @DateOfBirth={cardholder.DateOfBirth.ToUltraDebugString()}, @Department={cardholder.Department?.ToString() ?? "NULL"}, @Position={cardholder.Position ?? "NULL"}, @Street={cardholder.Street ?? "NULL"}, @County={cardholder.County ?? "NULL"}, @City={cardholder.City ?? "NULL"}, @State={cardholder.State ?? "NULL"}, @PostalCode={cardholder.PostalCode ?? "NULL"}, @CountryCode={cardholder.CountryCode ?? "NULL"}, @EditDate={cardholder.EditDate.ToUltraDebugString()}, @IsDeleted={cardholder.IsDeleted.ToUltraDebugString()}, @Reference={cardholder.Reference ?? "NULL"}, @BuildingName={cardholder.BuildingName ?? "NULL"}, @RoomNumber={cardholder.RoomNumber ?? "NULL"}, @IsHostUser={cardholder.IsHostUser.ToUltraDebugString()}, @LockCount={cardholder.LockCount}, @EmergencyInformation={cardholder.EmergencyInformation ?? "NULL"}, @SuppressPartialBlockingAlarms={cardholder.SuppressPartialBlockingAlarms.ToUltraDebugString()}, @CCTVVoipID={cardholder.CCTVVoipID ?? "NULL"}, @CCTVDefaultCamera={cardholder.CCTVDefaultCamera}, @CCTVOperatorControl={cardholder.CCTVOperatorControl.ToUltraDebugString()}, @EmailAddress={cardholder.EmailAddress ?? "NULL"}, @isALocker={cardholder.IsALocker.ToUltraDebugString()}, @TenantsString={cardholder.TenantsString ?? "NULL"}, @CardholderType={cardholder.CardholderType}");
                    // The synchronous path reloads through Cardholders_Get, while the async path
                    // uses dbSynchro.GetCardholderAsync. Any difference between those two lookups
                    // shows up as a difference between the two add methods.
                    return Cardholders_Get(retVal);
                });
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                command?.Dispose();
            }
        }
        /// <summary>
        /// This method is asynchronous
        /// </summary>
        public async Task<Cardholder> Cardholders_AddAsync(Cardholder cardholder, CancellationToken ct = default)
        {
            IUltraDbCommand command = null;
            try
            {
                // Same insert as Cardholders_Add, but the token reaches both the helper and the
                // execution.
                return await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    if (command == null)
                    {
                        command = this.LoadStoredProc("Cardholders_Add")
                            .WithSqlParam("EmployeeID", cardholder.EmployeeID)
                            .WithSqlParam("FirstName", cardholder.FirstName)
                            .WithSqlParam("MiddleName", cardholder.MiddleName)
                            .WithSqlParam("LastName", cardholder.LastName)
                            .WithSqlParam("Company", cardholder.Company)
                            .WithSqlParam("OperatorID", cardholder.OperatorID)
                            .WithSqlParam("DateFrom", cardholder.DateFrom)
                            .WithSqlParam("DateTo", cardholder.DateTo)
                            .WithSqlParam("Notes", cardholder.Notes)
                            .WithSqlParam("DateOfBirth", cardholder.DateOfBirth)
                            .WithSqlParam("Department", cardholder.Department)
                            .WithSqlParam("Position", cardholder.Position)
                            .WithSqlParam("Street", cardholder.Street)
                            .WithSqlParam("County", cardholder.County)
                            .WithSqlParam("City", cardholder.City)
                            .WithSqlParam("State", cardholder.State)
                            .WithSqlParam("PostalCode", cardholder.PostalCode)
                            .WithSqlParam("CountryCode", cardholder.CountryCode)
                            .WithSqlParam("EditDate", cardholder.EditDate)
                            .WithSqlParam("IsDeleted", cardholder.IsDeleted)
                            .WithSqlParam("Reference", cardholder.Reference)
                            .WithSqlParam("BuildingName", cardholder.BuildingName)
                            .WithSqlParam("RoomNumber", cardholder.RoomNumber)
                            .WithSqlParam("IsHostUser", cardholder.IsHostUser)
                            .WithSqlParam("LockCount", cardholder.LockCount)
                            .WithSqlParam("EmergencyInformation", cardholder.EmergencyInformation)
                            .WithSqlParam("SuppressPartialBlockingAlarms", cardholder.SuppressPartialBlockingAlarms)
                            .WithSqlParam("CCTVVoipID", cardholder.CCTVVoipID)
                            .WithSqlParam("CCTVDefaultCamera", cardholder.CCTVDefaultCamera)
                            .WithSqlParam("CCTVOperatorControl", cardholder.CCTVOperatorControl)
                            .WithSqlParam("EmailAddress", cardholder.EmailAddress)
                            .WithSqlParam("isALocker", cardholder.IsALocker)
                            .WithSqlParam("TenantsString", cardholder.TenantsString)
                            .WithSqlParam("CardholderType", cardholder.CardholderType);
                        // Added after all input parameters. It is read back by name, not by
                        // position.
                        var returnParam = command.AddParameter("ReturnID", DbType.Int32);
                    }

                    // The output ID is available only once this await has finished.
                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                    // Same unboxing rule as the sync version: an unset ReturnID throws after the
                    // insert has run.
                    var retVal = (int)((IDataParameter)command.Parameters["ReturnID"]).Value;
                    logger.LogDebug($"Cardholders_Add @EmployeeID={cardholder.EmployeeID ?? "NULL"}, @FirstName={cardholder.FirstName ?? "NULL"}, @MiddleName={cardholder.MiddleName ?? "NULL"}, @LastName={cardholder.LastName ?? "NULL"}, @Company={cardholder.Company ?? "NULL"}, @OperatorID={cardholder.OperatorID}, @DateFrom={cardholder.DateFrom.ToUltraDebugString()}, @DateTo={cardholder.DateTo.ToUltraDebugString()}, @Notes={cardholder.Notes ?? "NULL"}, @DateOfBirth={cardholder.DateOfBirth.ToUltraDebugString()}, @Department={cardholder.Department?.ToString() ?? "NULL"}, @Position={cardholder.Position ?? "NULL"}, @Street={cardholder.Street ?? "NULL"}, @County={cardholder.County ?? "NULL"}, @City={cardholder.City ?? "NULL"}, @State={cardholder.State ?? "NULL"}, @PostalCode={cardholder.PostalCode ?? "NULL"}, @CountryCode={cardholder.CountryCode ?? "NULL"}, @EditDate={cardholder.EditDate.ToUltraDebugString()}, @IsDeleted={cardholder.IsDeleted.ToUltraDebugString()}, @Reference={cardholder.Reference ?? "NULL"}, @BuildingName={cardholder.BuildingName ?? "NULL"}, @RoomNumber={cardholder.RoomNumber ?? "NULL"}, @IsHostUser={cardholder.IsHostUser.ToUltraDebugString()}, @LockCount={cardholder.LockCount}, @EmergencyInformation={cardholder.EmergencyInformation ?? "NULL"}, @SuppressPartialBlockingAlarms={cardholder.SuppressPartialBlockingAlarms.ToUltraDebugString()}, @CCTVVoipID={cardholder.CCTVVoipID ?? "NULL"}, @CCTVDefaultCamera={cardholder.CCTVDefaultCamera}, @CCTVOperatorControl={cardholder.CCTVOperatorControl.ToUltraDebugString()}, @EmailAddress={cardholder.EmailAddress ?? "NULL"}, @isALocker={cardholder.IsALocker.ToUltraDebugString()}, @TenantsString={cardholder.TenantsString ?? "NULL"}, @CardholderType={cardholder.CardholderType}");
                    // The reload runs while the command is still undisposed, and no token is
                    // passed to it.
                    return await dbSynchro.GetCardholderAsync(retVal).ConfigureAwait(false);
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                // Failures in the insert and in the reload both pass through here with the same
                // command.
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                // Disposes the insert command only after the reload has finished.
                if (command != null) { await command.DisposeAsync().ConfigureAwait(false); }
            }
        }
        /// <summary>
        /// This method is synchronous
        /// </summary>
        public void Cardholders_Delete(int ID)
        {
            // Deletes one cardholder by ID through Cardholders_Delete, with ID sent as Int32.
            // Whether the row is removed or only marked deleted is up to the procedure.
            IUltraDbCommand command = null;
            try
            {
                // The lambda returns nothing, so the helper's void overload is used and the method
                // has no result.
                ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    if (command == null)
                    {
                        command = this.LoadStoredProc("Cardholders_Delete")
                            .WithSqlParam("ID", DbType.Int32, ID);
                    }

                    // The affected-row count is ignored, so deleting an ID that does not exist
                    // raises no error here.
                    command.ExecuteNonQuery();
                    logger.LogDebug($"Cardholders_Delete @ID={ID}");
                    return;
                });
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                // Synchronous dispose on the synchronous path.
                command?.Dispose();
            }
        }
        /// <summary>
        /// Async counterpart of Cardholders_Delete, with the token passed to the helper and to
        /// execution.
        /// </summary>
        public async Task Cardholders_DeleteAsync(int ID, CancellationToken ct = default)
        {
            IUltraDbCommand command = null;
            try
            {
                // Awaited so that the finally runs only after the delete has finished.
                await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    if (command == null)
                    {
                        command = this.LoadStoredProc("Cardholders_Delete")
                            .WithSqlParam("ID", DbType.Int32, ID);
                    }

                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                    logger.LogDebug($"Cardholders_Delete @ID={ID}");
                    return;
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null) { await command.DisposeAsync().ConfigureAwait(false); }
            }
        }

        /// <summary>
        /// This method is synchronous
        /// </summary>
        public IList<Cardholder> Cardholders_GetList(int? ID = null, int? OperatorID = null, CardholderFistLetter? Letter = null, string EmployeeID = null, string FirstName = null, string LastName = null, int RowsToRead = int.MaxValue, CardholderType? cardholdersType = null)
        {
            // Looks up cardholders with optional filters. RowsToRead defaults to int.MaxValue, so
            // a caller that gives no limit asks the procedure for every matching row.
            IUltraDbCommand command = null;
            IList<Cardholder> result = null;
            try
            {
                // Synchronous helper overload, and nothing here takes a token.
                return ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    if (command == null)
                    {
                        // Nullable filters and the enum values Letter and cardholdersType are
                        // passed unconverted. How WithSqlParam sends a null or an enum decides
                        // what the procedure receives.
                        command = this.LoadStoredProc("Cardholders_GetList")
                            .WithSqlParam("ID", ID)
                            .WithSqlParam("OperatorID", OperatorID)
                            .WithSqlParam("Letter", Letter)
                            .WithSqlParam("EmployeeID", EmployeeID)
                            .WithSqlParam("FirstName", FirstName)
                            .WithSqlParam("LastName", LastName)
                            .WithSqlParam("RowsToRead", RowsToRead)
                            .WithSqlParam("cardholdersType", cardholdersType);
                    }
                    // As with the image list, the sync path maps rows through
                    // dbSynchro.SyncCardholders and blocks until it is done. GetResult rethrows
                    // the original exception, and the list is complete before the command is
                    // disposed.
                    result = this.dbSynchro.SyncCardholders(command).GetAwaiter().GetResult();
                    logger.LogDebug($"Cardholders_GetList @ID={ID}, @OperatorID={OperatorID}, @Letter={Letter}, @EmployeeID={EmployeeID ?? "NULL"}, @FirstName={FirstName ?? "NULL"}, @LastName={LastName ?? "NULL"}, @RowsToRead={RowsToRead}, @cardholdersType={cardholdersType}");
                    return result;
                });
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                // Runs whether or not the lookup failed.
                command?.Dispose();
            }
        }
        /// <summary>
        /// Same filters and defaults as Cardholders_GetList, but rows are mapped with the
        /// ExecuteCardholdersAsync extension rather than through dbSynchro.
        /// </summary>
        public async Task<IList<Cardholder>> Cardholders_GetListAsync(int? ID = null, int? OperatorID = null, CardholderFistLetter? Letter = null, string EmployeeID = null, string FirstName = null, string LastName = null, int RowsToRead = int.MaxValue, CardholderType? cardholdersType = null, CancellationToken ct = default)
        {
            IUltraDbCommand command = null;
            IList<Cardholder> result = null;
            try
            {
                // The token goes to both the helper and the read.
                return await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    if (command == null)
                    {
                        command = this.LoadStoredProc("Cardholders_GetList")
                            .WithSqlParam("ID", ID)
                            .WithSqlParam("OperatorID", OperatorID)
                            .WithSqlParam("Letter", Letter)
                            .WithSqlParam("EmployeeID", EmployeeID)
                            .WithSqlParam("FirstName", FirstName)
                            .WithSqlParam("LastName", LastName)
                            .WithSqlParam("RowsToRead", RowsToRead)
                            .WithSqlParam("cardholdersType", cardholdersType);
                    }
                    // Reads all rows the procedure returns, up to RowsToRead as the procedure
                    // applies it, before returning. The finally can therefore dispose the command
                    // safely afterwards.
                    result = await command.ExecuteCardholdersAsync(ct).ConfigureAwait(false);
                    logger.LogDebug($"Cardholders_GetList @ID={ID}, @OperatorID={OperatorID}, @Letter={Letter}, @EmployeeID={EmployeeID ?? "NULL"}, @FirstName={FirstName ?? "NULL"}, @LastName={LastName ?? "NULL"}, @RowsToRead={RowsToRead}, @cardholdersType={cardholdersType}");
                    return result;
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                // Asynchronous dispose after the list has been fully read.
                if (command != null) { await command.DisposeAsync().ConfigureAwait(false); }
            }
        }
    }
}
