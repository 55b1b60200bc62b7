/*
 * Checks one company's hardware and feature counts against its license and reports the result to a
 * shared sender. ExecuteAsync reads the license through a fresh service scope. An already expired
 * license ends the run through the sender's end-of-license path, with no counting. Otherwise it
 * switches the database service to DatabaseName, opens it, and runs the door, floor, camera and
 * push-notification checks one after another. Each check appends a line to a shared StringBuilder
 * when a count exceeds its licensed level, and a non-empty result registers the company as
 * violating while an empty one clears it.
 */
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.Services.Scheduler.Interfaces;
using GalleLin.ServerCommon.Interfaces;
using GalleLin.DataProvider.Interfaces;
using GalleLin.DataProvider.Models;
using GalleLin.DataProvider.Models.MillenniumNet;
using System.Threading;

namespace GalleLin.Services.Scheduler.Schedules
{
    /// <summary>
    /// Schedule of type LicenseViolationSearch; CompanyID and DatabaseName are read from
    /// BaseSchedule members that this class does not set.
    /// </summary>
    public class LicenseViolationSchedule : BaseSchedule
    {
        /// <summary>
        /// Shared per-company tracker; this schedule only calls it and keeps no violation state of
        /// its own between runs.
        /// </summary>
        private readonly ILicenseViolationTaskSender violationTaskSender;

