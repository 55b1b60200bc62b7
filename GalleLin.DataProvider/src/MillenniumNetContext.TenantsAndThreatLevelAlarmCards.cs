/*
 * Wraps stored procedures that add and delete tenants and that add, delete and list threat-level
 * alarm card assignments; most operations come in a blocking form and an awaitable form with a
 * cancellation token. Every method takes the same path: declare a command variable outside the
 * try, build the stored-procedure command inside the delegate given to ExecuteCode or
 * ExecuteCodeAsync, run it, write a debug log line, then return. Any exception is passed with the
 * command, which may still be null, to ExecutionExceptionHelper.ParseException, and the exception
 * it returns is thrown. The finally block disposes the command once the call ends either way. The
 * list methods turn each result row into a model object by column position.
 */
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Data;
using GalleLin.DataProvider.Interfaces;
using GalleLin.DataProvider.Models.MillenniumNet;
using GalleLin.Common;
using GalleLin.Common.Models;
using Newtonsoft.Json;
using GalleLin.Common.Interfaces;
using GalleLin.DataProvider.Interfaces.MillenniumNet;
using GalleLin.DataProvider.Extensions;
using GalleLin.Common.Dtos;
using GalleLin.Common.Models.AccessLevels;
using GalleLin.Common.Models.BiometricServer;

