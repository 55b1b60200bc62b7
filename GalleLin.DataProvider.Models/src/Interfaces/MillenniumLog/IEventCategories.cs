/*
 * Declares event category upkeep, each in blocking and awaitable forms: adding one category,
 * listing them all and deleting. A separate awaitable list is also declared.
 */
using System.Collections.Generic;
using GalleLin.DataProvider.Models.MillenniumLog;
using System.Threading.Tasks;
using System.Threading;

namespace GalleLin.DataProvider.Interfaces.MillenniumLog
{
    public interface IEventCategories
    {
        /// <summary>
        /// Add returns nothing, so the caller gets no generated value back from it.
        /// </summary>
        void EventCategories_Add(EventCategory eventCategory);

        Task EventCategories_AddAsync(EventCategory eventCategory, CancellationToken ct = default(CancellationToken));

        IList<EventCategory> EventCategories_GetList();

        Task<IList<EventCategory>> EventCategories_GetListAsync(CancellationToken ct = default(CancellationToken));

        /// <summary>
        /// Delete takes no argument, so it cannot name a single category to remove.
        /// </summary>
        void EventCategories_Delete();

        Task EventCategories_DeleteAsync(CancellationToken ct = default(CancellationToken));

        /// <summary>
        /// The variant of this member that MillenniumLogContext.ExplicitInterfaces.cs implements explicitly.
        /// </summary>
        Task<IList<EventCategory>> GetList();
    }
}
