/*
 * Wraps the stored procedures for checking a floor map name and for managing group objects: adding
 * and deleting an object in a group, listing a group's objects, listing a group's cardholders, and
 * finding the groups that hold an object. Every method follows one pattern. It builds a command
 * with LoadStoredProc and WithSqlParam, runs it inside ExecutionExceptionHelper.ExecuteCode or
 * ExecuteCodeAsync with this context, and logs the outcome at debug level. On failure it throws
 * whatever ParseException returns, and it disposes the command in finally. Each sync and async
 * pair sends the same procedure name and parameters.
 */
using Common.APIMobile;
using Microsoft.EntityFrameworkCore;
using System.Collections;
using System.Data;
using System.Data.Common;
using System.Text.Json;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.DataProvider.Extensions;
using GalleLin.DataProvider.Interfaces;
using GalleLin.DataProvider.Interfaces.MillenniumNet;
using GalleLin.DataProvider.Models.MillenniumNet;

namespace GalleLin.DataProvider
{
    public partial class MillenniumNetContext
    {
        /// <summary>
        /// Asks FloorMaps_ValidateName whether Name is acceptable for the tenant, passing ID,
        /// TenantID and Name, with Name sent at a fixed size of 150. The command is declared
        /// outside the delegate so that the catch and finally blocks can still reach it.
        /// </summary>
        public async Task<bool> FloorMaps_ValidateNameAsync(string Name, int TenantID, int? ID = default, CancellationToken ct = default)
        {
            // Creating Command object
            IUltraDbCommand command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    // The command is built only the first time the delegate runs. If the helper
                    // runs the delegate again, the existing command and its parameters are reused
                    // instead of a second command being created.
                    if (command == null)
                    {
                        command = this.LoadStoredProc("FloorMaps_ValidateName")
                        .WithSqlParam("ID", DbType.Int32, ID)
                        .WithSqlParam("TenantID", DbType.Int32, TenantID)
                        .WithSqlParam("Name", DbType.String, Name, param => param.Size = 150);
                    }

                    // The answer comes from the first column of the first row. It is true only
                    // when that value converts to exactly 1: a scalar of 1 gives true, while 0 or
                    // 2 give false, and a null scalar converts to 0 and so gives false.
                    bool res;
                    // Calling Command object
                    object scalarResult = await command.ExecuteScalarAsync(ct).ConfigureAwait(false);
                    // Read scalar result value
                    res = 1 == Convert.ToInt32(scalarResult);

                    // The log line records Name, ID and the result but not TenantID.
                    logger.LogDebug($"FloorMaps_ValidateName @Name={Name} @ID={ID} {res}");
                    return res;
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                // The original exception is replaced by the one ParseException builds. The command
                // passed in is null if the failure happened before LoadStoredProc returned.
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                {
                    // This runs after both success and failure, so the command is released on
                    // every path, asynchronously here.
                    await command.DisposeAsync().ConfigureAwait(false);
                }
            }
        }

        #region "GroupObject"

