/*
 * Serves report menus and report data for a database named by the caller. The two list methods
 * resolve the company's license, read the operator level's allowed entries and return the report
 * categories and report types that pass both the operator-level check and the license checks,
 * mapped to client models through AutoMapper. The report methods each hand one stored-query call
 * to GetDbData, which points the shared data context at the requested database and then runs the
 * query. Each public method calls ChangeDatabase before it reads, so every read goes to the
 * database named in that call; errors are logged and rethrown to the caller.
 */
using AutoMapper;
using GalleLin.DataProvider.Interfaces.MillenniumNet;
using GalleLin.DataProvider.Models.MillenniumNet;
using GalleLin.DataProvider.Models.MillenniumNet.Reports;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.DataProvider.Interfaces;
using GalleLin.ServerCommon.Interfaces;
using ClientReportServerCommon = GalleLin.ClientCommon.WebServiceModels.Reports;
using OperatorLevel = GalleLin.DataProvider.Models.MillenniumNet.Reports.OperatorLevel;
using Group = GalleLin.DataProvider.Models.MillenniumNet.Reports.Group;
using Holiday = GalleLin.DataProvider.Models.MillenniumNet.Reports.Holiday;
using RoutingTemplate = GalleLin.DataProvider.Models.MillenniumNet.Reports.RoutingTemplate;
using AcknowledgementTemplate = GalleLin.DataProvider.Models.MillenniumNet.Reports.AcknowledgementTemplate;

namespace GalleLin.ReportServerCommon.Services
{
    /// <summary>
    /// Reports service
    /// </summary>
    public partial class Reports : Interfaces.IReports
    {
        private readonly ILoggerAdapter<Reports> logger;

        /// <summary>
        /// One data context serves every method; each public method switches its database with
        /// ChangeDatabase before reading, so reads that follow go to that database.
        /// </summary>
        private readonly IMillenniumNet millenniumContext;

        private readonly IMapper mapper;

        /// <summary>
        /// ILicense is resolved from this provider at call time, inside the two list methods,
        /// rather than being stored by the constructor.
        /// </summary>
        private readonly IServiceProvider serviceProvider;

        private readonly IConfiguration configuration;

        #region Constructors and Destructors

        /// <summary>
        /// Stores the injected services as given; no other setup is done, and each method resolves
        /// or switches what it needs when it is called.
        /// </summary>
        public Reports(ILoggerAdapter<Reports> logger,
                       IMillenniumNet millenniumContext, IMapper mapper,
                       IServiceProvider serviceProvider,
                       IConfiguration configuration)
        {
            this.logger = logger;
            this.millenniumContext = millenniumContext;
            this.mapper = mapper;
            this.serviceProvider = serviceProvider;
            this.configuration = configuration;
        }
        #endregion

        /// <summary>
        /// Returns the categories that the operator level and the company's license both admit,
        /// converted to client models; the filtering itself happens in GetCategories.
        /// </summary>
        public async Task<IList<ClientReportServerCommon.ReportCategory>> ReportCategories_GetList(string DatabaseName, int CompanyID, int OperatorLevelID)
        {
            logger.LogInformation(Helpers.GetMethodFullName(this) + "(); called");
            try
            {
                var license = serviceProvider.GetService<ILicense>();
                // Must run before GetCategories, which reads the allowed list and the categories
                // through the same context.
                millenniumContext.ChangeDatabase(DatabaseName);
                var lics = license.GetLicense(CompanyID);
                return mapper.Map<IList<DataProvider.Models.MillenniumNet.ReportCategory>, IList<ClientReportServerCommon.ReportCategory>>(await GetCategories(lics, OperatorLevelID).ConfigureAwait(false));
            }
            catch (ExecutionException ex)
            {
                // An ExecutionException flagged as visible to the user is rethrown without an
                // error log entry; any other ExecutionException is logged first.
                if (!ex.IsVisibleToUser)
                {
                    logger.LogError(ex, Helpers.GetMethodFullName(this) + "(); called");
                }
                // A plain throw keeps the original stack trace. The general catch below does not
                // see this rethrow, because sibling catch blocks do not catch each other's
                // exceptions, so the error is not logged twice here.
                throw;
            }
            catch (Exception ex)
            {
                // Any other exception is logged under this method's full name and rethrown
                // unchanged.
                logger.LogError(ex, Helpers.GetFullName(this, nameof(ReportCategories_GetList)));
                throw;
            }
        }

