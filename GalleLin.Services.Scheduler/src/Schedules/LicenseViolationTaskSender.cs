/*
 * Keeps per-company license state for the scheduler and acts on it. Each company found violating
 * gets its own notification sender, resolved from the service provider and kept in a dictionary
 * until RemoveCompany stops and disposes it. Companies whose license has ended are remembered in a
 * list, so the stop event and service shutdown happen once per company. One lock guards both
 * collections, and because they live on the instance, repeat detection only holds across calls
 * that share it.
 */
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Collections.Generic;
using System.Linq;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.Services.Scheduler.Interfaces;
using GalleLin.ServerCommon;
using GalleLin.ServerCommon.Interfaces;

namespace GalleLin.Services.Scheduler.Schedules
{
    public class LicenseViolationTaskSender : ILicenseViolationTaskSender
    {
        private readonly ILoggerAdapter<LicenseViolationTaskSender> logger;
        private readonly IServiceProvider serviceProvider;
        private readonly Dictionary<int, ILicneseViolationSender> schedules;
        /// <summary>
        /// Companies already handled for an ended license; once a company is listed, later calls
        /// for it do nothing.
        /// </summary>
        private readonly List<int> CompaniesStoppedByEndLicense;
        private readonly object lockObject;

        public LicenseViolationTaskSender(ILoggerAdapter<LicenseViolationTaskSender> logger, IServiceProvider serviceProvider)
        {
            this.logger = logger;
            this.serviceProvider = serviceProvider;
            lockObject = new object();
            CompaniesStoppedByEndLicense = new List<int>();
            schedules = new Dictionary<int, ILicneseViolationSender>();
        }

        public void AddStoppedByEndLicense(int CompanyID)
        {
            bool toStop = false;
            // Only the check-and-add is locked. The event and service stop run outside the lock,
            // and the flag makes sure only the first caller for a company performs them.
            lock (lockObject)
            {
                if (!CompaniesStoppedByEndLicense.Contains(CompanyID))
                {
                    toStop = true;
                    CompaniesStoppedByEndLicense.Add(CompanyID);
                }
            }
            if (toStop)
            {
                // Reported as a software event for the whole system, with object ID 0 and a tenant
                // list holding only 0.
                var ev = new HardwareEventMessage()
                {
                    CompanyID = CompanyID,
                    ObjectTypeID = Common.ObjectType.Software,
                    ObjectID = 0,
                    Time = DateTime.Now,
                    StateValueID = new Common.EventStateValue.SoftwareConfiguration(Common.EventStateValue.SoftwareConfiguration.ValueIDs.SoftwareStoppedLicenseIncompatibility),
                    ObjectName = "System license",
                    Tenants = new List<int>() { 0 }
                };
                IEventSender eventSender = serviceProvider.GetService<IEventSender>();
                eventSender.SendEvent(ev);

                IServiceRestart serviceRestart = serviceProvider.GetService<IServiceRestart>();
                // Stops the Ultra and GRPCServer services; the company stays in the list, so this
                // does not repeat for it in this instance.
                serviceRestart.StopServices(new[] { Common.Services.Ultra, Common.Services.GRPCServer });
            }
        }

        public void AddCompany(int CompanyID, string Message)
        {
            lock (lockObject)
            {
                // A company already present keeps its running sender and its original message;
                // each new company gets a separate sender started with the message.
                if (!schedules.ContainsKey(CompanyID))
                {
                    ILicneseViolationSender notification = serviceProvider.GetService<ILicneseViolationSender>();
                    schedules.Add(CompanyID, notification);
                    notification.Start(CompanyID, Message);
                }
            }
        }
        public void RemoveCompany(int CompanyID)
        {
            lock (lockObject)
            {
                // The sender is stopped, then disposed, then removed from the map, and an unknown
                // company is ignored.
                if (schedules.ContainsKey(CompanyID))
                {
                    ILicneseViolationSender notification = schedules[CompanyID];
                    notification.Stop();
                    notification.Dispose();
                    schedules.Remove(CompanyID);
                }
            }
        }
    }
}
