/*
 * Exposes stored procedures for routing, tenants and alarms as methods on MillenniumLogContext,
 * mostly in paired sync and async forms. Each method declares its command outside the delegate it
 * passes to ExecuteCode or ExecuteCodeAsync, so the catch and finally blocks can still reach it.
 * Inside the delegate the command is built once with LoadStoredProc and WithSqlParam, then
 * executed, logged at debug level and its result returned. Any exception is passed with the
 * command to ExecutionExceptionHelper.ParseException, and whatever that returns is thrown. The
 * command is disposed in finally whether or not the call succeeded.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Storage;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.DataProvider.Extensions;
using GalleLin.DataProvider.Interfaces;
using GalleLin.DataProvider.Interfaces.MillenniumLog;
using GalleLin.DataProvider.Models;
using GalleLin.DataProvider.Models.MillenniumLog;

namespace GalleLin.DataProvider
{
    public partial class MillenniumLogContext : DbContext, Interfaces.IMillenniumLog
    {
        #region Private methods

        /// <summary>
        /// Gives the transaction currently open on the Database facade from GetDatabase; in EF Core
        /// this is null when no transaction has been started.
        /// </summary>
        private IDbContextTransaction GetCurrentTransaction()
        {
            return GetDatabase().CurrentTransaction;
        }

        /// <summary>
        /// Wraps a new DbCommand, created on the context's underlying connection, in an
        /// UltraDbCommand. The caller owns the returned command and must dispose it.
        /// </summary>
        private IUltraDbCommand GetCommand()
        {
            return new UltraDbCommand(GetDatabase().GetDbConnection().CreateCommand());
        }

        #endregion

        /// <summary>
        /// Runs Routing_GetList with no parameters and returns every row it yields, mapped to
        /// Routing objects by ReadToListAsync.
        /// </summary>
        public async Task<IList<Routing>> Routing_GetListAsync(CancellationToken ct = default)
        {
            // Declared before the try so that ParseException and the finally block see the command
            // even when execution fails.
            IUltraDbCommand command = null;
            IList<Routing> result = null;

            try
            {
                return await this.ExecuteCodeAsync(async () =>
                {
                    // The ??= means that if ExecuteCodeAsync invokes the delegate more than once,
                    // the command built on the first pass is reused rather than built again.
                    command ??= this.LoadStoredProc("Routing_GetList");

                    await command.ExecuteStoredProcAsync(async h =>
                    {
                        // The list is captured into the outer variable from the reader callback,
                        // and the delegate returns it once ExecuteStoredProcAsync has completed.
                        result = await h.ReadToListAsync<Routing>(ct: ct).ConfigureAwait(false);
                    }, ct: ct).ConfigureAwait(false);

                    return result;
                }, ct).ConfigureAwait(false);

            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                // The command stays null if LoadStoredProc threw before assignment, so disposal is
                // skipped in that case.
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Executes the Tenants_Add procedure with an event id and a tenant id and returns nothing.
        /// </summary>
        public void Tenants_Add(int EventID, int TenantID)
        {
            IUltraDbCommand command = null;

            try
            {
                this.ExecuteCode(() =>
                {
                    // nameof supplies both the procedure name and the parameter names, so renaming
                    // this method or its parameters changes the names sent to the database.
                    command ??= this.LoadStoredProc(nameof(Tenants_Add))
                    .WithSqlParam(nameof(EventID), EventID)
                    .WithSqlParam(nameof(TenantID), TenantID)
                    ;
                    command.ExecuteNonQuery();
                    // Logged after ExecuteNonQuery, so the debug line appears only when the call
                    // did not throw.
                    logger.LogDebug($"Tenants_Add @EventID={EventID}, @TenantID={TenantID}");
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
        /// Async twin of Tenants_Add. Its nameof(Tenants_Add) keeps the procedure name without the
        /// Async suffix.
        /// </summary>
        public async Task Tenants_AddAsync(int EventID, int TenantID, CancellationToken ct = default)
        {
            IUltraDbCommand command = null;

            try
            {
                await this.ExecuteCodeAsync(async () =>
                {
                    command ??= this.LoadStoredProc(nameof(Tenants_Add))
                    .WithSqlParam(nameof(EventID), EventID)
                    .WithSqlParam(nameof(TenantID), TenantID)
                    ;
                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                    logger.LogDebug($"Tenants_Add @EventID={EventID}, @TenantID={TenantID}");
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Runs Alarms_Add and returns the first row it yields as an AlarmAdded.
        /// </summary>
        public AlarmAdded Alarms_Add(int EventID, AlarmState AlarmStateID, int AlarmSettingsID, RoutingLevel RoutingLevelID, byte AckCount, byte Acknowlegements, string Comments, int CameraTemplateID, int? GroupID)
        {
            IUltraDbCommand command = null;
            IList<AlarmAdded> result = null;

            try
            {
                return this.ExecuteCode(() =>
                {
                    // Enum arguments are cast before binding: AlarmStateID is sent as a byte and
                    // RoutingLevelID as an int. GroupID is passed through as a nullable int.
                    command ??= this.LoadStoredProc(nameof(Alarms_Add))
                                .WithSqlParam(nameof(EventID), EventID)
                                .WithSqlParam(nameof(AlarmStateID), (byte)AlarmStateID)
                                .WithSqlParam(nameof(AlarmSettingsID), AlarmSettingsID)
                                .WithSqlParam(nameof(RoutingLevelID), (int)RoutingLevelID)
                                .WithSqlParam(nameof(AckCount), AckCount)
                                .WithSqlParam(nameof(Acknowlegements), Acknowlegements)
                                .WithSqlParam(nameof(Comments), Comments)
                                .WithSqlParam(nameof(CameraTemplateID), CameraTemplateID)
                                .WithSqlParam(nameof(GroupID), GroupID)
                                ;

                    // CommandBehavior.SingleRow lets the reader stop after the first row, so at
                    // most one row is expected in the list.
                    command.ExecuteStoredProc(h =>
                     {
                         result = h.ReadToList<AlarmAdded>();
                     }, CommandBehavior.SingleRow);

                    // result[0] is read here and below. If the procedure yields no row, this
                    // indexing fails inside the delegate, and that exception goes through
                    // ParseException like any other. The log line also serialises the returned row
                    // with ToJson.
                    logger.LogDebug($"Alarms_Add @EventID={EventID}, @AlarmStateID={AlarmStateID}, @AlarmSettingsID={AlarmSettingsID}, @RoutingLevelID={RoutingLevelID}, @AckCount={AckCount}, @Acknowlegements={Acknowlegements}, @Comments={Comments}, @CameraTemplateID={CameraTemplateID}, @GroupID={GroupID}{System.Environment.NewLine}{result[0].ToJson()}");

                    return result[0];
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
        /// Async twin of Alarms_Add. It uses the same procedure, parameter casts and SingleRow
        /// behaviour, and passes ct to both the reader and the command.
        /// </summary>
        public async Task<AlarmAdded> Alarms_AddAsync(int EventID, AlarmState AlarmStateID, int AlarmSettingsID, RoutingLevel RoutingLevelID, byte AckCount, byte Acknowlegements, string Comments, int CameraTemplateID, int? GroupID, CancellationToken ct = default)
        {
            IUltraDbCommand command = null;
            IList<AlarmAdded> result = null;

            try
            {
                return await this.ExecuteCodeAsync(async () =>
                {
                    command ??= this.LoadStoredProc(nameof(Alarms_Add))
                                .WithSqlParam(nameof(EventID), EventID)
                                .WithSqlParam(nameof(AlarmStateID), (byte)AlarmStateID)
                                .WithSqlParam(nameof(AlarmSettingsID), AlarmSettingsID)
                                .WithSqlParam(nameof(RoutingLevelID), (int)RoutingLevelID)
                                .WithSqlParam(nameof(AckCount), AckCount)
                                .WithSqlParam(nameof(Acknowlegements), Acknowlegements)
                                .WithSqlParam(nameof(Comments), Comments)
                                .WithSqlParam(nameof(CameraTemplateID), CameraTemplateID)
                                .WithSqlParam(nameof(GroupID), GroupID)
                                ;

                    await command.ExecuteStoredProcAsync(async h =>
                    {
                        result = await h.ReadToListAsync<AlarmAdded>(ct: ct).ConfigureAwait(false);
                    }, CommandBehavior.SingleRow, ct).ConfigureAwait(false);

                    logger.LogDebug($"Alarms_Add @EventID={EventID}, @AlarmStateID={AlarmStateID}, @AlarmSettingsID={AlarmSettingsID}, @RoutingLevelID={RoutingLevelID}, @AckCount={AckCount}, @Acknowlegements={Acknowlegements}, @Comments={Comments}, @CameraTemplateID={CameraTemplateID}, @GroupID={GroupID}{System.Environment.NewLine}{result[0].ToJson()}");

                    return result[0];
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Calls the Alarms_Update procedure. The name is written as a literal because nameof here
        /// would give Alarms_Update2. Every argument except AlarmID is nullable, and a null is
        /// bound as a null parameter.
        /// </summary>
        public int Alarms_Update2(int AlarmID, AlarmState? AlarmStateID, RoutingLevel? RoutingLevel, byte? AckCount, byte? Acknowlegements, string Comments, int? MellaTorClipID)
        {
            IUltraDbCommand? command = null;

            try
            {
                return this.ExecuteCode(() =>
                {
                    // The RoutingLevel argument is bound under the name RoutingLevelID. Enum
                    // values are converted only when present. For example, a null AlarmStateID
                    // binds null, while a supplied state binds its underlying value cast to byte.
                    command ??= this.LoadStoredProc("Alarms_Update")
                                .WithSqlParam(nameof(AlarmID), AlarmID)
                                .WithSqlParam(nameof(AlarmStateID), AlarmStateID is null ? null : (byte)AlarmStateID.Value)
                                .WithSqlParam("RoutingLevelID", RoutingLevel is null ? null : (int)RoutingLevel.Value)
                                .WithSqlParam(nameof(AckCount), AckCount is null ? null : AckCount.Value)
                                .WithSqlParam(nameof(Acknowlegements), Acknowlegements is null ? null : Acknowlegements.Value)
                                .WithSqlParam(nameof(Comments), Comments)
                                .WithSqlParam(nameof(MellaTorClipID), MellaTorClipID)
                                ;

                    // The scalar must come back as a boxed int for this cast to succeed. A DBNull,
                    // a null or another numeric type makes it throw, and that exception is routed
                    // through ParseException.
                    int result = (int)command.ExecuteScalar();


                    // The debug line writes the nullable arguments as given, so an absent value
                    // appears empty after its name, followed by the returned result on a new line.
                    logger.LogDebug($"Alarms_Update @AlarmID={AlarmID}, @AlarmStateID={AlarmStateID},  @RoutingLevelID={RoutingLevel}, @AckCount={AckCount}, @Acknowlegements={Acknowlegements}, @Comments={Comments}, @MellaTorClipID={MellaTorClipID} {System.Environment.NewLine}Result = {result}");

                    return result;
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
        /// Async twin of Alarms_Update2, running the same Alarms_Update procedure with identical
        /// parameter names and conversions.
        /// </summary>
        public async Task<int> Alarms_UpdateAsync2(int AlarmID, AlarmState? AlarmStateID, RoutingLevel? RoutingLevel, byte? AckCount, byte? Acknowlegements, string Comments, int? MellaTorClipID, CancellationToken ct = default)
        {
            IUltraDbCommand? command = null;

            try
            {
                return await this.ExecuteCodeAsync(async () =>
                {
                    command ??= this.LoadStoredProc("Alarms_Update")
                                .WithSqlParam(nameof(AlarmID), AlarmID)
                                .WithSqlParam(nameof(AlarmStateID), AlarmStateID is null ? null : (byte)AlarmStateID.Value)
                                .WithSqlParam("RoutingLevelID", RoutingLevel is null ? null : (int)RoutingLevel.Value)
                                .WithSqlParam(nameof(AckCount), AckCount is null ? null : AckCount.Value)
                                .WithSqlParam(nameof(Acknowlegements), Acknowlegements is null ? null : Acknowlegements.Value)
                                .WithSqlParam(nameof(Comments), Comments)
                                .WithSqlParam(nameof(MellaTorClipID), MellaTorClipID)
                                ;

                    // As in the sync version, the awaited scalar is unboxed directly to int, so
                    // any other returned type makes the cast throw.
                    int result = (int)await command.ExecuteScalarAsync(ct).ConfigureAwait(false);


                    logger.LogDebug($"Alarms_Update @AlarmID={AlarmID}, @AlarmStateID={AlarmStateID},  @RoutingLevelID={RoutingLevel}, @AckCount={AckCount}, @Acknowlegements={Acknowlegements}, @Comments={Comments}, @MellaTorClipID={MellaTorClipID} {System.Environment.NewLine}Result = {result}");

                    return result;
                }, ct).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw ExecutionExceptionHelper.ParseException(command, ex, logger);
            }
            finally
            {
                // Disposal is awaited only when the command was built. This mirrors the
                // null-conditional Dispose used by the sync methods.
                if (command != null)
                    await command.DisposeAsync().ConfigureAwait(false);
            }
        }
    }
}
