/*
 * Runs the MercuryOutputs stored procedures for this database context: it deletes a row by ID,
 * lists rows using optional filters, and checks whether a hardware address or a name is accepted.
 * The methods that call a procedure share one pattern. The command is declared outside the try,
 * then built and executed inside a delegate that ExecutionExceptionHelper runs, and logged at
 * debug level. Any exception is turned into a new one by ParseException, using that command, and
 * the command is disposed in finally. Synchronous and asynchronous variants use the same procedure
 * names and parameters, and differ only in Dispose versus DisposeAsync and in passing the
 * cancellation token.
 */
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using GalleLin.Common;
using GalleLin.Common.Mercury;
using GalleLin.DataProvider.Extensions;
using GalleLin.DataProvider.Interfaces;
using GalleLin.DataProvider.Models.MillenniumNet;

namespace GalleLin.DataProvider
{
    public partial class MillenniumNetContext : IMillenniumNet
    {
                 public async Task MercuryOutputs_DeleteAsync(int ID, CancellationToken ct = default)
         {
             // Declared outside the try so the catch can pass it to ParseException and the finally
             // can dispose it. It stays null if the failure comes before LoadStoredProc returns,
             // and then nothing is disposed.
             IUltraDbCommand command = null;
 
             try
             {
                 await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                 {
                     // The null-coalescing reuses a command built on an earlier run of this
                     // delegate instead of creating another, so the one command disposed in
                     // finally is the only one made.
                     command = command ?? this.LoadStoredProc("MercuryOutputs_Delete")
                         .WithSqlParam("ID", ID)
                         ;
 
                     // The token goes to the statement as well as to the helper, so cancellation
                     // can interrupt a running delete.
                     await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
					 
					 // Logged only after the statement succeeds; a failure skips this line and
					 // goes straight to the catch.
					 logger.LogDebug($@"MercuryOutputs_Delete @ID={ID}");
					           
                 }, ct).ConfigureAwait(false);
             }
             catch (Exception e)
             {
                 // Throws the exception that ParseException builds from the command and the
                 // original error, so callers see that exception rather than e itself.
                 throw ExecutionExceptionHelper.ParseException(command, e, logger);
             }
             finally
             {
                 if (command != null)
                 {
                     // Runs after both success and failure, so the command is released even when
                     // the helper or the statement throws.
                     await command.DisposeAsync().ConfigureAwait(false);
                 }
             }
         }
 
