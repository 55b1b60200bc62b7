/*
 * Filters the ex-tasks stored in a given database down to the ones a company's licence permits.
 * The licence is read first, and a demo or expired licence returns an empty list without touching
 * the database. Otherwise the injected connection reads the task list and is closed, and each task
 * then goes through the enum-based licence checks. Any exception is logged, and the tasks
 * collected so far are returned instead of being thrown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.DataProvider.Interfaces;
using GalleLin.DataProvider.Interfaces.MillenniumNet;
using GalleLin.DataProvider.Models.MillenniumNet;
using GalleLin.ServerCommon.Interfaces;

namespace GalleLin.ServerCommon.Services
{
    public class ExTaskLicenseHelper : IExTaskLicenseHelper
    {
        private readonly ILicense license;
        private readonly IMillenniumNet millenniumNet;
        private readonly ILoggerAdapter<ExTaskLicenseHelper> logger;

        public ExTaskLicenseHelper(ILicense license, IMillenniumNet millenniumNet, ILoggerAdapter<ExTaskLicenseHelper> logger)
        {
            this.license = license;
            this.millenniumNet = millenniumNet;
            this.logger = logger;
        }

        public async Task<IEnumerable<ExTask>> GetAllowedExTasks(int CompanyID, string DatabaseName)
        {
            List<ExTask> result = new List<ExTask>();
            try
            {
                License licenseData = license.GetLicense(CompanyID);
                // EndDate is compared with local DateTime.Now and only a strictly earlier date
                // rejects, so a licence ending at this very moment still passes.
                if (licenseData.IsDemoVersion || licenseData.EndDate < DateTime.Now)
                {
                    return Array.Empty<ExTask>();
                }
                // The shared connection is pointed at DatabaseName only for the list read and
                // closed straight after, so the filtering loop runs without it.
                millenniumNet.ChangeDatabase(DatabaseName);
                var t = await millenniumNet.ExTasks_GetListAsync().ConfigureAwait(false);
                millenniumNet.Close();
                // Tasks whose ID reports IsNotImplemented are dropped before any licence check.
                foreach (ExTask item in t.Where(x => !x.ID.IsNotImplemented()))
                {
                    LicenseFeature fv;
                    // A task whose type matches a LicenseFeature needs a level of at least 1; a
                    // feature absent from the licence counts as level 0. (Name holds the module's file.)
                    if (Enum.TryParse(item.ID.ToString(), out fv))
                    {
                        // For example, a missing feature or level 0 skips the task, while level 1
                        // or 2 lets it go on to the optional-feature check.
                        if ((licenseData.LicenseFeatureLevel.ContainsKey(fv) ? licenseData.LicenseFeatureLevel[fv] : 0) < 1)
                        {
                            continue; 
                        }
                    }
                    OptionalFeatures of;
                    // A type can match both enums, and then both checks must pass; a type matching
                    // neither is always allowed.
                    if (Enum.TryParse(item.ID.ToString(), out of))
                    {
                        // A missing OptionalFeatures entry counts as false, so the task is skipped
                        // unless the licence explicitly enables it.
                        if (!(licenseData.OptionalFeatures.ContainsKey(of) ? licenseData.OptionalFeatures[of] : false))
                        {
                            continue;
                        }
                    }
                    result.Add(item);
                }
            }
            catch (Exception ex)
            {
                // If the error happens partway through the loop, the tasks already added are still
                // returned.
                logger.LogError(ex, $"GetAllowedExTasks({CompanyID}, \"{DatabaseName}\") failed.");
            }
            return result;
        }
    }
}
