/*
 * Wraps stored procedures for cards, card access levels, DCD card lists and counts, and DCD
 * refresh times as typed methods on the partial MillenniumNetContext. Each method declares its
 * command outside a lambda and lets ExecutionExceptionHelper run that lambda. The lambda builds
 * the command with LoadStoredProc and WithSqlParam only while it is unset, executes it, and reads
 * rows through ReadToList into a captured result. Any exception goes with the command to
 * ParseException, and what that call returns is thrown. The command is disposed in finally, and
 * three synchronous methods block on their async twins through Result.
 */
using GalleLin.DataProvider;
using GalleLin.DataProvider.Interfaces;
using GalleLin.DataProvider.Interfaces.MillenniumNet;
using GalleLin.DataProvider.Extensions;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using Microsoft.EntityFrameworkCore;
using System.Threading.Tasks;
using System.Linq;
using System.Collections.Generic;
using System.Data;
using System.Threading;
using System;
using GalleLin.DataProvider.Models.MillenniumNet;

/* CA1305: Specify IFormatProvider */
#pragma warning disable CA1305

namespace GalleLin.DataProvider
{
    public partial class MillenniumNetContext : DbContext, IUMC
    {
        /// <summary>
        /// Runs the procedure named after this method as a non-query and reads neither a result nor
        /// a row count. Only Name gets a declared parameter size of 50; the other five strings are
        /// added without a size.
        /// </summary>
        public void CardsView_Create(string Name,string View,string ViewGrant,string Update,string Insert,string Delete)
        {
            // Declared outside the lambda so that catch and finally can reach it. It stays default
            // if the failure comes before LoadStoredProc returns.
            IUltraDbCommand command = default;
            try
            {
                ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    // Building only while the command is unset means any second run of the lambda
                    // reuses the first command and its parameters instead of creating and leaking
                    // another.
                    if (command == default)
                        command = this.LoadStoredProc(nameof(CardsView_Create))
                               .WithSqlParam("Name",DbType.String,Name,p => p.Size = 50)
                               .WithSqlParam("View",DbType.String,View)
                               .WithSqlParam("ViewGrant",DbType.String,ViewGrant)
                               .WithSqlParam("Update",DbType.String,Update)
                               .WithSqlParam("Insert",DbType.String,Insert)
                               .WithSqlParam("Delete",DbType.String,Delete)
                        ;

				    command.ExecuteNonQuery();
                    // Logged only after execution succeeds, so a failing call writes no debug line
                    // here and is reported through ParseException instead.
                    logger.LogDebug($"CardsView_Create @Name={Name}, @View={View}, @ViewGrant={ViewGrant}, @Update={Update}, @Insert={Insert}, @Delete={Delete}");
                });
            }
			catch (Exception ex)
            {
                // ParseException receives the command, which may still be default, along with the
                // exception and logger. Callers see whatever exception it returns.
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                // The null-conditional call covers failures that occur before or inside
                // LoadStoredProc, when no command exists yet.
                command?.Dispose();
            }
        }

        /// <summary>
        /// The optional facility code, card format and card ID are passed as null parameters when
        /// the caller leaves them out.
        /// </summary>
        public async Task<bool> Cards_ValidateEncodedCardNumberAsync(long EncodedCardNumber,short?  FacilityCode = null,int?  CardFormat = null,int?  CardID = null,CancellationToken ct = default)
        {
            IUltraDbCommand command = default;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    // A literal procedure name is used here because nameof on this method would
                    // include the Async suffix.
                    if (command == default)
                        command = this.LoadStoredProc("Cards_ValidateEncodedCardNumber")
                               .WithSqlParam("EncodedCardNumber",DbType.Int64,EncodedCardNumber)
                               .WithSqlParam("FacilityCode",DbType.Int16,FacilityCode)
                               .WithSqlParam("CardFormat",DbType.Int32,CardFormat)
                               .WithSqlParam("CardID",DbType.Int32,CardID)
                        ;

				    // Only a scalar that converts to exactly 1 yields true. A result of 1 gives
				    // true, while 0 or 2 gives false, and a null scalar converts to 0 and also
				    // gives false.
				    var __retval = 1 == Convert.ToInt32(await command.ExecuteScalarAsync(ct).ConfigureAwait(false));
 
                    logger.LogDebug($"CardholderTemplates_ValidateName @EncodedCardNumber={EncodedCardNumber}, @FacilityCode={FacilityCode},@CardFormat={CardFormat},@CardID={CardID} {__retval}");
                    return __retval;
                }, ct).ConfigureAwait(false);
            }
			catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                // The command is disposed asynchronously only when it was actually created.
                if (command != default)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Calls the helper procedure with no parameters and maps every row of its single result
        /// set to CardImportInfo.
        /// </summary>
        public IList<CardImportInfo> CardAccessLevels_CardholderImportHelper()
        {
            IList<CardImportInfo> result = default;
            IUltraDbCommand command = default;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    if (command == default)
                        command = this.LoadStoredProc(nameof(CardAccessLevels_CardholderImportHelper));

                    // The callback stores the list in the outer result variable. SingleResult asks
                    // the reader for the first result set only.
                    command.ExecuteStoredProc(h => {result = h.ReadToList<CardImportInfo>(null, int.MaxValue); }, CommandBehavior.SingleResult);
				    
                    // result?.ToJson() keeps the debug line from failing when the callback never
                    // assigned a list.
                    logger.LogDebug("CardAccessLevels_CardholderImportHelper() " + Environment.NewLine + result?.ToJson());
                    // An unassigned result becomes an empty list, so this overload hands callers a
                    // list instead of null.
                    return result ?? new List<CardImportInfo>();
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
        /// Reaches the same procedure as the synchronous overload through nameof of that overload,
        /// which has no Async suffix.
        /// </summary>
        public async Task<IList<CardImportInfo>> CardAccessLevels_CardholderImportHelperAsync(CancellationToken ct = default)
        {
            IList<CardImportInfo> result = default;
            IUltraDbCommand command = default;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync<IList<CardImportInfo>>(this, async () =>
                {
                    if (command == default)
                        command = this.LoadStoredProc(nameof(CardAccessLevels_CardholderImportHelper));

                    await command.ExecuteStoredProcAsync(h => {result = h.ReadToList<CardImportInfo>(null, int.MaxValue); }, CommandBehavior.SingleResult).ConfigureAwait(false);
                    return result;
                }, ct).ConfigureAwait(false);
            }
			catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != default)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Looks up integer time period values for one card on one object at CurrentTime. The three
        /// enum arguments are sent as their Int32 values, and CurrentTime is sent as DateTime2.
        /// </summary>
        public IList<int> Cards_GetAclTimePeriodList(int CardID,int ObjectID,ObjectType ObjectType,HardwareType HardwareTypeID,AccessLevelObjectType AccessLevelObjectTypeID,DateTime CurrentTime)
        {
            IList<int> result = default;
            IUltraDbCommand command = default;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    if (command == default)
                        command = this.LoadStoredProc(nameof(Cards_GetAclTimePeriodList))
                               .WithSqlParam("CardID",DbType.Int32,CardID)
                               .WithSqlParam("ObjectID",DbType.Int32,ObjectID)
                               .WithSqlParam("ObjectType",DbType.Int32,(int)ObjectType)
                               .WithSqlParam("HardwareTypeID",DbType.Int32,(int)HardwareTypeID)
                               .WithSqlParam("AccessLevelObjectTypeID",DbType.Int32,(int)AccessLevelObjectTypeID)
                               .WithSqlParam("CurrentTime",DbType.DateTime2,CurrentTime)
                        ;
                    
				    // AffectedRecords from the execution result is copied into NumberOfResults,
				    // which is used only in the debug line below.
				    command.ExecuteStoredProc(h => {result = h.ReadToList<int>(null, int.MaxValue); }, CommandBehavior.SingleResult)
				           .AffectedRecords.Set(out int NumberOfResults);
				    
                    logger.LogDebug($"Cards_GetAclTimePeriodList @CardID={CardID},@ObjectID={ObjectID},@ObjectType={(int)ObjectType},@HardwareTypeID={(int)HardwareTypeID},@AccessLevelObjectTypeID={(int)AccessLevelObjectTypeID},@NumberOfResults={NumberOfResults}, @CurrentTime={CurrentTime}"+ Environment.NewLine+
                    $"Result:"+ Environment.NewLine + result?.ToJson());
                    // As with the import helper, an unassigned result becomes an empty list.
                    return result ?? new List<int>();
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
        /// Sends the same parameters, with the same enum casts, to the same procedure as the
        /// synchronous overload.
        /// </summary>
        public async Task<IList<int>> Cards_GetAclTimePeriodListAsync(int CardID,int ObjectID,ObjectType ObjectType,HardwareType HardwareTypeID,AccessLevelObjectType AccessLevelObjectTypeID,DateTime CurrentTime,CancellationToken ct = default)
        {
            IList<int> result = default;
            IUltraDbCommand command = default;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync<IList<int>>(this, async () =>
                {
                    if (command == default)
                        command = this.LoadStoredProc(nameof(Cards_GetAclTimePeriodList))
                               .WithSqlParam("CardID",DbType.Int32,CardID)
                               .WithSqlParam("ObjectID",DbType.Int32,ObjectID)
                               .WithSqlParam("ObjectType",DbType.Int32,(int)ObjectType)
                               .WithSqlParam("HardwareTypeID",DbType.Int32,(int)HardwareTypeID)
                               .WithSqlParam("AccessLevelObjectTypeID",DbType.Int32,(int)AccessLevelObjectTypeID)
                               .WithSqlParam("CurrentTime",DbType.DateTime2,CurrentTime)
                        ;
                    
				    var __retval = await command.ExecuteStoredProcAsync(h => {result = h.ReadToList<int>(null, int.MaxValue); }, CommandBehavior.SingleResult).ConfigureAwait(false);
                    // The lambda returns the list that the callback assigned during execution.
                    return result;
                }, ct).ConfigureAwait(false);
            }
			catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != default)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Blocks on the async overload without a cancellation token, so the calling thread waits
        /// for the whole query.
        /// </summary>
        public IList<DCDCard> Cards_DCDGetList(int?  CardholderID = null)
            => Cards_DCDGetListAsync(CardholderID).Result;
        /// <summary>
        /// CardholderID is optional; leaving it out sends a null parameter to the procedure.
        /// </summary>
        public async Task<IList<DCDCard>> Cards_DCDGetListAsync(int?  CardholderID = null,CancellationToken ct = default)
        {
            IList<DCDCard> result = default;
            IUltraDbCommand command = default;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync<IList<DCDCard>>(this, async () =>
                {
                    if (command == default)
                        command = this.LoadStoredProc(nameof(Cards_DCDGetList))
                               .WithSqlParam("CardholderID",DbType.Int32,CardholderID)
                        ;
                    
				    var __retval = await command.ExecuteStoredProcAsync(h => {result = h.ReadToList<DCDCard>(null, int.MaxValue); }, CommandBehavior.SingleResult).ConfigureAwait(false);
                    return result;
                }, ct).ConfigureAwait(false);
            }
			catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != default)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

         /// <summary>
         /// Blocks on the async overload through Result, with no way to cancel.
         /// </summary>
         public DCDCardsMapCount Cards_DCDGetCount(int  ObjectID,ObjectType  TypeID)
            => Cards_DCDGetCountAsync(ObjectID, TypeID).Result;
        /// <summary>
        /// TypeID is sent as the Int32 value of the ObjectType enum.
        /// </summary>
        public async Task<DCDCardsMapCount> Cards_DCDGetCountAsync(int  ObjectID,ObjectType  TypeID,CancellationToken ct = default)
        {
            DCDCardsMapCount result = default;
            IUltraDbCommand command = default;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync<DCDCardsMapCount>(this, async () =>
                {
                    if (command == default)
                        command = this.LoadStoredProc(nameof(Cards_DCDGetCount))
                               .WithSqlParam("ObjectID",DbType.Int32,ObjectID)
                               .WithSqlParam("TypeID",DbType.Int32,(int)TypeID)
                        ;

				    // SingleRow is combined with SingleResult because one summary row is expected.
				    // SingleOrDefault gives default for an empty result and throws
				    // InvalidOperationException if more than one row comes back.
				    var __retval = await command.ExecuteStoredProcAsync(h => {result = h.ReadToList<DCDCardsMapCount>(null, int.MaxValue).SingleOrDefault(); }, CommandBehavior.SingleResult|CommandBehavior.SingleRow).ConfigureAwait(false);
                    return result;
                }, ct).ConfigureAwait(false);
            }
			catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != default)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Blocks on the async overload through Result, so the caller's thread waits for the query
        /// to finish.
        /// </summary>
        public DCDCardsRefreshTime DCDCards_GetUpdateTime(DateTime dateNow)
            => DCDCards_GetUpdateTimeAsync(dateNow).Result;
        /// <summary>
        /// dateNow comes from the caller rather than the clock, so the procedure evaluates refresh
        /// times against whatever moment is passed in.
        /// </summary>
        public async Task<DCDCardsRefreshTime> DCDCards_GetUpdateTimeAsync(DateTime dateNow,CancellationToken ct = default)
        {
            DCDCardsRefreshTime result = default;
            IUltraDbCommand command = default;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync<DCDCardsRefreshTime>(this, async () =>
                {
                    if (command == default)
                        command = this.LoadStoredProc(nameof(DCDCards_GetUpdateTime))
                               .WithSqlParam("dateNow",DbType.DateTime2,dateNow)
                        ;
                    
				    // Only SingleResult is passed here, so SingleOrDefault alone enforces the
				    // one-row expectation and returns default when no row comes back.
				    var __retval = await command.ExecuteStoredProcAsync(h => {result = h.ReadToList<DCDCardsRefreshTime>(null, int.MaxValue).SingleOrDefault(); }, CommandBehavior.SingleResult).ConfigureAwait(false);
                    return result;
                }, ct).ConfigureAwait(false);
            }
			catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != default)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }
    }
}
