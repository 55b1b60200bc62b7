/*
 * Checks whether a Mercury reader's address or name is acceptable, and adds reader technology
 * records, by running stored procedures through the context's command helpers. Each method builds
 * an IUltraDbCommand inside a delegate passed to ExecuteCode or ExecuteCodeAsync, runs it as a
 * scalar query, logs the outcome at debug level and returns it. On error, the exception returned
 * by ExecutionExceptionHelper.ParseException is thrown. The command is disposed in finally whether
 * the call succeeded or not. Sync and async variants use the same procedure names and parameter
 * lists.
 */
using System;
using System.Data;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using Microsoft.Extensions.DependencyInjection;
using GalleLin.DataProvider.Interfaces;
using GalleLin.DataProvider.Extensions;
using GalleLin.DataProvider.Interfaces.MillenniumNet;
using GalleLin.DataProvider.Models.MillenniumNet;
using GalleLin.DataProvider.Models.MillenniumNet.Insert;
using GalleLin.DataProvider.Models.MillenniumNet.OperatorViews;
using GalleLin.DataProvider.Models.MillenniumNet.Views;
using GalleLin.Common;
using GalleLin.Common.Elevators;
using GalleLin.Common.Enums;
using GalleLin.Common.Extensions;
using GalleLin.Common.Interfaces;
using GalleLin.Common.Mercury;
using GalleLin.Common.Plugins;

namespace GalleLin.DataProvider
{
    public partial class MillenniumNetContext
    {
        #region Undocumented

        #region MercuryReaders

        /// <summary>
        /// Returns true only when the procedure's scalar converts to 1. Any other number gives
        /// false, and so does a null scalar, because Convert.ToInt32 turns null into 0.
        /// </summary>
        public async Task<bool> MercuryReaders_ValidateAddressAsync(int ControllerID, MRModel MRModelID, byte Channel,
            byte Sio, byte Number, int? ID = null, CancellationToken ct = default)
        {
            // Declared outside the try so that catch and finally can reach it. It stays null if
            // the delegate failed before LoadStoredProc returned, which is why finally checks it
            // before disposing.
            IUltraDbCommand command = null;
            try
            {
                return await this.ExecuteCodeAsync(async () =>
                {
                    // The ??= assignment means that if the delegate runs again, the command built
                    // on the first run is reused rather than rebuilt. MRModel is cast to short to
                    // match the Int16 parameter type.
                    command ??= this.LoadStoredProc("MercuryReaders_ValidateAddress").WithSqlParam("ID", DbType.Int32, ID)
                        .WithSqlParam("ControllerID", DbType.Int32, ControllerID).WithSqlParam("MRModelID", DbType.Int16, (short)MRModelID)
                        .WithSqlParam("Channel", DbType.Byte, Channel)
                        .WithSqlParam("Sio", DbType.Byte, Sio).WithSqlParam("Number", DbType.Byte, Number);
                    var result = 1 == Convert.ToInt32(await command.ExecuteScalarAsync(ct).ConfigureAwait(false));
                    
                    logger.LogDebug($"MercuryReaders_ValidateAddress @MRModelID={MRModelID}, @SiteID={ControllerID}, @Channel={Channel}, @Sio={Sio}, @Number={Number}, @ID={ID} {result}");
                    
                    return result;
                }, ct).ConfigureAwait(false);

            }
            catch (Exception e)
            {
                // ParseException receives the command, which may be null, together with the
                // original error. Callers see the exception it returns rather than the raw one.
                throw ExecutionExceptionHelper.ParseException(command, e, logger);
            }
            finally
            {
                if (command != null)
                {
                    // Awaited disposal runs after the delegate's result has been produced, so the
                    // returned value is unaffected.
                    await command.DisposeAsync().ConfigureAwait(false);
                }
            }
        }

        /// <summary>
        /// Blocking counterpart of MercuryReaders_ValidateNameAsync. It follows the same rule: true
        /// only when the scalar converts to 1.
        /// </summary>
        public bool MercuryReaders_ValidateName(string Name, int? ID = null)
        {
            IUltraDbCommand command = null;
            try
            {
                return this.ExecuteCode(() =>
                {
                    // Name is sent with a declared size of 150, the same size used for the text
                    // parameters in MercuryReaderTechnologies_Add.
                    command ??= this.LoadStoredProc("MercuryReaders_ValidateName")
                        .WithSqlParam("ID", DbType.Int32, ID)
                        .WithSqlParam("Name", DbType.String, Name, p => p.Size = 150);
                    var result = 1 == Convert.ToInt32(command.ExecuteScalar());
                    
                    logger.LogDebug($"MercuryReaders_ValidateName @Name={Name} @ID={ID} {result}");
                    
                    return result;
                });
            }
            catch (Exception e)
            {
                throw ExecutionExceptionHelper.ParseException(command, e, logger);
            }
            finally
            {
                // The null-conditional call skips disposal when the command was never created.
                command?.Dispose();
            }
        }
        
