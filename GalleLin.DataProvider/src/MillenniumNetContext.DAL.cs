/*
 * Four yes/no checks (input, output, reader and name) each run a stored procedure of the same
 * name, passing the candidate value plus an optional ID, and treat a scalar result of 1 as true.
 * Every check comes in a blocking form and an async form with the same shape. The command is built
 * lazily inside ExecuteCode or ExecuteCodeAsync and held in a local declared outside the wrapper.
 * Any exception is passed with that command to ExecutionExceptionHelper.ParseException, and the
 * command is disposed in finally whether or not it ran.
 */
using Microsoft.EntityFrameworkCore;
using System;
using System.Threading.Tasks;
using GalleLin.Common;
using GalleLin.DataProvider.Attributes;
using Common.Extensions;
using System.Threading;
using Microsoft.Extensions.DependencyInjection;
using System.Data;
using GalleLin.DataProvider.Extensions;
using Common.Enums.Multiplexer;
using GalleLin.CommonObjects;
using Npgsql.EntityFrameworkCore.PostgreSQL.Query.ExpressionTranslators.Internal;
using GalleLin.Common.Interfaces;
using GalleLin.DataProvider.Extensions.CustomerDatabase;
using ServerCommon.Contexts;
using GalleLin.CommonObjects.Models;
using GalleLin.DataProvider.Interfaces;
using FENRIVEX.APIMobile.Repositories.CardProgramming.CardFormats;
namespace GalleLin.DataProvider
{
    public partial class MillenniumNetContext : DbContext , IMillenniumNet, ICustomerDatabase
    {
        /// <summary>
        /// Runs MercuryDoors_ValidateInput for InputID, with ID also sent to the procedure, and
        /// returns true only when the procedure's scalar converts to exactly 1.
        /// </summary>
        public bool MercuryDoors_ValidateInput(int InputID, int? ID = null)
        {
            // Declared outside the lambda so the catch and finally blocks can reach it; it stays
            // null if the failure happens before the command is built.
            IUltraDbCommand cmd = null;

            try
            {
                return this.ExecuteCode(() =>
             {
                 // The ??= means that if the delegate runs more than once, it reuses the command
                 // built on the first run instead of building and leaking a second one.
                 cmd ??= this.LoadStoredProc("MercuryDoors_ValidateInput")
                .WithSqlParam(nameof(ID), DbType.Int32, ID)
                .WithSqlParam(nameof(InputID), DbType.Int32, InputID);

                 // Only an exact 1 gives true: a scalar of 0 or 2 gives false, and a null scalar
                 // converts to 0 and so also gives false.
                 bool result = 1 == Convert.ToInt32(cmd.ExecuteScalar());

                 logger.LogDebug($"{nameof(MercuryDoors_ValidateInput)} @{nameof(InputID)}={InputID}, @{nameof(ID)}={ID} {result}");

                 return result;
             });
            }
            catch (Exception e)
            {
                // ParseException gets the command, which may be null, and the exception it returns
                // is thrown in place of the original.
                throw ExecutionExceptionHelper.ParseException(cmd, e, logger);
            }
            finally
            {
                // Runs on success and on failure, so the command is released once the wrapper
                // returns or throws.
                cmd?.Dispose();
            }
        }
        /// <summary>
        /// Async form of MercuryDoors_ValidateInput; the same token goes to both the wrapper and
        /// the scalar call, so cancellation can stop either step.
        /// </summary>
        public async Task<bool> MercuryDoors_ValidateInputAsync(int InputID, int? ID = null, CancellationToken ct = default)
        {
            IUltraDbCommand cmd = null;

            try
            {

                return await this.ExecuteCodeAsync(async () =>
                {
                    cmd ??= this.LoadStoredProc("MercuryDoors_ValidateInput")
                    .WithSqlParam(nameof(ID), DbType.Int32, ID)
                    .WithSqlParam(nameof(InputID), DbType.Int32, InputID);

                    // Awaits the scalar with the token; the same exact-1 rule as the blocking form
                    // decides the result.
                    bool result = 1 == Convert.ToInt32(await cmd.ExecuteScalarAsync(ct).ConfigureAwait(false));

                    logger.LogDebug($"{nameof(MercuryDoors_ValidateInput)} @{nameof(InputID)}={InputID}, @{nameof(ID)}={ID} {result}");

                    return result;
                }, ct).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                throw ExecutionExceptionHelper.ParseException(cmd, e, logger);
            }
            finally
            {
                // The null check covers a failure before LoadStoredProc finished, when there is
                // nothing to dispose.
                if (cmd is not null)
                {
                    // Awaited inside finally so disposal finishes before the result or exception
                    // leaves the method.
                    await cmd.DisposeAsync().ConfigureAwait(false);
                }
            }
        }

