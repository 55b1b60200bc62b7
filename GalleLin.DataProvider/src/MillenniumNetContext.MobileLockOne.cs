/*
 * Partial class that adds the data-access methods for mobile-lock cardholders and per-lock card
 * maps. Each operation comes as a sync and async pair that share one command name. Each method
 * passes a callback to _PrepareCommand or _PrepareCommandAsync; the callback binds named SQL
 * parameters, runs the command and logs its input and output at debug level. List reads fall back
 * to an empty list when the reader callback never assigns one, and update or delete calls return
 * nothing.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading;
using System.Threading.Tasks;

using GalleLin.Common;

using GalleLin.DataProvider.Extensions;
using GalleLin.DataProvider.Models.MillenniumNet;

namespace GalleLin.DataProvider;

public partial class MillenniumNetContext
{
	#region MobileLockOneCardholders_GetFullName
	public string MobileLockOneCardholders_GetFullName(
		  string username)
	{
		logger.LogDebug($"{MobileLockOneCardholders_GetFullName} {username}");
		return _PrepareCommand(
			MobileLockOneCardholders_GetFullNameCmd,
			c =>
			{
				c.WithSqlParam("Username", DbType.String, username);
				// SingleRow asks the provider for at most one row, so only the first matching
				// cardholder is ever read.
				var r = c.ExecuteReader(CommandBehavior.SingleRow);
				// A missing or closed reader gives an empty string, unlike the no-row case below,
				// which leaves result null.
				if (r == null || r.IsClosed)
				{
					return string.Empty;
				}
				string? result = null;
				if (r.Read())
				{
					// The `as string` casts turn DBNull or non-string column values into null, so
					// _NameWithParent may receive null parts.
					var firstname = r["FirstName"] as string;
					var lastName = r["LastName"] as string;
					var middleName = r["MiddleName"] as string;

					result = _NameWithParent(firstname, lastName, middleName);
				}

				logger.LogDebug($"{MobileLockOneCardholders_GetFullName} {result}");
				// Three outcomes reach callers: an empty string when there is no reader, null when
				// Read finds no row, or the composed name.
				return result;
			}
		);
	}
	public async Task<string> MobileLockOneCardholders_GetFullNameAsync(
		  string username,
		  CancellationToken ct = new CancellationToken())
	{
		// This can return null as well as an empty string.
		var result = (await _PrepareCommandAsync(
			MobileLockOneCardholders_GetFullNameCmd,
			async c =>
			{
				c.WithSqlParam("Username", DbType.String, username);
				// The token is forwarded, so cancellation can stop the reader from opening. The
				// Read call below is still synchronous.
				var r = await c.ExecuteReaderAsync(CommandBehavior.SingleRow,ct);
				if (r == null || r.IsClosed)
				{
					return string.Empty;
				}

				string? result = null;
				// Only one row is read here, which matches the SingleRow behaviour requested
				// above.
				if (r.Read())
				{
					var firstname = r["FirstName"] as string;
					var lastName = r["LastName"] as string;
					var middleName = r["MiddleName"] as string;

					result = _NameWithParent(firstname, lastName, middleName);
				}

				return result;
			},
			ct: ct));
		return result;
	}
	#endregion

	#region MobileLockOneCardholders_GetList
	public IList<MobileLockOneCardholder> MobileLockOneCardholders_GetList(
		  int? cardholderID = default)
	{
		logger.LogDebug($"{MobileLockOneCardholders_GetList}({cardholderID})");
		return _PrepareCommand(
			MobileLockOneCardholders_GetListCmd,
			c =>
			{
				IList<MobileLockOneCardholder>? result = null;

				// The parameter is bound even when cardholderID is null, which is also its
				// default.
				c.WithSqlParam("CardholderID", DbType.Int32, cardholderID);

				// result is only set if the handler runs. If it never runs, the fallback on the
				// return line yields an empty list.
				c.ExecuteStoredProc(h =>
					{
						result = h.ReadToList<MobileLockOneCardholder>();
					},
					CommandBehavior.SingleResult);

				// The null-conditional keeps the log call from throwing when no list was read.
				logger.LogDebug($"{MobileLockOneCardholders_GetList} {result?.ToJson()}");
				// Callers always receive a list and never null.
				return result ?? new List<MobileLockOneCardholder>();
			});
	}
	public async Task<IList<MobileLockOneCardholder>> MobileLockOneCardholders_GetListAsync(
		  int? cardholderID = default,
		  CancellationToken ct = new CancellationToken())
	{
		logger.LogDebug($"{MobileLockOneCardholders_GetListAsync}({cardholderID})");
		return await _PrepareCommandAsync(
			MobileLockOneCardholders_GetListCmd,
			async c =>
			{
				IList<MobileLockOneCardholder>? result = null;

				c.WithSqlParam("CardholderID", DbType.Int32, cardholderID);

				// The read runs through the same handler as the sync version, with the token
				// passed to the stored-procedure call.
				await c.ExecuteStoredProcAsync(h =>
					{
						result = h.ReadToList<MobileLockOneCardholder>();
					},
					CommandBehavior.SingleResult,ct);

				logger.LogDebug($"{MobileLockOneCardholders_GetListAsync} {result?.ToJson()}");
				return result ?? new List<MobileLockOneCardholder>();
			},
			ct: ct);
	}
	#endregion

	#region MobileLockOneCardholders_Update
	public void MobileLockOneCardholders_Update(
		  int cardholderID,
		  string login,
		  string username,
		  string password,
		  bool? remoteUnlock = default)
	{
		// The password is written as *** so it never reaches the log, while the other arguments
		// are logged as given.
		logger.LogDebug($"{MobileLockOneCardholders_Update}({cardholderID}, {login}, {username}, ***, {remoteUnlock})");
		_PrepareCommand(
			MobileLockOneCardholders_UpdateCmd,
			c =>
			{
				c.WithSqlParam("CardholderID", DbType.Int32, cardholderID);
				c.WithSqlParam("Login", DbType.String, login);
				c.WithSqlParam("Username", DbType.String, username);
				c.WithSqlParam("Password", DbType.String, password);
				// A null remoteUnlock is bound as a null parameter.
				c.WithSqlParam("RemoteUnlock", DbType.Boolean, remoteUnlock);

				// The affected-row count is discarded, so a call that matches no cardholder still
				// completes without error.
				c.ExecuteNonQuery();
				logger.LogDebug($"{MobileLockOneCardholders_Update} => void");
			});
	}
	public async Task MobileLockOneCardholders_UpdateAsync(
		  int cardholderID,
		  string login,
		  string username,
		  string password,
		  bool? remoteUnlock = default,
		  CancellationToken ct = new CancellationToken())
	{
		logger.LogDebug($"{MobileLockOneCardholders_UpdateAsync}({cardholderID}, {login}, {username}, ***, {remoteUnlock})");
		await _PrepareCommandAsync(
			MobileLockOneCardholders_UpdateCmd,
			async c =>
			{
				c.WithSqlParam("CardholderID", DbType.Int32, cardholderID);
				c.WithSqlParam("Login", DbType.String, login);
				c.WithSqlParam("Username", DbType.String, username);
				c.WithSqlParam("Password", DbType.String, password);
				c.WithSqlParam("RemoteUnlock", DbType.Boolean, remoteUnlock);

				// The async update binds the same five parameters in the same order as the sync
				// version.
				await c.ExecuteNonQueryAsync(ct);
				logger.LogDebug($"{MobileLockOneCardholders_UpdateAsync} => void");
			},
			ct: ct);
	}
	#endregion

	#region MobileLockOneCardMap_Delete
	public void MobileLockOneCardMap_Delete(
		  int lockID,
		  int? lockCardID = default)
	{
		logger.LogDebug($"{MobileLockOneCardMap_Delete}({lockID}, {lockCardID})");
		_PrepareCommand(
			MobileLockOneCardMap_DeleteCmd,
			c =>
			{
				c.WithSqlParam("LockID", DbType.Int32, lockID);
				// lockCardID is optional and is bound as null when it is omitted.
				c.WithSqlParam("LockCardID", DbType.Int32, lockCardID);

				// As with the update, the row count is not checked.
				c.ExecuteNonQuery();
				logger.LogDebug($"{MobileLockOneCardMap_Delete} => void");
			});
	}
	public async Task MobileLockOneCardMap_DeleteAsync(
		  int lockID,
		  int? lockCardID = default,
		  CancellationToken ct = new CancellationToken())
	{
		logger.LogDebug($"{MobileLockOneCardMap_DeleteAsync}({lockID}, {lockCardID})");
		await _PrepareCommandAsync(
			MobileLockOneCardMap_DeleteCmd,
			async c =>
			{
				c.WithSqlParam("LockID", DbType.Int32, lockID);
				c.WithSqlParam("LockCardID", DbType.Int32, lockCardID);

				await c.ExecuteNonQueryAsync(ct);
				logger.LogDebug($"{MobileLockOneCardMap_DeleteAsync} => void");
			},
			ct: ct);
	}
	#endregion

	#region MobileLockOneCardMap_GetList
	public IList<MobileLockOneCardMapItem> MobileLockOneCardMap_GetList(
		  int lockID)
	{
		logger.LogDebug($"{MobileLockOneCardMap_GetList}({lockID})");
		return _PrepareCommand(
			MobileLockOneCardMap_GetListCmd,
			c =>
			{
				IList<MobileLockOneCardMapItem>? result = null;

				// Only the lock ID narrows this query. Each returned row maps to one
				// MobileLockOneCardMapItem.
				c.WithSqlParam("LockID", DbType.Int32, lockID);

				c.ExecuteStoredProc(h =>
					{
						result = h.ReadToList<MobileLockOneCardMapItem>();
					},
					CommandBehavior.SingleResult);

				logger.LogDebug($"{MobileLockOneCardMap_GetList} => {result?.ToJson()}");
				// When the handler never assigned result, an empty list is returned instead.
				return result ?? new List<MobileLockOneCardMapItem>();
			});
	}
	public async Task<IList<MobileLockOneCardMapItem>> MobileLockOneCardMap_GetListAsync(
		  int lockID,
		  CancellationToken ct = new CancellationToken())
	{
		logger.LogDebug($"{MobileLockOneCardMap_GetListAsync}({lockID})");
		return await _PrepareCommandAsync(
			MobileLockOneCardMap_GetListCmd,
			async c =>
			{
				IList<MobileLockOneCardMapItem>? result = null;

				c.WithSqlParam("LockID", DbType.Int32, lockID);

				await c.ExecuteStoredProcAsync(h =>
					{
						result = h.ReadToList<MobileLockOneCardMapItem>();
					},
					CommandBehavior.SingleResult,ct);

				logger.LogDebug($"{MobileLockOneCardMap_GetListAsync} => {result?.ToJson()}");
				// This mirrors the sync fallback, so the awaited result is never null.
				return result ?? new List<MobileLockOneCardMapItem>();
			},
			ct: ct);
	}
	#endregion
}
