/*
 * Wraps named stored procedures for mobile lock access levels, card download lists and cardholder
 * deletion, each in a sync and an async form. Every public method goes through _PrepareCommand. It
 * loads the stored procedure inside ExecuteCodeAsync and hands it to a caller lambda that binds
 * SQL parameters and executes it. It then converts any exception through ExecutionExceptionHelper
 * and disposes the command. Query methods map reader rows into model lists and return an empty
 * list rather than null.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Diagnostics;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Configuration;
using Microsoft.Data.SqlClient;
using System;
using System.Linq.Expressions;
using System.Transactions;
using System.Diagnostics.CodeAnalysis;
using System.Data;
using System.Data.Common;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.Generic;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.DataProvider.Extensions;
using GalleLin.DataProvider.Interfaces;
using GalleLin.DataProvider.Interfaces.MillenniumNet;
using GalleLin.DataProvider.Models;
using GalleLin.DataProvider.Models.MillenniumNet;
using Models = GalleLin.DataProvider.Models.MillenniumNet;

namespace GalleLin.DataProvider
{
    public partial class MillenniumNetContext : IMillenniumNet
    {

		#region Private Helpers
		/// <summary>
		/// Runs action against the stored procedure named commandName and returns its result.
		/// command is declared outside the delegate so the catch and finally blocks can see it. If
		/// ExecuteCodeAsync runs the delegate more than once, ??= keeps the command loaded on the
		/// first run instead of loading another.
		/// </summary>
		private async Task<T> _PrepareCommand<T>(string commandName, Func<IUltraDbCommand, Task<T>> action, CancellationToken ct = default)
		{
			IUltraDbCommand? command = null;
			try
			{
				return await this.ExecuteCodeAsync(async () =>
				{
					command ??= this.LoadStoredProc(commandName);
					return await action(command);
				}, ct).ConfigureAwait(false);
			}
			catch (Exception ex)
			{
				// command is still null here when LoadStoredProc itself threw, so ParseException
				// may receive null. The exception it returns is thrown in place of the original.
				throw ExecutionExceptionHelper.ParseException(command, ex, logger);
			}
			finally
			{
				// Disposal runs on success and failure alike, but only if loading got as far as
				// creating the command.
				if (command != null)
				{
					await command.DisposeAsync().ConfigureAwait(false);
				}
			}
		}
		/// <summary>
		/// Same flow as the overload above, for actions whose task yields a list.
		/// </summary>
		private async Task<IList<T>> _PrepareCommand<T>(string commandName, Func<IUltraDbCommand, Task<IList<T>>> action, CancellationToken ct = default)
		{
			IUltraDbCommand? command = null;
			try
			{
				return await this.ExecuteCodeAsync(async () =>
				{
					command ??= this.LoadStoredProc(commandName);
					return await action(command);
				}, ct).ConfigureAwait(false);
			}
			catch (Exception ex)
			{
				throw ExecutionExceptionHelper.ParseException(command, ex, logger);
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

		#region Public Methods
		/// <summary>
		/// Returns the access level rows the stored procedure reports for controllerID, logging
		/// both the call and the serialized result.
		/// </summary>
		public IList<Models.MillenniumNet.MobileLockOneAccessLevelItem> MobileLockOneAccessLevel_GetToDownload(int controllerID)
        {
			logger.LogDebug($"{nameof(MobileLockOneAccessLevel_GetToDownload)}({controllerID})");
            return _PrepareCommand(MobileLockOneAccessLevel_GetToDownloadCmd, (c) =>
            {
                IList<Models.MillenniumNet.MobileLockOneAccessLevelItem> result = null;
                c
                .WithSqlParam("ControllerID", DbType.Int32, controllerID)
                .ExecuteStoredProc(h =>
                {
                    // ReadToList maps the reader's rows onto MobileLockOneAccessLevelItem. result
                    // stays null if this callback never runs.
                    result = h.ReadToList<Models.MillenniumNet.MobileLockOneAccessLevelItem>();
                });
				logger.LogDebug($"{nameof(MobileLockOneAccessLevel_GetToDownload)} {result?.ToJson()}");
                // Callers always get a list, since a null result becomes a new empty list. The log
                // line above then shows nothing after the method name.
                return result ?? new List<Models.MillenniumNet.MobileLockOneAccessLevelItem>();
            });
        }


        /// <summary>
        /// Async form of the method above. ct reaches both _PrepareCommand and the row read.
        /// </summary>
        public async Task<IList<Models.MillenniumNet.MobileLockOneAccessLevelItem>> MobileLockOneAccessLevel_GetToDownloadAsync(int controllerID, CancellationToken ct = default)
        {
			logger.LogDebug($"{nameof(MobileLockOneAccessLevel_GetToDownload)}({controllerID})");
            return await _PrepareCommand(MobileLockOneAccessLevel_GetToDownloadCmd, async (c) =>
            {
                IList<Models.MillenniumNet.MobileLockOneAccessLevelItem> result = null;
                await c
                .WithSqlParam("ControllerID", DbType.Int32, controllerID)
                .ExecuteStoredProcAsync(async h =>
                {
                    var r = await h.ReadToListAsync<Models.MillenniumNet.MobileLockOneAccessLevelItem>(ct: ct).ConfigureAwait(false);
                    result = r;
                });
				logger.LogDebug($"{nameof(MobileLockOneAccessLevel_GetToDownload)} {result?.ToJson()}");
                return result ?? new List<Models.MillenniumNet.MobileLockOneAccessLevelItem>();
            }, ct).ConfigureAwait(false);
        }


        /// <summary>
        /// Lists the cards to download for lockID. fenrivexCardholdersOnly is passed to the
        /// procedure as FENRIVEXCardholdersOnly and is false by default.
        /// </summary>
        public IList<Models.MillenniumNet.MobileLockOneCardDownload> MobileLockOneCard_GetToDownloadList(int lockID, bool fenrivexCardholdersOnly = false)
        {
			logger.LogDebug($"{MobileLockOneCard_GetToDownloadListCmd}({lockID}, {fenrivexCardholdersOnly})");
            return _PrepareCommand(MobileLockOneCard_GetToDownloadListCmd, (c) =>
            {
                IList<Models.MillenniumNet.MobileLockOneCardDownload> result = null;
                c
                .WithSqlParam("LockID", DbType.Int32, lockID)
                .WithSqlParam("FENRIVEXCardholdersOnly", DbType.Boolean, fenrivexCardholdersOnly)
                .ExecuteStoredProc(h =>
                {
                    result = h.ReadToList<Models.MillenniumNet.MobileLockOneCardDownload>();
                });
				logger.LogDebug($"MobileLockOneCard_GetToDownloadList " + result?.ToJson());
                return result ?? new List<Models.MillenniumNet.MobileLockOneCardDownload>();
            });
        }

        public async Task<IList<Models.MillenniumNet.MobileLockOneCardDownload>> MobileLockOneCard_GetToDownloadListAsync(int lockID, bool fenrivexCardholdersOnly = false, CancellationToken ct = default)
        {
			// Unlike the sync version, this entry omits lockID and fenrivexCardholdersOnly.
			logger.LogDebug($"{MobileLockOneCard_GetToDownloadListCmd}");
            return await _PrepareCommand(MobileLockOneCard_GetToDownloadListCmd, async (c) =>
            {
                IList<Models.MillenniumNet.MobileLockOneCardDownload> result = null;
                await c
                .WithSqlParam("LockID", DbType.Int32, lockID)
                .WithSqlParam("FENRIVEXCardholdersOnly", DbType.Boolean, fenrivexCardholdersOnly)
                .ExecuteStoredProcAsync(async h =>
                {
                    // CommandBehavior.SingleResult, passed below, asks the reader for the first
                    // result set only, so only that set is mapped here.
                    var r = await h.ReadToListAsync<Models.MillenniumNet.MobileLockOneCardDownload>(ct: ct).ConfigureAwait(false);
                    result = r;
                }, CommandBehavior.SingleResult, ct).ConfigureAwait(false);
				logger.LogDebug($"MobileLockOneCard_GetToDownloadList " + result?.ToJson());
                return result ?? new List<Models.MillenniumNet.MobileLockOneCardDownload>();
            }, ct).ConfigureAwait(false);
        }


        /// <summary>
        /// Deletes through the stored procedure, passing id as CardholderID. Nothing is read back.
        /// </summary>
        public void MobileLockOneCardholders_Delete(int id)
        {
			logger.LogDebug($"{nameof(MobileLockOneCardholders_Delete)} {id}");
            _PrepareCommand(MobileLockOneCardholders_DeleteCmd, (c) =>
            {
                c
                .WithSqlParam("CardholderID", DbType.Int32, id)
                .ExecuteNonQuery();
				// Logged only after ExecuteNonQuery returns without throwing, so this second entry
				// marks completion of the delete.
				logger.LogDebug($"{nameof(MobileLockOneCardholders_Delete)} {id}");
            });
        }


        /// <summary>
        /// Async form of the delete. ct reaches _PrepareCommand.
        /// </summary>
        public async Task MobileLockOneCardholders_DeleteAsync(int id, CancellationToken ct = default)
        {
			logger.LogDebug($"{nameof(MobileLockOneCardholders_Delete)} {id}");
            await _PrepareCommand(MobileLockOneCardholders_DeleteCmd, async (c) =>
            {
                await c
                .WithSqlParam("CardholderID", DbType.Int32, id)
                .ExecuteNonQueryAsync().ConfigureAwait(false);
				logger.LogDebug($"{nameof(MobileLockOneCardholders_Delete)} {id}");
            }, ct).ConfigureAwait(false);
        }

		/// <summary>
		/// Builds a "last, first" display name, putting the middle name with a trailing period
		/// before the first name when it is not blank. ("John", "Doe", "Q") gives "Doe, Q. John",
		/// and ("John", "Doe", " ") gives "Doe, John". Trim strips only outer whitespace, so an
		/// empty lastName still leaves a leading comma.
		/// </summary>
		private string _NameWithParent(string firstName, string lastName, string middleName)
		{
			if (!string.IsNullOrWhiteSpace(middleName))
			{
				return $"{lastName}, {middleName}. {firstName}".Trim();
			}
			return $"{lastName}, {firstName}".Trim();
		}

		#endregion
	}
}
