/*
 * Runs the stored procedures for routing templates and their targets: updating a template,
 * checking a template name, and adding, deleting and listing targets, mostly in paired synchronous
 * and asynchronous forms. Every method has the same shape. A command variable is declared outside
 * the try, then built lazily inside the delegate given to ExecuteCode or ExecuteCodeAsync,
 * executed, and logged at debug level. On failure, the command as it stood goes to ParseException,
 * and the exception that method returns is thrown. The finally block disposes the command on both
 * the success and failure paths.
 */
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.DataProvider.Extensions;
using GalleLin.DataProvider.Interfaces;
using GalleLin.DataProvider.Interfaces.MillenniumNet;
using GalleLin.DataProvider.Models;
using GalleLin.DataProvider.Models.MillenniumNet;
using GalleLin.Exceptions;

namespace GalleLin.DataProvider;

public partial class MillenniumNetContext
{
    #region RoutingTemplates methods

    /// <inheritdoc/>
    public async Task RoutingTemplates_UpdateAsync(RoutingTemplate template, CancellationToken ct = default)
    {
        // The command is declared outside the try so the catch can pass it to ParseException and
        // the finally can dispose it. It stays null if LoadStoredProc throws before the
        // assignment.
        IUltraDbCommand? command = null;
        try
        {
            await this.ExecuteCodeAsync(async () =>
            {
                // The ??= builds the command only on the delegate's first run. If ExecuteCodeAsync
                // invokes the delegate more than once, the same command and its bound parameters
                // are reused rather than a second command being created and left undisposed. Name
                // and Description are bound with a size of 150.
                command ??= this.LoadStoredProc("RoutingTemplates_Update")
                    .WithSqlParam("ID", template.ID)
                    .WithSqlParam("Name", template.Name, p => p.Size = 150)
                    .WithSqlParam("Description", template.Description, p => p.Size = 150)
                    .WithSqlParam("TenantID", template.TenantID)
                    .WithSqlParam("IsActive", template.IsActive);

                await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                // The debug line is written only after the procedure completes, so a failed update
                // logs nothing here.
                logger.LogDebug($"RoutingTemplates_Update {template.ToJson()}");
            }, ct).ConfigureAwait(false);
        }
        catch (Exception e)
        {
            // ParseException returns an exception rather than throwing one, so it is thrown here.
            // The command it receives may still be null.
            throw this.ParseException(command, e, logger);
        }
        finally
        {
            // The null check covers the case where the command was never built, for example when
            // LoadStoredProc failed.
            if (command != null)
                await command.DisposeAsync().ConfigureAwait(false);
        }
    }

    /// <inheritdoc/>
    public bool RoutingTemplates_ValidateName(string Name, int? ID = default)
    {
        IUltraDbCommand? command = null;
        try
        {
            var retval = this.ExecuteCode(() =>
            {
                // ID is nullable and is bound exactly as given, null included. Name uses the same
                // size of 150 as in the update.
                command ??= this.LoadStoredProc("RoutingTemplates_ValidateName")
                    .WithSqlParam("ID", ID)
                    .WithSqlParam("Name", Name, p => p.Size = 150);

                // The scalar is converted to an int, and only the value 1 counts as a pass. A
                // result of 1 gives true, while 0 or 2 give false. A null scalar converts to 0 and
                // so also gives false.
                var r = Convert.ToInt32(command.ExecuteScalar()) == 1;
                logger.LogDebug($"RoutingTemplates_ValidateName @Name={Name} @ID={ID} {r}");
                return r;
            });
            return retval;
        }
        catch (Exception e)
        {
            throw this.ParseException(command, e, logger);
        }
        finally
        {
            command?.Dispose();
        }
    }

