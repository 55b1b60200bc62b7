/*
 * Tracks companies with a licence violation: add with a message, remove, or mark as stopped by
 * licence end.
 */
namespace GalleLin.Services.Scheduler.Interfaces
{
    public interface ILicenseViolationTaskSender
    {
        void AddStoppedByEndLicense(int CompanyID);
        void AddCompany(int CompanyID, string Message);
        void RemoveCompany(int CompanyID);
    }
}
