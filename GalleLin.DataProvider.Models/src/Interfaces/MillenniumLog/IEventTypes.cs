/*
 * Declares event type upkeep, each in blocking and awaitable forms: adding one type, listing them
 * and deleting. Two further awaitable lists are declared, one of them filtered by tenants.
 */
using System.Collections.Generic;
using GalleLin.DataProvider.Models.MillenniumLog;
using System.Threading.Tasks;
using System.Threading;
using GalleLin.Common;

namespace GalleLin.DataProvider.Interfaces.MillenniumLog
{
    public interface IEventTypes
    {
        void EventTypes_Add(EventType eventType);

        Task EventTypes_AddAsync(EventType eventType, CancellationToken ct = default(CancellationToken));

        IList<EventType> EventTypes_GetList();

        Task<IList<EventType>> EventTypes_GetListAsync(CancellationToken ct = default(CancellationToken));

        /// <summary>
        /// Like the category delete, this takes no argument and so names no single event type.
        /// </summary>
        void EventTypes_Delete();

        Task EventTypes_DeleteAsync(CancellationToken ct = default(CancellationToken));

        /// <summary>
        /// The variants of these members that MillenniumLogContext.ExplicitInterfaces.cs implements explicitly.
        /// </summary>
        Task<IList<EventType>> GetList();
        /// <summary>
        /// Tenants arrive here as a string array.
        /// </summary>
        Task<IList<EventType>> GetListByTenants(string[] tenants);
    }
}
