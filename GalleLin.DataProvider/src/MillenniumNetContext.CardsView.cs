/*
 * Calls stored procedures that create and drop card views and that add and delete card view
 * configurations, with synchronous and asynchronous variants. Every method follows the same path.
 * It hands a delegate to ExecutionExceptionHelper, and the delegate builds a command through
 * LoadStoredProc and a chain of WithSqlParam calls, runs it, and logs a debug line. Any exception
 * is passed with the command to ExecutionExceptionHelper.ParseException, and whatever that returns
 * is thrown. The command is disposed in a finally block. The only state the methods share is this
 * context and its logger.
 */
using System.Data;
using GalleLin.Common;
using GalleLin.DataProvider.Extensions;
using GalleLin.DataProvider.Interfaces;
using GalleLin.DataProvider.Models.MillenniumNet;

namespace GalleLin.DataProvider;

public partial class MillenniumNetContext
{
    /// <summary>
    /// Sends six string parameters to the create procedure and returns nothing. Only Name has an
    /// explicit size (50); the other five are left at the size WithSqlParam gives them.
    /// </summary>
    public async Task CardsView_CreateAsync(string Name, string View, string ViewGrant, string Update, string Insert, string Delete, CancellationToken ct = default)
    {
        // Declared outside the try so the catch and finally can reach it. It stays null if
        // LoadStoredProc or a WithSqlParam call throws before assignment, which is why finally
        // checks for null before disposing.
        IUltraDbCommand command = null!;
        try
        {
            await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
            {
                // The ??= builds the command only on the first run of the delegate. If the helper
                // runs the delegate again, it reuses the same command and its parameters instead
                // of creating a second one that would never be disposed.
                command ??= this.LoadStoredProc(nameof(Millennium.CardsView_Create))
                .WithSqlParam(nameof(Name), DbType.String, Name, p => p.Size = 50)
                .WithSqlParam(nameof(View), DbType.String, View)
                .WithSqlParam(nameof(ViewGrant), DbType.String, ViewGrant)
                .WithSqlParam(nameof(Update), DbType.String, Update)
                .WithSqlParam(nameof(Insert), DbType.String, Insert)
                .WithSqlParam(nameof(Delete), DbType.String, Delete);

                // The same token goes to both the helper and the query, so cancellation can
                // interrupt either step.
                await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                // Logged only after the procedure succeeds, so a failed call leaves no debug line
                // here.
                logger.LogDebug($"{nameof(Millennium.CardsView_Create)} @Name={Name}, @View={View}, @ViewGrant={ViewGrant}, @Update={Update}, @Insert={Insert}, @Delete={Delete}");
            }, ct).ConfigureAwait(false);
        }
        catch (Exception ex)
        {
            // The command goes along with the exception, so ParseException may see the command
            // that was running; this may be null if building it failed.
            throw ExecutionExceptionHelper.ParseException(command, ex, logger);
        }
        finally
        {
            if (command != null)
                await command.DisposeAsync().ConfigureAwait(false);
        }
    }

    /// <summary>
    /// Synchronous counterpart of CardsView_DropAsync. It passes only the view name, capped at 50
    /// characters, to the drop procedure.
    /// </summary>
    public void CardsView_Drop(string Name)
    {
        IUltraDbCommand command = null!;
        try
        {
            ExecutionExceptionHelper.ExecuteCode(this, () =>
            {
                command ??= this.LoadStoredProc(nameof(Millennium.CardsView_Drop))
                .WithSqlParam(nameof(Name), DbType.String, Name, p => p.Size = 50);

                command.ExecuteNonQuery();
                logger.LogDebug($"{nameof(Millennium.CardsView_Drop)} @Name={Name}");

            });
           
        }
        catch (Exception ex)
        {
            throw ExecutionExceptionHelper.ParseException(command, ex, logger);
        }
        finally
        {
            // Disposed whether the call succeeded or threw; ?. covers the case where the command
            // was never assigned.
            command?.Dispose();
        }
    }


    /// <summary>
    /// Same steps as CardsView_Drop, but it awaits execution and disposal and honours the
    /// cancellation token.
    /// </summary>
    public async Task CardsView_DropAsync(string Name, CancellationToken ct = default)
    {
        IUltraDbCommand command = null!;
        try
        {
            await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
            {
            command ??= this.LoadStoredProc(nameof(Millennium.CardsView_Drop))
                .WithSqlParam(nameof(Name), DbType.String, Name, p => p.Size = 50);

                await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                logger.LogDebug($"{nameof(Millennium.CardsView_Drop)} @Name={Name}");

            }, ct).ConfigureAwait(false);
        }
        catch (Exception ex)
        {
            throw ExecutionExceptionHelper.ParseException(command, ex, logger);
        }
        finally
        {
            if (command != null)
                await command.DisposeAsync().ConfigureAwait(false);
        }
    }


    /// <summary>
    /// Inserts a configuration and writes the new identity into config.ID. It returns the same
    /// instance it was given, not a copy, so the caller's object is changed in place.
    /// </summary>
    public CardsViewConfig CardsViewConfig_Add(CardsViewConfig config)
    {
        IUltraDbCommand command = null!;
        try
        {
            return ExecutionExceptionHelper.ExecuteCode(this, () =>
            {
                // The sizes differ per field: Name and Description 150, ViewName and CardNumbers
                // 50, AccessLevels 200. TenantID goes as Int32 with no size.
                command ??= this.LoadStoredProc(nameof(Millennium.CardsViewConfig_Add))
                .WithSqlParam(nameof(config.Name), DbType.String, config.Name, p => p.Size = 150)
                .WithSqlParam(nameof(config.Description), DbType.String, config.Description, p => p.Size = 150)
                .WithSqlParam(nameof(config.TenantID), DbType.Int32, config.TenantID)
                .WithSqlParam(nameof(config.ViewName), DbType.String, config.ViewName, p => p.Size = 50)
                .WithSqlParam(nameof(config.CardNumbers), DbType.String, config.CardNumbers, p => p.Size = 50)
                .WithSqlParam(nameof(config.AccessLevels), DbType.String, config.AccessLevels, p => p.Size = 200);

                // The scalar must be a boxed int. If it is null, the unboxing cast throws
                // NullReferenceException; if it is another numeric type such as a boxed long, it
                // throws InvalidCastException. Either exception goes through the catch below.
                config.ID = (int)command.ExecuteScalar();
                // The whole config is serialised after the ID is set, so the logged JSON includes
                // the new identity.
                logger.LogDebug($"{nameof(Millennium.CardsViewConfig_Add)} {config.ToJson()}");
                return config;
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
    /// Async form of CardsViewConfig_Add with the same parameters and sizes. It also sets ID on the
    /// passed instance and returns that instance.
    /// </summary>
    public async Task<CardsViewConfig> CardsViewConfig_AddAsync(CardsViewConfig config, CancellationToken ct = default)
    {
        IUltraDbCommand command = null!;
        try
        {
            return await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
            {
                command ??= this.LoadStoredProc(nameof(Millennium.CardsViewConfig_Add))
                .WithSqlParam(nameof(config.Name), DbType.String, config.Name, p => p.Size = 150)
                .WithSqlParam(nameof(config.Description), DbType.String, config.Description, p => p.Size = 150)
                .WithSqlParam(nameof(config.TenantID), DbType.Int32, config.TenantID)
                .WithSqlParam(nameof(config.ViewName), DbType.String, config.ViewName, p => p.Size = 50)
                .WithSqlParam(nameof(config.CardNumbers), DbType.String, config.CardNumbers, p => p.Size = 50)
                .WithSqlParam(nameof(config.AccessLevels), DbType.String, config.AccessLevels, p => p.Size = 200);

                // The awaited scalar is unboxed the same way as in the synchronous version, so it
                // has the same requirement that the procedure returns an int.
                config.ID = (int)await command.ExecuteScalarAsync(ct).ConfigureAwait(false);
                logger.LogDebug($"{nameof(Millennium.CardsViewConfig_Add)} {config.ToJson()}");
                return config;
            }, ct).ConfigureAwait(false);

        }
        catch (Exception ex)
        {
            throw ExecutionExceptionHelper.ParseException(command, ex, logger);
        }
        finally
        {
            if (command != null)
                await command.DisposeAsync().ConfigureAwait(false);
        }
    }


    /// <summary>
    /// Deletes a configuration by its integer ID. Nothing is returned, so the caller cannot tell
    /// from this method whether any row matched.
    /// </summary>
    public void CardsViewConfig_Delete(int ID)
    {
        IUltraDbCommand command = null!;
        try
        {
            ExecutionExceptionHelper.ExecuteCode(this, () =>
            {
                command ??= this.LoadStoredProc(nameof(Millennium.CardsViewConfig_Delete))
                .WithSqlParam(nameof(ID), DbType.Int32, ID);

                command.ExecuteNonQuery();
                logger.LogDebug($"{nameof(Millennium.CardsViewConfig_Delete)} @ID={ID}");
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
    /// Async form of CardsViewConfig_Delete. The token reaches both the helper and
    /// ExecuteNonQueryAsync, and disposal is awaited in finally.
    /// </summary>
    public async Task CardsViewConfig_DeleteAsync(int ID, CancellationToken ct = default)
    {
        IUltraDbCommand command = null!;
        try
        {
            await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
            {
                command ??= this.LoadStoredProc(nameof(Millennium.CardsViewConfig_Delete))
                .WithSqlParam(nameof(ID), DbType.Int32, ID);

                await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                logger.LogDebug($"{nameof(Millennium.CardsViewConfig_Delete)} @ID={ID}");
            }, ct).ConfigureAwait(false);
        }
        catch (Exception ex)
        {
            throw ExecutionExceptionHelper.ParseException(command, ex, logger);
        }
        finally
        {
            if (command != null)
                await command.DisposeAsync().ConfigureAwait(false);
        }
    }
}