        #region Method

        /// <summary>
        /// Keeps a category only when some allowed entry for the operator level names its ID and
        /// its OptionalFeature is zero or less, or the license lists that feature with a true
        /// value. For example, a category with OptionalFeature 0 needs no license feature, while a
        /// positive value is converted to the OptionalFeatures enum and must be enabled in the
        /// license.
        /// </summary>
        private async Task<IList<DataProvider.Models.MillenniumNet.ReportCategory>> GetCategories(License lics, int OperatorLevelID)
        {
            var result = new List<DataProvider.Models.MillenniumNet.ReportCategory>();
            try
            {
                var operatorLevelAllowed = await GetOperatorLevelReportAllowedsList(OperatorLevelID).ConfigureAwait(false);

                // This projection is deferred and sits on a deferred Where, so each Contains call
                // in the loop enumerates the allowed list again and reruns the not-implemented
                // filter.
                var categories = operatorLevelAllowed.Select(x => x.CategoryID);
                foreach (var item in await millenniumContext.ReportCategories_GetListAsync().ConfigureAwait(false))
                {
                    if (categories.Contains(item.ID) &&
                        (item.OptionalFeature <= 0 || lics.OptionalFeatures.Any(x => x.Key == Converter.ToEnum<Common.OptionalFeatures>(item.OptionalFeature) && x.Value)))
                    {
                        result.Add(item);
                    }
                }
            }
            catch
            {
                // Rethrows unchanged; the public caller does the logging.
                throw;
            }
            return result;
        }

        /// <summary>
        /// Returns the allowed entries for an operator level; each entry pairs a ReportID with the
        /// CategoryID it belongs to.
        /// </summary>
        private async Task<IEnumerable<OperatorLevelReportAllowed>> GetOperatorLevelReportAllowedsList(int OperatorLevelID)
        {
            IEnumerable<OperatorLevelReportAllowed> allowed;
            try
            {
                // The list is read on each call for the given OperatorLevelID from the current
                // database. The Where is deferred, so the filter runs again on each enumeration
                // of the returned sequence. Entries whose ReportID maps to a ReportTypes value
                // marked not implemented are dropped here, so neither categories nor report types
                // ever offer them.
                allowed = (await millenniumContext.OperatorLevelReportAllowed_GetListAsync(OperatorLevelID).ConfigureAwait(false))
                    .Where(x => !AttributeHelper.IsNotImplemented((ReportTypes)x.ReportID));
            }
            catch
            {
                // Rethrows unchanged; the public caller logs the error.
                throw;
            }
            return allowed;
        }

        #endregion

