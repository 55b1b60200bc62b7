/*
 * Wraps several stored procedures of the MillenniumNet database as methods on the EF Core context:
 * one updates a routing template target, two read and record audit event IDs per controller, and
 * two read and update a card map per controller. Every method follows one pattern. A command
 * variable is declared outside a delegate run by ExecuteCode or ExecuteCodeAsync, and the command
 * is built on the delegate's first run and reused on any later run. The command is then executed
 * and the call logged at debug level. Any exception is passed with the command to
 * ExecutionExceptionHelper.ParseException and the returned exception thrown, and the command is
 * disposed in finally.
 */
using System.Data;
using Microsoft.EntityFrameworkCore;
using GalleLin.Common;
using GalleLin.DataProvider.Extensions;
using GalleLin.DataProvider.Interfaces;
using GalleLin.Common.Interfaces;

namespace GalleLin.DataProvider;

#nullable enable
public partial class MillenniumNetContext : DbContext, IMillenniumNet
{
    #region BEGIN RoutingTemplatesTargets_Update

    /// <summary>
    /// Updates the k_RoutingTemplatesTargets table.
    /// </summary>
    /// <param name="target"></param>
    public void RoutingTemplatesTargets_Update(Models.MillenniumNet.RoutingTemplatesTarget target)
    {
        // Declared outside the delegate so the catch and finally blocks can reach it; it stays
        // null if the failure happens before LoadStoredProc and its parameters have been set up.
        IUltraDbCommand? command = null;
        try
        {
            this.ExecuteCode(() =>      //Ensure the connection is opened as required  - and attempt to reopen if its dopped
            {
                // If ExecuteCode runs the delegate more than once, this check makes the later runs
                // execute the command built on the first run instead of building and leaking a
                // second one.
                if (command == null)
                {
                    // TargetType and FailRoutingStep go to the procedure as Byte, while the ID
                    // columns go as Int64, so the model values must fit those types.
                    command = this.LoadStoredProc("RoutingTemplatesTargets_Update")
                        .WithSqlParam("ID", System.Data.DbType.Int64, target.ID)
                        .WithSqlParam("RoutingTemplateID", System.Data.DbType.Int64, target.RoutingTemplateID)
                        .WithSqlParam("TargetType", System.Data.DbType.Byte, target.TargetType)
                        .WithSqlParam("TargetID", System.Data.DbType.Int64, target.TargetID)
                        .WithSqlParam("FailRoutingStep", System.Data.DbType.Byte, target.FailRoutingStep)
                        .WithSqlParam("FailRoutingTemplateID", System.Data.DbType.Int64, target.FailRoutingTemplateID);
                }

                // The affected-row count is discarded, so an ID that matches no row does not raise
                // an error here.
                command.ExecuteNonQuery();

                // Logged only after the execute returns, so a failed call leaves no debug entry
                // from this line.
                logger.LogDebug($"RoutingTemplatesTargets_Update  @ID={target.ID}, @RoutingTemplateID={target.RoutingTemplateID}, @TargetType={target.TargetType}, @TargetID={target.TargetID}, @FailRoutingStep={target.FailRoutingStep}, @FailRoutingTemplateID={target.FailRoutingTemplateID}");
            });
        }
        catch (Exception ex)
        {
            // Receives the command, which may be null if building it threw, along with the
            // original exception; whatever ParseException returns is what the caller sees.
            var pex = ExecutionExceptionHelper.ParseException(command, ex, logger);
            throw pex;
        }
        finally
        {
            // Runs after every attempt made by ExecuteCode has finished, so the command is
            // disposed once, whether the call succeeded or failed.
            command?.Dispose();
        }
    }

