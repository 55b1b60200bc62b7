/*
 * Wraps the IMillenniumNet data layer behind plain async methods for Lanlato configuration, hubs,
 * locks, cards, time periods, operators, cardholders and holidays. Each public method passes its
 * arguments unchanged into a lambda and hands it to one of two _DoAction helpers. The helper opens
 * a new dependency-injection scope, resolves an IMillenniumNet from it and points it at the
 * database name stored on this object. It then awaits the lambda and disposes the scope. The
 * database name is the only state shared between calls, and ChangeDatabase sets it for every call
 * that starts afterwards.
 */
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using GalleLin.Common;
using GalleLin.Common.Lanlato;
using GalleLin.DataProvider.Interfaces;
using GalleLin.DataProvider.Interfaces.MillenniumNet;
using GalleLin.DataProvider.Models.MillenniumNet;

namespace GalleLin.Communicators.LanlatoCommunicator
{
    internal class LanlatoMillenniumNet
    {
        /// <summary>
        /// Root provider from which every call creates its own scope, so no IMillenniumNet instance
        /// is kept on this object between calls.
        /// </summary>
        private IServiceProvider provider;
        /// <summary>
        /// Starts as an empty string and stays that way until ChangeDatabase is called; each
        /// _DoAction reads it when it starts.
        /// </summary>
        private string databaseName = string.Empty;

        public LanlatoMillenniumNet(IServiceProvider provider)
        {
            this.provider = provider;
        }

        /// <summary>
        /// Only stores the name. It takes effect on the next wrapper call, because each call
        /// applies it to a newly resolved IMillenniumNet. Calls already in progress keep the name
        /// they read when they started.
        /// </summary>
        public void ChangeDatabase(string databaseName)
        {
            this.databaseName = databaseName;
        }

        #region ILanlatoConfiguration

        /// <summary>
        /// The cancellation token is captured by the lambda and forwarded to the data layer; this
        /// wrapper does not check it itself.
        /// </summary>
        public async Task<LanlatoConfiguration> Lanlato_GetConfigurationAsync(
            CancellationToken ct = new CancellationToken())
        {
            return await _DoAction(async m => await m.Lanlato_GetConfigurationAsync(ct));
        }

        public async Task<LanlatoConfigurationItem> Lanlato_GetConfigurationOptionAsync(ConfigurationOption option, CancellationToken ct = new CancellationToken())
        {
            return await _DoAction(async m => await m.Lanlato_GetConfigurationOptionAsync(option, ct));
        }

        public async Task Lanlato_SaveConfigurationOptionAsync(ConfigurationOption option, string value, CancellationToken ct = new CancellationToken())
        {
            // The data layer saves a whole item, so the option and its raw string value are packed
            // into one LanlatoConfigurationItem here.
            await _DoAction(async m => await m.Lanlato_SaveConfigurationOptionAsync(new LanlatoConfigurationItem()
            {
                Name = option,
                Value = value
            }, ct));
        }

        #endregion

        #region ILanlatoHubs

        public async Task<IList<LanlatoHub>> LanlatoHubs_GetListAsync(
            int? id = null,
            int? operatorID = null,
            CancellationToken ct = new CancellationToken())
        {
            return await _DoAction(async m => await m.LanlatoHubs_GetListAsync(id, operatorID, ct));
        }

        public async Task LanlatoHubs_UpdateAsync(LanlatoHub gateway,
            CancellationToken ct = new CancellationToken())
        {
            await _DoAction(async m => await m.LanlatoHubs_UpdateAsync(gateway, ct));
        }

        #endregion

        #region ILanlatoHubs

        public async Task<LanlatoHub> LanlatoHubs_AddAsync(LanlatoHub gateway,
            CancellationToken ct = new CancellationToken())
        {
            return await _DoAction(async m => await m.LanlatoHubs_AddAsync(gateway, ct));
        }

        
        public async Task LanlatoHubs_DeleteAsync(int id,
            CancellationToken ct = new CancellationToken())
        {
            await _DoAction(async m => await m.LanlatoHubs_DeleteAsync(id, ct));
        }

