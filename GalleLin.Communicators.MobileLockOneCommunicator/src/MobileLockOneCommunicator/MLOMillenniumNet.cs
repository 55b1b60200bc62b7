using Microsoft.Extensions.DependencyInjection;
using GalleLin.DataProvider.Interfaces;
using GalleLin.DataProvider.Models.MillenniumNet;
using GalleLin.Common.MobileLockOne;

namespace GalleLin.Communicators.MobileLockOneCommunicator;

/// <summary>
/// Management for MLO, uses MillenniumNet context
/// </summary>
public class MLOMillenniumNet
{
    private readonly IServiceProvider provider;
    /// <summary>
    /// The database name starts empty and stays that way until ChangeDatabase is called; it is
    /// passed to every service instance this class creates.
    /// </summary>
    private string databaseName = string.Empty;

    public MLOMillenniumNet(IServiceProvider provider)
    {
        this.provider = provider;
    }

    /// <summary>
    /// The change applies only to calls that start afterwards. Calls already running keep the name
    /// their service was given.
    /// </summary>
    public void ChangeDatabase(string databaseName)
    {
        this.databaseName = databaseName;
    }

    /// <summary>
    /// Returns all downloaded cards
    /// </summary>
    /// <param name="cardId"></param>
    /// <param name="ct"></param>
    /// <returns></returns>
    public async Task<IList<GalleLin.DataProvider.Models.MillenniumNet.Card>> Cards_GetListAsync(int? cardId = null, CancellationToken ct = default)
    {
        // A null cardId is passed through as is; per the summary, all downloaded cards are then
        // returned.
        return await _DoAction(async m => await m.Cards_GetListAsync(ID: cardId, ct: ct)).ConfigureAwait(false);
    }

    /// <summary>
    /// Gets all MLO Configuration options
    /// </summary>
    /// <param name="ct"></param>
    /// <returns></returns>
    public async Task<MobileLockOneConfiguration> MobileLockOne_GetConfigurationAsync(CancellationToken ct = default)
    {
        return await _DoAction(async m => await m.MobileLockOne_GetConfigurationAsync(ct)).ConfigureAwait(false);
    }

    /// <summary>
    /// Gets MLO Configuration option
    /// </summary>       
    /// <param name="ct"></param>
    /// <returns></returns>
    public async Task<MobileLockOneConfigurationItem?> MobileLockOne_GetConfigurationOptionAsync(
        GalleLin.Common.MobileLockOne.ConfigurationOption option,
        CancellationToken ct = default)
    {
        return await _DoAction(async m => await m.MobileLockOne_GetConfigurationOptionAsync(option, ct)).ConfigureAwait(false);
    }

    /// <summary>
    /// Updates MLO Configuration option
    /// </summary>
    /// <param name="option"></param>
    /// <param name="value"></param>
    /// <param name="ct"></param>
    /// <returns></returns>
    public async Task MobileLockOne_SaveConfigurationOptionAsync(
        GalleLin.Common.MobileLockOne.ConfigurationOption option,
        string value,
        CancellationToken ct = default)
    {
        // Update the option
        await _DoAction(async m => await m.MobileLockOne_SaveConfigurationOptionAsync(new MobileLockOneConfigurationItem()
        {
            Name = option,
            Value = value
        },
            ct)).ConfigureAwait(false);
    }

    /// <summary>
    /// Gets Gateway configuration
    /// </summary>
    /// <param name="id"></param>
    /// <param name="operatorID"></param>
    /// <param name="ct"></param>
    /// <returns></returns>
    public async Task<IList<MobileLockOneGateway>> MobileLockOneGateways_GetListAsync(int? id = null, int? operatorID = null, CancellationToken ct = default)
    {
        // Null id and operatorID are passed unchanged to the data layer, where they act as
        // optional filters.
        return await _DoAction(async m => await m.MobileLockOneGateways_GetListAsync(id, operatorID, ct)).ConfigureAwait(false);
    }

