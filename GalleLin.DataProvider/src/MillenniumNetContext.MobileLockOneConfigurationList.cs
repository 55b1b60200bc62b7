/*
 * Runs one stored procedure through the context's command helpers and returns its first row as a
 * configuration object.
 */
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

	public async Task<MobileLockOneConfiguration> MobileLockOne_ConfigurationGetListAsync(CancellationToken ct = default)
	{
		// Remains null if the procedure yields no rows, so callers must handle null.
		MobileLockOneConfiguration result = null;
		var command = this.LoadStoredProc(MobileLockOne_ConfigurationGetListCmd);

		// SingleResult reads one result set; rows after the first are read but discarded.
		await command.ExecuteStoredProcAsync(async h =>
				result = (await h.ReadToListAsync<MobileLockOneConfiguration>(null).ConfigureAwait(false)).FirstOrDefault(),
			CommandBehavior.SingleResult);

		// Logged only after execution succeeds.
		logger.LogDebug($"{MobileLockOne_ConfigurationGetListCmd}");

		return result;
	}

	#endregion
}