        /// <summary>
        /// Checks a Name against MercuryDoors_ValidateName, with the optional ID also passed in; a
        /// scalar of 1 means true.
        /// </summary>
        public bool MercuryDoors_ValidateName(string Name, int? ID = null)
        {
            IUltraDbCommand cmd = null;

            try
            {
                return this.ExecuteCode(() =>
                {
                    // The Name parameter is declared as a String of size 150, and ID is bound the
                    // same way as in the other checks.
                    cmd ??= this.LoadStoredProc("MercuryDoors_ValidateName")
                   .WithSqlParam(nameof(ID), DbType.Int32, ID)
                   .WithSqlParam(nameof(Name), DbType.String, Name, p => p.Size = 150);

                    bool result = 1 == Convert.ToInt32(cmd.ExecuteScalar());

                    // The debug line writes the raw Name value together with the ID and the
                    // result.
                    logger.LogDebug($"{nameof(MercuryDoors_ValidateName)} @{nameof(Name)}={Name} @{nameof(ID)}={ID} {result}");

                    return result;
                });
            }
            catch (Exception e)
            {
                throw ExecutionExceptionHelper.ParseException(cmd, e, logger);
            }
            finally
            {
                cmd?.Dispose();
            }
        }
        /// <summary>
        /// Async twin of MercuryDoors_ValidateName with the same parameters, the same size of 150
        /// and the same exact-1 rule.
        /// </summary>
        public async Task<bool> MercuryDoors_ValidateNameAsync(string Name, int? ID = null, CancellationToken ct = default)
        {
            IUltraDbCommand cmd = null;

            try
            {
                return await this.ExecuteCodeAsync(async () =>
                {
                    cmd ??= this.LoadStoredProc("MercuryDoors_ValidateName")
                   .WithSqlParam(nameof(ID), DbType.Int32, ID)
                   .WithSqlParam(nameof(Name), DbType.String, Name, p => p.Size = 150);

                    bool result = 1 == Convert.ToInt32(await cmd.ExecuteScalarAsync(ct).ConfigureAwait(false));

                    logger.LogDebug($"{nameof(MercuryDoors_ValidateName)} @{nameof(Name)}={Name} @{nameof(ID)}={ID} {result}");

                    return result;
                }, ct).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                throw ExecutionExceptionHelper.ParseException(cmd, e, logger);
            }
            finally
            {
                if (cmd is not null)
                {
                    await cmd.DisposeAsync().ConfigureAwait(false);
                }
            }
        }
        /// <summary>
        /// Checks OutputID through MercuryDoors_ValidateOutput, with the optional ID also passed
        /// in, and follows the same build, run and dispose pattern as the input check.
        /// </summary>
        public bool MercuryDoors_ValidateOutput(int OutputID, int? ID = null)
        {
            IUltraDbCommand cmd = null;

            try
            {
                return this.ExecuteCode(() =>
                {
                    cmd ??= this.LoadStoredProc("MercuryDoors_ValidateOutput")
                   .WithSqlParam(nameof(ID), DbType.Int32, ID)
                   .WithSqlParam(nameof(OutputID), DbType.Int32, OutputID);

                    bool result = 1 == Convert.ToInt32(cmd.ExecuteScalar());

                    logger.LogDebug($"{nameof(MercuryDoors_ValidateOutput)} @{nameof(OutputID)}={OutputID}, @{nameof(ID)}={ID} {result}");

                    return result;
                });
            }
            catch (Exception e)
            {
                throw ExecutionExceptionHelper.ParseException(cmd, e, logger);
            }
            finally
            {
                cmd?.Dispose();
            }
        }
        /// <summary>
        /// Async form of the output check; the token reaches both the wrapper and
        /// ExecuteScalarAsync.
        /// </summary>
        public async Task<bool> MercuryDoors_ValidateOutputAsync(int OutputID, int? ID = null, CancellationToken ct = default)
        {
            IUltraDbCommand cmd = null;

            try
            {
                return await this.ExecuteCodeAsync(async () =>
                {
                    cmd ??= this.LoadStoredProc("MercuryDoors_ValidateOutput")
                   .WithSqlParam(nameof(ID), DbType.Int32, ID)
                   .WithSqlParam(nameof(OutputID), DbType.Int32, OutputID);

                    // A scalar of 1 gives true, and anything else, including null converted to 0,
                    // gives false.
                    bool result = 1 == Convert.ToInt32(await cmd.ExecuteScalarAsync(ct).ConfigureAwait(false));

                    logger.LogDebug($"{nameof(MercuryDoors_ValidateOutput)} @{nameof(OutputID)}={OutputID}, @{nameof(ID)}={ID} {result}");

                    return result;
                }, ct).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                throw ExecutionExceptionHelper.ParseException(cmd, e, logger);
            }
            finally
            {
                if (cmd is not null)
                {
                    await cmd.DisposeAsync().ConfigureAwait(false);
                }
            }
        }

