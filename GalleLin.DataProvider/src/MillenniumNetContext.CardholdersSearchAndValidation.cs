/*
 * Wraps five stored procedures on cardholder data as typed methods on the context. Four of them
 * come in a synchronous and an asynchronous form: two checks that return a bool, a switch that
 * sends a bool, and a search that returns Cardholder rows. The fifth sends one string and exists
 * only in synchronous form. Every method has the same shape: it builds a command with
 * LoadStoredProc and chained WithSqlParam calls, runs it inside
 * ExecutionExceptionHelper.ExecuteCode or ExecuteCodeAsync, and logs the parameters and outcome at
 * debug level. A finally block disposes the command, and any exception leaves the method as
 * whatever ParseException returns.
 */
using System.Threading.Tasks;
using System;
using System.Collections.Generic;
using Microsoft.EntityFrameworkCore;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data;
using GalleLin.DataProvider.Models.MillenniumNet;
using GalleLin.Common;
using GalleLin.DataProvider.Interfaces;
using GalleLin.DataProvider.Interfaces.MillenniumNet;
using GalleLin.DataProvider.Extensions;
using GalleLin.DataProvider.Exceptions;

namespace GalleLin.DataProvider
{
    public partial class MillenniumNetContext : DbContext, IMillenniumNet
    {
		/// <summary>
		/// Returns true only when the procedure's scalar converts to exactly 1. ID is optional and
		/// defaults to null, and it is sent along with the three name fields, each declared with a
		/// size of 150.
		/// </summary>
		public bool Cardholders_ValidateCardholderName(string EmployeeID, string FirstName, string LastName, int? ID = null)
        {
            // Declared outside the try so that catch and finally can reach it. It is still null if
            // the failure comes before LoadStoredProc returns, which is why ParseException may
            // receive null and disposal is null-checked.
            GalleLin.DataProvider.Interfaces.IUltraDbCommand command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    // The ?? means that if the helper runs the delegate more than once, the
                    // command built on the first run is reused instead of being rebuilt and
                    // overwritten.
                    command = command ?? this.LoadStoredProc(storedProcName: "Cardholders_ValidateCardholderName")
                        .WithSqlParam(nameof(ID), System.Data.DbType.Int32, ID)
						.WithSqlParam(nameof(FirstName), System.Data.DbType.String, FirstName, p => { p.Size = 150; })
						.WithSqlParam(nameof(LastName), System.Data.DbType.String, LastName, p => { p.Size = 150; })
						.WithSqlParam(nameof(EmployeeID), System.Data.DbType.String, EmployeeID, p => { p.Size = 150; });

                    // Convert.ToInt32 turns a null scalar into 0, so no row gives false. A scalar
                    // of 1 gives true, and any other value, such as 0 or 2, gives false.
                    bool result = 1 == Convert.ToInt32(command.ExecuteScalar());
				    // Logs every argument with the result, for example "@ID= True" when ID is
				    // null, because a null interpolates as empty text.
				    logger.LogDebug($"Cardholders_ValidateCardholderName @EmployeeID={EmployeeID}, @FirstName={FirstName}, @LastName={LastName}, @ID={ID} {result}");
                    return result;
                });
            }
            catch (Exception exception)
            {
                // The exception that reaches the caller is the one ParseException builds from the
                // command, the original exception and the logger, not necessarily the original
                // itself.
                throw ExecutionExceptionHelper.ParseException(command, exception, logger);
            }
            finally
            {
                // Runs on success and failure alike, and the ?. covers a failure before the
                // command existed.
                command?.Dispose();
            }
        }
        /// <summary>
        /// Same parameters, procedure and 1-means-true rule as the synchronous check. ct goes both
        /// to ExecuteCodeAsync and to the scalar call, so a cancellation can stop either step.
        /// </summary>
        public async Task<bool> Cardholders_ValidateCardholderNameAsync(string EmployeeID, string FirstName, string LastName, int? ID = null, System.Threading.CancellationToken ct = default)
        {
            GalleLin.DataProvider.Interfaces.IUltraDbCommand command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    command = command ?? this.LoadStoredProc(storedProcName: "Cardholders_ValidateCardholderName")
                        .WithSqlParam(nameof(ID), System.Data.DbType.Int32, ID)
						.WithSqlParam(nameof(FirstName), System.Data.DbType.String, FirstName, p => { p.Size = 150; })
						.WithSqlParam(nameof(LastName), System.Data.DbType.String, LastName, p => { p.Size = 150; })
						.WithSqlParam(nameof(EmployeeID), System.Data.DbType.String, EmployeeID, p => { p.Size = 150; });

                    // A null scalar still yields false here, through the same Convert.ToInt32
                    // rule.
                    bool result = 1 == Convert.ToInt32(await command.ExecuteScalarAsync(ct).ConfigureAwait(false));
				    logger.LogDebug($"Cardholders_ValidateCardholderName @EmployeeID={EmployeeID}, @FirstName={FirstName}, @LastName={LastName}, @ID={ID} {result}");
                    return result;
                }, ct).ConfigureAwait(false);
            }
            catch (Exception exception)
            {
                throw ExecutionExceptionHelper.ParseException(command, exception, logger);
            }
            finally
            {
				// Awaits DisposeAsync only when a command was built, for the same reason as the
				// null check in the synchronous version.
				if(command != null)
					await command.DisposeAsync().ConfigureAwait(false);
            }
        }

		/// <summary>
		/// Same rule as the name check: true only when the scalar is 1. Only EmployeeID (size 150)
		/// and the optional ID are sent.
		/// </summary>
		public bool Cardholders_ValidateEmployeeID(string EmployeeID, int? ID = null)
        {
            GalleLin.DataProvider.Interfaces.IUltraDbCommand command = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    command = command ?? this.LoadStoredProc(storedProcName: "Cardholders_ValidateEmployeeID")
                        .WithSqlParam(nameof(ID), System.Data.DbType.Int32, ID)
						.WithSqlParam(nameof(EmployeeID), System.Data.DbType.String, EmployeeID, p => { p.Size = 150; });

                    // For example, a scalar of 1 gives true, while a null scalar becomes 0 and
                    // gives false.
                    bool result = 1 == Convert.ToInt32(command.ExecuteScalar());
				    logger.LogDebug($"Cardholders_ValidateEmployeeID @EmployeeID={EmployeeID}, @ID={ID} {result}");
                    return result;
                });
            }
            catch (Exception exception)
            {
                throw ExecutionExceptionHelper.ParseException(command, exception, logger);
            }
            finally
            {
                command?.Dispose();
            }
        }
        /// <summary>
        /// Asynchronous form of the employee ID check, with identical parameters and result rule.
        /// </summary>
        public async Task<bool> Cardholders_ValidateEmployeeIDAsync(string EmployeeID, int? ID = null, System.Threading.CancellationToken ct = default)
        {
            GalleLin.DataProvider.Interfaces.IUltraDbCommand command = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    command = command ?? this.LoadStoredProc(storedProcName: "Cardholders_ValidateEmployeeID")
                        .WithSqlParam(nameof(ID), System.Data.DbType.Int32, ID)
						.WithSqlParam(nameof(EmployeeID), System.Data.DbType.String, EmployeeID, p => { p.Size = 150; });

                    bool result = 1 == Convert.ToInt32(await command.ExecuteScalarAsync(ct).ConfigureAwait(false));
				    logger.LogDebug($"Cardholders_ValidateEmployeeID @EmployeeID={EmployeeID}, @ID={ID} {result}");
                    return result;
                }, ct).ConfigureAwait(false);
            }
            catch (Exception exception)
            {
                throw ExecutionExceptionHelper.ParseException(command, exception, logger);
            }
            finally
            {
				if(command != null)
					await command.DisposeAsync().ConfigureAwait(false);
            }
        }

		/// <summary>
		/// Sends the flag as a Boolean parameter and reads nothing back. Whatever count
		/// ExecuteNonQuery returns is discarded.
		/// </summary>
		public void Cardholders_SetEmployeeIDUnique(bool unique)
        {
            GalleLin.DataProvider.Interfaces.IUltraDbCommand command = null;
            try
            {
                ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    command = command ?? this.LoadStoredProc(storedProcName: "Cardholders_SetEmployeeIDUnique")
						.WithSqlParam(nameof(unique), System.Data.DbType.Boolean, unique);

                    // Executed inside the helper's delegate so that failures pass through the same
                    // catch and ParseException path as the queries.
                    command.ExecuteNonQuery();
				    logger.LogDebug($"Cardholders_SetEmployeeIDUnique @unique={unique}");
                });
            }
            catch (Exception exception)
            {
                throw ExecutionExceptionHelper.ParseException(command, exception, logger);
            }
            finally
            {
                command?.Dispose();
            }
        }
        /// <summary>
        /// Asynchronous form of the flag update. The returned Task completes once the procedure has
        /// run and the command is disposed.
        /// </summary>
        public async Task Cardholders_SetEmployeeIDUniqueAsync(bool unique, System.Threading.CancellationToken ct = default)
        {
            GalleLin.DataProvider.Interfaces.IUltraDbCommand command = null;
            try
            {
                await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    command = command ?? this.LoadStoredProc(storedProcName: "Cardholders_SetEmployeeIDUnique")
						.WithSqlParam(nameof(unique), System.Data.DbType.Boolean, unique);

                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
				    logger.LogDebug($"Cardholders_SetEmployeeIDUnique @unique={unique}");
                }, ct).ConfigureAwait(false);
            }
            catch (Exception exception)
            {
                throw ExecutionExceptionHelper.ParseException(command, exception, logger);
            }
            finally
            {
				if(command != null)
					await command.DisposeAsync().ConfigureAwait(false);
            }
        }

		/// <summary>
		/// Maps the rows from Cardholders_Search_Custom to Cardholder through LoadList. When
		/// RowsToRead is omitted, the procedure receives Int32.MaxValue as its row limit.
		/// </summary>
		public IList<Cardholder> Cardholders_Search_Custom(int OperatorID, string SearchString, CardholderType? cardholderType = null, int RowsToRead = Int32.MaxValue)
        {
            GalleLin.DataProvider.Interfaces.IUltraDbCommand command = null;
            IList<Cardholder> result = null;
            try
            {
                return ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    // A null cardholderType is sent as DBNull.Value, otherwise as the enum's int
                    // value, so a member with value 2 goes as 2. SearchString gets a Size of
                    // int.MaxValue instead of the 150 used by the checks.
                    command = command ?? this.LoadStoredProc(storedProcName: "Cardholders_Search_Custom")
						.WithSqlParam(nameof(OperatorID), System.Data.DbType.Int32, OperatorID)
						.WithSqlParam("cardholderType", System.Data.DbType.Int32, cardholderType == null ? (object)DBNull.Value : (object)((int)cardholderType))
						.WithSqlParam(nameof(SearchString), System.Data.DbType.String, SearchString, p => { p.Size = int.MaxValue; })
						.WithSqlParam(nameof(RowsToRead), System.Data.DbType.Int32, RowsToRead);

                    // The reader from ExecuteReader is passed straight into LoadList, which builds
                    // the list from it.
                    result = command.LoadList<Cardholder>(command.ExecuteReader());
                    // The ?. and ?? 0 make the logged count 0 if LoadList returns null, so logging
                    // never dereferences a null list.
                    logger.LogDebug($"Cardholders_Search_Custom @OperatorID={OperatorID}, @cardholderType={cardholderType}, @SearchString={SearchString}, @RowsToRead={RowsToRead} => returned {result?.Count ?? 0} rows.");
                    return result;
                });
            }
            catch (Exception exception)
            {
                throw ExecutionExceptionHelper.ParseException(command, exception, logger);
            }
            finally
            {
                command?.Dispose();
            }
        }
        /// <summary>
        /// Asynchronous search with the same parameters and mapping, plus ct.
        /// </summary>
        public async Task<IList<Cardholder>> Cardholders_Search_CustomAsync(int OperatorID, string SearchString, CardholderType? cardholderType = null, int RowsToRead = Int32.MaxValue, System.Threading.CancellationToken ct = default)
        {
            GalleLin.DataProvider.Interfaces.IUltraDbCommand command = null;
            IList<Cardholder> result = null;
            try
            {
                return await ExecutionExceptionHelper.ExecuteCodeAsync(this, async () =>
                {
                    command = command ?? this.LoadStoredProc(storedProcName: "Cardholders_Search_Custom")
						.WithSqlParam(nameof(OperatorID), System.Data.DbType.Int32, OperatorID)
						.WithSqlParam("cardholderType", System.Data.DbType.Int32, cardholderType == null ? (object)DBNull.Value : (object)((int)cardholderType))
						.WithSqlParam(nameof(SearchString), System.Data.DbType.String, SearchString, p => { p.Size = int.MaxValue; })
						.WithSqlParam(nameof(RowsToRead), System.Data.DbType.Int32, RowsToRead);

                    // ct reaches both ExecuteReaderAsync and LoadListAsync, so reading and mapping
                    // can each be cancelled.
                    result = await command.LoadListAsync<Cardholder>(await command.ExecuteReaderAsync(ct).ConfigureAwait(false), ct).ConfigureAwait(false);
                    logger.LogDebug($"Cardholders_Search_Custom @OperatorID={OperatorID}, @cardholderType={cardholderType}, @SearchString={SearchString}, @RowsToRead={RowsToRead} => returned {result?.Count ?? 0} rows.");
                    return result;
                }, ct).ConfigureAwait(false);
            }
            catch (Exception exception)
            {
                throw ExecutionExceptionHelper.ParseException(command, exception, logger);
            }
            finally
            {
                command?.Dispose();
            }
        }

		/// <summary>
		/// Sends Where as a single string parameter to Cardholders_Search_Custom_Alter and reads
		/// nothing back.
		/// </summary>
		public void Cardholders_Search_Custom_Alter(string Where)
        {
            GalleLin.DataProvider.Interfaces.IUltraDbCommand command = null;
            try
            {
                ExecutionExceptionHelper.ExecuteCode(this, () =>
                {
                    // Size is int.MaxValue, as with SearchString, so the parameter is not declared
                    // at 150 like the other strings.
                    command = command ?? this.LoadStoredProc(storedProcName: "Cardholders_Search_Custom_Alter")
						.WithSqlParam(nameof(Where), System.Data.DbType.String, Where, p => { p.Size = int.MaxValue; });

                    command.ExecuteNonQuery();
				    // Uses concatenation, so a null Where is logged as empty text.
				    logger.LogDebug("Cardholders_Search_Custom_Alter @Where=" + Where);
                });
            }
            catch (Exception exception)
            {
                throw ExecutionExceptionHelper.ParseException(command, exception, logger);
            }
            finally
            {
                command?.Dispose();
            }
        }
	}
}
