/*
 * Declares a single asynchronous fetch of the CCTV settings object; owner may be null, while
 * LongTask and token are optional.
 */
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using GalleLin.ClientCommon.WebServiceModels.ExternalSystems;
using GalleLin.Ultra.Interfaces;

namespace GalleLin.Ultra.Business.Interfaces.ExternalSystems
{
    public interface ICctvSettings
    {
        Task<CctvSettings> Get(UIElement? owner, ILongTask? LongTask = null, CancellationToken token = default);
    }
}
