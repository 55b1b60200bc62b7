/*
 * Runs the Millennium.NET stored procedures that add, update or delete Salto encoders and that
 * read or update a controller's Salto time-period map, most of them in both blocking and async
 * forms. Every method builds its command inside ExecuteCode or ExecuteCodeAsync, executes it, then
 * logs the sent parameters at debug level. Any exception is replaced by the one
 * ExecutionExceptionHelper.ParseException builds from the command and the error. The command is
 * disposed in finally. Procedure names come from nameof on the blocking method, so each async
 * variant calls the same procedure as its blocking twin.
 */
#region

using System;
using System.Collections.Generic;
using System.Data;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Storage;
using Microsoft.Extensions.DependencyInjection;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.Common.Salto;
using GalleLin.DataProvider.Extensions;
using GalleLin.DataProvider.Interfaces;
using GalleLin.DataProvider.Interfaces.MillenniumNet;
using GalleLin.DataProvider.Models.Config;
using GalleLin.DataProvider.Models.MillenniumNet;
using GalleLin.DataProvider.Models.Models.MonitoringLive;

using FENRIVEX.APIMobile.Models;

using virtualRT;
using IActiveCards = GalleLin.DataProvider.Interfaces.MillenniumNet.IActiveCards;


#endregion

namespace GalleLin.DataProvider;