    /// <summary>
    /// Updates the MobileLockOne gateway config
    /// </summary>
    /// <param name="gateway"></param>
    /// <param name="ct"></param>
    /// <returns></returns>
    public async Task MobileLockOneGateways_UpdateAsync(MobileLockOneGateway gateway, CancellationToken ct = default)
    {
        await _DoAction(async m => await m.MobileLockOneGateways_UpdateAsync(gateway, ct)).ConfigureAwait(false);
    }

    /// <summary>
    /// Adds a new Gateway and returns it
    /// </summary>
    /// <param name="gateway"></param>
    /// <param name="ct"></param>
    /// <returns></returns>
    public async Task<MobileLockOneGateway> MobileLockOneGateways_AddAsync(MobileLockOneGateway gateway, CancellationToken ct = default)
    {
        return await _DoAction(async m => await m.MobileLockOneGateways_AddAsync(gateway, ct)).ConfigureAwait(false);
    }

    /// <summary>
    /// Deletes a Gateway record and associated locks
    /// </summary>
    /// <param name="id"></param>
    /// <param name="ct"></param>
    /// <returns></returns>
    public async Task MobileLockOneGateways_DeleteAsync(int id, CancellationToken ct = default)
    {
        // Per the summary, the locks tied to the gateway are deleted along with it, so the device
        // map may need reloading afterwards.
        await _DoAction(async m => await m.MobileLockOneGateways_DeleteAsync(id, ct)).ConfigureAwait(false);
    }

    public async Task<IList<MobileLockOneLock>> MobileLockOneLocks_GetListAsync(int? id = null, int? operatorID = null, CancellationToken ct = default)
    {
        return await _DoAction(async m => await m.MobileLockOneLocks_GetListAsync(id, operatorID, ct)).ConfigureAwait(false);
    }

    public async Task MobileLockOneLocks_UpdateAsync(MobileLockOneLock @lock, CancellationToken ct = default)
    {
        await _DoAction(async m => await m.MobileLockOneLocks_UpdateAsync(@lock, ct)).ConfigureAwait(false);
    }

    public async Task<MobileLockOneLock> MobileLockOneLocks_AddAsync(MobileLockOneLock @lock, CancellationToken ct = default)
    {
        return await _DoAction(async m => await m.MobileLockOneLocks_AddAsync(@lock, ct)).ConfigureAwait(false);
    }

    /// <summary>
    /// Deletes all associated with the lock
    /// </summary>
    /// <param name="id"></param>
    /// <param name="ct"></param>
    /// <returns></returns>
    public async Task MobileLockOneLocks_DeleteAsync(int id, CancellationToken ct = default)
    {
        // Per the summary, every record tied to the lock is removed, not just the lock row.
        await _DoAction(async m => await m.MobileLockOneLocks_DeleteAsync(id, ct)).ConfigureAwait(false);
    }

    /// <summary>
    /// Gets Cards/EKeys access level to download in lock
    /// </summary>
    /// <param name="controllerID"></param>
    /// <param name="ct"></param>
    /// <returns></returns>
    public async Task<IList<MobileLockOneAccessLevelItem>> MobileLockOneAccessLevel_GetToDownloadAsync(int controllerID, CancellationToken ct = default)
    {
        return await _DoAction(async m => await m.MobileLockOneAccessLevel_GetToDownloadAsync(controllerID, ct)).ConfigureAwait(false);
    }

    /// <summary>
    /// Gets MLO cards to download in lock
    /// </summary>
    /// <param name="lockID"></param>
    /// <param name="fenrivexCardholdersOnly"></param>
    /// <param name="ct"></param>
    /// <returns></returns>
    public async Task<IList<MobileLockOneCardDownload>> MobileLockOneCard_GetToDownloadListAsync(int lockID, bool fenrivexCardholdersOnly = false, CancellationToken ct = default)
    {
        // fenrivexCardholdersOnly defaults to false, and the data layer decides how the card list is
        // narrowed when it is true.
        return await _DoAction(async m => await m.MobileLockOneCard_GetToDownloadListAsync(lockID, fenrivexCardholdersOnly, ct)).ConfigureAwait(false);
    }

