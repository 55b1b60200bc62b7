/*
 * Wraps the stored procedures that read cardholder–car links and cardholder custom field values,
 * and that update a single custom field value, with a sync and an async method for each. Every
 * method follows one pattern: build the command inside a delegate handed to
 * ExecutionExceptionHelper, run it, and return the rows (or nothing, for the update). Any
 * exception is passed with the command to ParseException, and whatever it returns is thrown. The
 * command is disposed in finally whether the call succeeds or fails. The command local is shared
 * by the delegate, the catch and the finally.
 */
using Microsoft.EntityFrameworkCore;
using System.Data;
using System.Data.Common;
using System.Text.Json.Nodes;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.DataProvider.Caching;
using GalleLin.DataProvider.Configuration;
using GalleLin.DataProvider.Extensions;
using GalleLin.DataProvider.Helpers;
using GalleLin.DataProvider.Interfaces;
using GalleLin.DataProvider.Interfaces.MillenniumNet;
using GalleLin.DataProvider.Models.MillenniumNet;
using IDbCommand = GalleLin.DataProvider.Interfaces.IUltraDbCommand;

namespace GalleLin.DataProvider;

public partial class MillenniumNetContext : DbContext, IMillenniumNet
{
    /// <summary>
    /// Omitted filters are passed as null parameters, so any filtering on null is left to the
    /// procedure.
    /// </summary>
    public IList<CardholderCar> CardholderCars_GetList(int? CardholderID = default,
        int? CarID = default,
        CardholderType? cardholderType = default)
    {
        IList<CardholderCar> result = null;
        // Declared outside the try so that the catch and finally blocks can reach the command the
        // delegate creates.
        IDbCommand command = null;
        try
        {
            result = ExecutionExceptionHelper.ExecuteCode(this, () =>
            {
                // ??= builds the command only the first time the delegate runs; if the helper
                // invokes it again, the existing command is reused rather than leaked. Parameter
                // names come from nameof on the C# parameters, so renaming a parameter renames the
                // SQL parameter, e.g. "cardholderType" stays lower-case.
                command ??= this.LoadStoredProc("CardholderCars_GetList")
                    .WithSqlParam(nameof(CardholderID), CardholderID)
                    .WithSqlParam(nameof(CarID), CarID)
                    .WithSqlParam(nameof(cardholderType), cardholderType)
                    ;


                result = command.ExecuteSqlList<CardholderCar>();

                // The delegate yields an empty list instead of null, so a query with no rows
                // returns an empty collection.
                return result ?? new List<CardholderCar>();
            });
        }
        catch (Exception ex)
        {
            // command is still null here if LoadStoredProc itself threw, so ParseException can
            // receive null.
            throw ExecutionExceptionHelper.ParseException(command, ex, logger);
        }
        finally
        {
            // Runs after the catch rethrows as well, so the command is released on both success
            // and failure.
            command?.Dispose();
        }

        // Returns the value ExecuteCode produced, which overwrites the list the delegate assigned
        // to the same local.
        return result;
    }