        #endregion


        #region ILanlatoLocks

        public async Task<IList<LanlatoLock>> LanlatoLocks_GetListAsync(
            int? id = null,
            int? operatorID = null,
            CancellationToken ct = new CancellationToken())
        {
            return await _DoAction(async m => await m.LanlatoLocks_GetListAsync(id, operatorID, ct));
        }

        
        public async Task LanlatoLocks_UpdateAsync(LanlatoLock @lock,
            CancellationToken ct = new CancellationToken())
        {
            await _DoAction(async m => await m.LanlatoLocks_UpdateAsync(@lock, ct));
        }

        public async Task<LanlatoLock> LanlatoLocks_AddAsync(LanlatoLock @lock,
            CancellationToken ct = new CancellationToken())
        {
            return await _DoAction(async m => await m.LanlatoLocks_AddAsync(@lock, ct));
        }

        public async Task LanlatoLocks_DeleteAsync(int id,
            CancellationToken ct = new CancellationToken())
        {
            await _DoAction(async m => await m.LanlatoLocks_DeleteAsync(id, ct));
        }

        #endregion

        #region ICards

        /// <summary>
        /// Filters are forwarded by position, and cardholderID, cardFormatID and id are all int?.
        /// Reordering parameters here or in IMillenniumNet would therefore swap filters silently,
        /// with no compile error.
        /// </summary>
        public async Task<IList<Card>> Cards_GetListAsync(
            int? cardholderID = null,
            int? cardFormatID = null,
            short? facilityCode = null,
            long? encodedCardNumber = null,
            int? id = null,
            CancellationToken ct = new CancellationToken())
        {
            return await _DoAction(async m => await m.Cards_GetListAsync(cardholderID, cardFormatID, facilityCode, encodedCardNumber, id, ct));
        }


        #endregion

        #region ICardFormats

        public async Task<IList<CardFormat>> CardFormats_GetListAsync(
            int? id = null,
            CancellationToken ct = new CancellationToken())
        {
            return await _DoAction(async m => await m.CardFormats_GetListAsync(id, ct));
        }
        #endregion

        #region IDCDCardFormats

        public async Task<IList<DCDCardFormat>> DCDCardFormats_GetListAsync(
            int? id = null,
            CancellationToken ct = new CancellationToken())
        {
            return await _DoAction(async m => await m.DCDCardFormats_GetListAsync(id, ct));
        }
        #endregion


        #region ICards

        public async Task<IList<int>> Cards_GetAclTimePeriodListAsync(int cardID, int lockID, DateTime lockCurrentTime, 
            CancellationToken ct = new CancellationToken())
        {
            // The lock is always queried as an access level's Lanlato door, as the client stores it, so
            // callers pass only the card and lock IDs. lockCurrentTime is forwarded unchanged so
            // schedules are evaluated at the lock's clock, not this server's.
            return await _DoAction(async m => await m.Cards_GetAclTimePeriodListAsync(cardID, lockID, ObjectType.DevLanlatoLock, HardwareType.Lanlato, AccessLevelObjectType.Door, lockCurrentTime, ct));
        }
        #endregion
        #region ITimePeriods

        public async Task<IList<GalleLin.DataProvider.Models.MillenniumNet.TimePeriod>> TimePeriods_GetListAsync(
            int? id = null,
            int? operatorID = null,
            CancellationToken ct = new CancellationToken())
        {
            return await _DoAction(async m => await m.TimePeriods_GetListAsync(id, operatorID, ct));
        }

        #endregion

        #region ITimePeriodItems

        public async Task<IList<TimePeriodItem>> TimePeriodItems_GetListAsync(
            int? timePeriodID = null,
            CancellationToken ct = new CancellationToken())
        {
            return await _DoAction(async m => await m.TimePeriodItems_GetListAsync(timePeriodID, ct));
        }

