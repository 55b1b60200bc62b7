/*
 * Reads and records audit event IDs for Salto, held per controller, in blocking and Async forms.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace GalleLin.DataProvider.Interfaces.MillenniumNet;

public interface ISaltoAuditEvent
{
    /// <summary>
    /// Returns long values, not the int IDs used elsewhere.
    /// </summary>
    IList<long> SaltoAuditEventID_GetList(int ControllerID);
    Task<IList<long>> SaltoAuditEventID_GetListAsync(int ControllerID, CancellationToken ct = default);

    /// <summary>
    /// Takes a required controller and a long ID.
    /// </summary>
    void SaltoAuditEventID_AddOrUpdate(int ControllerID, long ID);
    Task SaltoAuditEventID_AddOrUpdateAsync(int ControllerID, long ID, CancellationToken ct = default);
}
