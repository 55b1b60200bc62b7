/*
 * Exposes the acknowledgement-template stored procedures (check-delete, delete, list and update)
 * as methods on the context, with async versions for the first three. Each method builds a command
 * from the procedure name and typed parameters inside a delegate passed to
 * ExecutionExceptionHelper. The delegate then executes the command, logs the call at debug level
 * and returns any rows read. The command variable is declared outside the delegate, so the catch
 * block can pass it to ParseException and the finally block can dispose it. Reads use SingleResult
 * behaviour, which asks for one result set.
 */
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading.Tasks;
using System.Threading;
using Microsoft.EntityFrameworkCore.Metadata.Internal;
using Microsoft.EntityFrameworkCore.Infrastructure;
using System.Collections;
using System.ComponentModel.DataAnnotations;
using GalleLin.Common.MillenniumNet;
using GalleLin.Common.MillenniumNet.Middleware;
using GalleLin.DataProvider.APIViews.MillenniumNet;
using GalleLin.DataProvider.Extensions;
using GalleLin.DataProvider.Filters;
using GalleLin.DataProvider.Filters.MillenniumNet;
using GalleLin.DataProvider.Interfaces;
using GalleLin.DataProvider.Models;
using GalleLin.DataProvider.Models.MillenniumNet;
using GalleLin.DataProvider.Models.MillenniumNet.Dashboard;
using GalleLin.DataProvider.Shared;
using GalleLin.DataProvider.Stats.MillenniumNet;
using GalleLin.DataProvider.WattsOn;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Diagnostics.CodeAnalysis;
using GalleLin.DataProvider.Interfaces.MillenniumNet;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.Common.MillenniumNet.MixedEvents;
using static GalleLin.DataProvider.Filters.MillenniumNet.DebugItems;
using GalleLin.Common.MillenniumNet.Render;
using static GalleLin.DataProvider.Filters.MillenniumNet.IgnoreNulls;
using GalleLin.Common.MillenniumNet.Statistics;
using GalleLin.Common.APIViews.MillenniumNet;
using GalleLin.Common.MillenniumNet.Dashboard;
using GalleLin.DataProvider.Stats.MillenniumNet.Thermostate;
using GalleLin.DataProvider.Interfaces.MillenniumNet;
using System.Linq.Dynamic.Core;
using GalleLin.Common.MillenniumNet.Models;
using GalleLin.DataProvider.Models.MillenniumNet.Reports;
using GalleLin.Common.DataProviderInterfaces.MillenniumNet;
using static GalleLin.DataProvider.Filters.MillenniumNet.AllMustPropertValuesEqual;
using GalleLin.Common.Constants;
using GalleLin.Common.Exceptions;
using System.Data.Common;
using GalleLin.DataProvider.Filters.Shared;
using System.Threading.Channels;
using AcknowledgementTemplate = GalleLin.DataProvider.Models.MillenniumNet.AcknowledgementTemplate;

namespace GalleLin.DataProvider
{
    public partial class MillenniumNetContext : DbContext, IMillenniumNet
    {
    
        #region AcknowledgementTemplates_CheckDelete
    
        /// <summary>
        /// Returns the strings the check-delete procedure produces for the given template ID,
        /// taking the first column of each record; an empty list means the procedure returned no
        /// rows.
        /// </summary>
        public IList<string> AcknowledgementTemplates_CheckDelete(int ID)
        {
            // Created before execution, so the method returns an empty list rather than null when
            // no rows are read.
            IList<string> result = new List<string>();
                // Declared outside the try so the catch and finally blocks can both see it; it
                // stays null if building the command fails before assignment.
                IUltraDbCommand cmd = null;
            try
            {
            return ExecutionExceptionHelper.ExecuteCode(context: this, func: delegate
            {
                 // The ??= builds the command only when cmd is still null; if the delegate is
                 // invoked again, the same parameterised command is reused rather than rebuilt.
                 cmd ??= this.LoadStoredProc("AcknowledgementTemplates_CheckDelete")
                    .WithSqlParam("ID", DbType.Int32, ID)
                    ;
                cmd.ExecuteStoredProc((handler) =>
                {
                    // Each record contributes its first column; a database NULL there would fail
                    // the string cast with an InvalidCastException.
                    while (handler.Reader.Read())
                        result.Add((string)handler.Reader[0]);
                }, System.Data.CommandBehavior.SingleResult);
                this.logger.LogDebug($"AcknowledgementTemplates_CheckDelete @ID={ID}" + Environment.NewLine + result?.ToJson());

                return result;
            });
            }
            catch (Exception e)
            {
                // ParseException receives the command (possibly null), the caught exception and
                // the logger, and the exception it returns is thrown in place of the original.
                throw ExecutionExceptionHelper.ParseException(cmd, e, logger);
            }
            finally
            {
                // Runs on both success and failure, releasing the command after the helper call
                // has returned or thrown.
                cmd?.Dispose();
            }
        }
    
