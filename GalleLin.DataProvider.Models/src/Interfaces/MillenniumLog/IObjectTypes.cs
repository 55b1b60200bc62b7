/*
 * Declares listing of object type rows, optionally narrowed to one Common.ObjectType ID, in
 * blocking and awaitable forms, plus an unfiltered awaitable list.
 */
using System.Collections.Generic;
using GalleLin.DataProvider.Models.MillenniumLog;
using GalleLin.Common;
using System.Threading.Tasks;
using System.Threading;

namespace GalleLin.DataProvider.Interfaces.MillenniumLog
{
    public interface IObjectTypes
    {
        /// <summary>
        /// Common.ObjectType and this namespace's ObjectType row class share a simple name, so both
        /// are written with a namespace prefix.
        /// </summary>
        IList<Models.MillenniumLog.ObjectType> ObjectTypes_GetList(Common.ObjectType? ID = null);

        Task<IList<Models.MillenniumLog.ObjectType>> ObjectTypes_GetListAsync(Common.ObjectType? ID = null, CancellationToken ct = default(CancellationToken));

        /// <summary>
        /// The variant of this member that MillenniumLogContext.ExplicitInterfaces.cs implements explicitly.
        /// </summary>
        Task<IList<Models.MillenniumLog.ObjectType>> GetList();
    }
}
