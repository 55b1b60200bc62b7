using System.Threading.Tasks;
using System.Threading;

namespace GalleLin.DataProvider.Interfaces.MillenniumLog
{
    /// <summary>
    /// Links an event to a tenant.
    /// </summary>
    public interface ITenants
    {
        void Tenants_Add(int EventID, int TenantID);

        Task Tenants_AddAsync(int EventID, int TenantID, CancellationToken ct = default(CancellationToken));
        /// <summary>
        /// The variant of this member that MillenniumLogContext.ExplicitInterfaces.cs implements explicitly.
        /// </summary>
        Task<IList<Models.MillenniumLog.Tenant>> GetList();
    }
}