        /// <summary>
        /// get list of report types
        /// </summary>
        /// <param name="DatabaseName">database name</param>
        /// <param name="CompanyID">id of company</param>
        /// <param name="OperatorLevelID">id of operator-level</param>
        /// <returns>report types list</returns>
        public async Task<IList<ClientReportServerCommon.ReportType>> ReportTypes_GetList(string DatabaseName, int CompanyID, int OperatorLevelID)
        {
            // Report types are filtered in three stages: by the categories GetCategories admits,
            // by the operator level's allowed report IDs within those categories, and by the
            // license flags computed below for specific report types.
            var result = new List<ClientReportServerCommon.ReportType>();

            logger.LogInformation(Helpers.GetMethodFullName(this) + "(); called");

            try
            {
                var license = serviceProvider.GetService<ILicense>();

                millenniumContext.ChangeDatabase(DatabaseName);
                var lics = license.GetLicense(CompanyID);

                // Reusing the category filter means a report whose category is hidden by the
                // license or the operator level is hidden too, even when the report itself is
                // allowed.
                var categoriesWhithAlowed = await GetCategories(lics, OperatorLevelID).ConfigureAwait(false);

                var categories = categoriesWhithAlowed.Select(x => x.ID);

                // A demo license enables the DCD reports regardless of feature level; otherwise
                // the DCDIntegration level must be above zero.
                var isDCD = lics.IsDemoVersion || lics.LicenseFeatureLevel.Any(x => x.Key == LicenseFeature.DCDIntegration && x.Value > 0);
                // Interface features are checked by level above zero, while the optional features
                // below are checked by a true flag.
                var isAllegion = lics.LicenseFeatureLevel.Any(x => x.Key == LicenseFeature.AllegionInterface && x.Value > 0);
                var isAtma = lics.LicenseFeatureLevel.Any(x => x.Key == LicenseFeature.AtmaInterface && x.Value > 0);
                var isPropertyManagement = lics.OptionalFeatures.Any(x => x.Key == Common.OptionalFeatures.PropertyManagement && x.Value);
                var isParking = lics.OptionalFeatures.Any(x => x.Key == Common.OptionalFeatures.ParkingService && x.Value);

                // The allowed list is read from the database a second time here; GetCategories
                // already read it once for the same operator level.
                var operatorLevelAllowed = await GetOperatorLevelReportAllowedsList(OperatorLevelID).ConfigureAwait(false);

                // Report IDs are taken only from entries whose category passed, so an entry
                // pointing at a hidden category contributes nothing.
                var allowedReports = operatorLevelAllowed.Where(x => categories.Contains(x.CategoryID)).Select(x => x.ReportID);

                // Only report types whose ID is among the allowed report IDs enter the loop;
                // allowedReports is deferred and is enumerated again for each row.
                foreach (var item in (await millenniumContext.ReportTypes_GetListAsync().ConfigureAwait(false)).Where(x => allowedReports.Contains(x.ID)))
                {
                    // Each gated case skips the item with continue when its license flag is false
                    // and falls to the Add below with break when it is true. Report types not
                    // listed in the switch are added with no extra license check. For example,
                    // GatewayPointSchedule is dropped unless the AllegionInterface level is above
                    // zero.
                    switch (Converter.ToEnum<ReportTypes>(item.ID))
                    {
                        case ReportTypes.PointDataSheetATCASBACNET:
                        case ReportTypes.PointDataSheetBACNETMSTP:
                        case ReportTypes.PointDataSheetApollo:
                        case ReportTypes.PointDataSheetHochikiESpiral:
                        case ReportTypes.GatewayInterfacedPointsSchedule:
                        case ReportTypes.IntegratedGateways:
                        case ReportTypes.GatewayTables:
                            if (!isDCD) continue;
                            break;
                        case ReportTypes.GatewayPointSchedule:
                            if (!isAllegion) continue;
                            break;
                        case ReportTypes.Pagescreen:
                        case ReportTypes.SettingsReports:
                        case ReportTypes.BusinessToBusinessDataSchedule:
                            if (!isAtma) continue;
                            break;
                        case ReportTypes.PMGroups:
                        case ReportTypes.PMTenantUsers:
                            if (!isPropertyManagement) continue;
                            break;
                        case ReportTypes.ParkingUsers:
                            if (!isParking) continue;
                            break;
                        // A report type that converts to None is never returned.
                        case ReportTypes.None:
                            continue;
                    }
                    // Each surviving database row is mapped one by one to the client report type,
                    // keeping the order of the database list.
                    result.Add(mapper.Map<DataProvider.Models.MillenniumNet.ReportType, ClientReportServerCommon.ReportType>(item));
                }
                return result;
            }
            catch (ExecutionException ex)
            {
                if (!ex.IsVisibleToUser)
                {
                    logger.LogError(ex, Helpers.GetMethodFullName(this) + "(); called");
                }
                throw;
            }
            catch (Exception ex)
            {
                logger.LogError(ex, Helpers.GetFullName(this, nameof(ReportTypes_GetList)));
                throw;
            }
        }

        /// <summary>
        /// get reports data from db
        /// </summary>
        /// <typeparam name="T">type of element</typeparam>
        /// <param name="DatabaseName">database name</param>
        /// <param name="getData">database call</param>
        /// <returns></returns>
        private async Task<IList<T>> GetDbData<T>(string DatabaseName, Func<IMillenniumNet, Task<IList<T>>> getData)
        {
            // Switches the shared context to the requested database and then runs the supplied
            // query against it. Failures are logged here and rethrown, and each public report
            // method logs the same exception again under its own name.
            try
            {
                millenniumContext.ChangeDatabase(DatabaseName);
                return await getData(millenniumContext).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                logger.LogError(e, Helpers.GetFullName(this, nameof(GetDbData)));
                throw;
            }
        }



