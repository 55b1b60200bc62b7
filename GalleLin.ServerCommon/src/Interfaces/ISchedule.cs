using System.Threading.Tasks;

namespace GalleLin.ServerCommon.Interfaces
{
    /// <summary>
    /// Schedule service contract, notified when schedules change or are deleted, when companies are
    /// added or removed, or when emergency mode changes on an object.
    /// </summary>
    public interface ISchedule : IService
    {
        Task ScheduleChanged(int CompanyID, int ScheduleID);
        Task ScheduleDeleted(int CompanyID, int ScheduleID);
        Task CompanyDeleted(int CompanyID);
        Task CompanyAdded(int CompanyID);
        Task EmergencyModeChanged(Common.HardwareCommands Command, int CompanyID, int ObjectID, Common.ObjectType ObjectType);
    }
}
