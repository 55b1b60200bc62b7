/*
 * Visitor-tenant queries. GetLimits takes two nullable IDs with no defaults, so both must be
 * passed even when null. GenerateIDAsync takes a flag for employee IDs, and badge card expirations
 * come back as a sequence.
 */
using System.Threading.Tasks;
using System.Threading;
using System.Collections.Generic;
using GalleLin.ClientCommon.WebServiceModels.Cardholders;
using GalleLin.Common;

namespace GalleLin.Ultra.Interfaces.ServerClient.Cardholders
{
    public interface IVisitorTenants
    {
        Task<VisitorTenantLimits> GetLimits(int? CardholderID, int? VisitorID, CancellationToken token = default);
        Task<VisitorGeneratedValues> GenerateIDAsync(bool GenerateEmployeeID, CancellationToken token = default);
        Task<IEnumerable<BadgeCardExpiration>> Get_BadgeCardExpirationAsync(CancellationToken token = default);
    }
}
