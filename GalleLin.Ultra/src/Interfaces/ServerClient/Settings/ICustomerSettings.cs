/*
 * Asynchronous contract to read and save customer settings as a whole, and to read or save a
 * single customer option, which travels as a BaseHardwareClass.
 */
using System.Threading.Tasks;
using System.Threading;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.Common;

namespace GalleLin.Ultra.Interfaces.ServerClient.Settings
{


    public interface ICustomerSettings
    {
        /// <summary>
        /// SessionID comes first and defaults to null, so a caller passing only a token must name
        /// it, as in Get(token: t).
        /// </summary>
        Task<CustomerSettings> Get(string SessionID = null, CancellationToken token = default);

        Task<BaseHardwareClass> CustomerOption_Get(CustomerOption customerOption, CancellationToken token = default);

        Task CustomerOption_Save(BaseHardwareClass option, CancellationToken token = default);

        Task Save(CustomerSettings settings, CancellationToken token = default);

    }

}
