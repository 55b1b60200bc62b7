/*
 * Wraps the stored procedures that add, update, list, check, delete and name-check AssaAbloy
 * schedules in synchronous and asynchronous methods. Every method follows the same shape: it
 * declares a command outside a try block, builds and runs it inside a delegate passed to
 * ExecuteCode or ExecuteCodeAsync, and reads any result through a SprocResults callback. Any
 * exception is rethrown as whatever ExecutionExceptionHelper.ParseException returns for the
 * command and error. The finally block disposes the command only if it was created. Add and both
 * Update methods go through the same AddUpdate procedure, and differ mainly in whether an operator
 * ID is sent.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Threading;
using System.Threading.Tasks;
using GalleLin.Common;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using GalleLin.Common.Interfaces;
using GalleLin.DataProvider.Exceptions;
using GalleLin.DataProvider.Extensions;
using GalleLin.DataProvider.Interfaces;
using GalleLin.DataProvider.Interfaces.MillenniumNet;
using GalleLin.DataProvider.Models.MillenniumNet;
using GalleLin.DataProvider.Models.MillenniumNet.CardholderTemplates;


namespace GalleLin.DataProvider
{
    public partial class MillenniumNetContext
    {

		#region AssaAbloySchedules


        /// <summary>
        /// Sends the schedule to AssaAbloySchedules_AddUpdate. It is the only member here that
        /// passes OperatorID, taking schedule.OperatorID or, when that is null, the current
        /// _user.ID.
        /// </summary>
        public async Task<AssaAbloySchedule> AssaAbloySchedules_AddAsync(AssaAbloySchedule schedule, CancellationToken ct = default(CancellationToken))
        {
            IUltraDbCommand command = null;

            try
            {
                return await this.ExecuteCodeAsync(async () =>
                {
                    // There is no null guard here, so each run of the delegate loads a new command
                    // and overwrites the captured variable.
                    command = this.LoadStoredProc("AssaAbloySchedules_AddUpdate")
                        .WithSqlParam("ID", schedule.ID);

                    // Name is sized to 150 and Description to 255. UserName falls back to Name, so
                    // a schedule with Name "Lobby" and a null UserName sends "Lobby" for both. The
                    // nameof parameters are sent under the property names themselves, such as
                    // "EnableAssaAbloyAdvanceSM1".
                    command = command.WithSqlParam("ControllerID", schedule.ControllerID)
                        .WithSqlParam("Name", schedule.Name, p => p.Size = 150)
						.WithSqlParam(nameof(schedule.UserName), schedule.UserName ?? schedule.Name)
                        .WithSqlParam("Description", schedule.Description, p => p.Size = 255)
                        .WithSqlParam("DeviceNumber", schedule.DeviceNumber)
                        .WithSqlParam("Enabled", schedule.Enabled)
                        .WithSqlParam("OperatorID", schedule.OperatorID ?? _user.ID)
                        .WithSqlParam("Priority", schedule.Priority)
                        .WithSqlParam(nameof(schedule.EnableAssaAbloyAdvanceSM1), schedule.EnableAssaAbloyAdvanceSM1)
                        .WithSqlParam(nameof(schedule.EnableAssaAbloyAdvanceSM2), schedule.EnableAssaAbloyAdvanceSM2)
                        .WithSqlParam(nameof(schedule.EnableAssaAbloyAdvanceSM3), schedule.EnableAssaAbloyAdvanceSM3)
                        .WithSqlParam(nameof(schedule.EnableAssaAbloyAdvanceSM4), schedule.EnableAssaAbloyAdvanceSM4);


                    await command.ExecuteNonQueryAsync(ct);

                    // Returns the same instance it was given; nothing the procedure produces is
                    // read back into it.
                    return schedule;
                }, ct).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                // The command is declared outside the delegate so the helper can see it. It is
                // still null if the failure happened before LoadStoredProc returned.
                throw ExecutionExceptionHelper.ParseException(command, e, logger);
            }
			finally
			{
				// Disposal runs on both success and failure and is skipped when no command was
				// ever built.
				if(command != null) await command.DisposeAsync().ConfigureAwait(false);
			}

        }

        /// <summary>
        /// Returns one string per row from the first column of AssaAbloySchedules_CheckDelete. If
        /// the procedure returns no rows, the list is empty.
        /// </summary>
        public IList<string> AssaAbloySchedules_CheckDelete(int ID)
        {
            IList<string> result = new List<string>();

            IUltraDbCommand command = null;

            try
            {
                return this.ExecuteCode(() =>
                {
                    // Because command is captured by the delegate, the guard reuses the command
                    // built on an earlier run of the delegate instead of loading a second one.
                    if (command == null)
                        command = this.LoadStoredProc("AssaAbloySchedules_CheckDelete")
                            .WithSqlParam("ID", ID);

                    command.ExecuteStoredProc((SprocResults h) =>
                    {
                        while (h.Reader.Read())
                        {
                            // A direct cast, so a null or non-string value in the first column
                            // throws, and the error passes through ParseException.
                            result.Add((string)h.Reader[0]);
                        }
                    }, CommandBehavior.SingleResult);
                    // The result is logged as JSON after the reader is consumed, so the log shows
                    // exactly what the caller receives.
                    logger.LogDebug($"{nameof(AssaAbloySchedules_CheckDelete)} @ID={ID}" + Environment.NewLine + result?.ToJson());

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
        /// Same query as the synchronous CheckDelete, but with cancellation passed to both the
        /// wrapper and the procedure call.
        /// </summary>
        public async Task<IList<string>> AssaAbloySchedules_CheckDeleteAsync(int ID, CancellationToken ct = default(CancellationToken))
        {
            IList<string> result = new List<string>();
            IUltraDbCommand command = null;

            try
            {
                return await this.ExecuteCodeAsync(async () =>
                {
                    if (command == null)
                        command = this.LoadStoredProc("AssaAbloySchedules_CheckDelete")
                            .WithSqlParam("ID", ID);

                    await command.ExecuteStoredProcAsync((SprocResults h) =>
                    {
                        while (h.Reader.Read())
                        {
                            // Unlike the synchronous version, values are converted with ToString,
                            // so non-string column types do not fail a cast here.
                            result.Add(h.Reader[0].ToString());
                        }
                    }, CommandBehavior.SingleResult, ct);
                    logger.LogDebug($"{nameof(AssaAbloySchedules_CheckDelete)} @ID={ID}" + Environment.NewLine + result?.ToJson());

                    return result;
                }, ct).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                throw ExecutionExceptionHelper.ParseException(command, e, logger);
            }
			finally
			{
				if(command != null) await command.DisposeAsync().ConfigureAwait(false);
			}
        }



        /// <summary>
        /// Runs AssaAbloySchedules_Delete for the given ID and returns nothing. Whether anything
        /// was deleted is not reported back.
        /// </summary>
        public void AssaAbloySchedules_Delete(int ID)
        {
            IUltraDbCommand command = null;

            try
            {
                this.ExecuteCode(() =>
                {
                    if (command == null)
                        command = this.LoadStoredProc("AssaAbloySchedules_Delete")
                            .WithSqlParam("ID", ID);

                    command.ExecuteNonQuery();
                    // Logged only after ExecuteNonQuery returns, so a failed delete leaves no
                    // debug entry here.
                    logger.LogDebug($"{nameof(AssaAbloySchedules_Delete)} @ID={ID}");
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
        /// Asynchronous twin of AssaAbloySchedules_Delete. The token reaches both ExecuteCodeAsync
        /// and ExecuteNonQueryAsync.
        /// </summary>
        public async Task AssaAbloySchedules_DeleteAsync(int ID, CancellationToken ct = default(CancellationToken))
        {
            IUltraDbCommand command = null;

            try
            {
                await this.ExecuteCodeAsync(async () =>
                {
                    if (command == null)
                        command = this.LoadStoredProc("AssaAbloySchedules_Delete")
                            .WithSqlParam("ID", ID);

                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                    logger.LogDebug($"{nameof(AssaAbloySchedules_Delete)} @ID={ID}");
                }, ct).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                throw ExecutionExceptionHelper.ParseException(command, e, logger);
            }
			finally
			{
				if(command != null) await command.DisposeAsync().ConfigureAwait(false);
			}
        }


        /// <summary>
        /// Both filters are nullable and passed through as they are, so how a null ID or OperatorID
        /// is treated is up to the procedure.
        /// </summary>
        public IList<AssaAbloySchedule> AssaAbloySchedules_GetList(
			int? ID = null,
			int? OperatorID = null
        )
        {
            IList<AssaAbloySchedule> result = null;

            IUltraDbCommand command = null;

            try
            {
                return this.ExecuteCode(() =>
                {
                    if (command == null)
                        command = this.LoadStoredProc("AssaAbloySchedules_GetList")
                            .WithSqlParam("ID", ID)
							.WithSqlParam("OperatorID", OperatorID);

                    command.ExecuteStoredProc((SprocResults h) =>
                    {
                        // The whole single result set is mapped in one step. If the callback never
                        // runs, result keeps its initial null.
                        result = h.ReadToList<AssaAbloySchedule>();
                    }, CommandBehavior.SingleResult);
                    logger.LogDebug($"{nameof(AssaAbloySchedules_GetList)} @ID={ID}, @OperatorID={OperatorID}" + Environment.NewLine + result?.ToJson());


                    // Keeps the no-null contract: callers get an empty list rather than null,
                    // though the log line above was written before this substitution.
                    if (result == null) result = new List<AssaAbloySchedule>();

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
        /// Asynchronous twin of AssaAbloySchedules_GetList, with the same null-to-empty handling
        /// before returning.
        /// </summary>
        public async Task<IList<AssaAbloySchedule>> AssaAbloySchedules_GetListAsync(
			int? ID = null,
			int? OperatorID = null,
			CancellationToken ct = default(CancellationToken)
        )
        {
            IList<AssaAbloySchedule> result = null;
            IUltraDbCommand command = null;

            try
            {
                return await this.ExecuteCodeAsync(async () =>
                {
                    if (command == null)
                        command = this.LoadStoredProc("AssaAbloySchedules_GetList")
                            .WithSqlParam("ID", ID)
							.WithSqlParam("OperatorID", OperatorID);

                    await command.ExecuteStoredProcAsync((SprocResults h) =>
                    {
                        result = h.ReadToList<AssaAbloySchedule>();
                    }, CommandBehavior.SingleResult, ct);
                    logger.LogDebug($"{nameof(AssaAbloySchedules_GetList)} @ID={ID}, @OperatorID={OperatorID}" + Environment.NewLine + result?.ToJson());


                    if (result == null) result = new List<AssaAbloySchedule>();

                    return result;
                }, ct).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                throw ExecutionExceptionHelper.ParseException(command, e, logger);
            }
			finally
			{
				if(command != null) await command.DisposeAsync().ConfigureAwait(false);
			}
        }




        /// <summary>
        /// Calls the same AddUpdate procedure as the Add methods, but sends no OperatorID
        /// parameter, so the procedure receives only the schedule fields below.
        /// </summary>
        public void AssaAbloySchedules_Update(AssaAbloySchedule schedule)
        {
            IUltraDbCommand command = null;

            try
            {
                this.ExecuteCode(() =>
                {

                    // As in the Add methods, the command is rebuilt on every delegate run rather
                    // than guarded by a null check.
                    command = this.LoadStoredProc("AssaAbloySchedules_AddUpdate")
                        .WithSqlParam("ID", schedule.ID);

                    command = command.WithSqlParam("ControllerID", schedule.ControllerID)
                        .WithSqlParam("Name", schedule.Name, p => p.Size = 150)
						.WithSqlParam(nameof(schedule.UserName), schedule.UserName ?? schedule.Name)
                        .WithSqlParam("Description", schedule.Description, p => p.Size = 255)
                        .WithSqlParam("DeviceNumber", schedule.DeviceNumber)
                        .WithSqlParam("Enabled", schedule.Enabled)
                        .WithSqlParam("Priority", schedule.Priority)
                        .WithSqlParam(nameof(schedule.EnableAssaAbloyAdvanceSM1), schedule.EnableAssaAbloyAdvanceSM1)
                        .WithSqlParam(nameof(schedule.EnableAssaAbloyAdvanceSM2), schedule.EnableAssaAbloyAdvanceSM2)
                        .WithSqlParam(nameof(schedule.EnableAssaAbloyAdvanceSM3), schedule.EnableAssaAbloyAdvanceSM3)
                        .WithSqlParam(nameof(schedule.EnableAssaAbloyAdvanceSM4), schedule.EnableAssaAbloyAdvanceSM4);

                    command.ExecuteNonQuery();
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
        /// Asynchronous twin of AssaAbloySchedules_Update. Like it, it omits OperatorID and returns
        /// nothing.
        /// </summary>
        public async Task AssaAbloySchedules_UpdateAsync(AssaAbloySchedule schedule, CancellationToken ct = default(CancellationToken))
        {
            IUltraDbCommand command = null;

            try
            {
                await this.ExecuteCodeAsync(async () =>
                {
                    command = this.LoadStoredProc("AssaAbloySchedules_AddUpdate")
                        .WithSqlParam("ID", schedule.ID);

                    command = command.WithSqlParam("ControllerID", schedule.ControllerID)
                        .WithSqlParam("Name", schedule.Name, p => p.Size = 150)
						.WithSqlParam(nameof(schedule.UserName), schedule.UserName ?? schedule.Name)
                        .WithSqlParam("Description", schedule.Description, p => p.Size = 255)
                        .WithSqlParam("DeviceNumber", schedule.DeviceNumber)
                        .WithSqlParam("Enabled", schedule.Enabled)
                        .WithSqlParam("Priority", schedule.Priority)
                        .WithSqlParam(nameof(schedule.EnableAssaAbloyAdvanceSM1), schedule.EnableAssaAbloyAdvanceSM1)
                        .WithSqlParam(nameof(schedule.EnableAssaAbloyAdvanceSM2), schedule.EnableAssaAbloyAdvanceSM2)
                        .WithSqlParam(nameof(schedule.EnableAssaAbloyAdvanceSM3), schedule.EnableAssaAbloyAdvanceSM3)
                        .WithSqlParam(nameof(schedule.EnableAssaAbloyAdvanceSM4), schedule.EnableAssaAbloyAdvanceSM4);


                    await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                }, ct).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                throw ExecutionExceptionHelper.ParseException(command, e, logger);
            }
			finally
			{
				if(command != null) await command.DisposeAsync().ConfigureAwait(false);
			}
        }



        /// <summary>
        /// Asks AssaAbloySchedules_ValidateName about Name, passing the optional ID along with it.
        /// The method returns true only when the scalar result equals 1.
        /// </summary>
        public bool AssaAbloySchedules_ValidateName(string Name, int? ID = null)
        {
            IUltraDbCommand command = null;

            try
            {
                return this.ExecuteCode(() =>
                {
                    if (command == null)
                        command = this.LoadStoredProc("AssaAbloySchedules_ValidateName")
                            .WithSqlParam("ID", ID)
                            .WithSqlParam("Name", Name, p => p.Size = 150);

                    // Convert.ToInt32 turns a null scalar into 0, so no row gives false. A DBNull
                    // value throws and reaches ParseException, and any value other than 1, such as
                    // 2, also gives false.
                    bool retVal = 1 == Convert.ToInt32(command.ExecuteScalar());
                    logger.LogDebug($"{nameof(AssaAbloySchedules_ValidateName)} @Name={Name} @ID={ID} {retVal}");

                    return retVal;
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


		#endregion

    }

}
