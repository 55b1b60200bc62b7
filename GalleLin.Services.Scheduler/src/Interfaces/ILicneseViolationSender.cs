/*
 * Disposable sender that starts and stops a company's licence-violation message.
 */
using System;

namespace GalleLin.Services.Scheduler.Interfaces
{
    public interface ILicneseViolationSender : IDisposable
    {
        void Start(int CompanyID, string Message);
        void Stop();
    }
}
