namespace GalleLin.DataProvider;

using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using GalleLin.Common;
using GalleLin.DataProvider.Extensions;
using GalleLin.DataProvider.Interfaces;
using GalleLin.DataProvider.Models.MillenniumNet;


public partial class MillenniumNetContext : DbContext, IMillenniumNet
{
	#region Public Methods

	public async Task<IList<MobileLockOneCardholder>> MobileLockOneCardholders_GetListAsync(int? cardholderID = default,
		CancellationToken ct = default)
	{
		#region Body

		// Set only inside the reader callback, and stays null if that callback never runs. Only
		// the first result set is read.
		IList<MobileLockOneCardholder> result = null;
		await this.LoadStoredProc(MobileLockOneCardholders_GetList)
			.WithSqlParam("CardholderID", cardholderID)
			.ExecuteStoredProcAsync(async h => { result = await h.ReadToListAsync<MobileLockOneCardholder>(null, cancellationToken: ct).ConfigureAwait(false); }, CommandBehavior.SingleResult);

		// The whole result is serialized to JSON for the debug log, so the cost grows with the row
		// count.
		logger.LogDebug($"{MobileLockOneCardholders_GetList} {result?.ToJson()}");

		// Callers always get a list: an empty one when the reader produced no rows.
		return result ?? [];

		#endregion
	}


	/// <summary>
	/// Every argument, including null strings and a null remoteUnlock, is sent as a parameter, and
	/// the stored procedure decides how each is applied.
	/// </summary>
	public async Task MobileLockOneCardholders_UpdateAsync(int cardholderID = default, string login = default, string username = default,
		string password = default, bool? remoteUnlock = default, CancellationToken ct = default)
	{
		#region Body

		await this.LoadStoredProc(MobileLockOneCardholders_Update)
			.WithSqlParam("CardholderID", cardholderID)
			.WithSqlParam("Login", login)
			.WithSqlParam("Username", username)
			.WithSqlParam("Password", password)
			.WithSqlParam("RemoteUnlock", remoteUnlock)
			.ExecuteNonQueryAsync(ct).ConfigureAwait(false);

		logger.LogDebug($"{MobileLockOneCardholders_Update} => void");

		#endregion
	}


	public async Task MobileLockOneCardMap_DeleteAsync(int lockID = default, int? lockCardID = default, CancellationToken ct = default)
	{
		#region Body

		await this.LoadStoredProc(MobileLockOneCardMap_Delete)
			.WithSqlParam("LockID", lockID)
			.WithSqlParam("LockCardID", lockCardID)
		.ExecuteNonQueryAsync(ct).ConfigureAwait(false);

		logger.LogDebug($"{MobileLockOneCardMap_DeleteAsync} => void");

		#endregion
	}


	public async Task<IList<MobileLockOneCardMapItem>> MobileLockOneCardMap_GetListAsync(int lockID = default, CancellationToken ct = default)
	{
		#region Body

		IList<MobileLockOneCardMapItem> result = null;
		await this.LoadStoredProc(MobileLockOneCardMap_GetList)
			.WithSqlParam("LockID", lockID)
			.ExecuteStoredProcAsync(async h => { result = await h.ReadToListAsync<MobileLockOneCardMapItem>(null, cancellationToken: ct).ConfigureAwait(false); },
				CommandBehavior.SingleResult, ct).ConfigureAwait(false);

		logger.LogDebug($"{MobileLockOneCardMap_GetList} => {result?.ToJson()}");

		return result ?? [];

		#endregion
	}


	/// <summary>
	/// Stores cardID as lockCardID on lockID. Nothing is read back.
	/// </summary>
	public async Task MobileLockOneCardMap_UpdateAsync(int lockID = default, int cardID = default, int lockCardID = default,
		CancellationToken ct = default)
	{
		#region Body

		await this.LoadStoredProc(MobileLockOneCardMap_Update)
			.WithSqlParam("LockID", lockID)
			.WithSqlParam("CardID", cardID)
			.WithSqlParam("LockCardID", lockCardID)
		.ExecuteNonQueryAsync(ct).ConfigureAwait(false);

		logger.LogDebug($"{MobileLockOneCardMap_UpdateAsync} => void");

		#endregion
	}


	public async Task<MobileLockOneConfiguration> MobileLockOne_ConfigurationGetListAsync(CancellationToken ct = default)
	{
		MobileLockOneConfiguration result = null;
		var command = this.LoadStoredProc(MobileLockOne_ConfigurationGetListCmd);

		// Only the first configuration row is kept. Any further rows are dropped.
		await command.ExecuteStoredProcAsync(async h =>
				result = (await h.ReadToListAsync<MobileLockOneConfiguration>(null).ConfigureAwait(false)).FirstOrDefault(),
			CommandBehavior.SingleResult);

		logger.LogDebug($"{MobileLockOne_ConfigurationGetListCmd}");

		// Null when the procedure returns no rows, unlike the list methods, which fall back to an
		// empty list.
		return result;
	}

	#endregion
}
