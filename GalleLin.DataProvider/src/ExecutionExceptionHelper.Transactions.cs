/*
 * Runs caller-supplied database work inside a transaction on a DbContext, and turns exceptions
 * from that work into the project's typed database exceptions. The four ExecuteCode variants begin
 * a transaction, run the delegate and commit only if it returns without throwing; on failure they
 * can roll back, then rethrow the original exception unchanged. ParseException is a separate step
 * that callers apply in their own catch blocks: it classifies the exception, logs it and returns
 * the new exception for the caller to throw.
 */
using System.Data.Common;
using Microsoft.Data.SqlClient;
using Microsoft.EntityFrameworkCore;
using GalleLin.Common.Interfaces;
using GalleLin.DataProvider.Exceptions;
using GalleLin.DataProvider.Exceptions.ErrorCodes;
using GalleLin.DataProvider.Interfaces;

namespace GalleLin.DataProvider
{
    public static class ExecutionExceptionHelper
    {
        /// <summary>
        /// Synchronous form for work with no result; the transaction is disposed on leaving the
        /// method, whether by commit or by rethrow.
        /// </summary>
        public static void ExecuteCode(DbContext context, Action codeToExecute, bool rollbackOnError = false)
        {
            using var transaction = context.Database.BeginTransaction();

            try
            {
                codeToExecute();
                
                transaction.Commit();
            }
            catch
            {
                // When rollbackOnError is false no explicit rollback is sent here; the uncommitted
                // transaction is only ended by the disposal at the close of the using scope.
                if (rollbackOnError)
                    transaction.Rollback();

                // A bare throw keeps the original exception and stack trace, so callers can hand
                // it to ParseException unchanged.
                throw;
            }
        }

        /// <summary>
        /// The result is returned only after Commit succeeds; a failing commit throws instead.
        /// </summary>
        public static T ExecuteCode<T>(DbContext context, Func<T> codeToExecute, bool rollbackOnError = false)
        {
            using var transaction = context.Database.BeginTransaction();

            try
            {
                var result = codeToExecute();
                transaction.Commit();

                return result;
            }
            catch
            {
                if (rollbackOnError)
                    transaction.Rollback();

                throw;
            }
        }

        /// <summary>
        /// The token reaches begin, commit and rollback but not the delegate, which must capture a
        /// token itself if it needs one.
        /// </summary>
        public static async Task ExecuteCodeAsync(DbContext context, Func<Task> codeToExecute, CancellationToken ct = default, bool rollbackOnError = false)
        {
            await using var transaction = await context.Database.BeginTransactionAsync(ct).ConfigureAwait(false);

            try
            {
                await codeToExecute();
                await transaction.CommitAsync(ct).ConfigureAwait(false);
            }
            catch
            {
                if (rollbackOnError)
                    await transaction.RollbackAsync(ct).ConfigureAwait(false);

                throw;
            }
        }

        public static async Task<T> ExecuteCodeAsync<T>(DbContext context, Func<Task<T>> codeToExecute, CancellationToken ct = default, bool rollbackOnError = false)
        {
            await using var transaction = await context.Database.BeginTransactionAsync(ct).ConfigureAwait(false);

            try
            {
                var result = await codeToExecute();
                await transaction.CommitAsync(ct).ConfigureAwait(false);

                return result;
            }
            catch
            {
                if (rollbackOnError)
                    await transaction.RollbackAsync(ct).ConfigureAwait(false);

                throw;
            }
        }

        /// <summary>
        /// Does not throw, so callers write throw ParseException(...). When command is null, the
        /// parameter text and command text given to the new exception are null.
        /// </summary>
        public static Exception ParseException(IUltraDbCommand? command, Exception exception, ILoggerAdapter logger)
        {
            var error = true;

            // The SQL Server error is looked for only on the inner exception; without one the
            // number falls back to 0.
            var innerException = exception.InnerException;
            var sqlException = innerException as SqlException;
            var exceptionNumber = sqlException?.Number ?? default;
            // Message preference: the SQL Server message, else the inner exception's message, else
            // the outer one.
            var exceptionMessage = sqlException?.Message ?? innerException?.Message ?? exception.Message;
            var fieldName = sqlException?.Procedure ?? default;
            var fieldParams = command?.BuildCommand() ?? default;
            
            Exception exceptionToThrow;

            // Branches are tried in order and the first match wins; each matches an exception
            // already of that type or a SQL error number equal to that type's ErrorCode.
            if (exception is DBRecordAlreadyExistsException || exceptionNumber is DBRecordAlreadyExistsException.ErrorCode)
            {
                exceptionToThrow = new DBRecordAlreadyExistsException(exceptionMessage, fieldName, fieldParams, exception);
                // The first four kinds clear the flag, so they are logged below as a warning with
                // only the message rather than as an error.
                error = false;
            }
            else if (exception is DBRecordDoesntExistException || exceptionNumber is DBRecordDoesntExistException.ErrorCode)
            {
                exceptionToThrow = new DBRecordDoesntExistException(exceptionMessage, fieldName, fieldParams, exception);
                error = false;
            }
            else if (exception is DBInvalidInputParametersException || exceptionNumber is DBInvalidInputParametersException.ErrorCode)
            {
                exceptionToThrow = new DBInvalidInputParametersException(exceptionMessage, fieldName, fieldParams, exception);
                error = false;
            }
            else if (exception is DBOutOfMemoryException || exceptionNumber is DBOutOfMemoryException.ErrorCode)
            {
                exceptionToThrow = new DBOutOfMemoryException(exceptionMessage, fieldName, fieldParams, exception);
                error = false;
            }
            else if (exception is DBSprocConstraintsException || exceptionNumber is DBSprocConstraintsException.ErrorCode)
            {
                // From here on the flag stays true and the whole exception is logged as an error.
                exceptionToThrow = new DBSprocConstraintsException(exceptionMessage, fieldName, fieldParams, exception);
            }
            else if (exception is DBSprocTruncateException || exceptionNumber is DBSprocTruncateException.ErrorCode)
            {
                exceptionToThrow = new DBSprocTruncateException(exceptionMessage, fieldName, fieldParams, exception);
            }
            else if (exception is DBSprocErrorException || exceptionNumber is DBSprocErrorException.ErrorCode)
            {
                exceptionToThrow = new DBSprocErrorException(exceptionMessage, fieldName, fieldParams, exception);
            }
            else if (exception is DBTableConstraintException || exceptionNumber is DBTableConstraintException.ErrorCode)
            {
                exceptionToThrow = new DBTableConstraintException(exceptionMessage, fieldName, fieldParams, exception);
            }
            else
            {
                // Fallback for anything unrecognised: both exceptions are wrapped, the wrapper's
                // ToString becomes the message, and the command text takes the place of the
                // procedure name.
                var ex = new UltraException(exception.Message, innerException, exception);
                exceptionToThrow = new DBSprocGenericException(ex.ToString(), command?.CommandText, fieldParams, exception);
            }

            if (error)
                logger.LogError(exceptionToThrow);
            else
                logger.LogWarning(exceptionToThrow.Message);

            return exceptionToThrow;
        }
    }
}