    /// <inheritdoc/>
    public async Task<bool> RoutingTemplates_ValidateNameAsync(string Name, int? ID = default, CancellationToken ct = default)
    {
        IUltraDbCommand? command = null;
        try
        {
            var retval = await this.ExecuteCodeAsync(async () =>
            {
                command ??= this.LoadStoredProc("RoutingTemplates_ValidateName")
                    .WithSqlParam("ID", ID)
                    .WithSqlParam("Name", Name, p => p.Size = 150);

                // This applies the same rule as the synchronous version: only a scalar equal to 1
                // yields true.
                var r = Convert.ToInt32(await command.ExecuteScalarAsync(ct).ConfigureAwait(false)) == 1;
                logger.LogDebug($"RoutingTemplates_ValidateName @Name={Name} @ID={ID} {r}");
                return r;
            }, ct).ConfigureAwait(false);
            return retval;
        }
        catch (Exception e)
        {
            throw this.ParseException(command, e, logger);
        }
        finally
        {
            if (command != null)
                await command.DisposeAsync().ConfigureAwait(false);
        }
    }

    #endregion RoutingTemplates methods

    #region RoutingTemplatesTargets methods

    /// <inheritdoc/>
    public RoutingTemplatesTarget RoutingTemplatesTargets_Add(RoutingTemplatesTarget target)
    {
        // Like every method here, the command stays null until the delegate builds it, so both
        // catch and finally must allow for null.
        IUltraDbCommand? command = null;
        try
        {
            var retval = this.ExecuteCode(() =>
            {
                command ??= this.LoadStoredProc("RoutingTemplatesTargets_Add")
                    .WithSqlParam("TemplateID", target.TemplateID)
                    .WithSqlParam("InputId", target.InputId)
                    .WithSqlParam("OutputId", target.OutputId)
                    .WithSqlParam("Enabled", target.Enabled);
                // The returned value is the entity read from the procedure's result, mapped to
                // RoutingTemplatesTarget, not the target passed in. The log line that follows
                // prints the input object.
                var r = command.ExecuteToEntity<RoutingTemplatesTarget>();
                logger.LogDebug($"RoutingTemplatesTargets_Add {target.ToJson()}");
                return r;
            });
            return retval;
        }
        catch (Exception e)
        {
            throw this.ParseException(command, e, logger);
        }
        finally
        {
            command?.Dispose();
        }
    }

    /// <inheritdoc/>
    public async Task<RoutingTemplatesTarget> RoutingTemplatesTargets_AddAsync(RoutingTemplatesTarget target, CancellationToken ct = default)
    {
        IUltraDbCommand? command = null;
        try
        {
            var retval = await this.ExecuteCodeAsync(async () =>
            {
                command ??= this.LoadStoredProc("RoutingTemplatesTargets_Add")
                    .WithSqlParam("TemplateID", target.TemplateID)
                    .WithSqlParam("InputId", target.InputId)
                    .WithSqlParam("OutputId", target.OutputId)
                    .WithSqlParam("Enabled", target.Enabled);
                // This mirrors the synchronous add, passing the cancellation token through to the
                // entity read.
                var r = await command.ExecuteToEntityAsync<RoutingTemplatesTarget>(ct: ct).ConfigureAwait(false);
                logger.LogDebug($"RoutingTemplatesTargets_Add {target.ToJson()}");
                return r;
            }, ct).ConfigureAwait(false);
            return retval;
        }
        catch (Exception e)
        {
            throw this.ParseException(command, e, logger);
        }
        finally
        {
            if (command != null)
                await command.DisposeAsync().ConfigureAwait(false);
        }
    }

    /// <inheritdoc/>
    public void RoutingTemplatesTargets_Delete(int ID)
    {
        IUltraDbCommand? command = null;
        try
        {
            this.ExecuteCode(() =>
            {
                command ??= this.LoadStoredProc("RoutingTemplatesTargets_Delete")
                    .WithSqlParam("ID", ID);
                // The number of affected rows is not examined, so the method returns normally as
                // long as the procedure does not raise an error.
                command.ExecuteNonQuery();
                logger.LogDebug($"RoutingTemplatesTargets_Delete @ID={ID}");
            });
        }
        catch (Exception e)
        {
            throw this.ParseException(command, e, logger);
        }
        finally
        {
            command?.Dispose();
        }
    }