    /// <summary>
    /// Updates the k_RoutingTemplatesTargets table.
    /// </summary>
    /// <param name="target"></param>
    /// <param name="ct">The <see cref="CancellationToken"/> used to propagate notifications that the operation should be canceled.</param>
    public async Task RoutingTemplatesTargets_UpdateAsync(Models.MillenniumNet.RoutingTemplatesTarget target, CancellationToken ct = default)
    {
        IUltraDbCommand? command = null;
        try
        {
            // The token is handed both to ExecuteCodeAsync and to the execute call inside, and
            // ConfigureAwait(false) keeps continuations off any captured synchronization context.
            await this.ExecuteCodeAsync(async () =>      //Ensure the connection is opened as required  - and attempt to reopen if its dopped
            {
                if (command == null)
                {
                    command = this.LoadStoredProc("RoutingTemplatesTargets_Update")
                        .WithSqlParam("ID", System.Data.DbType.Int64, target.ID)
                        .WithSqlParam("RoutingTemplateID", System.Data.DbType.Int64, target.RoutingTemplateID)
                        .WithSqlParam("TargetType", System.Data.DbType.Byte, target.TargetType)
                        .WithSqlParam("TargetID", System.Data.DbType.Int64, target.TargetID)
                        .WithSqlParam("FailRoutingStep", System.Data.DbType.Byte, target.FailRoutingStep)
                        .WithSqlParam("FailRoutingTemplateID", System.Data.DbType.Int64, target.FailRoutingTemplateID);
                }

                await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);

                logger.LogDebug($"RoutingTemplatesTargets_Update  @ID={target.ID}, @RoutingTemplateID={target.RoutingTemplateID}, @TargetType={target.TargetType}, @TargetID={target.TargetID}, @FailRoutingStep={target.FailRoutingStep}, @FailRoutingTemplateID={target.FailRoutingTemplateID}");
            }, ct).ConfigureAwait(false);
        }
        catch (Exception ex)
        {
            var pex = ExecutionExceptionHelper.ParseException(command, ex, logger);
            throw pex;
        }
        finally
        {
            // Awaited asynchronous disposal, the counterpart of the Dispose call in the
            // synchronous version.
            if (command != null) await command.DisposeAsync().ConfigureAwait(false);
        }
    }

    #endregion END RoutingTemplatesTargets_Update - Generated 05/12/2023 19:54:26 
    #region BEGIN SaltoAuditEventID_GetList

    /// <summary>
    /// Returns the audit event IDs that the stored procedure holds for one controller; the list is
    /// empty rather than null when nothing is read.
    /// </summary>
    public IList<long> SaltoAuditEventID_GetList(int ControllerID)
    {
        // Lives outside the reader callback because the callback can only hand back its rows by
        // assigning this variable.
        IList<long> result = null!;
        IUltraDbCommand? command = null;
        try
        {
            // The delegate's list becomes ExecuteCode's return value, which this method returns
            // directly.
            return this.ExecuteCode(() =>      //Ensure the connection is opened as required  - and attempt to reopen if its dopped
            {
                if (command == null)
                {
                    command = this.LoadStoredProc("SaltoAuditEventID_GetList")
                        .WithSqlParam("ControllerID", System.Data.DbType.Int32, ControllerID);
                }

                // The callback receives a reader helper for the result, and
                // CommandBehavior.SingleResult tells the provider that only the first result set
                // is wanted.
                command.ExecuteStoredProc((h) =>
                {
                    // Each row is mapped onto helperLong and only its ID is kept, so three rows
                    // with IDs 7, 9 and 12 yield the list [7, 9, 12].
                    result = h.ReadToList<helperLong>()
                    .Select(x => x.ID).ToList();
                }, CommandBehavior.SingleResult);

                // The whole list is serialized to JSON into the debug message, so large results
                // make long log entries; the null-conditional keeps a null result from throwing
                // here.
                logger.LogDebug($"SaltoAuditEventID_GetList  @ControllerID={ControllerID}{Environment.NewLine}{result?.ToJson()}");

                // If the callback never assigned a list, the caller gets an empty list instead of
                // null.
                return result ?? [];
            });
        }
        catch (Exception ex)
        {
            var pex = ExecutionExceptionHelper.ParseException(command, ex, logger);
            throw pex;
        }
        finally
        {
            command?.Dispose();
        }
    }

    /// <param name="ct">The <see cref="CancellationToken"/> used to propagate notifications that the operation should be canceled.</param>
    public async Task<IList<long>> SaltoAuditEventID_GetListAsync(int ControllerID, CancellationToken ct = default)
    {
        IList<long> result = null!;
        IUltraDbCommand? command = null;
        try
        {
            return await this.ExecuteCodeAsync(async () =>      //Ensure the connection is opened as required  - and attempt to reopen if its dopped
            {
                if (command == null)
                {
                    command = this.LoadStoredProc("SaltoAuditEventID_GetList")
                        .WithSqlParam("ControllerID", System.Data.DbType.Int32, ControllerID);
                }

                // Same row mapping as the synchronous version, with the token also passed to the
                // stored-procedure execution.
                await command.ExecuteStoredProcAsync((h) =>
                {
                    result = h.ReadToList<helperLong>()
                    .Select(x => x.ID).ToList();
                }, CommandBehavior.SingleResult, ct).ConfigureAwait(false);

                logger.LogDebug($"SaltoAuditEventID_GetList  @ControllerID={ControllerID}{Environment.NewLine}{result?.ToJson()}");

                return result ?? [];
            }, ct).ConfigureAwait(false);
        }
        catch (Exception ex)
        {
            var pex = ExecutionExceptionHelper.ParseException(command, ex, logger);
            throw pex;
        }
        finally
        {
            if (command != null) await command.DisposeAsync().ConfigureAwait(false);
        }
    }


    #endregion END SaltoAuditEventID_GetList - Generated 03/10/2024 09:21:31 
    #region BEGIN SaltoAuditEventID_AddOrUpdate

    /// <summary>
    /// Sends one controller and audit event ID pair to the stored procedure; whether a row is
    /// inserted or updated is decided by the procedure, and nothing is returned.
    /// </summary>
    public void SaltoAuditEventID_AddOrUpdate(int ControllerID, long ID)
    {
        IUltraDbCommand? command = null;
        try
        {
            this.ExecuteCode(() =>      //Ensure the connection is opened as required  - and attempt to reopen if its dopped
            {
                if (command == null)
                {
                    // ControllerID goes as Int32 and the event ID as Int64, the same types the
                    // list methods above read back.
                    command = this.LoadStoredProc("SaltoAuditEventID_AddOrUpdate")
                        .WithSqlParam("ControllerID", System.Data.DbType.Int32, ControllerID)
                        .WithSqlParam("ID", System.Data.DbType.Int64, ID);
                }

                command.ExecuteNonQuery();

                logger.LogDebug($"SaltoAuditEventID_AddOrUpdate  @ControllerID={ControllerID}, @ID={ID}");
            });
        }
        catch (Exception ex)
        {
            var pex = ExecutionExceptionHelper.ParseException(command, ex, logger);
            throw pex;
        }
        finally
        {
            command?.Dispose();
        }
    }

    /// <param name="ct">The <see cref="CancellationToken"/> used to propagate notifications that the operation should be canceled.</param>
    public async Task SaltoAuditEventID_AddOrUpdateAsync(int ControllerID, long ID, CancellationToken ct = default)
    {
        IUltraDbCommand? command = null;
        try
        {
            await this.ExecuteCodeAsync(async () =>      //Ensure the connection is opened as required  - and attempt to reopen if its dopped
            {
                if (command == null)
                {
                    command = this.LoadStoredProc("SaltoAuditEventID_AddOrUpdate")
                        .WithSqlParam("ControllerID", System.Data.DbType.Int32, ControllerID)
                        .WithSqlParam("ID", System.Data.DbType.Int64, ID);
                }

                await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);

                logger.LogDebug($"SaltoAuditEventID_AddOrUpdate  @ControllerID={ControllerID}, @ID={ID}");
            }, ct).ConfigureAwait(false);
        }
        catch (Exception ex)
        {
            var pex = ExecutionExceptionHelper.ParseException(command, ex, logger);
            throw pex;
        }
        finally
        {
            if (command != null) await command.DisposeAsync().ConfigureAwait(false);
        }
    }


    #endregion END SaltoAuditEventID_AddOrUpdate - Generated 03/10/2024 09:25:04 
    #region BEGIN SaltoCardMap_GetList

    /// <summary>
    /// Get the Salto Card Map
    /// </summary>
    /// <param name="ControllerID"></param>
    /// <param name="FullControllerDownload"></param>
    public IList<Models.MillenniumNet.SaltoCardMap> SaltoCardMap_GetList(int ControllerID, bool? FullControllerDownload = null)
    {
        // Filled by the reader callback; stays null if the callback does not run, which the return
        // below replaces with an empty list.
        IList<Models.MillenniumNet.SaltoCardMap> result = null!;
        IUltraDbCommand? command = null;
        try
        {
            return this.ExecuteCode(() =>      //Ensure the connection is opened as required  - and attempt to reopen if its dopped
            {
                if (command == null)
                {
                    // A null FullControllerDownload is sent as false, so calling with only a
                    // controller ID behaves like passing false explicitly.
                    command = this.LoadStoredProc("SaltoCardMap_GetList")
                        .WithSqlParam("ControllerID", System.Data.DbType.Int32, ControllerID)
                        .WithSqlParam("FullControllerDownload", System.Data.DbType.Int16, FullControllerDownload ?? false);
                }

                command.ExecuteStoredProc((h) =>
                {
                    // Rows are mapped straight onto the card map model, with no projection as in
                    // the audit ID list.
                    result = h.ReadToList<Models.MillenniumNet.SaltoCardMap>();
                }, CommandBehavior.SingleResult);

                // Logs the original nullable argument rather than the value sent, so a null shows
                // as "@FullControllerDownload=," although false was passed to the procedure.
                logger.LogDebug($"SaltoCardMap_GetList @FullControllerDownload={FullControllerDownload}, @ControllerID={ControllerID}{Environment.NewLine}{result?.ToJson()}");

                return result ?? [];
            });
        }
        catch (Exception ex)
        {
            var pex = ExecutionExceptionHelper.ParseException(command, ex, logger);
            throw pex;
        }
        finally
        {
            command?.Dispose();
        }
    }

    /// <summary>
    /// Get the Salto Card Map
    /// </summary>
    /// <param name="ControllerID"></param>
    /// <param name="FullControllerDownload"></param>
    /// <param name="ct">The <see cref="CancellationToken"/> used to propagate notifications that the operation should be canceled.</param>
    public async Task<IList<Models.MillenniumNet.SaltoCardMap>> SaltoCardMap_GetListAsync(int ControllerID, bool? FullControllerDownload = null, CancellationToken ct = default)
    {
        IList<Models.MillenniumNet.SaltoCardMap> result = null!;
        IUltraDbCommand? command = null;
        try
        {
            return await this.ExecuteCodeAsync(async () =>      //Ensure the connection is opened as required  - and attempt to reopen if its dopped
            {
                if (command == null)
                {
                    // Same parameter handling as the synchronous version: null becomes false
                    // before the value is bound.
                    command = this.LoadStoredProc("SaltoCardMap_GetList")
                        .WithSqlParam("ControllerID", System.Data.DbType.Int32, ControllerID)
                        .WithSqlParam("FullControllerDownload", System.Data.DbType.Int16, FullControllerDownload ?? false);
                }

                await command.ExecuteStoredProcAsync((h) =>
                {
                    result = h.ReadToList<Models.MillenniumNet.SaltoCardMap>();
                }, CommandBehavior.SingleResult, ct).ConfigureAwait(false);

                // As in the synchronous version, the logged flag is the caller's value, which may
                // be null, not the value bound to the parameter.
                logger.LogDebug($"SaltoCardMap_GetList @FullControllerDownload={FullControllerDownload}, @ControllerID={ControllerID}{Environment.NewLine}{result?.ToJson()}");
                
                return result ?? [];
            }, ct).ConfigureAwait(false);
        }
        catch (Exception ex)
        {
            var pex = ExecutionExceptionHelper.ParseException(command, ex, logger);
            throw pex;
        }
        finally
        {
            if (command != null) await command.DisposeAsync().ConfigureAwait(false);
        }
    }


    #endregion END SaltoCardMap_GetList - Generated 03/10/2024 09:27:38 
    #region BEGIN SaltoCardMap_Update

    /// <summary>
    /// Sends one controller and external user ID to the update procedure; both go as Int32, and the
    /// row count is not returned.
    /// </summary>
    public void SaltoCardMap_Update(int ControllerID, int ExtUserID)
    {
        IUltraDbCommand? command = null;
        try
        {
            this.ExecuteCode(() =>      //Ensure the connection is opened as required  - and attempt to reopen if its dopped
            {
                if (command == null)
                {
                    command = this.LoadStoredProc("SaltoCardMap_Update")
                        .WithSqlParam("ControllerID", System.Data.DbType.Int32, ControllerID)
                        .WithSqlParam("ExtUserID", System.Data.DbType.Int32, ExtUserID);
                }

                // Any failure from the procedure surfaces through the catch below; a call that
                // changes no rows returns normally.
                command.ExecuteNonQuery();

                logger.LogDebug($"SaltoCardMap_Update @ControllerID = {ControllerID}, @ExtUserID = {ExtUserID}");
            });
        }
        catch (Exception ex)
        {
            var pex = ExecutionExceptionHelper.ParseException(command, ex, logger);
            throw pex;
        }
        finally
        {
            // Disposed after ExecuteCode returns or throws, matching the other synchronous
            // methods.
            command?.Dispose();
        }
    }
    #endregion END SaltoCardMap_Update - Generated 03/10/2024 09:35:25 
}
#nullable restore
