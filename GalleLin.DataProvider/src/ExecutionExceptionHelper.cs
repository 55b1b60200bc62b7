/*
 * Turns database command failures into ExecutionException objects and runs data-access delegates
 * against an EF Core DbContext with one automatic retry. ParseException reads an error code
 * embedded in the message to decide whether the error may be shown to the user, logs the failing
 * command with its parameter values, and returns the wrapped exception for the caller to throw.
 * The ExecuteCode and ExecuteCodeAsync overloads share one loop: run the delegate, and on the
 * first failure outside an explicit transaction optionally reopen the connection and run it once
 * more. IsNeedReRunCommandMsSql decides, for SQL Server, whether a failure looks like a lost
 * connection worth reopening.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.DataProvider.Interfaces;

using Microsoft.EntityFrameworkCore;

namespace GalleLin.DataProvider
{
    public static partial class ExecutionExceptionHelper
    {
        /// <summary>
        /// Expects messages shaped like "prefix: code::text"; for example "E: 60010::Name taken"
        /// splits into "E: 60010" and "Name taken", the text after the first single colon gives
        /// 60010, and because 60010 is at least 60000 the result carries "Name taken" and is
        /// visible to the user. Any other shape keeps the full original message and stays hidden.
        /// </summary>
        public static ExecutionException ParseException(IUltraDbCommand command, Exception ex, ILoggerAdapter logger)
        {
            string newExceptionMessage = ex.Message;
            bool isVisibleToUser = false;
            int index = newExceptionMessage.IndexOf("::");
            // A "::" at position 0 is not treated as a separator, so such messages keep their full
            // text.
            if (index > 0)
            {
                string[] parts = newExceptionMessage.Split(new string[] { "::" }, StringSplitOptions.RemoveEmptyEntries);
                // Empty pieces are dropped, so a message with a second "::" or with nothing on one
                // side fails this check and is left unchanged.
                if (parts.Length == 2)
                {
                    newExceptionMessage = parts[1];
                    string errorCodeString = parts[0];
                    // Without a single colon in the prefix, the whole prefix is parsed as the
                    // code; a prefix that does not parse as an integer leaves the error hidden.
                    index = errorCodeString.IndexOf(':');
                    if (index > 0)
                    {
                        errorCodeString = errorCodeString.Substring(index + 1).Trim();
                    }
                    if (Int32.TryParse(errorCodeString, out var errorCode))
                    {
                        // Codes of 60000 and above mark errors meant for the end user; lower codes
                        // stay internal.
                        isVisibleToUser = errorCode >= 60000;
                    }
                }
            }

            string comma = string.Empty;
            // Log text is the command text on its own line followed by "name=value" pairs
            // separated by ", ".
            StringBuilder commandText = new StringBuilder();
            commandText.AppendLine(command?.CommandText ?? "IUltraDbCommand is null");
            // When command is null, command?.Parameters is null and the foreach throws; the empty
            // catch absorbs that, so the log holds only the placeholder line.
            try
            {
                foreach (IDbDataParameter parameter in command?.Parameters)
                {
                    if (parameter.Value != null && parameter.Value != DBNull.Value)
                    {
                        // String-typed parameters are written in single quotes to show them apart
                        // from numbers and other values.
                        if (parameter.DbType == DbType.String || parameter.DbType == DbType.AnsiString ||
                            parameter.DbType == DbType.AnsiStringFixedLength ||
                            parameter.DbType == DbType.StringFixedLength)
                        {
                            commandText.Append($"{comma}{parameter.ParameterName} ='{parameter.Value.ToString()}'");
                        }
                        else
                        {
                            commandText.Append($"{comma}{parameter.ParameterName}={parameter.Value.ToString()}");
                        }
                    }
                    else
                    {
                        // Both a .NET null and DBNull.Value are logged as the literal null.
                        commandText.Append($"{comma}{parameter.ParameterName}=null");
                    }

                    comma = ", ";
                }
            }
            catch { }

            commandText.AppendLine();
            // User-visible errors are expected outcomes, so they go to the debug log; everything
            // else is logged as an error with the full exception.
            if (isVisibleToUser)
            {
                logger.LogDebug("SP Execution failed: " + commandText.ToString() + ex.ToString());
            }
            else
            {
                logger.LogError("SP Execution failed: " + commandText.ToString() + ex.ToString());
            }

            // The original exception is kept as the inner exception, so its stack and type are not
            // lost.
            return new ExecutionException(newExceptionMessage.ToString(), isVisibleToUser, ex);
        }

        /// <summary>
        /// Walks the chain down to the innermost exception and returns true only when its message
        /// contains one of four phrases that report a closed or broken connection.
        /// </summary>
        public static bool IsNeedReRunCommandMsSql(Exception ex)
        {
            Exception finalRxception = ex;
            while (finalRxception.InnerException != null)
            {
                finalRxception = finalRxception.InnerException;
            }

            if (finalRxception.Message.Contains("Connection is not open")
                || finalRxception.Message.Contains("An existing connection was forcibly closed by the remote host")
                || finalRxception.Message.Contains("The connection's current state is closed")
                || finalRxception.Message.Contains("error: 19 - Physical connection is not usable"))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Runs func and returns its result; a failure is retried at most once, and only when no
        /// explicit transaction is open on the context.
        /// </summary>
        public static T ExecuteCode<T>(this DbContext context, Func<T> func)
        {
            bool secondRun = false;
            while (true)
            {
                try
                {
                    return func.Invoke();
                }
                catch (ExecutionException e)
                {
                    // Errors marked for the user are rethrown at once without a retry, since
                    // running the command again would only repeat the same error.
                    if (e.IsVisibleToUser)
                    {
                        throw;
                    }

                    // Inside an open transaction, or after the single retry has been used, the
                    // error goes straight back to the caller.
                    if (!secondRun && context.Database.CurrentTransaction == null)
                    {
                        var connect = context.Database.GetDbConnection();
                        // Work on the main database is never retried; the failure is replaced by a
                        // generic exception that keeps the original error as its inner exception.
                        if (connect.ConnectionString.Contains("MillenniumNet - Prototype"))
                        {
                            throw new Exception("Sql Connection was not opened", e);
                        }

                        // With the PostgreSQL provider the connection is always reopened before
                        // the retry; with SQL Server only when the innermost message reports a
                        // lost connection.
                        if (context.Database.ProviderName.Contains("PostgreSQL") || IsNeedReRunCommandMsSql(e))
                        {
                            connect.Close();
                            connect.Open();
                            if (!context.Database.ProviderName.Contains("PostgreSQL"))
                            {
                                // The reopened SQL Server connection is set to us_english before
                                // the delegate runs again.
                                context.Database.ExecuteSqlRaw("SET LANGUAGE us_english;");
                            }
                        }

                        // The retry happens even when the connection was not reopened, so the
                        // delegate runs at most twice in total.
                        secondRun = true;
                        continue;
                    }

                    throw;
                }
                catch (Exception e)
                {
                    if (!secondRun && context.Database.CurrentTransaction == null)
                    {
                        var connect = context.Database.GetDbConnection();
                        if (connect.ConnectionString.Contains("MillenniumNet - Prototype"))
                        {
                            throw new Exception("Sql Connection was not opened", e);
                        }

                        if (context.Database.ProviderName.Contains("PostgreSQL") || IsNeedReRunCommandMsSql(e))
                        {
                            connect.Close();
                            connect.Open();
                            if (!context.Database.ProviderName.Contains("PostgreSQL"))
                            {
                                context.Database.ExecuteSqlRaw("SET LANGUAGE us_english;");
                            }
                        }

                        secondRun = true;
                        continue;
                    }

                    throw;
                }
            }
        }

        /// <summary>
        /// Async form of the generic ExecuteCode with the same retry rules; the connection is
        /// closed and reopened asynchronously, with ct passed to OpenAsync and the language
        /// command.
        /// </summary>
        public static async Task<T> ExecuteCodeAsync<T>(this DbContext context, Func<Task<T>> func, CancellationToken ct = default(CancellationToken))
        {
            bool secondRun = false;
            while (true)
            {
                try
                {
                    return await func.Invoke().ConfigureAwait(false);
                }
                catch (ExecutionException e)
                {
                    if (e.IsVisibleToUser)
                    {
                        // ExceptionDispatchInfo rethrows the same exception object with its
                        // original stack trace kept.
                        ExceptionDispatchInfo.Capture(e).Throw();
                    }

                    if (!secondRun && context.Database.CurrentTransaction == null)
                    {
                        var connect = context.Database.GetDbConnection();
                        if (connect.ConnectionString.Contains("MillenniumNet - Prototype"))
                        {
                            throw new Exception("Sql Connection was not opened", e);
                        }

                        if (context.Database.ProviderName.Contains("PostgreSQL") || IsNeedReRunCommandMsSql(e))
                        {
                            await connect.CloseAsync().ConfigureAwait(false);
                            // CloseAsync takes no token, so cancellation can only take effect
                            // while opening the connection or setting the language.
                            await connect.OpenAsync(ct).ConfigureAwait(false);
                            if (!context.Database.ProviderName.Contains("PostgreSQL"))
                            {
                                await context.Database.ExecuteSqlRawAsync("SET LANGUAGE us_english;", ct).ConfigureAwait(false);
                            }
                        }

                        secondRun = true;
                        continue;
                    }

                    // Rethrows with the original stack trace; the throw that follows is never
                    // reached.
                    ExceptionDispatchInfo.Capture(e).Throw();
                    throw;
                }
                catch (Exception e)
                {
                    if (!secondRun && context.Database.CurrentTransaction == null)
                    {
                        var connect = context.Database.GetDbConnection();
                        if (connect.ConnectionString.Contains("MillenniumNet - Prototype"))
                        {
                            throw new Exception("Sql Connection was not opened", e);
                        }

                        if (context.Database.ProviderName.Contains("PostgreSQL") || IsNeedReRunCommandMsSql(e))
                        {
                            await connect.CloseAsync().ConfigureAwait(false);
                            await connect.OpenAsync(ct).ConfigureAwait(false);
                            if (!context.Database.ProviderName.Contains("PostgreSQL"))
                            {
                                await context.Database.ExecuteSqlRawAsync("SET LANGUAGE us_english;", ct).ConfigureAwait(false);
                            }
                        }

                        secondRun = true;
                        continue;
                    }

                    ExceptionDispatchInfo.Capture(e).Throw();
                    throw;
                }
            }
        }

        /// <summary>
        /// Unlike the generic overloads, this one has no separate ExecutionException branch, so a
        /// user-visible ExecutionException is retried once like any other failure.
        /// </summary>
        public static void ExecuteCode(this DbContext context, Action func)
        {
            bool secondRun = false;
            while (true)
            {
                try
                {
                    func.Invoke();
                }
                catch (Exception e)
                {
                    if (!secondRun && context.Database.CurrentTransaction == null)
                    {
                        var connect = context.Database.GetDbConnection();
                        if (connect.ConnectionString.Contains("MillenniumNet - Prototype"))
                        {
                            throw new Exception("Sql Connection was not opened", e);
                        }

                        if (context.Database.ProviderName.Contains("PostgreSQL") || IsNeedReRunCommandMsSql(e))
                        {
                            connect.Close();
                            connect.Open();
                            if (!context.Database.ProviderName.Contains("PostgreSQL"))
                            {
                                context.Database.ExecuteSqlRaw("SET LANGUAGE us_english;");
                            }
                        }
                        secondRun = true;
                        continue;
                    }

                    throw;
                }
                // Leaves the loop after a successful run; a retry skips this through continue.
                break;
            }
        }

        /// <summary>
        /// If ct is already cancelled, it returns without running func; if a failure happens while
        /// ct is cancelled, it returns normally and the exception is not rethrown.
        /// </summary>
        public static async Task ExecuteCodeAsync(this DbContext context, Func<Task> func, CancellationToken ct = default(CancellationToken))
        {
            bool secondRun = false;
            while (true)
            {
                if (ct.IsCancellationRequested)
                {
                    break;
                }

                try
                {
                    await func.Invoke().ConfigureAwait(false);
                    break;
                }
                catch (Exception ex)
                {
                    if (ct.IsCancellationRequested)
                    {
                        break;
                    }

                    if (!secondRun && context.Database.CurrentTransaction == null)
                    {
                        var connect = context.Database.GetDbConnection();
                        if (connect.ConnectionString.Contains("MillenniumNet - Prototype"))
                        {
                            throw new Exception("Sql Connection was not opened", ex);
                        }

                        if (context.Database.ProviderName.Contains("PostgreSQL") || IsNeedReRunCommandMsSql(ex))
                        {
                            await connect.CloseAsync().ConfigureAwait(false);
                            await connect.OpenAsync(ct).ConfigureAwait(false);
                            if (!context.Database.ProviderName.Contains("PostgreSQL"))
                            {
                                await context.Database.ExecuteSqlRawAsync("SET LANGUAGE us_english;", ct).ConfigureAwait(false);
                            }
                        }
                        // Without continue, the loop simply starts again and runs the delegate a
                        // second time.
                        secondRun = true;
                    }
                    else
                    {
                        // A second failure, or a failure inside a transaction, is rethrown
                        // unchanged.
                        throw;
                    }
                }
            }
        }
    }
}
