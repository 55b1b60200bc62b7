/*
 * A module holder that also exposes Init, which the ControllerManager constructor calls once.
 */
using GalleLin.ServerCommon.Interfaces;

namespace GalleLin.Services.ControllerManager;

public interface ICommunicatorsHolderImpl : IModulesHolder
{
    public bool Init();
}
