/*
 * Runs stored procedures that check an Assa Abloy door name and add, delete and list mag card
 * field records, with a synchronous and an asynchronous form of most calls. Each method declares
 * its command before the try block and builds it lazily inside the delegate given to ExecuteCode
 * or ExecuteCodeAsync. There it sets the parameters, executes the command, writes a debug log line
 * and returns. Any exception is turned by ExecutionExceptionHelper.ParseException, which is handed
 * the command so it can report on it, and the exception that comes back is thrown. The finally
 * block disposes the command whenever one was built.
 */
#pragma warning disable CS8618
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using GalleLin.Common;
using GalleLin.DataProvider.Extensions;
using GalleLin.DataProvider.Interfaces;
using GalleLin.DataProvider.Models.MillenniumNet;

namespace GalleLin.DataProvider
{
    public partial class MillenniumNetContext : DbContext, IMillenniumNet
    {
        /// <summary>
        /// Returns true only when the procedure's scalar converts to 1; ID may be null and is still
        /// sent as a parameter.
        /// </summary>
        public async Task<bool> AssaAbloyDoors_ValidateNameAsync(string Name, int? ID = default, CancellationToken ct = default)
        {
            // Declared outside the try so that catch and finally can reach it; it stays null if
            // the failure happens before LoadStoredProc returns, which is why disposal checks for
            // null.
            IUltraDbCommand command = default;
            try
            {
                return await this.ExecuteCodeAsync(async () =>
                {
                    // The ??= builds the command only on the delegate's first run, so if the
                    // delegate is invoked again the same command and parameters are reused rather
                    // than built twice.
                    command ??= this.LoadStoredProc("AssaAbloyDoors_ValidateName")
                                    .WithSqlParam("ID", DbType.Int32, ID)
                                    .WithSqlParam("Name", DbType.String, Name, p => p.Size = 150);

                    // For example, a scalar of 1 gives true, while 0 or 2 gives false.
                    var retVal = 1 == Convert.ToInt32(await command.ExecuteScalarAsync(ct).ConfigureAwait(false));
                    logger.LogDebug($"AssaAbloyDoors_ValidateName @Name={Name} @ID={ID} {retVal}");
                    return retVal;
                }, ct).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                // ParseException returns the exception to throw rather than throwing it itself, so
                // the throw here is what surfaces the error to the caller.
                throw ExecutionExceptionHelper.ParseException(command, e, logger);
            }
            finally
            {
                if (command != null) await command.DisposeAsync().ConfigureAwait(false);
            }

        }
        /// <summary>
        /// Inserts the field and writes the scalar returned by the procedure into field.ID, then
        /// returns the same instance it was given.
        /// </summary>
        public AssaAbloyMagCardField AssaAbloyMagCardFields_Add(AssaAbloyMagCardField field)
        {
            var command = default(IUltraDbCommand);
            try
            {
                return this.ExecuteCode(() =>
                {
                    command ??= this.LoadStoredProc("AssaAbloyMagCardFields_Add")
                                    .WithSqlParam("Name", DbType.String, field.Name, p => p.Size = 150)
                                    .WithSqlParam("Description", DbType.String, field.Description, p => p.Size = 150)
                                    .WithSqlParam("IsEnabled", DbType.Boolean, field.IsEnabled)
                                    .WithSqlParam("OffsetPosition", DbType.Byte, field.OffsetPosition)
                                    .WithSqlParam("Length", DbType.Byte, field.Length)
                                    .WithSqlParam("IncludeSeparator", DbType.Boolean, field.IncludeSeparator)
                                    .WithSqlParam("Fields", DbType.Byte, field.Fields);
                    // The cast unboxes, so the scalar must be a boxed Int32; any other type, or
                    // null, throws here, and the exception reaches the catch block with the
                    // command already built.
                    field.ID = (int)command.ExecuteScalar();

                    // Logged after ID is set, so the JSON includes the new key.
                    logger.LogDebug("AssaAbloyMagCardFields_Add " + field.ToJson());


                    return field;
                });
            }
            catch (Exception e)
            {
                throw ExecutionExceptionHelper.ParseException(command, e, logger);
            }
            finally
            {
                // Disposal runs on both success and failure.
                command?.Dispose();
            }
        }
        /// <summary>
        /// Same parameters as the synchronous Add; ct goes both to ExecuteCodeAsync and to the
        /// scalar call.
        /// </summary>
        public async Task<AssaAbloyMagCardField> AssaAbloyMagCardFields_AddAsync(AssaAbloyMagCardField field, CancellationToken ct = default)
        {
            IUltraDbCommand command = default;
            try
            {
                return await this.ExecuteCodeAsync(async () =>
                {
                    command ??= this.LoadStoredProc("AssaAbloyMagCardFields_Add")
                                    .WithSqlParam("Name", DbType.String, field.Name, p => p.Size = 150)
                                    .WithSqlParam("Description", DbType.String, field.Description, p => p.Size = 150)
                                    .WithSqlParam("IsEnabled", DbType.Boolean, field.IsEnabled)
                                    .WithSqlParam("OffsetPosition", DbType.Byte, field.OffsetPosition)
                                    .WithSqlParam("Length", DbType.Byte, field.Length)
                                    .WithSqlParam("IncludeSeparator", DbType.Boolean, field.IncludeSeparator)
                                    .WithSqlParam("Fields", DbType.Byte, field.Fields);
                    // Awaiting before the cast means the unboxing rule of the synchronous version
                    // applies to the awaited value.
                    field.ID = (int)await command.ExecuteScalarAsync(ct).ConfigureAwait(false);

                    logger.LogDebug("AssaAbloyMagCardFields_Add " + field.ToJson());

                    return field;
                }, ct).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                throw ExecutionExceptionHelper.ParseException(command, e, logger);
            }
            finally
            {
                if (command != null) await command.DisposeAsync().ConfigureAwait(false);
            }
        }
        /// <summary>
        /// Deletes by ID and returns nothing; how many rows the procedure affected is not read.
        /// </summary>
        public void AssaAbloyMagCardFields_Delete(int ID)
        {
            var command = default(IUltraDbCommand);
            try
            {
                this.ExecuteCode(() =>
                {
                    command ??= this.LoadStoredProc("AssaAbloyMagCardFields_Delete")
                                    .WithSqlParam("ID", DbType.Int32, ID);
                    command.ExecuteNonQuery();

                    logger.LogDebug($"AssaAbloyMagCardFields_Delete @ID={ID}");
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
        /// Asynchronous form of the delete, with cancellation passed to both the wrapper and the
        /// command.
        /// </summary>
        public async Task AssaAbloyMagCardFields_DeleteAsync(int ID, CancellationToken ct = default)
        {
            IUltraDbCommand command = default;
            try
            {
                await this.ExecuteCodeAsync(async () =>
                {
                    command ??= this.LoadStoredProc("AssaAbloyMagCardFields_Delete")
                                    .WithSqlParam("ID", DbType.Int32, ID);
                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);

                    logger.LogDebug($"AssaAbloyMagCardFields_Delete @ID={ID}");
                }, ct).ConfigureAwait(false);                
            }
            catch (Exception e)
            {
                throw ExecutionExceptionHelper.ParseException(command, e, logger);
            }
            finally
            {
                if (command != null) await command.DisposeAsync().ConfigureAwait(false);
            }

        }
        /// <summary>
        /// Builds the list through a callback that assigns result, because ExecuteStoredProc hands
        /// the reader to that callback instead of returning rows.
        /// </summary>
        public IList<AssaAbloyMagCardField> AssaAbloyMagCardFields_GetList(int? ID = default)
        {
            // Declared outside the delegate so the reader callback can set it and the delegate can
            // then return it.
            IList<AssaAbloyMagCardField> result = default;
            var command = default(IUltraDbCommand);
            try
            {
                return this.ExecuteCode(() =>
                {
                    command ??= this.LoadStoredProc("AssaAbloyMagCardFields_GetList")
                                    .WithSqlParam("ID", DbType.Int32, ID);
                    // CommandBehavior.SingleResult tells the reader that only the first result set
                    // is wanted, so any later sets the procedure returns are not read.
                    command.ExecuteStoredProc(h => result = h.ReadToList<AssaAbloyMagCardField>(null, int.MaxValue), CommandBehavior.SingleResult);

                    logger.LogDebug($"AssaAbloyMagCardFields_GetList @ID={ID}{Environment.NewLine}{result?.ToJson()}");
                    // If the callback never assigned result, an empty list is returned rather than
                    // null.
                    return result ?? new List<AssaAbloyMagCardField>();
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
        public async Task<IList<AssaAbloyMagCardField>> AssaAbloyMagCardFields_GetListAsync(int? ID = default, CancellationToken ct = default)
        {
            // Lives in the outer scope for the same reason as in the synchronous list method, so
            // the awaited callback can set it.
            IList<AssaAbloyMagCardField> result = default;
            IUltraDbCommand command = default;
            try
            {
                return await this.ExecuteCodeAsync(async () =>
                {
                    command ??= this.LoadStoredProc("AssaAbloyMagCardFields_GetList")
                                    .WithSqlParam("ID", DbType.Int32, ID);
                    // The cancellation token is passed to the command call as well as to
                    // ExecuteCodeAsync.
                    await command.ExecuteStoredProcAsync(h => result = h.ReadToList<AssaAbloyMagCardField>(null, int.MaxValue), CommandBehavior.SingleResult, ct).ConfigureAwait(false);

                    logger.LogDebug($"AssaAbloyMagCardFields_GetList @ID={ID}{Environment.NewLine}{result?.ToJson()}");

                    // Same empty-list fallback as the synchronous version, so callers never
                    // receive null.
                    return result ?? new List<AssaAbloyMagCardField>();
                }, ct).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                throw ExecutionExceptionHelper.ParseException(command, e, logger);
            }
            finally
            {
                if (command != null) await command.DisposeAsync().ConfigureAwait(false);
            }
        }
    }
}