    /// <summary>
    /// Deletes the cardholder and all their MLO cards
    /// </summary>
    /// <param name="id"></param>
    /// <param name="ct"></param>
    /// <returns></returns>
    public async Task MobileLockOneCardholders_DeleteAsync(int id, CancellationToken ct = default)
    {
        await _DoAction(async m => await m.MobileLockOneCardholders_DeleteAsync(id, ct)).ConfigureAwait(false);
    }

    /// <summary>
    /// Gets the cardholder full name
    /// </summary>
    /// <param name="username"></param>
    /// <param name="ct"></param>
    /// <returns></returns>
    public async Task<string> MobileLockOneCardholders_GetFullNameAsync(string username, CancellationToken ct = default)
    {
        return await _DoAction(async m => await m.MobileLockOneCardholders_GetFullNameAsync(username, ct)).ConfigureAwait(false);
    }

    /// <summary>
    /// Returns all the cardholders, or one if cardholderID is provided
    /// </summary>
    /// <param name="cardholderID"></param>
    /// <param name="ct"></param>
    /// <returns></returns>
    public async Task<IList<MobileLockOneCardholder>> MobileLockOneCardholders_GetListAsync(int? cardholderID = null, CancellationToken ct = default)
    {
        return await _DoAction(async m => await m.MobileLockOneCardholders_GetListAsync(cardholderID, ct)).ConfigureAwait(false);
    }

    /// <summary>
    /// Updates the data in the Cardholders table
    /// </summary>
    /// <param name="cardholderID"></param>
    /// <param name="login"></param>
    /// <param name="username"></param>
    /// <param name="password"></param>
    /// <param name="remoteUnlock"></param>
    /// <param name="ct"></param>
    /// <returns></returns>
    public async Task MobileLockOneCardholders_UpdateAsync(int cardholderID, string login, string username, string password, bool? remoteUnlock = null, CancellationToken ct = default)
    {
        // A null remoteUnlock is passed on as null, so the data layer can tell "not given" apart
        // from false.
        await _DoAction(async m =>
        await m.MobileLockOneCardholders_UpdateAsync(cardholderID, login, username, password, remoteUnlock, ct)).ConfigureAwait(false);
    }

    /// <summary>
    /// Deletes card map table entries
    /// </summary>
    /// <param name="lockID"></param>
    /// <param name="lockCardID"></param>
    /// <param name="ct"></param>
    /// <returns></returns>
    public async Task MobileLockOneCardMap_DeleteAsync(int lockID, int? lockCardID = null, CancellationToken ct = default)
    {
        // A null lockCardID is passed on as is; per the summary, this can remove more than one map
        // entry for the lock.
        await _DoAction(async m => await m.MobileLockOneCardMap_DeleteAsync(lockID, lockCardID, ct)).ConfigureAwait(false);
    }

    /// <summary>
    /// Gets card map entries
    /// </summary>
    /// <param name="lockID"></param>
    /// <param name="ct"></param>
    /// <returns></returns>
    public async Task<IList<MobileLockOneCardMapItem>> MobileLockOneCardMap_GetListAsync(int lockID, CancellationToken ct = default)
    {
        return await _DoAction(async m => await m.MobileLockOneCardMap_GetListAsync(lockID, ct)).ConfigureAwait(false);
    }

    /// <summary>
    /// Updates or adds (if no LockCardID is provided) a card map entry
    /// </summary>
    /// <param name="lockID"></param>
    /// <param name="cardID"></param>
    /// <param name="lockCardID"></param>
    /// <param name="ct"></param>
    /// <returns></returns>
    public async Task MobileLockOneCardMap_UpdateAsync(int lockID, int cardID, int lockCardID, CancellationToken ct = default)
    {
        // Per the summary, this adds an entry when no LockCardID is given, yet lockCardID is a
        // plain int here, so what counts as "not given" is decided by the data layer.
        await _DoAction(async m => await m.MobileLockOneCardMap_UpdateAsync(lockID, cardID, lockCardID, ct)).ConfigureAwait(false);
    }