        /// <summary>Gets report: Time Periods for selected days by tenant (if exists)</summary>
        /// <param name="DatabaseName">database name</param>
        /// <param name="tenantID">Tenant ID (if exists)</param>
        /// <returns>Time Periods for selected days by tenant (if exists)</returns>
        public async Task<IList<ReportTimePeriod>> TimePeriods(string DatabaseName, int OperatorID, string textFrom, string textTo, int? tenantID = null)
        {
            // The log line records the date texts and tenant; textFrom and textTo are passed to
            // the stored query as strings without parsing or checks here.
            logger.LogInformation($"{Helpers.GetFullName(this, nameof(TimePeriods))}({textFrom}, {textTo}, {tenantID})");
            try
            {
                // A null tenantID is passed through as null to the query.
                return await GetDbData(DatabaseName, async c => await c.rpt_TimePeriodsAsync(textFrom, textTo, OperatorID, tenantID).ConfigureAwait(false)).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                logger.LogError(e, Helpers.GetFullName(this, nameof(TimePeriods)));
                throw;
            }
        }

        /// <summary>Gets report: Time Periods for selected days by time zone and tenant (if exists)</summary>
        /// <param name="DatabaseName">database name</param>
        /// <param name="tenantID">Tenant ID (if exists)</param>
        /// <returns>Time Periods for selected days by time zone and tenant (if exists)</returns>
        public async Task<IList<ReportTimePeriodUsage>> TimePeriodsUsage(string DatabaseName, int OperatorID, string textFrom, string textTo, int? tenantID = null)
        {
            // Only the tenant is logged here, not the date texts.
            logger.LogInformation($"{Helpers.GetFullName(this, nameof(TimePeriodsUsage))}({tenantID})");
            try
            {
                // The argument order differs from TimePeriods: tenantID comes before OperatorID in
                // this query call.
                return await GetDbData(DatabaseName, async c => await c.rpt_TimePeriodsUsageAsync(textFrom, textTo, tenantID, OperatorID).ConfigureAwait(false)).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                logger.LogError(e, Helpers.GetFullName(this, nameof(TimePeriodsUsage)));
                throw;
            }
        }

        /// <summary>Gets report: Elevators (Lift Car) Status</summary>
        /// <param name="DatabaseName">database name</param>
        /// <returns>Elevators (Lift Car) Status</returns>
        public async Task<IList<ElevatorStatus>> ElevatorStatus(string DatabaseName, int OperatorID, string textFrom, string textTo)
        {
            logger.LogInformation($"{Helpers.GetFullName(this, nameof(ElevatorStatus))}({textFrom}, {textTo})");
            try
            {
                // The operator ID and date texts go straight to the stored query; the rows are
                // returned as read.
                return await GetDbData(DatabaseName, async c => await c.rpt_ElevatorStatusAsync(textFrom, textTo, OperatorID).ConfigureAwait(false)).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                logger.LogError(e, Helpers.GetFullName(this, nameof(ElevatorStatus)));
                throw;
            }
        }

        /// <summary>Gets report: Operator List</summary>
        /// <param name="DatabaseName">database name</param>
        /// <returns>Operator List</returns>
        public async Task<IList<OperatorList>> OperatorList(string DatabaseName, int OperatorID, string textFrom, string textTo)
        {
            logger.LogInformation($"{Helpers.GetFullName(this, nameof(OperatorList))}({textFrom}, {textTo})");
            try
            {
                // Same pattern as the other reports: switch database in GetDbData, run the query,
                // return the rows unchanged.
                return await GetDbData(DatabaseName, async c => await c.rpt_OperatorListAsync(textFrom, textTo, OperatorID).ConfigureAwait(false)).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                logger.LogError(e, Helpers.GetFullName(this, nameof(OperatorList)));
                throw;
            }
        }

        /// <summary>
        /// Gets report: Operator-Level Privileges - List Operator Levels
        /// </summary>
        /// <param name="DatabaseName">database name</param>
        /// <returns>Operator-Level Privileges - List Operator Levels</returns>
        public async Task<IList<OperatorLevel>> OperatorLevelPrivileges(string DatabaseName, int OperatorID, string textFrom, string textTo)
        {
            logger.LogInformation($"{Helpers.GetFullName(this, nameof(OperatorLevelPrivileges))}({textFrom}, {textTo})");
            try
            {
                // Returns the operator-level rows from the stored query for the given date texts
                // and operator.
                return await GetDbData(DatabaseName, async c => await c.rpt_OperatorLevelsAsync(textFrom, textTo, OperatorID).ConfigureAwait(false)).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                logger.LogError(e, Helpers.GetFullName(this, nameof(OperatorLevelPrivileges)));
                throw;
            }
        }

