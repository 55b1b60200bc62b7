/*
 * Wraps stored procedures for threat-level event triggers and for threat-level lookups by card or
 * by access subject. Each method builds a command with LoadStoredProc and a chain of WithSqlParam
 * calls, runs it, and then writes a debug log line with the parameters sent and, for the lookups,
 * the rows read as JSON. The two lookups collect rows inside a callback passed to
 * ExecuteStoredProcAsync and store them in a local that is read only after the await completes.
 */
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using GalleLin.Common;
using GalleLin.DataProvider.Extensions;
using GalleLin.DataProvider.Interfaces;
using GalleLin.DataProvider.Interfaces.MillenniumNet;
using GalleLin.DataProvider.Models.MillenniumNet;
using static GalleLin.DataProvider.Extensions.EFExtensions;

namespace GalleLin.DataProvider
{
	public partial class MillenniumNetContext : IMillenniumNet
	{
		/// <summary>
		/// Links a threat level to an event. The trigger is dereferenced directly, so it must not
		/// be null here.
		/// </summary>
		public async Task ThreatLevelEventTriggers_Add(ThreatLevelEventTrigger threatLevelEventTrigger, CancellationToken ct = default)
		{
			var command = this
				.LoadStoredProc("ThreatLevelEventTriggers_Add")
				.WithSqlParam("ThreatLevelID", DbType.Byte, (byte)threatLevelEventTrigger.ThreatLevelID)
				.WithSqlParam("EventID", DbType.Int32, threatLevelEventTrigger.EventID);

			await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);

			logger.LogDebug($@"ThreatLevelEventTriggers_Add  @ThreatLevelID={(byte)threatLevelEventTrigger.ThreatLevelID} @EventID={threatLevelEventTrigger.EventID}");
		}

		/// <summary>
		/// Synchronous counterpart of the async delete below, sending the same parameters.
		/// </summary>
		public void ThreatLevelEventTriggers_Delete(ThreatLevelEventTrigger threatLevelEventTrigger)
		{
			var command = this
				.LoadStoredProc("ThreatLevelEventTriggers_Delete")
				.WithSqlParam("ThreatLevelID", DbType.Byte, threatLevelEventTrigger != null
					? (byte)threatLevelEventTrigger.ThreatLevelID : (object)null)
				.WithSqlParam("EventID", DbType.Int32, threatLevelEventTrigger?.EventID);

			command.ExecuteNonQuery();

			logger.LogDebug($@"ThreatLevelEventTriggers_Delete  @ThreatLevelID={(byte?)threatLevelEventTrigger?.ThreatLevelID} @EventID={threatLevelEventTrigger?.EventID}");
		}

		public async Task ThreatLevelEventTriggers_Delete(ThreatLevelEventTrigger threatLevelEventTrigger, CancellationToken ct = default)
		{
			var command = this
				.LoadStoredProc("ThreatLevelEventTriggers_Delete")
				.WithSqlParam("ThreatLevelID", DbType.Byte, threatLevelEventTrigger != null
					? (byte)threatLevelEventTrigger.ThreatLevelID
					: (object)null)
				.WithSqlParam("EventID", DbType.Int32, threatLevelEventTrigger?.EventID);

			await command.ExecuteNonQueryAsync(ct).ConfigureAwait(false);

			logger.LogDebug($@"ThreatLevelEventTriggers_Delete  @ThreatLevelID={threatLevelEventTrigger?.ThreatLevelID} @EventID={threatLevelEventTrigger?.EventID}");
		}

		public async Task<ThreatLevelCheckCard> ThreatLevels_CheckCard(long? EncodedCardNumber, short? FacilityCode, CancellationToken ct = default)
		{
			var command = this
				.LoadStoredProc("ThreatLevels_CheckCard")
				.WithSqlParam("EncodedCardNumber", DbType.Int64, EncodedCardNumber)
				.WithSqlParam("FacilityCode", DbType.Int16, FacilityCode);

			// Stays null if the callback never assigns it.
			IList<ThreatLevelCheckCard> result = null;
			await command.ExecuteStoredProcAsync(
				async (handler) =>
				{
					// int.MaxValue lets the reader take every returned row. The SingleRow behavior
					// passed below is what asks the provider for one.
					var results = await handler.ReadToListAsync<ThreatLevelCheckCard>(RowsToRead: int.MaxValue, ct: ct)
						.ConfigureAwait(false);
					result = results;
				}, System.Data.CommandBehavior.SingleRow, ct)
				.ConfigureAwait(false);

			logger.LogDebug($@"ThreatLevels_CheckCard @EncodedCardNumber={EncodedCardNumber}, @FacilityCode={FacilityCode}{Environment.NewLine}{result?.ToJson()}");

			// Only an exact single row is returned. Zero rows or more than one both yield null, so
			// a caller cannot tell no match from several.
			return result?.Count == 1 ? result[0] : null;
		}

		public async Task<IList<ThreatLevelCurrent>> ThreatLevels_AccessSubjectCurrentThreatLevel(IList<int> subject, CancellationToken ct = default)
		{
			var command = this
				.LoadStoredProc("ThreatLevels_AccessSubjectCurrentThreatLevel")
				.WithSqlParam("Subject", DbType.String, subject != null ? String.Join(",", subject) : null);

			IList<ThreatLevelCurrent> result = null;
			await command.ExecuteStoredProcAsync(
					async (handler) =>
					{
						var results = await handler.ReadToListAsync<ThreatLevelCurrent>(RowsToRead: int.MaxValue, ct: ct)
							.ConfigureAwait(false);
						result = results;
					}, System.Data.CommandBehavior.Default, ct)
				.ConfigureAwait(false);

			logger.LogDebug($@"ThreatLevels_AccessSubjectCurrentThreatLevel  {new StringBuilder()}  @Subject={result.ToJson()}");

			return result;
		}
	}
}