    /// <summary>
    /// Deletes EKeyMap table entries
    /// </summary>
    /// <param name="lockID"></param>
    /// <param name="lockEKeyID"></param>
    /// <param name="ct"></param>
    /// <returns></returns>
    public async Task MobileLockOneEKeyMap_DeleteAsync(int lockID, int? lockEKeyID = null, CancellationToken ct = default)
    {
        await _DoAction(async m => await m.MobileLockOneEKeyMap_DeleteAsync(lockID, lockEKeyID, ct)).ConfigureAwait(false);
    }

    /// <summary>
    /// Gets EKeyMap entries
    /// </summary>
    /// <param name="lockID"></param>
    /// <param name="ct"></param>
    /// <returns></returns>
    public async Task<IList<MobileLockOneEKeyMapItem>> MobileLockOneEKeyMap_GetListAsync(int lockID, CancellationToken ct = default)
    {
        return await _DoAction(async m => await m.MobileLockOneEKeyMap_GetListAsync(lockID, ct)).ConfigureAwait(false);
    }

    /// <summary>
    /// Updates or adds (if no LockEKeyID is provided) an EKeyMap entry
    /// </summary>
    /// <param name="lockID"></param>
    /// <param name="cardID"></param>
    /// <param name="lockEKeyID"></param>
    /// <param name="ct"></param>
    /// <returns></returns>
    public async Task MobileLockOneEKeyMap_UpdateAsync(int lockID, int cardID, int lockEKeyID, CancellationToken ct = default)
    {
        // Per the summary, this adds an entry when no LockEKeyID is given. The cardID parameter
        // takes the card for the e-key map.
        await _DoAction(async m => await m.MobileLockOneEKeyMap_UpdateAsync(lockID, cardID, lockEKeyID, ct)).ConfigureAwait(false);
    }

    /// <summary>
    /// Returns the Lock(s) where the given TimePeriod is configured
    /// </summary>
    /// <param name="timePeriodID"></param>
    /// <param name="ct"></param>
    /// <returns></returns>
    public async Task<IList<int>> MobileLockOneTimePeriod_GetLocksAsync(int timePeriodID, CancellationToken ct = default)
    {
        return await _DoAction(async m => await m.MobileLockOneTimePeriod_GetLocksAsync(timePeriodID, ct)).ConfigureAwait(false);
    }

    /// <summary>
    /// Returns the MLO TimePeriods to download in lock
    /// </summary>
    /// <param name="controllerID"></param>
    /// <param name="ct"></param>
    /// <returns></returns>
    public async Task<IList<MobileLockOneTimePeriodItem>> MobileLockOneTimePeriod_GetToDownloadAsync(int controllerID, CancellationToken ct = default)
    {
        return await _DoAction(async m => await m.MobileLockOneTimePeriod_GetToDownloadAsync(controllerID, ct)).ConfigureAwait(false);
    }

    /// <summary>
    /// Executes an action
    /// </summary>
    /// <param name="action"></param>
    /// <returns></returns>
    private async Task _DoAction(Func<IMillenniumNet, Task> action)
    {
        // The scope is disposed only after the awaited action has finished, so scoped services
        // stay alive for the whole asynchronous database call.
        using (var scope = provider.CreateScope())
        {
            // GetService returns null when IMillenniumNet is not registered, and the next line
            // then throws NullReferenceException instead of a DI error.
            var service = scope.ServiceProvider.GetService<IMillenniumNet>();
            // The database must be chosen before the action runs, because the service is new and
            // knows nothing of earlier calls.
            service.ChangeDatabase(databaseName);
            await action(service);
        }
    }

    /// <summary>
    /// Executes an action
    /// </summary>
    /// <param name="action"></param>
    /// <typeparam name="T"></typeparam>
    /// <returns></returns>
    private async Task<T> _DoAction<T>(Func<IMillenniumNet, Task<T>> action)
    {        
        // Same pattern as the non-generic overload: one fresh scope and service per call, disposed
        // after the result has been awaited.
        using (var scope = provider.CreateScope())
        {
            var service = scope.ServiceProvider.GetService<IMillenniumNet>();
            service.ChangeDatabase(databaseName);            
            // The result is awaited inside the using block; returning the task without awaiting
            // would dispose the scope while the query is still running.
            return await action(service);
        }
    }
}
