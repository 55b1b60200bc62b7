using System.Threading;
using System.Threading.Tasks;
using GalleLin.Common;

namespace GalleLin.DataProvider.Interfaces.MillenniumNet
{
    /// <summary>
    /// Define methods for Objects Class
    /// </summary>
    public interface IObjects
    {
        /// <summary>
        /// Method return tenant where submitted <paramref name="ObjectID"/> and <paramref name="ObjectTypeID"/> is included
        /// </summary>
        /// <param name="ObjectID">Object identification</param>
        /// <param name="ObjectTypeID">Object type identification</param>
        /// <returns>Tenant identification of included device</returns>
        int? Objects_GetAltTenant(int ObjectID, ObjectType ObjectTypeID);
        /// <inheritdoc cref="Objects_GetAltTenant(int, ObjectType)"/>
        /// <returns>TASK</returns>
        Task<int?> Objects_GetAltTenantAsync(int ObjectID, ObjectType ObjectTypeID, CancellationToken ct = default);
    }
}