        /// <summary>
        /// Async counterpart of AcknowledgementTemplates_CheckDelete; the cancellation token goes
        /// both to ExecuteCodeAsync and to the reader execution.
        /// </summary>
        public async Task<IList<string>> AcknowledgementTemplates_CheckDeleteAsync(int ID, CancellationToken ct = default)		
        {
            IList<string> result = new List<string>();
                IUltraDbCommand cmd = null;
            try
            {
            return await ExecutionExceptionHelper.ExecuteCodeAsync(context: this, func: async() =>
            {
                 cmd ??= this.LoadStoredProc("AcknowledgementTemplates_CheckDelete")
                    .WithSqlParam("ID", DbType.Int32, ID)
                    ;
                // ConfigureAwait(false) lets the rest of the delegate continue without returning
                // to the caller's synchronization context.
                await cmd.ExecuteStoredProcAsync((handler) =>
                {
                    while (handler.Reader.Read())
                        result.Add((string)handler.Reader[0]);
                }, System.Data.CommandBehavior.SingleResult, ct: ct).ConfigureAwait(false);
                this.logger.LogDebug($"AcknowledgementTemplates_CheckDelete @ID={ID}" + Environment.NewLine + result?.ToJson());

                return result;
            }, ct).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                throw ExecutionExceptionHelper.ParseException(cmd, e, logger);
            }
            finally
            {
                // The null check skips disposal when the failure happened before the command was
                // assigned.
                if (cmd != null)
                    await cmd.DisposeAsync().ConfigureAwait(false);
            }
        }
        #endregion AcknowledgementTemplates_CheckDelete
    
        #region AcknowledgementTemplates_Delete
    