        /// <summary>
        /// Checks ReaderID through MercuryDoors_ValidateReader, with the optional ID also passed
        /// in.
        /// </summary>
        public bool MercuryDoors_ValidateReader(int ReaderID, int? ID = null)
        {
            IUltraDbCommand cmd = null;

            try
            {
                return this.ExecuteCode(() =>
                {
                    cmd ??= this.LoadStoredProc("MercuryDoors_ValidateReader")
                   .WithSqlParam(nameof(ID), DbType.Int32, ID)
                   .WithSqlParam(nameof(ReaderID), DbType.Int32, ReaderID);

                    bool result = 1 == Convert.ToInt32(cmd.ExecuteScalar());

                    logger.LogDebug($"{nameof(MercuryDoors_ValidateReader)} @{nameof(ReaderID)}={ReaderID}, @{nameof(ID)}={ID} {result}");

                    return result;
                });
            }
            catch (Exception e)
            {
                throw ExecutionExceptionHelper.ParseException(cmd, e, logger);
            }
            finally
            {
                cmd?.Dispose();
            }
        }
        /// <summary>
        /// Async form of the reader check; disposal in finally is awaited, as in the other async
        /// methods.
        /// </summary>
        public async Task<bool> MercuryDoors_ValidateReaderAsync(int ReaderID, int? ID = null, CancellationToken ct = default)
        {
            IUltraDbCommand cmd = null;

            try
            {
                return await this.ExecuteCodeAsync(async () =>
                {
                    cmd ??= this.LoadStoredProc("MercuryDoors_ValidateReader")
                   .WithSqlParam(nameof(ID), DbType.Int32, ID)
                   .WithSqlParam(nameof(ReaderID), DbType.Int32, ReaderID);

                    // Same exact-1 conversion as every other check, so a procedure returning 2
                    // still gives false.
                    bool result = 1 == Convert.ToInt32(await cmd.ExecuteScalarAsync(ct).ConfigureAwait(false));

                    logger.LogDebug($"{nameof(MercuryDoors_ValidateReader)} @{nameof(ReaderID)}={ReaderID}, @{nameof(ID)}={ID} {result}");

                    return result;
                }, ct).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                throw ExecutionExceptionHelper.ParseException(cmd, e, logger);
            }
            finally
            {
                if (cmd is not null)
                {
                    await cmd.DisposeAsync().ConfigureAwait(false);
                }
            }
        }
    }
}