    /// <inheritdoc/>
    public async Task RoutingTemplatesTargets_DeleteAsync(int ID, CancellationToken ct = default)
    {
        IUltraDbCommand? command = null;
        try
        {
            await this.ExecuteCodeAsync(async () =>
            {
                command ??= this.LoadStoredProc("RoutingTemplatesTargets_Delete")
                    .WithSqlParam("ID", ID);
                // This is the asynchronous form of the same delete, with the same lack of any
                // row-count check.
                await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                logger.LogDebug($"RoutingTemplatesTargets_Delete @ID={ID}");
            }, ct).ConfigureAwait(false);
        }
        catch (Exception e)
        {
            throw this.ParseException(command, e, logger);
        }
        finally
        {
            if (command != null)
                await command.DisposeAsync().ConfigureAwait(false);
        }
    }

    /// <inheritdoc/>
    public IList<RoutingTemplatesTarget> RoutingTemplatesTargets_GetList(int? TemplateID = default)
    {
        // result is assigned inside the reader callback, so it is declared outside both nested
        // delegates to stay visible to the code after them.
        IList<RoutingTemplatesTarget>? result = null;

        IUltraDbCommand? command = null;
        try
        {
            return this.ExecuteCode(() =>
            {
                command ??= this.LoadStoredProc("RoutingTemplatesTargets_GetList")
                    .WithSqlParam("TemplateID", TemplateID);
                // ExecuteStoredProc hands the result reader to the callback, which fills result.
                // If the callback is never invoked, result remains null.
                command.ExecuteStoredProc(h =>
                        {
                            result = h.ReadToList<RoutingTemplatesTarget>();
                        });
                        // The null-conditional ToJson keeps the log line from failing when nothing
                        // was read.
                        logger.LogDebug($"RoutingTemplatesTargets_GetList @TemplateID={TemplateID}{Environment.NewLine}{result?.ToJson()}");
                        // Callers receive an empty list instead of null when no rows were read or
                        // the callback did not run.
                        return result ?? new List<RoutingTemplatesTarget>();
            });
        }
        catch (Exception e)
        {
            throw this.ParseException(command, e, logger);
        }
        finally
        {
            command?.Dispose();
        }
    }

    /// <inheritdoc/>
    public async Task<IList<RoutingTemplatesTarget>> RoutingTemplatesTargets_GetListAsync(int? TemplateID = default, CancellationToken ct = default)
    {
        IList<RoutingTemplatesTarget>? result = null;

        IUltraDbCommand? command = null;
        try
        {
            return await this.ExecuteCodeAsync(async () =>
            {
                command ??= this.LoadStoredProc("RoutingTemplatesTargets_GetList")
                    .WithSqlParam("TemplateID", TemplateID);
                // This mirrors the synchronous list read. Here result is assigned inside an
                // asynchronous callback passed to ExecuteStoredProcAsync.
                await command.ExecuteStoredProcAsync(async h =>
                        {
                            result = await h.ReadToListAsync<RoutingTemplatesTarget>();
                        }, ct: ct);
                        logger.LogDebug($"RoutingTemplatesTargets_GetList @TemplateID={TemplateID}{Environment.NewLine}{result?.ToJson()}");
                        // The same empty-list fallback applies, so this method never returns null
                        // either.
                        return result ?? new List<RoutingTemplatesTarget>();
            }, ct).ConfigureAwait(false);
        }
        catch (Exception e)
        {
            throw this.ParseException(command, e, logger);
        }
        finally
        {
            // The command is disposed asynchronously whether the list was read or an exception was
            // thrown.
            if (command != null)
                await command.DisposeAsync().ConfigureAwait(false);
        }
    }

    #endregion RoutingTemplatesTargets methods
    }
