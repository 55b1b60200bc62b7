/*
 * Runs a polling loop that Start launches and Stop ends through one shared cancellation token
 * source. Each round reads the configuration. Process then pulls a capped batch of RMS rows into
 * memory and opens the customer database chosen at Start through a scoped IMillenniumNet. It loads
 * the building map once and reconciles each row in its own transaction. A failing row is logged
 * and the batch goes on; a failing round is logged and retried a minute later.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Npgsql;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.DataProvider.Interfaces;
using GalleLin.DataProvider.Models.MillenniumNet;
using GalleLin.ExTasks.GalneTo.Interfaces;
using GalleLin.ExTasks.GalneTo.Models;
using GalleLin.ServerCommon;
using GalleLin.ServerCommon.Interfaces;

namespace GalleLin.ExTasks.GalneTo.Services;

/// <summary>
/// RMS integration: every MinutsBetweenCheck minutes re-reads the .config, runs SelectQuery on
/// SqlConnectionString and turns each row into cardholder changes in the customer database: the
/// cardholder (by EmployeeID), its cards 1-3 (card 3 only with ThirdCardAllow) and on each card the
/// building's access level from the dorm file plus the mandatory access levels.
/// The query's columns: EmployeeID, FirstName, LastName, Building, Card1, Card2, Card3 (encoded
/// card numbers; empty or 0 means no card in that slot).
/// </summary>
public class Wildcard : IExTaskModule
{
    private readonly ILoggerAdapter<Wildcard> logger;
    private readonly IServiceProvider serviceProvider;
    private readonly IConfigReader configReader;
    private readonly IBuildingSettings buildingSettings;
    private readonly ModuleConfiguration configuration;
    /// <summary>
    /// Replaced by each Start and cleared by Stop. An older loop stops when it sees its cancelled
    /// token at its next delay or token check.
    /// </summary>
    private CancellationTokenSource cancelTokenSource;
    /// <summary>
    /// Set by Start and read by each Process round to choose the customer database.
    /// </summary>
    private string DatabaseName;

    /// <summary>
    /// Cards holds Card1, Card2 and Card3 in that order, so index n - 1 belongs to card slot n.
    /// </summary>
    private record RmsRow(string EmployeeID, string FirstName, string LastName, string Building, long[] Cards);

    public Wildcard(ILoggerAdapter<Wildcard> logger, IServiceProvider serviceProvider, IConfigReader configReader,
        IBuildingSettings buildingSettings, ModuleConfiguration configuration)
    {
        this.logger = logger;
        this.serviceProvider = serviceProvider;
        this.configReader = configReader;
        this.buildingSettings = buildingSettings;
        this.configuration = configuration;
    }

    public Task<string> ExecuteExTaskCommand(ExTaskCommand command) => Task.FromResult(string.Empty);

    public Task ProcessEventMessage(HardwareEventMessage message) => Task.CompletedTask;

    public Task Start(int CustomerID, string DatabaseName, IModulesHolder ModulesHolder)
    {
        // Cancelling first keeps a repeated Start from leaving an earlier polling loop going
        // beside the new one.
        cancelTokenSource?.Cancel();
        cancelTokenSource = new CancellationTokenSource();
        this.DatabaseName = DatabaseName;
        // Runs in the background; Start returns at once.
        _ = Run(cancelTokenSource.Token);
        return Task.CompletedTask;
    }

    public Task Stop()
    {
        cancelTokenSource?.Cancel();
        cancelTokenSource = null;
        return Task.CompletedTask;
    }

    private async Task Run(CancellationToken token)
    {
        while (!token.IsCancellationRequested)
        {
            try
            {
                // A configuration that fails to read skips this round; the check repeats later.
                if (await configReader.ReadAsync(token).ConfigureAwait(false))
                    await Process(token).ConfigureAwait(false);
                // The delay also follows a round skipped because the configuration failed to read.
                // Math.Max turns a MinutsBetweenCheck of 0 or less into 1 minute.
                await Task.Delay(TimeSpan.FromMinutes(Math.Max(1, configuration.MinutsBetweenCheck)), token).ConfigureAwait(false);
            }
            catch (OperationCanceledException)
            {
                // Cancellation from Stop or a new Start, raised by a read or by the delay, ends
                // the loop without logging.
                return;
            }
            catch (Exception ex)
            {
                logger.LogError(ex, Helpers.GetFullName(this, nameof(Run)));
                // Other errors wait a fixed minute before the next round, whatever
                // MinutsBetweenCheck says.
                await Task.Delay(TimeSpan.FromMinutes(1), token).ConfigureAwait(false);
            }
        }
    }

    internal async Task Process(CancellationToken token)
    {
        // The RMS rows are read and their connection closed before the customer database is
        // opened, so the two are never open at once.
        var rows = await ReadRms(token).ConfigureAwait(false);
        // The scope, and the IMillenniumNet it yields, last only for this round.
        using var scope = serviceProvider.CreateScope();
        var millenniumNet = scope.ServiceProvider.GetRequiredService<IMillenniumNet>();
        millenniumNet.ChangeDatabase(DatabaseName);
        await millenniumNet.OpenAsync().ConfigureAwait(false);
        // Maps each building name to its access level; loaded once per round and shared by every
        // row.
        var buildings = await buildingSettings.GetBuildingAccessLevel(millenniumNet, token).ConfigureAwait(false);
        foreach (var row in rows)
        {
            try
            {
                await ProcessCardholder(millenniumNet, row, buildings, token).ConfigureAwait(false);
            }
            catch (Exception ex) when (ex is not OperationCanceledException)
            {
                logger.LogError(ex, $"{Helpers.GetFullName(this, nameof(Process))} EmployeeID={row.EmployeeID}");
            }
        }
    }

    private async Task<List<RmsRow>> ReadRms(CancellationToken token)
    {
        var rows = new List<RmsRow>();
        // The RMS database is reached with the same kind of server the service runs on.
        using DbConnection connection = Converter.ToEnum<SqlServerType>(serviceProvider.GetRequiredService<IConfiguration>()["Ultra:ServerType"]) == SqlServerType.MsSqlServer
            ? new SqlConnection(configuration.SqlConnectionString)
            : new NpgsqlConnection(configuration.SqlConnectionString);
        await connection.OpenAsync(token).ConfigureAwait(false);
        using var command = connection.CreateCommand();
        command.CommandText = configuration.SelectQuery;
        using var reader = await command.ExecuteReaderAsync(token).ConfigureAwait(false);
        // Count is tested before ReadAsync, so a round takes at most CardholdersToProcess rows:
        // with a cap of 100, no row is read once 100 are kept, and with 0 none is. Rows skipped
        // below do not count.
        while (rows.Count < configuration.CardholdersToProcess && await reader.ReadAsync(token).ConfigureAwait(false))
        {
            // A NULL column arrives as DBNull, whose ToString is empty, so such a row is skipped
            // like a blank ID.
            var employeeID = reader["EmployeeID"]?.ToString()?.Trim();
            if (string.IsNullOrEmpty(employeeID)) continue;
            rows.Add(new RmsRow(employeeID,
                reader["FirstName"]?.ToString()?.Trim() ?? string.Empty,
                reader["LastName"]?.ToString()?.Trim() ?? string.Empty,
                reader["Building"]?.ToString()?.Trim() ?? string.Empty,
                [Converter.ToInt64(reader["Card1"]), Converter.ToInt64(reader["Card2"]), Converter.ToInt64(reader["Card3"])]));
        }
        return rows;
    }

    private async Task ProcessCardholder(IMillenniumNet millenniumNet, RmsRow row, Dictionary<string, BuildingAccessLevel> buildings, CancellationToken token)
    {
        // An unknown building leaves building null. No building level is then added, and with
        // deletes allowed every building level on the cards is removed.
        buildings.TryGetValue(row.Building, out var building);
        // The exact comparison keeps only a cardholder with this EmployeeID; if several match, the
        // first is used.
        var cardholder = (await millenniumNet.Cardholders_GetListAsync(EmployeeID: row.EmployeeID, ct: token).ConfigureAwait(false))
            .FirstOrDefault(x => x.EmployeeID == row.EmployeeID);
        bool isNew = cardholder == null;
        // Levels every card of this cardholder should carry.
        var levels = new List<MandatoryAccessLevelID>();
        if (building != null)
            levels.Add(new MandatoryAccessLevelID { AccessLevelID = building.AccessLevelID, TenantID = building.TenantID });
        // Mandatory levels go to every new cardholder, and to existing ones only when
        // MandatoryAccessLevelOnlyForNewCardholder is false.
        if (isNew || !configuration.MandatoryAccessLevelOnlyForNewCardholder)
            levels.AddRange(buildingSettings.MandatoryAccessLevelIDTenantID ?? []);
        // FakeDate becomes null in the ExpirationTime of each level added below.
        DateTime? expiration = configuration.AccessLevelExpiration == GalleLin.Common.PublicConst.FakeDate ? null : configuration.AccessLevelExpiration;

        // All changes for this row commit together at the end. An exception skips CommitAsync, and
        // the transaction is disposed uncommitted.
        using var transaction = await millenniumNet.BeginTransactionAsync(token).ConfigureAwait(false);
        if (isNew)
        {
            // The cardholder's tenants are the distinct tenants of its levels: levels in tenants
            // 5, 5 and 7 give TenantsString "5,7" and two CardholderTenant rows.
            var tenants = levels.Select(x => x.TenantID).Distinct().ToList();
            cardholder = await millenniumNet.Cardholders_AddAsync(new Cardholder
            {
                EmployeeID = row.EmployeeID,
                FirstName = row.FirstName,
                LastName = row.LastName,
                BuildingName = row.Building,
                CardholderType = CardholderType.Cardholder,
                TenantsString = string.Join(',', tenants),
            }, token).ConfigureAwait(false);
            foreach (var tenantID in tenants)
                await millenniumNet.CardholderTenants_AddAsync(new CardholderTenant { CardholderID = cardholder.ID, TenantID = tenantID }, token).ConfigureAwait(false);
        }
        else if (cardholder.FirstName != row.FirstName || cardholder.LastName != row.LastName)
        {
            cardholder.FirstName = row.FirstName;
            cardholder.LastName = row.LastName;
            await millenniumNet.Cardholders_UpdateAsync(cardholder, token).ConfigureAwait(false);
        }

        var cards = await millenniumNet.Cards_GetListAsync(CardholderID: cardholder.ID, ct: token).ConfigureAwait(false);
        int[] formats = [configuration.Card1CardFormat, configuration.Card2CardFormat, configuration.Card3CardFormat];
        // With ThirdCardAllow off, slot 3 is treated as empty, so its card is deleted when deletes
        // are allowed.
        int cardsAllowed = configuration.ThirdCardAllow ? 3 : 2;
        for (byte n = 1; n <= 3; n++)
        {
            var card = cards.FirstOrDefault(x => x.CardNumber == n);
            long number = n <= cardsAllowed ? row.Cards[n - 1] : 0;
            // An empty slot keeps an existing card, with its levels, unless AllowDeleteRecords is
            // on.
            if (number <= 0)
            {
                if (card != null && configuration.AllowDeleteRecords)
                    await millenniumNet.Cards_DeleteAsync(ID: card.ID, ct: token).ConfigureAwait(false);
                continue;
            }
            if (card == null)
            {
                card = await millenniumNet.Cards_AddAsync(new Card
                {
                    CardholderID = cardholder.ID,
                    CardNumber = n,
                    EncodedCardNumber = number,
                    CardFormat = formats[n - 1],
                    Active = true,
                }, token).ConfigureAwait(false);
            }
            else if (card.EncodedCardNumber != number || card.CardFormat != formats[n - 1])
            {
                card.EncodedCardNumber = number;
                card.CardFormat = formats[n - 1];
                await millenniumNet.Cards_UpdateAsync(card, token).ConfigureAwait(false);
            }

            var cardLevels = await millenniumNet.CardAccessLevels_GetListAsync(CardID: card.ID, ct: token).ConfigureAwait(false);
            // A building level the cardholder no longer lives in is removed only when deletes are allowed.
            if (configuration.AllowDeleteRecords)
            {
                // A level counts as a building level when any building in the map uses its ID.
                // ToList takes a copy so cardLevels can be changed inside the loop.
                foreach (var old in cardLevels.Where(x => buildings.Values.Any(b => b.AccessLevelID == x.AccessLevelID) && x.AccessLevelID != building?.AccessLevelID).ToList())
                {
                    await millenniumNet.CardAccessLevels_DeleteAsync(old, token).ConfigureAwait(false);
                    cardLevels.Remove(old);
                }
            }
            // Name slots continue after the highest one in use. If a card's levels hold name IDs
            // up to 4, two new levels get 5 and 6; a card with no levels starts at
            // Card_AccessLevel0.
            int nameID = cardLevels.Count == 0 ? (int)CardholderField.Card_AccessLevel0 : cardLevels.Max(x => x.AccessLevelNameID) + 1;
            // A level already on the card is left as it is, with its tenant and expiration
            // unchanged; only missing levels are added.
            foreach (var level in levels.Where(l => !cardLevels.Any(x => x.AccessLevelID == l.AccessLevelID)))
            {
                await millenniumNet.CardAccessLevels_AddUpdateAsync(new CardAccessLevel
                {
                    CardID = card.ID,
                    AccessLevelID = level.AccessLevelID,
                    TenantID = level.TenantID,
                    AccessLevelNameID = nameID++,
                    ExpirationTime = expiration,
                }, token).ConfigureAwait(false);
            }
        }
        await transaction.CommitAsync(token).ConfigureAwait(false);
    }
}
