/*
 * Partial of MillenniumNetContext that answers cardholder lookups through stored procedures and
 * returns typed lists. Each lookup has a synchronous and an asynchronous twin with the same flow.
 * A command is built inside a delegate handed to ExecutionExceptionHelper, run so that only its
 * first result set is read, and the rows are mapped into the result. The parameters and rows are
 * logged at debug level and a non-null list is returned. Failures are rethrown through
 * ParseException together with the command, and the command is disposed in finally whether or not
 * the call succeeded.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using System.Data;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore; 
using System.Text.Json;
using System.Dynamic;
using GalleLin.DataProvider.Interfaces;
using GalleLin.Common.Models;
using GalleLin.Common;
using GalleLin.DataProvider.Interfaces.Accounts;
using GalleLin.DataProvider.Interfaces.MillenniumNet;
using GalleLin.DataProvider.Interfaces.Accounts.Shared;
using GalleLin.DataProvider.Models.Accounts;
using GalleLin.Common.Enums;
using GalleLin.Common.Extensions;
using GalleLin.Common.Interfaces;
using GalleLin.DataProvider;
using GalleLin.DataProvider.Extensions;
using GalleLin.DataProvider.Models;
using GalleLin.DataProvider.Models.MillenniumNet;
using System.ComponentModel.DataAnnotations;

namespace GalleLin.DataProvider {
public partial class MillenniumNetContext : DbContext, IMillenniumNet
{
    /// <summary>
    /// Returns the IDs of cardholders matching an encoded card number in a given card format,
    /// optionally narrowed by facility code. FacilityCode defaults to null and is handed to
    /// WithSqlParam as is, typed Int16.
    /// </summary>
    public IList<int> Cardholders_GetListByEncoderCardNumber (int CardFormat, long EncodedCardNumber, short? FacilityCode = null)
    {
        // Both locals are declared outside the delegate so that the catch and finally blocks can
        // reach the command, and the callback can assign the rows.
        IList<int> result = null;
        IUltraDbCommand command = null;

        try
        {
            // The work runs as a delegate so that ExecuteCode controls how and when it is invoked.
            // Its return value becomes this method's result.
            return ExecutionExceptionHelper.ExecuteCode(this, () =>
            {
                // The ??= builds the command only while it is still null. If the delegate runs
                // more than once, the command built the first time is reused instead of a second
                // one being created and leaked.
                command ??= this.LoadStoredProc("Cardholders_GetListByEncoderCardNumber")
                    .WithSqlParam("CardFormat", DbType.Int32, CardFormat)
                    .WithSqlParam("EncodedCardNumber", DbType.Int64, EncodedCardNumber)
                    .WithSqlParam("FacilityCode", DbType.Int16, FacilityCode);

                // SingleResult limits reading to the first result set. The callback fills result
                // from the open reader before the command returns.
                command.ExecuteStoredProc((handler) =>
                {
                    // Each row is read as helperInt and reduced to its ID column. For example,
                    // rows with IDs 12 and 40 become the list [12, 40].
                    result = handler.ReadToList<helperInt>()
                        .Select(x => x.ID)
                        .ToList();
                }
                , System.Data.CommandBehavior.SingleResult);

                // The concatenation is evaluated before LogDebug is called. This means ToJson
                // serializes the whole result on every call, even when debug logging is off.
                logger.LogDebug($"Cardholders_GetListByEncoderCardNumber  @CardFormat={CardFormat}, @EncodedCardNumber={EncodedCardNumber}, @FacilityCode={FacilityCode}" + Environment.NewLine + result?.ToJson());

                // If the callback never assigned result, an empty list is returned instead of
                // null, so callers can iterate without a null check.
                return result ?? new List<int>();
            });
        }
        catch (Exception ex)
        {
            // The command may still be null here if building it threw. ParseException receives it
            // either way, along with the logger, and its returned exception is what propagates.
            throw ExecutionExceptionHelper.ParseException(command, ex, logger);
        }
        finally
        {
            // Disposal happens only if the command was created, whether the call succeeded or
            // failed.
            command?.Dispose();
        }
    }
    /// <summary>
    /// Async twin of the encoded-card lookup with the same procedure, parameters and mapping. The
    /// token goes only to ExecuteCodeAsync, and ExecuteStoredProcAsync is called without it.
    /// </summary>
    public async Task<IList<int>> Cardholders_GetListByEncoderCardNumberAsync (int CardFormat, long EncodedCardNumber, short? FacilityCode = null, CancellationToken ct = new CancellationToken())
    {
        IList<int> result = null;
        IUltraDbCommand command = null;

        try
        {
            return await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
            {
                command ??= this.LoadStoredProc("Cardholders_GetListByEncoderCardNumber")
                    .WithSqlParam("CardFormat", DbType.Int32, CardFormat)
                    .WithSqlParam("EncodedCardNumber", DbType.Int64, EncodedCardNumber)
                    .WithSqlParam("FacilityCode", DbType.Int16, FacilityCode);

                // ConfigureAwait(false) lets the continuation resume on any thread, not a captured
                // synchronization context. The same is done at every await in this class.
                await command.ExecuteStoredProcAsync((handler) =>
                {
                    result = handler.ReadToList<helperInt>()
                        .Select(x => x.ID)
                        .ToList();
                }
                , System.Data.CommandBehavior.SingleResult).ConfigureAwait(false);

                logger.LogDebug($"Cardholders_GetListByEncoderCardNumber  @CardFormat={CardFormat}, @EncodedCardNumber={EncodedCardNumber}, @FacilityCode={FacilityCode}" + Environment.NewLine + result?.ToJson());

                return result ?? new List<int>();
            }, ct).ConfigureAwait(false);
        }
        catch (Exception ex)
        {
            throw ExecutionExceptionHelper.ParseException(command, ex, logger);
        }
        finally
        {
            // DisposeAsync is awaited inside finally, so the method does not complete until the
            // command has been released.
            if (command != null) await command.DisposeAsync().ConfigureAwait(false);
        }
    }
    /// <summary>
    /// Searches cardholders by ID, by up to 32 free field values and by a disabled-only flag.
    /// RowsToRead defaults to int.MaxValue and is sent unchanged as MaxRowsToRead, so no limit is
    /// imposed on this side unless the caller passes one.
    /// </summary>
    public IList<Cardholder> Cardholders_Search (CardholderSearch search, int RowsToRead = int.MaxValue)
    {
        IList<Cardholder> result = null;
        IUltraDbCommand command = null;

        try
        {
            return ExecutionExceptionHelper.ExecuteCode(this, () =>
            {
                // Parameters are added without explicit DbTypes, so WithSqlParam chooses how each
                // value is typed. The parameter names must match the procedure's parameters one
                // for one.
                command ??= this.LoadStoredProc("Cardholders_Search")
                    .WithSqlParam("ID", search.Id)
                    .WithSqlParam("Field1", search.Field1)
                    .WithSqlParam("Field2", search.Field2)
                    .WithSqlParam("Field3", search.Field3)
                    .WithSqlParam("Field4", search.Field4)
                    .WithSqlParam("Field5", search.Field5)
                    .WithSqlParam("Field6", search.Field6)
                    .WithSqlParam("Field7", search.Field7)
                    .WithSqlParam("Field8", search.Field8)
                    .WithSqlParam("Field9", search.Field9)
                    .WithSqlParam("Field10", search.Field10)
                    .WithSqlParam("Field11", search.Field11)
                    .WithSqlParam("Field12", search.Field12)
                    .WithSqlParam("Field13", search.Field13)
                    .WithSqlParam("Field14", search.Field14)
                    .WithSqlParam("Field15", search.Field15)
                    .WithSqlParam("Field16", search.Field16)
                    .WithSqlParam("Field17", search.Field17)
                    .WithSqlParam("Field18", search.Field18)
                    .WithSqlParam("Field19", search.Field19)
                    .WithSqlParam("Field20", search.Field20)
                    .WithSqlParam("Field21", search.Field21)
                    .WithSqlParam("Field22", search.Field22)
                    .WithSqlParam("Field23", search.Field23)
                    .WithSqlParam("Field24", search.Field24)
                    .WithSqlParam("Field25", search.Field25)
                    .WithSqlParam("Field26", search.Field26)
                    .WithSqlParam("Field27", search.Field27)
                    .WithSqlParam("Field28", search.Field28)
                    .WithSqlParam("Field29", search.Field29)
                    .WithSqlParam("Field30", search.Field30)
                    .WithSqlParam("Field31", search.Field31)
                    .WithSqlParam("Field32", search.Field32)
                    .WithSqlParam("MaxRowsToRead", RowsToRead)
                    .WithSqlParam("OnlyDisabled", search.OnlyDisabled);

                // Rows from the first result set are mapped directly into Cardholder objects by
                // ReadToList.
                command.ExecuteStoredProc((handler) =>
                {
                    result = handler.ReadToList<Cardholder>();
                }
                , System.Data.CommandBehavior.SingleResult);

                // Every search value, including empty ones, appears in this debug line, followed
                // by the JSON of the rows found. Large searches therefore produce long log
                // entries.
                logger.LogDebug($"Cardholders_Search   @ID={search.Id}, @Field1={search.Field1}, @Field2={search.Field2}, @Field3={search.Field3}, @Field4={search.Field4}, @Field5={search.Field5}, @Field6={search.Field6}, @Field7={search.Field7}, @Field8={search.Field8}, @Field9={search.Field9}, @Field10={search.Field10}, @Field11={search.Field11}, @Field12={search.Field12}, @Field13={search.Field13}, @Field14={search.Field14}, @Field15={search.Field15}, @Field16={search.Field16}, @Field17={search.Field17}, @Field18={search.Field18}, @Field19={search.Field19}, @Field20={search.Field20}, @Field21={search.Field21}, @Field22={search.Field22}, @Field23={search.Field23}, @Field24={search.Field24}, @Field25={search.Field25}, @Field26={search.Field26}, @Field27={search.Field27}, @Field28={search.Field28}, @Field29={search.Field29}, @Field30={search.Field30}, @Field31={search.Field31}, @Field32={search.Field32}, @MaxRowsToRead={RowsToRead}, @OnlyDisabled={search.OnlyDisabled}" + Environment.NewLine + result?.ToJson());

                // A null result falls back to an empty list, so the caller receives an empty
                // collection rather than null.
                return result ?? new List<Cardholder>();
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
    /// Async version of the search. Unlike the synchronous one, it also sends EmployeeID and
    /// CardholderType. Callers switching between the two versions can therefore get different rows
    /// for the same CardholderSearch.
    /// </summary>
    public async Task<IList<Cardholder>> Cardholders_SearchAsync (CardholderSearch search, int RowsToRead = int.MaxValue, CancellationToken ct = new CancellationToken())
    {
        IList<Cardholder> result = null;
        IUltraDbCommand command = null;

        try
        {
            return await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
            {
                // This builds the same parameter list as the synchronous search, with the two
                // extra parameters appended at the end.
                command ??= this.LoadStoredProc("Cardholders_Search")
                    .WithSqlParam("ID", search.Id)
                    .WithSqlParam("Field1", search.Field1)
                    .WithSqlParam("Field2", search.Field2)
                    .WithSqlParam("Field3", search.Field3)
                    .WithSqlParam("Field4", search.Field4)
                    .WithSqlParam("Field5", search.Field5)
                    .WithSqlParam("Field6", search.Field6)
                    .WithSqlParam("Field7", search.Field7)
                    .WithSqlParam("Field8", search.Field8)
                    .WithSqlParam("Field9", search.Field9)
                    .WithSqlParam("Field10", search.Field10)
                    .WithSqlParam("Field11", search.Field11)
                    .WithSqlParam("Field12", search.Field12)
                    .WithSqlParam("Field13", search.Field13)
                    .WithSqlParam("Field14", search.Field14)
                    .WithSqlParam("Field15", search.Field15)
                    .WithSqlParam("Field16", search.Field16)
                    .WithSqlParam("Field17", search.Field17)
                    .WithSqlParam("Field18", search.Field18)
                    .WithSqlParam("Field19", search.Field19)
                    .WithSqlParam("Field20", search.Field20)
                    .WithSqlParam("Field21", search.Field21)
                    .WithSqlParam("Field22", search.Field22)
                    .WithSqlParam("Field23", search.Field23)
                    .WithSqlParam("Field24", search.Field24)
                    .WithSqlParam("Field25", search.Field25)
                    .WithSqlParam("Field26", search.Field26)
                    .WithSqlParam("Field27", search.Field27)
                    .WithSqlParam("Field28", search.Field28)
                    .WithSqlParam("Field29", search.Field29)
                    .WithSqlParam("Field30", search.Field30)
                    .WithSqlParam("Field31", search.Field31)
                    .WithSqlParam("Field32", search.Field32)
                    .WithSqlParam("MaxRowsToRead", RowsToRead)
                    .WithSqlParam("OnlyDisabled", search.OnlyDisabled)
                    .WithSqlParam("EmployeeID", search.EmployeeID)
                    .WithSqlParam("CardholderType", search.CardholderTypeSearch.HasValue ? (short)search.CardholderTypeSearch : null);

                // The callback runs while the reader is open, and result is assigned before the
                // debug line and return below use it.
                await command.ExecuteStoredProcAsync((handler) =>
                {
                    result = handler.ReadToList<Cardholder>();
                }
                , System.Data.CommandBehavior.SingleResult).ConfigureAwait(false);

                // This log line lists the same values as the synchronous search. EmployeeID and
                // CardholderType are not included in it.
                logger.LogDebug($"Cardholders_Search   @ID={search.Id}, @Field1={search.Field1}, @Field2={search.Field2}, @Field3={search.Field3}, @Field4={search.Field4}, @Field5={search.Field5}, @Field6={search.Field6}, @Field7={search.Field7}, @Field8={search.Field8}, @Field9={search.Field9}, @Field10={search.Field10}, @Field11={search.Field11}, @Field12={search.Field12}, @Field13={search.Field13}, @Field14={search.Field14}, @Field15={search.Field15}, @Field16={search.Field16}, @Field17={search.Field17}, @Field18={search.Field18}, @Field19={search.Field19}, @Field20={search.Field20}, @Field21={search.Field21}, @Field22={search.Field22}, @Field23={search.Field23}, @Field24={search.Field24}, @Field25={search.Field25}, @Field26={search.Field26}, @Field27={search.Field27}, @Field28={search.Field28}, @Field29={search.Field29}, @Field30={search.Field30}, @Field31={search.Field31}, @Field32={search.Field32}, @MaxRowsToRead={RowsToRead}, @OnlyDisabled={search.OnlyDisabled}" + Environment.NewLine + result?.ToJson());

                return result ?? new List<Cardholder>();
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
    /// Returns card rows for the cardholders given in CardholderID. The string is sent as an
    /// XML-typed parameter, so it must hold content the procedure can read as XML, not a plain
    /// number.
    /// </summary>
    public IList<CardholdersSearchCards> Cardholders_Search_GetCards (string CardholderID)
    {
        IList<CardholdersSearchCards> result = null;
        IUltraDbCommand command = null;

        try
        {
            return ExecutionExceptionHelper.ExecuteCode(this, () =>
            {
                // DbType.Xml is given explicitly here, unlike the search parameters. This way the
                // string is passed as XML rather than text.
                command ??= this.LoadStoredProc("Cardholders_Search_GetCards")
                    .WithSqlParam("CardholderID", DbType.Xml, CardholderID);

                command.ExecuteStoredProc((handler) =>
                {
                    result = handler.ReadToList<CardholdersSearchCards>();
                }
                , System.Data.CommandBehavior.SingleResult);

                // This debug line is prefixed Cardholders_Search rather than this method's name.
                // Log searches for these calls should look for that prefix followed by
                // @CardholderID.
                logger.LogDebug($"Cardholders_Search @CardholderID={CardholderID}" + Environment.NewLine + result?.ToJson());

                // An empty list replaces a null result, so callers receive a collection even when
                // no cards are returned.
                return result ?? new List<CardholdersSearchCards>();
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
    /// Async twin of the card lookup with the same XML parameter, mapping and empty-list fallback.
    /// Here too, the token goes only to ExecuteCodeAsync.
    /// </summary>
    public async Task<IList<CardholdersSearchCards>> Cardholders_Search_GetCardsAsync (string CardholderID, CancellationToken ct = new CancellationToken())
    {
        IList<CardholdersSearchCards> result = null;
        IUltraDbCommand command = null;

        try
        {
            return await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
            {
                // The ??= reuses an existing command if the delegate is invoked again, as in the
                // other methods.
                command ??= this.LoadStoredProc("Cardholders_Search_GetCards")
                    .WithSqlParam("CardholderID", DbType.Xml, CardholderID);

                await command.ExecuteStoredProcAsync((handler) =>
                {
                    result = handler.ReadToList<CardholdersSearchCards>();
                }
                , System.Data.CommandBehavior.SingleResult).ConfigureAwait(false);

                logger.LogDebug($"Cardholders_Search @CardholderID={CardholderID}" + Environment.NewLine + result?.ToJson());

                return result ?? new List<CardholdersSearchCards>();
            }, ct).ConfigureAwait(false);
        }
        catch (Exception ex)
        {
            // A failure from either building or running the command is turned into the exception
            // returned by ParseException. The finally block still disposes whatever command
            // exists.
            throw ExecutionExceptionHelper.ParseException(command, ex, logger);
        }
        finally
        {
            if (command != null) await command.DisposeAsync().ConfigureAwait(false);
        }
    }
}
}