        #endregion

        #region ITimePeriodItemDays

        public async Task<IList<TimePeriodItemDay>> TimePeriodItemDays_GetListAsync(
            int? timePeriodItemID = null,
            CancellationToken ct = new CancellationToken())
        {
            return await _DoAction(async m => await m.TimePeriodItemDays_GetListAsync(timePeriodItemID, ct));
        }

        #endregion

        #region ITimePeriodItemHolidays

        public async Task<IList<TimePeriodItemHoliday>> TimePeriodItemHolidayLists_GetListAsync(
            int? timePeriodItemID = null,
            CancellationToken ct = new CancellationToken())
        {
            return await _DoAction(async m => await m.TimePeriodItemHolidayLists_GetListAsync(timePeriodItemID, ct));
        }

        #endregion

        #region ITimePeriodTenants

        /// <summary>
        /// Unlike the other list methods, timePeriodID has no default, so every caller must pass it
        /// explicitly, even if the value is null.
        /// </summary>
        public async Task<IList<TimePeriodTenant>> TimePeriodTenants_GetListAsync(
            int? timePeriodID,
            CancellationToken ct = new CancellationToken())
        {
            return await _DoAction(async m => await m.TimePeriodTenants_GetListAsync(timePeriodID, ct));
        }

        #endregion


        #region IOperators

        public async Task<IList<Operator>> Operators_GetListAsync(
            int? id = null,
            int? operatorID = null,
            CancellationToken ct = new CancellationToken())
        {
            return await _DoAction(async m => await m.Operators_GetListAsync(id, operatorID, ct));
        }

        #endregion

        #region ICardholders

        public async Task<IList<Cardholder>> Cardholders_GetListAsync(
            int? id = null,
            int? operatorID = null,
            CancellationToken ct = new CancellationToken())
        {
            // Passes int.MaxValue, the largest int, as RowsToRead, so this wrapper asks for as
            // many rows as the data layer will return. The named ct argument is needed because
            // positional arguments stop at operatorID.
            return await _DoAction(async m =>
                await m.Cardholders_GetListAsync(id, operatorID, RowsToRead: int.MaxValue, ct: ct));
        }
        #endregion

      
        #region IHolidays

        public async Task<IList<GalleLin.DataProvider.Models.MillenniumNet.Holiday>> Holidays_GetListAsync(
            int? id = null,
            int? operatorID = null,
            CancellationToken ct = new CancellationToken())
        {
            return await _DoAction(async m => await m.Holidays_GetListAsync(id, operatorID, ct));
        }

       


        #endregion

        /// <summary>
        /// Variant for operations without a result, such as updates, deletes and saves.
        /// </summary>
        async Task _DoAction(Func<IMillenniumNet, Task> action)
        {
            // The await sits inside the using block, so the scope and the services it created are
            // disposed only after the action's task completes. Returning the task without awaiting
            // it would dispose them while the action is still running.
            using (var scope = provider.CreateScope())
            {
                var millenniumNet = scope.ServiceProvider.GetService<IMillenniumNet>();
                // A scope yields a new IMillenniumNet, so the database name has to be applied on
                // every call. Without this, the instance would use whatever database it starts
                // with.
                millenniumNet.ChangeDatabase(databaseName);

                await action(millenniumNet);
            }
        }

        /// <summary>
        /// Same as the void variant, but the result is awaited before the scope is disposed. The
        /// returned objects are therefore fully read when they leave this method and outlive the
        /// scope.
        /// </summary>
        async Task<T> _DoAction<T>(Func<IMillenniumNet, Task<T>> action)
        {
            using (var scope = provider.CreateScope())
            {
                var millenniumNet = scope.ServiceProvider.GetService<IMillenniumNet>();

                millenniumNet.ChangeDatabase(databaseName);

                return await action(millenniumNet);
            }
        }
    }
}