        /// <summary>
        /// Gets report: Groups List
        /// </summary>
        /// <param name="DatabaseName">database name</param>
        /// <returns>Groups List</returns>
        public async Task<IList<Group>> Groups(string DatabaseName, int OperatorID, string textFrom, string textTo, int? TenantID)
        {
            logger.LogInformation($"{Helpers.GetFullName(this, nameof(Groups))}({textFrom}, {textTo})");
            try
            {
                // A negative tenant ID is treated as no tenant. For example, -1 becomes null,
                // while 0 and 5 pass unchanged; a null value stays null because the lifted
                // comparison with null is false.
                if (TenantID < 0) TenantID = null;

                // The lambda reads TenantID after the adjustment above, so the query receives null
                // for a negative input.
                return await GetDbData(DatabaseName, async c => await c.rpt_GroupsAsync(textFrom, textTo, OperatorID, TenantID).ConfigureAwait(false)).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                logger.LogError(e, Helpers.GetFullName(this, nameof(Groups)));
                throw;
            }
        }

        /// <summary>Gets report: Holidays List</summary>
        /// <param name="DatabaseName">database name</param>
        /// <returns>Holidays List</returns>
        public async Task<IList<Holiday>> Holidays(string DatabaseName, int OperatorID, string textFrom, string textTo)
        {
            logger.LogInformation($"{Helpers.GetFullName(this, nameof(Holidays))}({textFrom}, {textTo})");
            try
            {
                // Holidays are returned as the stored query produced them, with no further
                // filtering.
                return await GetDbData(DatabaseName, async c => await c.rpt_HolidaysAsync(textFrom, textTo, OperatorID).ConfigureAwait(false)).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                logger.LogError(e, Helpers.GetFullName(this, nameof(Holidays)));
                throw;
            }
        }


        #region Template loading check reports

        /// <summary>Gets report: Alarm Routing Template. List of RT with PointRuleCondition condition and PointRuleConsequence attached default</summary>
        /// <param name="DatabaseName">database name</param>
        /// <returns>Alarm Routing Template. List of RT with PointRuleCondition condition and PointRuleConsequence attached default</returns>
        public async Task<IList<RoutingTemplate>> AlarmRoutingTemplate(string DatabaseName, int OperatorID, string textFrom, string textTo)
        {
            logger.LogInformation($"{Helpers.GetFullName(this, nameof(AlarmRoutingTemplate))}({textFrom}, {textTo})");
            try
            {
                // Returns routing template rows from the stored query; the text range and operator
                // are passed unchanged.
                return await GetDbData(DatabaseName, async c => await c.rpt_RoutingTemplatesAsync(textFrom, textTo, OperatorID).ConfigureAwait(false)).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                logger.LogError(e, Helpers.GetFullName(this, nameof(AlarmRoutingTemplate)));
                throw;
            }
        }

        /// <summary>Gets report: Alarm Acknowledgement Template. List of  RT with PointRuleCondition condition and PointNotification consequence attached default</summary>
        /// <param name="DatabaseName">database name</param>
        /// <returns>Alarm Acknowledgement Template. List of  RT with PointRuleCondition condition and PointNotification consequence attached default</returns>
        public async Task<IList<AcknowledgementTemplate>> AlarmAcknowledgementTemplate(string DatabaseName, int OperatorID, string textFrom, string textTo)
        {
            logger.LogInformation($"{Helpers.GetFullName(this, nameof(AlarmAcknowledgementTemplate))}({textFrom}, {textTo})");
            try
            {
                // Returns acknowledgement template rows from the stored query; errors are logged
                // in GetDbData and again in the catch below.
                return await GetDbData(DatabaseName, async c => await c.rpt_AcknowledgementTemplatesAsync(textFrom, textTo, OperatorID).ConfigureAwait(false)).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                logger.LogError(e, Helpers.GetFullName(this, nameof(AlarmAcknowledgementTemplate)));
                throw;
            }
        }

        #endregion
    }
}