        /// <summary>
        /// Asynchronous name check. The cancellation token goes both to ExecuteCodeAsync and to
        /// ExecuteScalarAsync, so cancellation can stop the call at either level.
        /// </summary>
        public async Task<bool> MercuryReaders_ValidateNameAsync(string Name, int? ID = null, CancellationToken ct = default)
        {
            IUltraDbCommand command = null;
            try
            {
                return await this.ExecuteCodeAsync(async () =>
                {
                    command ??= this.LoadStoredProc("MercuryReaders_ValidateName")
                        .WithSqlParam("ID", DbType.Int32, ID)
                        .WithSqlParam("Name", DbType.String, Name, p => p.Size = 150);
                    var result = 1 == Convert.ToInt32(await command.ExecuteScalarAsync(ct).ConfigureAwait(false));
                    
                    logger.LogDebug($"MercuryReaders_ValidateName @Name={Name} @ID={ID} {result}");
                    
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

        #endregion

        #region MercuryReaderTechnologies

        /// <summary>
        /// Inserts a reader technology and returns the same instance that was passed in, with its
        /// ID set from the procedure's scalar result. The caller's object is therefore changed in
        /// place.
        /// </summary>
        public MercuryReaderTechnology MercuryReaderTechnologies_Add(MercuryReaderTechnology ReaderTechnology)
        {
            IUltraDbCommand command = null;
            try
            {
                return this.ExecuteCode(() =>
                {
                    // The six reader option flags are sent as Boolean parameters. Name and
                    // Description are each sized to 150.
                    command ??= this.LoadStoredProc("MercuryReaderTechnologies_Add")
                        .WithSqlParam("Name", DbType.String, ReaderTechnology.Name, p => p.Size = 150)
                        .WithSqlParam("Description", DbType.String, ReaderTechnology.Description, p => p.Size = 150)
                        .WithSqlParam("D1D0", DbType.Boolean, ReaderTechnology.D1D0)
                        .WithSqlParam("ZTRIM", DbType.Boolean, ReaderTechnology.ZTRIM)
                        .WithSqlParam("T2FMT", DbType.Boolean, ReaderTechnology.T2FMT).WithSqlParam("BIDIR", DbType.Boolean, ReaderTechnology.BIDIR)
                        .WithSqlParam("NRTHRN", DbType.Boolean, ReaderTechnology.NRTHRN).WithSqlParam("CASIF2F", DbType.Boolean, ReaderTechnology.CASIF2F);
                    // The direct (int) cast unboxes the scalar. It succeeds only if the procedure
                    // returns a boxed Int32. A null scalar or another numeric type, such as a
                    // decimal, throws, and the exception then goes through ParseException.
                    ReaderTechnology.ID = (int)command.ExecuteScalar();
                    
                    // Logging happens after the ID assignment, so the JSON written to the log
                    // includes the new ID.
                    this.logger.LogDebug("MercuryReaderTechnologies_Add " + ReaderTechnology.ToJson());
                    
                    return ReaderTechnology;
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
        /// Asynchronous form of MercuryReaderTechnologies_Add. It has the same in-place update of
        /// ReaderTechnology.ID and the same unboxing requirement on the scalar.
        /// </summary>
        public async Task<MercuryReaderTechnology> MercuryReaderTechnologies_AddAsync(MercuryReaderTechnology ReaderTechnology, CancellationToken ct = default)
        {
            IUltraDbCommand command = null;
            try
            {
                return await this.ExecuteCodeAsync(async () =>
                {
                    command ??= this.LoadStoredProc("MercuryReaderTechnologies_Add")
                        .WithSqlParam("Name", DbType.String, ReaderTechnology.Name, p => p.Size = 150)
                        .WithSqlParam("Description", DbType.String, ReaderTechnology.Description, p => p.Size = 150)
                        .WithSqlParam("D1D0", DbType.Boolean, ReaderTechnology.D1D0)
                        .WithSqlParam("ZTRIM", DbType.Boolean, ReaderTechnology.ZTRIM)
                        .WithSqlParam("T2FMT", DbType.Boolean, ReaderTechnology.T2FMT).WithSqlParam("BIDIR", DbType.Boolean, ReaderTechnology.BIDIR)
                        .WithSqlParam("NRTHRN", DbType.Boolean, ReaderTechnology.NRTHRN).WithSqlParam("CASIF2F", DbType.Boolean, ReaderTechnology.CASIF2F);
                    // As in the synchronous version, the awaited scalar must be a boxed Int32 for
                    // this cast to succeed.
                    ReaderTechnology.ID = (int)await command.ExecuteScalarAsync(ct).ConfigureAwait(false);
                    
                    this.logger.LogDebug("MercuryReaderTechnologies_Add " + ReaderTechnology.ToJson());
                    
                    return ReaderTechnology;
                }, ct).ConfigureAwait(false);

            }
            catch (Exception e)
            {
                throw ExecutionExceptionHelper.ParseException(command, e, logger);
            }
            finally
            {
                // Disposal is awaited only when a command was built; if none was built, nothing
                // needs releasing.
                if (command != null)
                {
                    await command.DisposeAsync().ConfigureAwait(false);
                }
            }
        }

        #endregion

        #endregion
    }
}