/// <summary>
/// Millennium.NET DbContext
/// </summary>
public partial class MillenniumNetContext : DbContext, IMillenniumNet
{
    public void SaltoEncoders_AddOrUpdate(int ControllerID, string Name, EncoderType TypeID, DateTime DateUpdate)
    {
      // Declared outside the try so the catch can hand it to ParseException and the finally can
      // dispose it; it stays null if the failure happens before the command is built.
      IUltraDbCommand? command = null;
      try
      {
        this.ExecuteCode(() =>
          {
            // The ??= keeps the first built command if ExecuteCode runs the delegate more than
            // once, so parameters are not added again to a new command.
            command ??= this.LoadStoredProc(nameof(SaltoEncoders_AddOrUpdate))
                .WithSqlParam(nameof(ControllerID), ControllerID)
                .WithSqlParam(nameof(Name), Name, p => p.Size = 50)
                .WithSqlParam(nameof(TypeID), (int)TypeID)
                .WithSqlParam(nameof(DateUpdate), DateUpdate);

            command.ExecuteNonQuery();

            logger.LogDebug($"SaltoEncoders_AddOrUpdate @ControllerID = {ControllerID}, @Name = {Name}, @TypeID = {TypeID}, @DateUpdate = {DateUpdate}");

          }
        );
      }
      catch (Exception e)
      {
        // The caller receives the exception returned by ParseException, not the original one.
        throw ExecutionExceptionHelper.ParseException(command, e, logger);
      }
      finally
      {
        // Runs on success and on failure; does nothing when no command was built.
        command?.Dispose();
      }
    }
    public async Task SaltoEncoders_AddOrUpdateAsync(int ControllerID, string Name, EncoderType TypeID, DateTime DateUpdate, CancellationToken ct = default)
    {
      IUltraDbCommand? command = null;
      try
      {
        await this.ExecuteCodeAsync(async () =>
        {
          // Uses the blocking method's name so both variants hit one procedure.
          command ??= this.LoadStoredProc(nameof(SaltoEncoders_AddOrUpdate))
              .WithSqlParam(nameof(ControllerID), ControllerID)
              .WithSqlParam(nameof(Name), Name, p => p.Size = 50)
              .WithSqlParam(nameof(TypeID), (int)TypeID)
              .WithSqlParam(nameof(DateUpdate), DateUpdate);

          // The token reaches both the wrapper and the command execution, so cancellation can stop
          // either step.
          await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);

          logger.LogDebug($"SaltoEncoders_AddOrUpdate @ControllerID = {ControllerID}, @Name = {Name}, @TypeID = {TypeID}, @DateUpdate = {DateUpdate}");

        }, ct).ConfigureAwait(false);
      }
      catch (Exception e)
      {
        throw ExecutionExceptionHelper.ParseException(command, e, logger);
      }
      finally
      {
        // Disposed asynchronously so the async path does not block while releasing the command.
        if (command != null) await command.DisposeAsync().ConfigureAwait(false);
      }
    }
    public void SaltoEncoders_Delete(int ControllerID, string Name, DateTime DateUpdate)
    {
      IUltraDbCommand? command = null;
      try
      {
        this.ExecuteCode(() =>
          {
            // Same parameter set as add-or-update minus TypeID; the row is identified by
            // controller and Name.
            command ??= this.LoadStoredProc(nameof(SaltoEncoders_Delete))
                .WithSqlParam(nameof(ControllerID), ControllerID)
                .WithSqlParam(nameof(Name), Name, p => p.Size = 50)
                .WithSqlParam(nameof(DateUpdate), DateUpdate);

            command.ExecuteNonQuery();

            logger.LogDebug($"SaltoEncoders_Delete @ControllerID = {ControllerID}, @Name = {Name}, @DateUpdate = {DateUpdate}");

          }
        );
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
    public async Task SaltoEncoders_DeleteAsync(int ControllerID, string Name, DateTime DateUpdate, CancellationToken ct = default)
    {
      IUltraDbCommand? command = null;
      try
      {
        await this.ExecuteCodeAsync(async () =>
        {
          // Same command build as the blocking delete, including the 50-size Name parameter.
          command ??=
          this.LoadStoredProc(nameof(SaltoEncoders_Delete))
              .WithSqlParam(nameof(ControllerID), ControllerID)
              .WithSqlParam(nameof(Name), Name, p => p.Size = 50)
              .WithSqlParam(nameof(DateUpdate), DateUpdate);

          await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);

          logger.LogDebug($"SaltoEncoders_Delete @ControllerID = {ControllerID}, @Name = {Name}, @DateUpdate = {DateUpdate}");

        }, ct).ConfigureAwait(false);
      }
      catch (Exception e)
      {
        throw ExecutionExceptionHelper.ParseException(command, e, logger);
      }
      finally
      {
        if (command != null) await command.DisposeAsync().ConfigureAwait(false);
      }
    }


		public IList<SaltoTimePeriod> SaltoTimePeriodsMap_GetList(int ControllerID)
		{
			// Kept outside the delegate so the reader callback can assign it; it stays null if the
			// callback never runs.
			IList<SaltoTimePeriod>? result = null;
			IUltraDbCommand? command       = null;

			try
			{
				return this.ExecuteCode(() =>
					{
						command ??= this.LoadStoredProc(nameof(SaltoTimePeriodsMap_GetList))
							.WithSqlParam(nameof(ControllerID), ControllerID);

						// SingleResult reads only the first result set, which ReadToList maps into
						// SaltoTimePeriod items.
						command.ExecuteStoredProc(h =>
							{
								result = h.ReadToList<SaltoTimePeriod>();
							}
							, CommandBehavior.SingleResult
						);

						// Logs the whole list as JSON; a null result logs nothing after the
						// newline.
						logger.LogDebug($"SaltoTimePeriodsMap_GetList @ControllerID={ControllerID}{Environment.NewLine}{result?.ToJson()}");

						// Callers get an empty list instead of null when nothing was read.
						return result ?? new List<SaltoTimePeriod>();
					}
				);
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
		/// Same flow as SaltoTimePeriodsMap_GetList, with the token passed to the wrapper, the
		/// execution and the reader.
		/// </summary>
		public async Task<IList<SaltoTimePeriod>> SaltoTimePeriodsMap_GetListAsync(int ControllerID, CancellationToken ct = default)
		{
			IList<SaltoTimePeriod>? result = null;
			IUltraDbCommand? command       = null;

			try
			{
				return await this.ExecuteCodeAsync(async () =>
					{
						command ??= this.LoadStoredProc(nameof(SaltoTimePeriodsMap_GetList))
							.WithSqlParam(nameof(ControllerID), ControllerID);

						await command.ExecuteStoredProcAsync(
							async h =>
							{
								// The token also reaches the row reader, so a long read can be
								// cancelled between rows.
								result = await h.ReadToListAsync<SaltoTimePeriod>(ct: ct).ConfigureAwait(false);
							}
							, commandBehaviour: CommandBehavior.SingleResult
							, ct: ct
						).ConfigureAwait(false);

						logger.LogDebug($"SaltoTimePeriodsMap_GetList @ControllerID={ControllerID}{Environment.NewLine}{result?.ToJson()}");

						// Falls back to an empty list, matching the blocking version.
						return result ?? new List<SaltoTimePeriod>();
					}
					, ct
				).ConfigureAwait(false);
			}
			catch (Exception e)
			{
				throw ExecutionExceptionHelper.ParseException(command, e, logger);
			}
			finally
			{
				if (command != null) await command.DisposeAsync().ConfigureAwait(false);
			}
		}
		/// <summary>
		/// Only a blocking form of this update is defined here.
		/// </summary>
		public void SaltoTimePeriodsMap_Update(int ControllerID, int TimePeriodID, int ID, DateTime DateDownload)
		{
			IUltraDbCommand? command = null;
			try
			{
				this.ExecuteCode(() =>
					{
						// Sends four values with no size settings; DateDownload goes through as a
						// DateTime.
						command ??= this.LoadStoredProc(nameof(SaltoTimePeriodsMap_Update))
							.WithSqlParam(nameof(ControllerID), ControllerID)
							.WithSqlParam(nameof(TimePeriodID), TimePeriodID)
							.WithSqlParam(nameof(ID), ID)
							.WithSqlParam(nameof(DateDownload), DateDownload);

						command.ExecuteNonQuery();

						logger.LogDebug($"SaltoTimePeriodsMap_Update @ControllerID = {ControllerID}, @TimePeriodID = {TimePeriodID}, @ID = {ID}, @DateDownload = {DateDownload}");

					}
				);
			}
			catch (Exception e)
			{
				// Same exception conversion as the other methods.
				throw ExecutionExceptionHelper.ParseException(command, e, logger);
			}
			finally
			{
				command?.Dispose();
			}
		}
	}