        public LicenseViolationSchedule(ILoggerAdapter logger, IServiceScopeFactory factory, ILicenseViolationTaskSender violationTaskSender) :
            base()
        {
            // The logger and scope factory fill fields declared on BaseSchedule, because the
            // base() call passes none of them.
            this.logger = logger;
            this.factory = factory;
            this.violationTaskSender = violationTaskSender;

            TaskType = ScheduleTaskType.LicenseViolationSearch;
        }
        public override async Task ExecuteAsync(CancellationToken token = default)
        {
            try
            {
                logger.LogInformation($"NewDateStartedSchedule Started. Company: {CompanyID}");
                using IServiceScope scope = factory.CreateScope();
                ILicense license = scope.ServiceProvider.GetService<ILicense>();
                var lic = license.GetLicense(CompanyID);

                // Compared with local time. An end date earlier than now stops the company's
                // services through the sender and skips every count check, while the finally block
                // still logs the finish.
                if (lic.EndDate < DateTime.Now)
                {
                    violationTaskSender.AddStoppedByEndLicense(CompanyID);
                    return;
                }

                StringBuilder sb = new();
                IMillenniumNet db = scope.ServiceProvider.GetService<IMillenniumNet>();
                // The database must be switched to the company's database before Open, so all four
                // checks query that company's data.
                db.ChangeDatabase(DatabaseName);
                db.Open();

                // The checks share one StringBuilder and run one at a time, so it needs no
                // locking; their order only fixes the order of lines in the message.
                await ValidateDCD(lic, db, sb, token).ConfigureAwait(false);
                await ValidateDCDFloor(lic, db, sb, token).ConfigureAwait(false);
                await ValidateCCTV(lic, db, sb, token).ConfigureAwait(false);
                await ValidatePushNotifications(lic, db, sb, token).ConfigureAwait(false);
                
                var message = sb.ToString();
                // Trim drops the trailing newline left by AppendLine. An empty message calls
                // RemoveCompany, which stops any running notification for this company. AddCompany
                // ignores a company it already tracks, so a changed message does not replace the
                // one already started.
                if (!string.IsNullOrEmpty(message))
                {
                    violationTaskSender.AddCompany(CompanyID, message.Trim());
                }
                else
                {
                    violationTaskSender.RemoveCompany(CompanyID);
                }
            }
            catch (OperationCanceledException)
            {
                
            }
            catch (Exception ex)
            {
                // Cancellation is swallowed without logging, while any other failure is logged
                // here; neither path adds or removes the company in the sender.
                logger.LogError(ex, $"NewDateStartedSchedule. Company: {CompanyID}");
            }
            finally
            {
                logger.LogInformation($"NewDateStartedSchedule Finished. Company: {CompanyID}");
            }
        }
        private static async Task ValidateCCTV(License license, IMillenniumNet millenniumNet, StringBuilder sb, CancellationToken token)
        {
            // Each check runs only when the feature has a level above zero, so a missing or zero
            // level skips the query. For example, with a level of 4, five cameras from the list
            // call add the line and four cameras do not.
            if (license.LicenseFeatureLevel.Any(x => x.Key == LicenseFeature.CCTVCamera && x.Value > 0))
            {
                if ((await  millenniumNet.CCTVCameras_GetListAsync(null, null, null, token).ConfigureAwait(false)).Count > license.LicenseFeatureLevel[LicenseFeature.CCTVCamera])
                {
                    sb.AppendLine("CCTV Camera License Violation.");
                }
            }

            if (license.LicenseFeatureLevel.Any(x => x.Key == LicenseFeature.CCTVFaceRecCamera && x.Value > 0))
            {
                var cams = await millenniumNet.CCTVFaceRecCameras_GetListAsync(null, token).ConfigureAwait(false);

                if (cams.Count() > license.LicenseFeatureLevel[LicenseFeature.CCTVFaceRecCamera])
                {
                    sb.AppendLine("CCTV Face Recognition Camera License Violation.");
                }
            }
        }
        private static async Task ValidateDCD(License license, IMillenniumNet millenniumNet, StringBuilder sb, CancellationToken token)
        {
            if (license.LicenseFeatureLevel.Any(x => x.Key == LicenseFeature.DCDDoor && x.Value > 0))
            {
                var doors = await millenniumNet.DCDDoors_GetListAsync(null, null, null, token);
                if (doors.Count > license.LicenseFeatureLevel[LicenseFeature.DCDDoor])
                {
                    sb.AppendLine("DCD Door License Violation.");
                }
                // A door counts against the toggle-mode level when ToggleMode is set or its first
                // relay uses TriggerDelay, and a door with both counts once. This check is only
                // reached when the DCDDoor level is above zero.
                if (doors.Where(x => x.ToggleMode || x.FirstRelayMode == Common.DCD.FirstRelayMode.TriggerDelay).Count() > license.LicenseFeatureLevel[LicenseFeature.DoorToggleMode])
                {
                    sb.AppendLine("DCD Door Toggle Mode License Violation.");
                }
            }
        }
        private static async Task ValidateDCDFloor(License license, IMillenniumNet millenniumNet, StringBuilder sb, CancellationToken token)
        {
            // Besides needing a level above zero, a level equal to int.MaxValue skips both the
            // query and the comparison.
            if (license.LicenseFeatureLevel.Any(x => x.Key == LicenseFeature.DCDFloors && x.Value > 0 && x.Value < int.MaxValue))
            {
                if ((await millenniumNet.DCDFloors_GetListAsync(null,null,null,null, token)).Count > license.LicenseFeatureLevel[LicenseFeature.DCDFloors])
                {
                    sb.AppendLine("DCD Floor License Violation.");
                }
            }
        }
        private static async Task ValidatePushNotifications(License license, IMillenniumNet millenniumNet, StringBuilder sb, CancellationToken token)
        {
            if (license != null)
            {
                if (license.LicenseFeatureLevel.Any(x => x.Key == LicenseFeature.MobilePushNotifications && x.Value > 0))
                {
                    var operators = await millenniumNet.Operators_GetListAsync(null, null, token);
                    // A null or empty operator list ends the check without a line, as do a null
                    // license and a level of zero.
                    if (operators == null || !operators.Any())
                    {
                        return;
                    }
                    // Only operators with EnablePushNotifications count. For example, a level of 2
                    // with three enabled operators among ten adds the line.
                    if (operators.Count(x => x.EnablePushNotifications) > license.LicenseFeatureLevel[LicenseFeature.MobilePushNotifications])
                    {
                        sb.AppendLine("Mobile Push Notifications License Violation.");
                    }
                }
            }
        }
    }
}