        /// <summary>
        /// Adds an object to a group by sending four values to GroupObjects_Add. The group, object,
        /// object type and hardware type together identify the row, and the same four values are
        /// later used to delete it.
        /// </summary>
        public void GroupObjects_Add(GroupObject groupObject)
        {
            IUltraDbCommand command = null;
            try
            {
                ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    // The command is assigned inside the delegate, but the variable lives outside
                    // it so the catch block can hand it to ParseException and finally can dispose
                    // it.
                    command = this.LoadStoredProc($"GroupObjects_Add");

                    // ObjectID goes as a 64-bit value, and both enums are cast to int so the
                    // procedure receives their numeric values. The hardware type is sent under the
                    // name "HardwareType", which must match the procedure's parameter.
                    command
                    // Command input params
                    .WithSqlParam("GroupID", DbType.Int32, groupObject.GroupID)
                    .WithSqlParam("ObjectID", DbType.Int64, groupObject.ObjectID)
                    .WithSqlParam("ObjectTypeID", DbType.Int32, (int)groupObject.ObjectTypeID)
                    .WithSqlParam("HardwareType", DbType.Int32, (int)groupObject.HardwareTypeID);

                    // Calling Command object
                    command.ExecuteNonQuery();

                    // The group object is written using its string form, so the log shows whatever
                    // its ToString produces.
                    logger.LogDebug($"GroupObjects_Add {groupObject}");
                });
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                // The null-conditional call skips disposal when the failure came before any
                // command was created.
                command?.Dispose();
            }
        }

        /// <summary>
        /// Asynchronous form of GroupObjects_Add. The cancellation token goes both to the helper
        /// and to ExecuteNonQueryAsync, so cancellation can take effect around the call and during
        /// it.
        /// </summary>
        public async Task GroupObjects_AddAsync(GroupObject groupObject, CancellationToken ct = default)
        {
            // Creating Command object
            IUltraDbCommand command = null;
            try
            {
                await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {

                    command = this.LoadStoredProc($"GroupObjects_Add");

                    command
                    // Command input params
                    .WithSqlParam("GroupID", DbType.Int32, groupObject.GroupID)
                    .WithSqlParam("ObjectID", DbType.Int64, groupObject.ObjectID)
                    .WithSqlParam("ObjectTypeID", DbType.Int32, (int)groupObject.ObjectTypeID)
                    .WithSqlParam("HardwareType", DbType.Int32, (int)groupObject.HardwareTypeID);

                    // Calling Command object
                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);

                    logger.LogDebug($"GroupObjects_Add {groupObject}");
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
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
        /// Removes the group-object row that matches the same four values GroupObjects_Add sends,
        /// with the same types and casts.
        /// </summary>
        public void GroupObjects_Delete(GroupObject groupObject)
        {
            IUltraDbCommand command = null;
            try
            {
                ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    command = this.LoadStoredProc($"GroupObjects_Delete");

                    command
                    // Command input params
                    .WithSqlParam("GroupID", DbType.Int32, groupObject.GroupID)
                    .WithSqlParam("ObjectID", DbType.Int64, groupObject.ObjectID)
                    .WithSqlParam("ObjectTypeID", DbType.Int32, (int)groupObject.ObjectTypeID)
                    .WithSqlParam("HardwareType", DbType.Int32, (int)groupObject.HardwareTypeID);

                    // Calling Command object
                    command.ExecuteNonQuery();

                    // Logged only after ExecuteNonQuery returns without throwing.
                    logger.LogDebug($"GroupObjects_Delete {groupObject}");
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
        /// Asynchronous form of GroupObjects_Delete, with cancellation passed to both the helper
        /// and the command.
        /// </summary>
        public async Task GroupObjects_DeleteAsync(GroupObject groupObject, CancellationToken ct = default)
        {
            // Creating Command object
            IUltraDbCommand command = null;
            try
            {
                await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {

                    command = this.LoadStoredProc($"GroupObjects_Delete");

                    command
                    // Command input params
                    .WithSqlParam("GroupID", DbType.Int32, groupObject.GroupID)
                    .WithSqlParam("ObjectID", DbType.Int64, groupObject.ObjectID)
                    .WithSqlParam("ObjectTypeID", DbType.Int32, (int)groupObject.ObjectTypeID)
                    .WithSqlParam("HardwareType", DbType.Int32, (int)groupObject.HardwareTypeID);

                    // Calling Command object
                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);

                    logger.LogDebug($"GroupObjects_Delete {groupObject}");
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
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
        /// Lists group objects, optionally filtered by group and hardware type. Both filters are
        /// nullable, and the HardwareType? is cast to int? so a missing filter stays null rather
        /// than becoming 0.
        /// </summary>
        public IList<GroupObject> GroupObjects_GetList(int? GroupID = default, HardwareType? HardwareTypeID = default)
        {
            // The result is filled inside the reader callback and read after ExecuteStoredProc
            // returns, which is why it is declared outside both delegates.
            IList<GroupObject> result = null;
            IUltraDbCommand command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    // The hardware filter goes under the name "HardwareTypeID" here, unlike the
                    // "HardwareType" name used by Add and Delete.
                    command = this.LoadStoredProc($"GroupObjects_GetList");

                    command
                    // Command input params
                    .WithSqlParam("GroupID", DbType.Int32, GroupID)
                    .WithSqlParam("HardwareTypeID", DbType.Int32, (int?)HardwareTypeID);

                    // Calling Command object
                    command.ExecuteStoredProc(h =>
                    {
                        // ReadToList maps each row of the open reader into a GroupObject.
                        result = h.ReadToList<GroupObject>();
                    });

                    logger.LogDebug($"GroupObjects_GetList @GroupID={GroupID} @HardwareTypeID={HardwareTypeID} #={result?.Count()}");
                    // No ?? [] is applied here, unlike in the cardholder and by-object lookups, so
                    // whatever the callback left in result is returned as is, including null.
                    return result;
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
        /// Asynchronous form of GroupObjects_GetList, with the same filters and null handling and
        /// with cancellation passed through to the reader.
        /// </summary>
        public async Task<IList<GroupObject>> GroupObjects_GetListAsync(int? GroupID = default, HardwareType? HardwareTypeID = default, CancellationToken ct = default)
        {
            IList<GroupObject> result = null;
            IUltraDbCommand command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    // Creating Command object
                    command = this.LoadStoredProc($"GroupObjects_GetList");

                    command
                    // Command input params
                    .WithSqlParam("GroupID", DbType.Int32, GroupID)
                    .WithSqlParam("HardwareTypeID", DbType.Int32, (int?)HardwareTypeID);

                    // Calling Command object
                    await command.ExecuteStoredProcAsync(h =>
                    {
                        result = h.ReadToList<GroupObject>();
                    }, ct).ConfigureAwait(false);

                    // result?.Count() keeps the log line from throwing when result is null; the
                    // count then prints as empty.
                    logger.LogDebug($"GroupObjects_GetList @GroupID={GroupID} @HardwareTypeID={HardwareTypeID} #={result?.Count()}");
                    return result;
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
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
        /// Lists the cardholders tied to one group. CommandBehavior.SingleResult limits reading to
        /// the first result set.
        /// </summary>
        public IList<GroupObjectCardholder> GroupObjects_CardholdersGetList(int GroupID)
        {
            IList<GroupObjectCardholder> result = null;
            IUltraDbCommand command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    // As in the name check, the command is created only once even if the delegate
                    // runs again.
                    if (command == null)
                    {
                        command = this.LoadStoredProc($"GroupObjects_CardholdersGetList")
                        .WithSqlParam("GroupID", DbType.Int32, GroupID);
                    }

                    command.ExecuteStoredProc(h =>
                    {
                        result = h.ReadToList<GroupObjectCardholder>();
                    }, CommandBehavior.SingleResult);

                    // The whole list is serialized with ToJson into the debug log, so the size of
                    // the log entry grows with the number of cardholders.
                    logger.LogDebug($"GroupObjects_CardholdersGetList @GroupID={GroupID}" + Environment.NewLine + result?.ToJson());
                    // If the callback left result null, an empty collection is returned instead,
                    // so callers can iterate without a null check.
                    return result ?? [];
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
        /// Asynchronous form of the cardholder lookup. The cancellation token and SingleResult are
        /// both handed to ExecuteStoredProcAsync.
        /// </summary>
        public async Task<IList<GroupObjectCardholder>> GroupObjects_CardholdersGetListAsync(int GroupID, CancellationToken ct = default)
        {
            IList<GroupObjectCardholder> result = null;
            IUltraDbCommand command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    // Creating Command object
                    command = this.LoadStoredProc($"GroupObjects_CardholdersGetList")
                    .WithSqlParam("GroupID", DbType.Int32, GroupID);

                    // Calling Command object
                    await command.ExecuteStoredProcAsync(h =>
                    {
                        result = h.ReadToList<GroupObjectCardholder>();
                    }, ct, CommandBehavior.SingleResult).ConfigureAwait(false);

                    logger.LogDebug($"GroupObjects_CardholdersGetList @GroupID={GroupID}" + Environment.NewLine + result?.ToJson());
                    // Returns an empty collection in place of null, as the sync form does.
                    return result ?? [];
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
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
        /// Finds the group entries that contain one object of a given object type and hardware
        /// type. ObjectID is sent as a 32-bit value here, while Add and Delete send it as 64-bit.
        /// </summary>
        public IList<GroupObjectByObjectID> GroupObjects_GetByObjectID(int ObjectID, ObjectType ObjectTypeID, HardwareType HardwareTypeID)
        {
            IList<GroupObjectByObjectID> result = null;
            IUltraDbCommand command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    // The two enums are passed without an int cast and tagged as DbType.Byte, so
                    // they go in as enum values and not as the int values used by Add and Delete.
                    command = this.LoadStoredProc($"GroupObjects_GetByObjectID")
                    .WithSqlParam("ObjectID", DbType.Int32, ObjectID)
                    .WithSqlParam("ObjectTypeID", DbType.Byte, ObjectTypeID)
                    .WithSqlParam("HardwareTypeID", DbType.Byte, HardwareTypeID);

                    command.ExecuteStoredProc(h =>
                    {
                        // Only the first result set is mapped, because of SingleResult.
                        result = h.ReadToList<GroupObjectByObjectID>();
                    }, CommandBehavior.SingleResult);

                    logger.LogDebug($"GroupObjects_GetByObjectID ObjectID={ObjectID} ObjectTypeID={ObjectTypeID} HardwareTypeID={HardwareTypeID}" + Environment.NewLine + result?.ToJson());
                    // An empty collection stands in for a null result, so an object that belongs
                    // to no group comes back as an empty list.
                    return result ?? [];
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
        /// Asynchronous form of GroupObjects_GetByObjectID, with the same parameter types and
        /// empty-list fallback.
        /// </summary>
        public async Task<IList<GroupObjectByObjectID>> GroupObjects_GetByObjectIDAsync(int ObjectID, ObjectType ObjectTypeID, HardwareType HardwareTypeID, CancellationToken ct = default)
        {
            IList<GroupObjectByObjectID> result = null;
            IUltraDbCommand command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    // Creating Command object
                    command = this.LoadStoredProc($"GroupObjects_GetByObjectID")
                    .WithSqlParam("ObjectID", DbType.Int32, ObjectID)
                    .WithSqlParam("ObjectTypeID", DbType.Byte, ObjectTypeID)
                    .WithSqlParam("HardwareTypeID", DbType.Byte, HardwareTypeID);

                    // Calling Command object
                    await command.ExecuteStoredProcAsync(h =>
                    {
                        result = h.ReadToList<GroupObjectByObjectID>();
                    }, ct, CommandBehavior.SingleResult).ConfigureAwait(false);

                    logger.LogDebug($"GroupObjects_GetByObjectID ObjectID={ObjectID} ObjectTypeID={ObjectTypeID} HardwareTypeID={HardwareTypeID}" + Environment.NewLine + result?.ToJson());
                    return result ?? [];
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                // Errors are rethrown through ParseException with the command that may still be
                // null, and finally then disposes any command that was created.
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                {
                    await command.DisposeAsync().ConfigureAwait(false);
                }
            }
        }

        #endregion
    }

}
