/*
 * Runs reporting stored procedures and shapes their rows into lists. Each report method builds a
 * command through the EF extension helpers, runs it inside ExecutionExceptionHelper, logs the rows
 * as JSON and returns an empty list in place of null. Failures are rethrown as whatever
 * ParseException builds from the command and exception, and the command is disposed in finally
 * either way. _GroupVisitors merges visitor rows that share an ID and card number.
 */
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using GalleLin.Common;
using GalleLin.Common.Enumerations.Assa;
using GalleLin.Common.Exceptions;
using static GalleLin.Common.Helpers;
using GalleLin.Common.Interfaces;
using GalleLin.DataProvider.Extensions;
using GalleLin.DataProvider.Interfaces;
using GalleLin.DataProvider.Models.MillenniumNet.Reports;

namespace GalleLin.DataProvider;

/// <summary>
/// Represents a wrapper for the Gallelin and Customer database Model.
/// </summary>
public partial class MillenniumNetContext
{
	/// <summary>
	/// Groups rows by ID and encoded card number. A group with no access level value yields one
	/// visitor from its first row with an empty AccessLevelName. Otherwise it yields one visitor
	/// per access level name that has a value, joining the values. For example, rows (A, "X"), (A,
	/// "Y") and (B, "") for one card give a single A visitor with "X, Y", and B is dropped.
	/// </summary>
	private IList<ReportVisitor> _GroupVisitors(IList<ReportVisitor> visitors)
	{
		var result = visitors
			.GroupBy(p => new { p.ID, p.EncodedCardNumber })
			.SelectMany(x =>
			{
				if (x.All(c => string.IsNullOrEmpty(c.AccessLevelValue)))
					return new ReportVisitor[] { new ReportVisitor(x.FirstOrDefault()) { AccessLevelName = string.Empty } };

				return x.GroupBy(p => p.AccessLevelName)
					.Where(p => p.Any(c => !string.IsNullOrEmpty(c.AccessLevelValue)))
					.Select(p => new ReportVisitor(p.FirstOrDefault()) { AccessLevelValue = string.Join(", ", p.Where(c => !string.IsNullOrEmpty(c.AccessLevelValue)).Select(c => c.AccessLevelValue)) });
			})
			.OrderBy(p => p.LastName)
			.ThenBy(p => p.FirstName)
			.ToList();
		return result;
	}
	public IList<CardholdersAccess> rpt_CardholdersAccess(int[] ids = null, CardholderType? cardhodlerType = null, [WhenLoggedAsAdminAffectedTenants()] int? OperatorID = null)
	{
		// Declared outside try so catch can hand it to ParseException and finally can dispose it.
		// It stays null if loading the procedure fails.
		IUltraDbCommand command = null;
		try
		{
			IList<CardholdersAccess> result = ExecutionExceptionHelper.ExecuteCode(this, delegate
			{
				command = Database.LoadStoredProc("rpt_CardholdersAccess")
							.WithSqlParam("OperatorID", DbType.Int32, OperatorID);
				IList<CardholdersAccess> ka = null;
				// The callback alone sets ka, so if it never runs, the method returns the empty
				// list instead.
				command.ExecuteStoredProc(delegate (EFExtensions.SprocResults h)
				{
					ka = h.ReadToList<CardholdersAccess>();
				});
				logger.LogDebug($"rpt_CardholdersAccess @OperatorID={OperatorID}{Environment.NewLine}{ka?.ToJson()}");
				return ka ?? new List<CardholdersAccess>();
			});

			return result;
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

	public async Task<IList<CardholdersAccess>> rpt_CardholdersAccessAsync(int[] ids = null, CardholderType? cardhodlerType = null, [WhenLoggedAsAdminAffectedTenants()] int? OperatorID = null, CancellationToken ct = default)
	{
		// Same flow as the synchronous method, with async reading and disposal.
		IUltraDbCommand command = null;
		try
		{
			return await ExecutionExceptionHelper.ExecuteCodeAsync(this, async delegate
			{
				command = Database.LoadStoredProc("rpt_CardholdersAccess")
							.WithSqlParam("OperatorID", DbType.Int32, OperatorID);
				IList<CardholdersAccess> result = null;
				await command.ExecuteStoredProcAsync(async delegate (EFExtensions.SprocResults h)
				{
					result = await h.ReadToListAsync<CardholdersAccess>();
				}).ConfigureAwait(false);
				logger.LogDebug($"rpt_CardholdersAccess @OperatorID={OperatorID}{Environment.NewLine}{result?.ToJson()}");
				return result ?? new List<CardholdersAccess>();
			}, ct).ConfigureAwait(false);
		}
		catch (Exception ex)
		{
			throw ExecutionExceptionHelper.ParseException(command, ex, logger);
		}
		finally
		{
			// Disposal is awaited only when a command was created.
			if (command != null)
				await command.DisposeAsync().ConfigureAwait(false);
		}
	}


	/// <summary>
	/// Run stored procedure rpt_CardsWithOverlappedAccessLevels
	/// </summary>
	public IList<CardsWithOverlappedAccessLevel> rpt_CardsWithOverlappedAccessLevels([WhenLoggedAsAdminAffectedTenants] int? OperatorID = null, int? tenantID = null, int? controllerID = null, int? doorID = null, int? cardholderID = null)
	{
		IList<CardsWithOverlappedAccessLevel> result = null;
		IUltraDbCommand command = null;

		try
		{
			return ExecutionExceptionHelper.ExecuteCode(this, () =>
			{
				if (command is null)
					command = this.LoadStoredProc("rpt_CardsWithOverlappedAccessLevels")
						.WithSqlParam("OperatorID", DbType.Int32, OperatorID);
				// Both null and -1 mean no filter, and the parameter is then not added to the
				// command.
				if (tenantID != null && tenantID != -1)
					command.WithSqlParam("TenantID", DbType.Int32, tenantID.Value);
				if (controllerID != null && controllerID != -1)
					command.WithSqlParam("SiteID", DbType.Int32, controllerID.Value);
				if (doorID != null && doorID != -1)
					command.WithSqlParam("DoorID", DbType.Int32, doorID.Value);
				if (cardholderID != null && cardholderID != -1)
					command.WithSqlParam("CardholderID", DbType.Int32, cardholderID.Value);
				// Runs with SingleResult, so only the first result set is read into the list.
				command.ExecuteStoredProc((handler) =>
				{
					result = handler.ReadToList<CardsWithOverlappedAccessLevel>();
				}, CommandBehavior.SingleResult);
				logger.LogDebug($"rpt_CardsWithOverlappedAccessLevels @OperatorID={OperatorID}{Environment.NewLine}{result?.ToJson()}");
				return result ?? new List<CardsWithOverlappedAccessLevel>();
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
}
