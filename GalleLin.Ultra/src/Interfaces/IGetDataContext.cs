using System.Windows;

using GalleLin.ClientCommon.WebServiceModels;

namespace GalleLin.Ultra.Interfaces
{
    /// <summary>
    /// Internal contract returning a base hardware object through one parameterless call.
    /// </summary>
    internal interface IGetDataContext
    {
        BaseHardwareClass GetDataContext();
    }
}