    /// <summary>
    /// Same procedure and parameters as CardholderCars_GetList; ct flows to both the helper and the
    /// query.
    /// </summary>
    public async Task<IList<CardholderCar>> CardholderCars_GetListAsync(int? CardholderID = default,
        int? CarID = default,
        CardholderType? cardholderType = default,
        CancellationToken ct = default)
    {
        IList<CardholderCar> result = null;
        IDbCommand command = null;
        try
        {
            // The awaited result is returned directly from inside the try, and finally still
            // disposes the command before the task completes.
            return await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
            {
                command ??= this.LoadStoredProc("CardholderCars_GetList")
                    .WithSqlParam(nameof(CardholderID), CardholderID)
                    .WithSqlParam(nameof(CarID), CarID)
                    .WithSqlParam(nameof(cardholderType), cardholderType)
                    ;


                // The intermediate assignment to result is only used for the null check on the
                // next line.
                result = await command.ExecuteSqlListAsync<CardholderCar>(ct).ConfigureAwait(false);

                return result ?? new List<CardholderCar>();
            }, ct).ConfigureAwait(false);
        }
        catch (Exception ex)
        {
            throw ExecutionExceptionHelper.ParseException(command, ex, logger);
        }
        finally
        {
            // DisposeAsync is awaited so that asynchronous cleanup finishes before control returns
            // to the caller.
            if (command != null) await command.DisposeAsync().ConfigureAwait(false);
        }
    }

    public IList<CardholderCustomFieldData> CardholderCustomFieldDatas_GetFullList(int? CardholderID = default)
    {
        IList<CardholderCustomFieldData> result = null;
        IDbCommand command = null;
        try
        {
            result = ExecutionExceptionHelper.ExecuteCode(this, () =>
            {
                // The parameter is typed explicitly as Int32, so a null CardholderID is still sent
                // with a definite type.
                command ??= this.LoadStoredProc("CardholderCustomFieldDatas_GetFullList")
                    .WithSqlParam(nameof(CardholderID), DbType.Int32, CardholderID)
                    ;

                // Rows are read through a reader callback that sets result. SingleResult limits
                // the reader to the first result set.
                command.ExecuteStoredProc((handler) => { result = handler.ReadToList<CardholderCustomFieldData>(); },
                    CommandBehavior.SingleResult);
                // Logs the parameter value and the whole list serialised to JSON, so the log entry
                // grows with the row count.
                logger.LogDebug(
                    $"{nameof(CardholderCustomFieldDatas_GetFullList)} @{nameof(CardholderID)}={CardholderID}{Environment.NewLine}{result?.ToJson()}");
                // result was set by the reader callback; if the callback never ran, an empty list
                // is returned.
                return result ?? new List<CardholderCustomFieldData>();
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

        return result;
    }

    /// <summary>
    /// Unlike the sync version, this reads through ExecuteSqlListAsync and adds the parameter
    /// without a DbType.
    /// </summary>
    public async Task<IList<CardholderCustomFieldData>> CardholderCustomFieldDatas_GetFullListAsync(int? CardholderID = default,
        CancellationToken ct = default)
    {
        IList<CardholderCustomFieldData> result = null;
        IDbCommand command = null;
        try
        {
            return await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
            {
                command ??= this.LoadStoredProc("CardholderCustomFieldDatas_GetFullList")
                    .WithSqlParam(nameof(CardholderID), CardholderID)
                    ;

                result = await command.ExecuteSqlListAsync<CardholderCustomFieldData>(ct).ConfigureAwait(false);

                // The log text uses the sync method's name, so entries from both variants look the
                // same.
                logger.LogDebug(
                    $"{nameof(CardholderCustomFieldDatas_GetFullList)} @{nameof(CardholderID)}={CardholderID}{Environment.NewLine}{result?.ToJson()}");
                return result ?? new List<CardholderCustomFieldData>();
            }, ct).ConfigureAwait(false);
        }
        catch (Exception ex)
        {
            throw ExecutionExceptionHelper.ParseException(command, ex, logger);
        }
        finally
        {
            if (command != null) await command.DisposeAsync().ConfigureAwait(false);
        }
    }

    /// <summary>
    /// Same shape as CardholderCustomFieldDatas_GetFullList, but calls the
    /// CardholderCustomFieldDatas_GetList procedure.
    /// </summary>
    public IList<CardholderCustomFieldData> CardholderCustomFieldDatas_GetList(int? CardholderID = default)
    {
        IList<CardholderCustomFieldData> result = null;
        IDbCommand command = null;
        try
        {
            result = ExecutionExceptionHelper.ExecuteCode(this, () =>
            {
                command ??= this.LoadStoredProc("CardholderCustomFieldDatas_GetList")
                    .WithSqlParam(nameof(CardholderID), DbType.Int32, CardholderID)
                    ;

                // The callback assigns the captured result, which the delegate then returns.
                command.ExecuteStoredProc((handler) => { result = handler.ReadToList<CardholderCustomFieldData>(); },
                    CommandBehavior.SingleResult);
                logger.LogDebug(
                    $"{nameof(CardholderCustomFieldDatas_GetList)} @{nameof(CardholderID)}={CardholderID}{Environment.NewLine}{result?.ToJson()}");
                return result ?? new List<CardholderCustomFieldData>();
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

        return result;
    }

    /// <summary>
    /// Async counterpart of CardholderCustomFieldDatas_GetList, with the same differences as the
    /// async full-list method.
    /// </summary>
    public async Task<IList<CardholderCustomFieldData>> CardholderCustomFieldDatas_GetListAsync(int? CardholderID = default,
        CancellationToken ct = default)
    {
        IList<CardholderCustomFieldData> result = null;
        IDbCommand command = null;
        try
        {
            return await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
            {
                command ??= this.LoadStoredProc("CardholderCustomFieldDatas_GetList")
                    .WithSqlParam(nameof(CardholderID), CardholderID)
                    ;

                result = await command.ExecuteSqlListAsync<CardholderCustomFieldData>(ct).ConfigureAwait(false);

                logger.LogDebug(
                    $"{nameof(CardholderCustomFieldDatas_GetList)} @{nameof(CardholderID)}={CardholderID}{Environment.NewLine}{result?.ToJson()}");
                return result ?? new List<CardholderCustomFieldData>();
            }, ct).ConfigureAwait(false);
        }
        catch (Exception ex)
        {
            throw ExecutionExceptionHelper.ParseException(command, ex, logger);
        }
        finally
        {
            if (command != null) await command.DisposeAsync().ConfigureAwait(false);
        }
    }

    /// <summary>
    /// Writes one value, keyed by CardholderID and FieldID. cardholderCustomFieldData is
    /// dereferenced without a check, so a null argument throws and goes through the catch.
    /// </summary>
    public void CardholderCustomFieldDatas_Update(CardholderCustomFieldData cardholderCustomFieldData)
    {
        IDbCommand command = null;
        try
        {
            ExecutionExceptionHelper.ExecuteCode(this, () =>
            {
                // Parameter names come from the model's property names, so renaming CardholderID,
                // FieldID or Value on CardholderCustomFieldData changes what the procedure
                // receives.
                command ??= this.LoadStoredProc("CardholderCustomFieldDatas_Update")
                    .WithSqlParam(nameof(CardholderCustomFieldData.CardholderID), DbType.Int32, cardholderCustomFieldData.CardholderID)
                    .WithSqlParam(nameof(CardholderCustomFieldData.FieldID), DbType.Int32, cardholderCustomFieldData.FieldID)
                    .WithSqlParam(nameof(CardholderCustomFieldData.Value), DbType.String, cardholderCustomFieldData.Value)
                    ;

                // The affected-row count is discarded, so an update that matches no row still
                // finishes without error.
                command.ExecuteNonQuery();
                // The log line is written only after ExecuteNonQuery returns, so a failed update
                // produces no debug entry.
                logger.LogDebug($"{nameof(CardholderCustomFieldDatas_Update)} {cardholderCustomFieldData.ToJson()}");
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
    /// Async counterpart of CardholderCustomFieldDatas_Update, sending the same three typed
    /// parameters.
    /// </summary>
    public async Task CardholderCustomFieldDatas_UpdateAsync(CardholderCustomFieldData cardholderCustomFieldData, CancellationToken ct = default)
    {
        IDbCommand command = null;
        try
        {
            await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
            {
                command ??= this.LoadStoredProc("CardholderCustomFieldDatas_Update")
                    .WithSqlParam(nameof(CardholderCustomFieldData.CardholderID), DbType.Int32, cardholderCustomFieldData.CardholderID)
                    .WithSqlParam(nameof(CardholderCustomFieldData.FieldID), DbType.Int32, cardholderCustomFieldData.FieldID)
                    .WithSqlParam(nameof(CardholderCustomFieldData.Value), DbType.String, cardholderCustomFieldData.Value)
                    ;

                // ct is passed to the query as well as to the helper.
                await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                logger.LogDebug($"{nameof(CardholderCustomFieldDatas_Update)} {cardholderCustomFieldData.ToJson()}");
            }, ct).ConfigureAwait(false);
        }
        catch (Exception ex)
        {
            // ParseException receives the command so it can use the procedure and parameters when
            // building the exception it returns.
            throw ExecutionExceptionHelper.ParseException(command, ex, logger);
        }
        finally
        {
            if (command != null) await command.DisposeAsync().ConfigureAwait(false);
        }
    }
}
