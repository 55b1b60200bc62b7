using System.Collections.Generic;
using GalleLin.DataProvider.Models.MillenniumLog;
using System.Threading.Tasks;
using System.Threading;

namespace GalleLin.DataProvider.Interfaces.MillenniumLog
{
    /// <summary>
    /// Routing interface
    /// </summary>
    public interface IRoutings
    {
        /// <summary>
        /// Add routing xml
        /// </summary>
        /// <param name="xml">Rounting XML</param>
        void Routing_AddXml(string xml);

        /// <summary>
        /// Async form of Routing_AddXml, which adds routing rows supplied as XML.
        /// </summary>
        Task Routing_AddXmlAsync(string xml, CancellationToken ct = default(CancellationToken));

        /// <summary>
        /// Removes the routing for one alarm and operator pair.
        /// </summary>
        void Routing_Delete(int AlarmID, int OperatorID);

        Task Routing_DeleteAsync(int AlarmID, int OperatorID, CancellationToken ct = default(CancellationToken));

        IList<Routing> Routing_GetList();

        Task<IList<Routing>> Routing_GetListAsync(CancellationToken ct = default(CancellationToken));

        /// <summary>
        /// The variant of this member that MillenniumLogContext.ExplicitInterfaces.cs implements explicitly.
        /// </summary>
        Task<IList<Routing>> GetList(CancellationToken ct);
    }
}