        /// <summary>
        /// Runs the delete procedure for one ID and returns nothing; this method does not call
        /// AcknowledgementTemplates_CheckDelete itself.
        /// </summary>
        public void AcknowledgementTemplates_Delete(int ID)
        {
                IUltraDbCommand cmd = null;
            try
            {
            ExecutionExceptionHelper.ExecuteCode(context: this, func: delegate
            {
                 cmd ??= this.LoadStoredProc("AcknowledgementTemplates_Delete")
                    .WithSqlParam("ID", DbType.Int32, ID)
                    ;
                // The affected-row count is discarded, so deleting an ID that matches nothing is
                // not reported by this method.
                cmd.ExecuteNonQuery();
                this.logger.LogDebug($"AcknowledgementTemplates_Delete @ID={ID}");

                return;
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
        /// Async counterpart of AcknowledgementTemplates_Delete, following the same build, execute,
        /// log and dispose sequence.
        /// </summary>
        public async Task AcknowledgementTemplates_DeleteAsync(int ID, CancellationToken ct = default)		
        {
                IUltraDbCommand cmd = null;
            try
            {
            await ExecutionExceptionHelper.ExecuteCodeAsync(context: this, func: async() =>
            {
                 cmd ??= this.LoadStoredProc("AcknowledgementTemplates_Delete")
                    .WithSqlParam("ID", DbType.Int32, ID)
                    ;
                // The cancellation token is passed to the execution call here, where the database
                // work happens.
                await cmd.ExecuteNonQueryAsync(cancellationToken: ct).ConfigureAwait(false);
                this.logger.LogDebug($"AcknowledgementTemplates_Delete @ID={ID}");

                return;
            }).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                throw ExecutionExceptionHelper.ParseException(cmd, e, logger);
            }
            finally
            {
                if (cmd != null)
                    await cmd.DisposeAsync().ConfigureAwait(false);
            }
        }
        #endregion AcknowledgementTemplates_Delete
    
        #region AcknowledgementTemplates_GetList
    
        /// <summary>
        /// A null ID is sent as the parameter value unchanged; which rows a null or specific ID
        /// selects is decided by the procedure, and the mapped rows are returned.
        /// </summary>
        public IList<AcknowledgementTemplate> AcknowledgementTemplates_GetList(int? ID = null)
        {
            // Stays null until the reader callback assigns it, which the return statement below
            // accounts for.
            IList<AcknowledgementTemplate> result = null;
                IUltraDbCommand cmd = null;
            try
            {
            return ExecutionExceptionHelper.ExecuteCode(context: this, func: delegate
            {
                 cmd ??= this.LoadStoredProc("AcknowledgementTemplates_GetList")
                    .WithSqlParam("ID", DbType.Int32, ID)
                    ;
                cmd.ExecuteStoredProc((handler) =>
                {
                    // ReadToList maps the rows of the single result set onto
                    // AcknowledgementTemplate instances in one call.
                    result = handler.ReadToList<AcknowledgementTemplate>();
                }, System.Data.CommandBehavior.SingleResult);
                // The null-conditional keeps logging from failing when no list was assigned; the
                // log then shows only the ID.
                this.logger.LogDebug($"AcknowledgementTemplates_GetList @ID={ID}" + Environment.NewLine + result?.ToJson());

                // Falls back to a new empty list, so callers never receive null even if the
                // callback did not run or produced null.
                return result ?? new List<AcknowledgementTemplate>();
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
        /// Async counterpart of AcknowledgementTemplates_GetList with the same null-ID handling and
        /// the same empty-list fallback.
        /// </summary>
        public async Task<IList<AcknowledgementTemplate>> AcknowledgementTemplates_GetListAsync(int? ID = null, CancellationToken ct = default)		
        {
            IList<AcknowledgementTemplate> result = null;
                IUltraDbCommand cmd = null;
            try
            {
            return await ExecutionExceptionHelper.ExecuteCodeAsync(context: this, func: async() =>
            {
                 cmd ??= this.LoadStoredProc("AcknowledgementTemplates_GetList")
                    .WithSqlParam("ID", DbType.Int32, ID)
                    ;
                await cmd.ExecuteStoredProcAsync((handler) =>
                {
                    // Same mapping as the synchronous version; the callback assigns the shared
                    // result variable that the return statement reads.
                    result = handler.ReadToList<AcknowledgementTemplate>();
                }, System.Data.CommandBehavior.SingleResult, ct: ct).ConfigureAwait(false);
                this.logger.LogDebug($"AcknowledgementTemplates_GetList @ID={ID}" + Environment.NewLine + result?.ToJson());

                return result ?? new List<AcknowledgementTemplate>();
            }, ct).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                throw ExecutionExceptionHelper.ParseException(cmd, e, logger);
            }
            finally
            {
                if (cmd != null)
                    await cmd.DisposeAsync().ConfigureAwait(false);
            }
        }
        #endregion AcknowledgementTemplates_GetList
    
        #region AcknowledgementTemplates_Update
    
        /// <summary>
        /// Sends each of the template's fields as a typed parameter; the template must not be null,
        /// because its properties are read while the command is built inside the helper call.
        /// </summary>
        public void AcknowledgementTemplates_Update(AcknowledgementTemplate acknowledgementTemplate)
        {
                IUltraDbCommand cmd = null;
            try
            {
            ExecutionExceptionHelper.ExecuteCode(context: this, func: delegate
            {
                 cmd ??= this.LoadStoredProc("AcknowledgementTemplates_Update")
                    .WithSqlParam("ID", DbType.Int32, acknowledgementTemplate.ID)
                    .WithSqlParam("Name", DbType.String, acknowledgementTemplate.Name, p => p.Size = 150)
                    .WithSqlParam("AlarmAckMessagesID", DbType.Int32, acknowledgementTemplate.AlarmAckMessagesID)
                    .WithSqlParam("Priority", DbType.Byte, acknowledgementTemplate.Priority)
                    .WithSqlParam("Acknowledgements", DbType.Byte, acknowledgementTemplate.Acknowledgements)
                    .WithSqlParam("PrimaryTime", DbType.DateTime, acknowledgementTemplate.PrimaryTime)
                    .WithSqlParam("SecondaryTime", DbType.DateTime, acknowledgementTemplate.SecondaryTime)
                    .WithSqlParam("ActiveAlarmClear", DbType.Boolean, acknowledgementTemplate.ActiveAlarmClear)
                    .WithSqlParam("AutoAlarmClear", DbType.Boolean, acknowledgementTemplate.AutoAlarmClear)
                    .WithSqlParam("CommentRequired", DbType.Boolean, acknowledgementTemplate.CommentRequired)
                    ;
                // No result set is read; the update's effect is observable only through a later
                // AcknowledgementTemplates_GetList call.
                cmd.ExecuteNonQuery();
                // The whole template is serialised to JSON and logged only after the procedure has
                // run, so a failed update is not logged at this point.
                this.logger.LogDebug($"AcknowledgementTemplates_Update " + acknowledgementTemplate.ToJson());

                return;
            });
            }
            catch (Exception e)
            {
                // A failure while reading template properties or executing the update is routed
                // through ParseException, like in every other method here.
                throw ExecutionExceptionHelper.ParseException(cmd, e, logger);
            }
            finally
            {
                cmd?.Dispose();
            }
        }
        #endregion AcknowledgementTemplates_Update
    }
}