namespace GalleLin.DataProvider
{
    public partial class MillenniumNetContext : DbContext, IMillenniumNet
    {
        /// <summary>
        /// Inserts a tenant through the Tenants_Add procedure and writes the new ID back into the
        /// same Tenant instance, which is also the return value; OperatorID is sent as given,
        /// including null.
        /// </summary>
        public Tenant Tenants_Add(Tenant tenant, int? OperatorID = null)
        {

            // Declared outside the try so the catch can hand it to ParseException and the finally
            // can dispose it; it stays null if the failure happens before the command is built.
            IUltraDbCommand command=null;
            try
            {
                return this.ExecuteCode (() => {
                    // If the delegate runs more than once, the command built on the first run is
                    // reused instead of a second one being created and left undisposed.
                    if (command==null)
                    {
                        // Name and Description are bound with Size 150; the four parameter names
                        // must match the procedure's parameter names.
                        command=
                        this.LoadStoredProc("Tenants_Add")
                            .WithSqlParam("Name", DbType.String, tenant.Name,p=>p.Size=150)
                            .WithSqlParam("Description", DbType.String, tenant.Description,p=>p.Size=150)
                            .WithSqlParam("OperatorID", DbType.Int32, OperatorID)
                            .WithSqlParam("MasterAccessLevelAllowed", DbType.Boolean, tenant.MasterAccessLevelAllowed); ;
                        

                    }
                    
                    // The scalar is unboxed straight to int, so the procedure has to return a
                    // non-null int; null or any other numeric type throws, and that exception goes
                    // through ParseException.
                    tenant.ID = (int) command.ExecuteScalar();
                    logger.LogDebug("Tenants_Add" + $"  @Name={tenant.Name} @Description={tenant.Description}, @MasterAccessLevelAllowed={tenant.MasterAccessLevelAllowed}, @OperatorID = {OperatorID} return ID={tenant.ID}");
                    return tenant;
               
                

                });
            }catch (Exception e)
            {
                // ParseException builds the exception from the command and the original error and
                // returns it; throw here is what raises it.
                throw ExecutionExceptionHelper.ParseException(command,e, logger);
            }
            finally
            {
                // Runs after success and after failure; the null check covers failures that happen
                // before the command exists.
                command?.Dispose();
            }



        }
        /// <summary>
        /// Awaitable form of Tenants_Add, with the same parameters and result; ct goes both to
        /// ExecuteCodeAsync and to the scalar call.
        /// </summary>
        public async Task<Tenant> Tenants_AddAsync(Tenant tenant, int? OperatorID = null, CancellationToken ct = default)
        {
            IUltraDbCommand command = null;
            try
            {
                return await this.ExecuteCodeAsync (async () => {
                    if (command == null) 
                    {
                        command =
                        this.LoadStoredProc("Tenants_Add")
                            .WithSqlParam("Name", DbType.String, tenant.Name, p => p.Size = 150)
                            .WithSqlParam("Description", DbType.String, tenant.Description, p => p.Size = 150)
                            .WithSqlParam("OperatorID", DbType.Int32, OperatorID)
                            .WithSqlParam("MasterAccessLevelAllowed", DbType.Boolean, tenant.MasterAccessLevelAllowed); ;

                    }

                    // Same unboxing rule as the blocking form: the awaited object must be a boxed
                    // int.
                    tenant.ID = (int) await command.ExecuteScalarAsync(ct).ConfigureAwait(false);

                    logger.LogDebug("Tenants_Add" + $"  @Name={tenant.Name} @Description={tenant.Description}, @MasterAccessLevelAllowed={tenant.MasterAccessLevelAllowed}, @OperatorID = {OperatorID} return ID={tenant.ID}");

                    return tenant;
                                       

                },ct).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                throw ExecutionExceptionHelper.ParseException(command, e, logger);
            }
            finally
            {
                // DisposeAsync is awaited in the finally, so the returned task does not complete
                // until the command is released.
                if (command!=null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Removes the tenant with the given ID through Tenants_Delete and returns nothing; the
        /// affected row count from ExecuteNonQuery is ignored, so an ID with no matching row raises
        /// no error here.
        /// </summary>
        public void Tenants_Delete(int ID) { 
        
            IUltraDbCommand command = null;
            try
            {
                this.ExecuteCode(() => {

                    // The command is built only on the first run of the delegate and reused on any
                    // later run.
                    if (command == null)
                        command = this.LoadStoredProc("Tenants_Delete")
                       .WithSqlParam("ID", DbType.Int32, ID);
                        
                    command.ExecuteNonQuery();

                    logger.LogDebug($"Tenants_Delete @ID={ID}");
                    return;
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
        /// Awaitable form of Tenants_Delete; cancellation through ct can stop the delegate or the
        /// query, and the command is still disposed.
        /// </summary>
        public async Task Tenants_DeleteAsync(int ID,CancellationToken ct = default)

        {

            IUltraDbCommand command = null;
            try
            {
                await this.ExecuteCodeAsync(async () =>
                {
                    if (command == null)
                        command = this.LoadStoredProc("Tenants_Delete")
                       .WithSqlParam("ID", DbType.Int32, ID);

                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                    logger.LogDebug($"Tenants_Delete @ID={ID}");
                    return;
                },ct).ConfigureAwait(false);

            }
            catch (Exception e)
            {
                throw ExecutionExceptionHelper.ParseException(command, e, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }


        }


        /// <summary>
        /// Links a card to a threat level through ThreatLevelAlarmCards_Add; the ThreatLevel enum
        /// is bound as an Int32 parameter, so its underlying numeric value is what the procedure
        /// receives.
        /// </summary>
        public void ThreatLevelAlarmCards_Add(ThreatLevel ThreatLevelID,int CardID)
        {
         
            IUltraDbCommand command =null;
            try
            {
                this.ExecuteCode(() =>
                {

                    // The procedure name is passed in square brackets here, while the tenant and
                    // list methods pass bare names.
                    if (command == null)
                        command = this.LoadStoredProc("[ThreatLevelAlarmCards_Add]")
                              .WithSqlParam("ThreatLevelID", DbType.Int32, ThreatLevelID)
                              .WithSqlParam("CardID", DbType.Int32, CardID);
                        

                    // The row count is ignored; whether a duplicate link is rejected depends on
                    // the procedure, and any error it raises reaches the catch below.
                    command.ExecuteNonQuery();
                    logger.LogDebug($"ThreatLevelAlarmCards_Add  @ThreatLevelID={ThreatLevelID}, @CardID={CardID} ");


                    return;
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
        /// Awaitable form of ThreatLevelAlarmCards_Add with the same parameters.
        /// </summary>
        public async Task ThreatLevelAlarmCards_AddAsync(ThreatLevel ThreatLevelID, int CardID, CancellationToken ct = default)
          {
             IUltraDbCommand command = null;
            try
            {
                await this.ExecuteCodeAsync(async () =>
                {

                    if (command == null)
                        command = this.LoadStoredProc("[ThreatLevelAlarmCards_Add]")
                               .WithSqlParam("ThreatLevelID", DbType.Int32, ThreatLevelID)
                               .WithSqlParam("CardID", DbType.Int32, CardID);


                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                    logger.LogDebug($"ThreatLevelAlarmCards_Add  @ThreatLevelID={ThreatLevelID}, @CardID={CardID} ");

                    return;
                },ct).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                throw ExecutionExceptionHelper.ParseException(command, e, logger);

            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }

        }
        /// <summary>
        /// Removes the link between the card and the threat level through
        /// ThreatLevelAlarmCards_Delete, with the enum bound as Int32 as in the add method.
        /// </summary>
        public void ThreatLevelAlarmCards_Delete(ThreatLevel ThreatLevelID, int CardID)
        {
            IUltraDbCommand command = null;
            try
            {
                this.ExecuteCode(() =>
                {


                    if (command == null)
                        command = this.LoadStoredProc("[ThreatLevelAlarmCards_Delete]")
                              .WithSqlParam("ThreatLevelID", DbType.Int32, ThreatLevelID)
                              .WithSqlParam("CardID", DbType.Int32, CardID);


                    command.ExecuteNonQuery();
                    logger.LogDebug($"ThreatLevelAlarmCards_Delete  @ThreatLevelID={ThreatLevelID}, @CardID={CardID} ");


                    return;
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
        /// Awaitable form of ThreatLevelAlarmCards_Delete; the command is disposed asynchronously
        /// whether or not it ran.
        /// </summary>
        public async Task ThreatLevelAlarmCards_DeleteAsync(ThreatLevel ThreatLevelID, int CardID, CancellationToken ct = default)
        {
            IUltraDbCommand command = null;
            try
            {
                await this.ExecuteCodeAsync(async () =>
                {


                    if (command == null)
                        command = this.LoadStoredProc("[ThreatLevelAlarmCards_Delete]")
                           .WithSqlParam("ThreatLevelID", DbType.Int32, ThreatLevelID)
                           .WithSqlParam("CardID", DbType.Int32, CardID);


                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                    logger.LogDebug($"ThreatLevelAlarmCards_Delete  @ThreatLevelID={ThreatLevelID}, @CardID={CardID} ");
                    return;
                },ct).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                throw ExecutionExceptionHelper.ParseException(command, e, logger);

            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Returns the cards assigned to threat levels, with the cardholder and operator names;
        /// each filter is optional and is passed as given, null included, so how a null filter
        /// narrows the result is up to the procedure.
        /// </summary>
        public IList<ThreatLevelAlarmCardAssigned> ThreatLevelAlarmCards_GetAssignedList(ThreatLevel? ThreatLevelID = null, int? OperatorID = null, CardholderFistLetter? Letter = null)
        {
            IList <ThreatLevelAlarmCardAssigned> result= null;
            IUltraDbCommand command = null;
            try
            {
                return this.ExecuteCode(() =>
                {


                    // Letter goes through EnumToDatabaseString and is bound as a fixed-length ANSI
                    // string; ThreatLevelID, a nullable enum, is bound as Int32.
                    if (command == null)
                        command =
                            this.LoadStoredProc("ThreatLevelAlarmCards_GetAssignedList")
                              .WithSqlParam("ThreatLevelID", DbType.Int32, ThreatLevelID)
                              .WithSqlParam("OperatorID", DbType.Int32, OperatorID)
                              .WithSqlParam("Letter", DbType.AnsiStringFixedLength, Letter.EnumToDatabaseString());

                    // Columns are read by position, 0 to 7: column 0 is read as a non-null int, 1
                    // to 3 as strings, 4 as a nullable int and 5 to 7 as nullable longs; a change
                    // to the procedure's column order or types changes this mapping.
                    result = command.GetList(
                                r => new ThreatLevelAlarmCardAssigned
                                {
                                    
                                    CardID = r.Field<int>(0),
                                    OperatorName = r.Field<string>(1),
                                    FirstName = r.Field<string>(2),
                                    LastName = r.Field<string>(3),
                                    CardNUmber = r.IsDBNull(4) ? (int?)null : r.Field<int>(4),
                                    NumberOnCard = r.IsDBNull(5) ? (long?)null : r.Field<long>(5),
                                    Number = r.IsDBNull(6) ? (long?)null : r.Field<long>(6),
                                    CustomerNumber = r.IsDBNull(7) ? (long?)null : r.Field<long>(7),

                                }
                                );

                    logger.LogDebug($"ThreatLevelAlarmCards_Add  @ThreatLevelID={ThreatLevelID},@OperatorID={OperatorID},@Letter={Letter} return IList<ThreatLevelAlarmCardAssigned> {JsonConvert.SerializeObject(result)} ");


                    return result;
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
        /// Awaitable form of ThreatLevelAlarmCards_GetAssignedList with the same filters and row
        /// mapping.
        /// </summary>
        public async Task<IList<ThreatLevelAlarmCardAssigned>> ThreatLevelAlarmCards_GetAssignedListAsync(ThreatLevel? ThreatLevelID = null, int? OperatorID = null, CardholderFistLetter? Letter = null, CancellationToken ct =default)
        {
           
            IList<ThreatLevelAlarmCardAssigned> result = null;
            IUltraDbCommand command = null;
            try
            {
                return await this.ExecuteCodeAsync(async () =>
                {
                    if (command == null)
                        command =
                            this.LoadStoredProc("ThreatLevelAlarmCards_GetAssignedList")
                              .WithSqlParam("ThreatLevelID", DbType.Int32, ThreatLevelID)
                              .WithSqlParam("OperatorID", DbType.Int32, OperatorID)
                              .WithSqlParam("Letter", DbType.AnsiStringFixedLength, Letter.EnumToDatabaseString());

                    // ct is also passed to GetListAsync, so cancellation can stop the row reading
                    // as well as the delegate.
                    result = await command.GetListAsync(
                                r => new ThreatLevelAlarmCardAssigned
                                {
                                   
                                    CardID = r.Field<int>(0),
                                    OperatorName = r.Field<string>(1),
                                    FirstName = r.Field<string>(2),
                                    LastName = r.Field<string>(3),
                                    CardNUmber = r.IsDBNull(4) ? (int?)null : r.Field<int>(4),
                                    NumberOnCard = r.IsDBNull(5) ? (long?)null : r.Field<long>(5),
                                    Number = r.IsDBNull(6) ? (long?)null : r.Field<long>(6),
                                    CustomerNumber = r.IsDBNull(7) ? (long?)null : r.Field<long>(7),

                                }
                                ,ct).ConfigureAwait(false);


                    logger.LogDebug($"ThreatLevelAlarmCards_Add  @ThreatLevelID={ThreatLevelID},@OperatorID={OperatorID},@Letter={Letter} return IList<ThreatLevelAlarmCardAssigned> {JsonConvert.SerializeObject(result)} ");

                    return result;
                },ct).ConfigureAwait(false);

            }
            catch (Exception e)
            {
                throw ExecutionExceptionHelper.ParseException(command, e, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }

        }

        /// <summary>
        /// Lists the alarm cards visible under the optional operator and letter filters, each with
        /// its Enabled flag; unlike the assigned list, it takes no threat-level filter and returns
        /// no names.
        /// </summary>
        public IList<ThreatLevelAlarmCard> ThreatLevelAlarmCards_GetList( int? OperatorID = null, CardholderFistLetter? Letter = null)
        {

            IList<ThreatLevelAlarmCard> result = null;
            IUltraDbCommand command = null;
            try
            {
                return this.ExecuteCode(() =>
                {


                    if (command == null)
                        command =
                            this.LoadStoredProc("ThreatLevelAlarmCards_GetList")
                              .WithSqlParam("OperatorID", DbType.Int32, OperatorID)
                              .WithSqlParam("Letter", DbType.AnsiStringFixedLength, Letter.EnumToDatabaseString());

                    // Positional mapping: column 0 is CardID and column 1 is Enabled, both read
                    // without a null check, then the nullable card number in column 2 and the
                    // three nullable longs in columns 3 to 5.
                    result = command.GetList(
                                r => new ThreatLevelAlarmCard
                                {

                                    CardID = r.Field<int>(0),
                                    Enabled = r.Field<bool>(1),
                                    CardNUmber = r.IsDBNull(2) ? (int?)null : r.Field<int>(2),
                                    NumberOnCard = r.IsDBNull(3) ? (long?)null : r.Field<long>(3),
                                    Number = r.IsDBNull(4) ? (long?)null : r.Field<long>(4),
                                    CustomerNumber = r.IsDBNull(5) ? (long?)null : r.Field<long>(5),
                                }
                                );

                    logger.LogDebug($"ThreatLevelAlarmCards_Add @OperatorID={OperatorID},@Letter={Letter} return IList<ThreatLevelAlarmCardAssigned> {JsonConvert.SerializeObject(result)} ");


                    return result;
                });

            }
            catch (Exception e)
            {
                throw ExecutionExceptionHelper.ParseException(command, e, logger);

            }
            finally
            {
                // Same ending as every other method: the command is disposed if it was created.
                command?.Dispose();
            }
        }





    }
}