                                            /// <summary>
                                            /// Each filter defaults to null and is sent to the
                                            /// procedure as-is; the reader callback maps the
                                            /// returned rows to MercuryOutput objects.
                                            /// </summary>
                                            public IList<MercuryOutput> MercuryOutputs_GetList(int? ID = null, int? ControllerID = null, int? OperatorID = null)
        {
            // Filled by the reader callback below; it stays null if the callback never assigns it.
            IList<MercuryOutput> result = null;
            IUltraDbCommand command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    command = command ?? this.LoadStoredProc("MercuryOutputs_GetList")
                        .WithSqlParam("ID", ID)
                        .WithSqlParam("ControllerID", ControllerID)
                        .WithSqlParam("OperatorID", OperatorID)
                        ;

                    command.ExecuteStoredProc(h => 
                    {
                        result = h.ReadToList<MercuryOutput>();
                    });

                    // A null int? interpolates as empty text, so for ID=5 with the other filters
                    // null the line begins "@ID=5, @ControllerID=, @OperatorID=". When nothing was
                    // read, result?.ToJson() adds nothing after the newline.
                    logger.LogDebug($@"MercuryOutputs_GetList @ID={ID}, @ControllerID={ControllerID}, @OperatorID={OperatorID}{Environment.NewLine}{result?.ToJson()}");

                    // Callers get an empty list rather than null when the callback produced no
                    // list.
                    return result ?? new List<MercuryOutput>();
                });
            }
            catch (Exception e)
            {
                throw ExecutionExceptionHelper.ParseException(command, e, logger);
            }
            finally
            {
                // The synchronous path disposes with Dispose; the null-conditional covers a
                // failure before the command was built.
                command?.Dispose();
            }
        }
        
        /// <summary>
        /// Same procedure, parameters and null-to-empty rule as MercuryOutputs_GetList, with the
        /// token passed to both the helper and ExecuteStoredProcAsync.
        /// </summary>
        public async Task<IList<MercuryOutput>> MercuryOutputs_GetListAsync(
            int? ID = null, 
            int? ControllerID = null, 
            int? OperatorID = null, 
            CancellationToken ct = default)
        {
            IList<MercuryOutput> result = null;
            IUltraDbCommand command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    command = command ?? this.LoadStoredProc("MercuryOutputs_GetList")
                        .WithSqlParam("ID", ID)
                        .WithSqlParam("ControllerID", ControllerID)
                        .WithSqlParam("OperatorID", OperatorID)
                        ;

                    await command.ExecuteStoredProcAsync(h => 
                    {
                        result = h.ReadToList<MercuryOutput>();
                    }, ct).ConfigureAwait(false);
                    
                    logger.LogDebug($@"MercuryOutputs_GetList @ID={ID}, @ControllerID={ControllerID}, @OperatorID={OperatorID}{Environment.NewLine}{result?.ToJson()}");

                    return result ?? new List<MercuryOutput>();
                }, ct).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                throw ExecutionExceptionHelper.ParseException(command, e, logger);
            }
            finally
            {
                if (command != null)
                {
                    await command.DisposeAsync().ConfigureAwait(false);
                }
            }
        }
        
                    
        public MercuryOutput MercuryOutputs_Update(MercuryOutput Output)
        {
            IUltraDbCommand command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode<MercuryOutput>(this, () =>
                {
                        return null;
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
        
        public async Task<MercuryOutput> MercuryOutputs_UpdateAsync(MercuryOutput Output, CancellationToken ct = default)
        {
            IUltraDbCommand command = null;
            try
            {
                            return await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    return await Task.FromResult(Output);
                }, ct).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                throw ExecutionExceptionHelper.ParseException(command, e, logger);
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
        /// Returns true only when the procedure's scalar converts to 1; ID defaults to null and is
        /// sent alongside the address parts.
        /// </summary>
        public bool MercuryOutputs_ValidateAddress(int ControllerID, MRModel MRModelID, byte Channel, byte Sio, byte Number, int? ID = null)
        {
            IUltraDbCommand command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    // The MRModel enum is sent as its underlying value cast to short, not as its
                    // name.
                    command = command ?? this.LoadStoredProc("MercuryOutputs_ValidateAddress")
                        .WithSqlParam("ID", ID)
                        .WithSqlParam("ControllerID", ControllerID)
                        .WithSqlParam("MRModelID", (short)MRModelID)
                        .WithSqlParam("Channel", Channel)
                        .WithSqlParam("Sio", Sio)
                        .WithSqlParam("Number", Number)
                        ;

                    // Convert.ToInt32 turns a null scalar into 0, so no row reads as false. A
                    // value of 1 gives true, and 0 or 2 give false.
                    var result = Convert.ToInt32(command.ExecuteScalar()) == 1;

                    logger.LogDebug($@"MercuryOutputs_ValidateAddress @MRModelID={MRModelID}, @SiteID={ControllerID}, @Channel={Channel}, @Sio={Sio}, @Number={Number}, @ID={ID} {result}");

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
        /// Asynchronous form of MercuryOutputs_ValidateAddress with the same parameters and the
        /// same equals-one rule; the token also reaches ExecuteScalarAsync.
        /// </summary>
        public async Task<bool> MercuryOutputs_ValidateAddressAsync(int ControllerID, MRModel MRModelID, byte Channel, byte Sio, byte Number, int? ID = null, CancellationToken ct = default)
        {
            IUltraDbCommand command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    command = command ?? this.LoadStoredProc("MercuryOutputs_ValidateAddress")
                        .WithSqlParam("ID", ID)
                        .WithSqlParam("ControllerID", ControllerID)
                        .WithSqlParam("MRModelID", (short)MRModelID)
                        .WithSqlParam("Channel", Channel)
                        .WithSqlParam("Sio", Sio)
                        .WithSqlParam("Number", Number)
                        ;

                    // Same conversion as the synchronous form: a null scalar becomes 0 and only 1
                    // yields true.
                    var result = Convert.ToInt32(await command.ExecuteScalarAsync(ct).ConfigureAwait(false)) == 1;

                    logger.LogDebug($@"MercuryOutputs_ValidateAddress @MRModelID={MRModelID}, @SiteID={ControllerID}, @Channel={Channel}, @Sio={Sio}, @Number={Number}, @ID={ID} {result}");

                    return result;
                }, ct).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                throw ExecutionExceptionHelper.ParseException(command, e, logger);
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
        /// Returns true only when the MercuryOutputs_ValidateName scalar converts to 1; ID defaults
        /// to null and is passed along with the name.
        /// </summary>
        public bool MercuryOutputs_ValidateName(string Name, int? ID = null)
        {
            IUltraDbCommand command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    // The Name parameter's size is fixed at 150 instead of being left to the
                    // provider.
                    command = command ?? this.LoadStoredProc("MercuryOutputs_ValidateName")
                        .WithSqlParam("ID", ID)
                        .WithSqlParam("Name", Name, p=>p.Size = 150)
                        ;

                    // A null scalar converts to 0 and gives false; only a value of exactly 1 gives
                    // true.
                    var result = Convert.ToInt32(command.ExecuteScalar()) == 1;

                    logger.LogDebug($@"MercuryOutputs_ValidateName @Name={Name} @ID={ID} {result}");

                    return result;
                });

            }
            catch (Exception e)
            {
                throw ExecutionExceptionHelper.ParseException(command, e, logger);
            }
            finally
            {
                // Disposes the command whether the check succeeded or threw; it is skipped if
                // building the command failed.
                command?.Dispose();
            }
        }
    }
}
