/*
 * Declares a single asynchronous fetch of the MobileLockOne configuration object; owner may be
 * null, LongTask optional.
 */
using System.Threading.Tasks;
using System.Windows;
using GalleLin.ClientCommon.WebServiceModels.MobileLockOne;
using GalleLin.Ultra.Interfaces;

namespace GalleLin.Ultra.Business.Interfaces.HardwareConfiguration.MobileLockOne
{
    public interface IMobileLockOneConfiguration
    {
        Task<MobileLockOneConfiguration> Get(UIElement? owner, ILongTask? LongTask = null);
    }
}
