/*
 * Contracts for the module's services. Both notification listeners share a start call that binds a
 * database, a customer and a modules holder, plus an awaitable stop. A settings helper loads
 * module settings.
 */
namespace GalleLin.ExTasks.MellaTor.Interfaces
{
    public interface ILPRNotification
    {
        void Start(string DatabaseName, int CustomerID, GalleLin.ServerCommon.Interfaces.IModulesHolder modulesHolder, CancellationToken cancellationToken);
        Task Stop();
    }

    public interface IFaceRecognitionNotification
    {
        void Start(string DatabaseName, int CustomerID, GalleLin.ServerCommon.Interfaces.IModulesHolder modulesHolder, CancellationToken cancellationToken);
        Task Stop();
    }

    public interface IModuleSettingHelper
    {
        Task<Models.ModuleSettings> Get();
    }
}
