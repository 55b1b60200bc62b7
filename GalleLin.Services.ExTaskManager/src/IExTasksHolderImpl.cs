/*
 * Declares a module holder contract that adds a success-returning initialization step.
 */
using GalleLin.ServerCommon.Interfaces;

namespace GalleLin.Services.ExTaskManager
{
    public interface IExTasksHolderImpl : IModulesHolder
    {
        public bool Init();
    }
}
