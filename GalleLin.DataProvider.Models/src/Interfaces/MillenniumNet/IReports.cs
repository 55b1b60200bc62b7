/*
 * Declares the report queries over the MillenniumNet models. Each query comes as a pair: a
 * blocking method that returns an IList, and an Async twin with the same parameters plus a
 * trailing CancellationToken that defaults to none. Most filters are optional nullable values, so
 * a caller passes only the ones it needs. Parameter casing varies between methods, for example
 * OperatorID beside tenantID. C# named arguments are case-sensitive, so a named call must use each
 * method's exact spelling.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using GalleLin.Common;
using GalleLin.DataProvider.Models.MillenniumNet;
using GalleLin.DataProvider.Models.MillenniumNet.Reports;
using AcknowledgementTemplate = GalleLin.DataProvider.Models.MillenniumNet.Reports.AcknowledgementTemplate;
using AlarmEventDefinition = GalleLin.DataProvider.Models.MillenniumNet.Reports.AlarmEventDefinition;
using Cardholder = GalleLin.DataProvider.Models.MillenniumNet.Reports.Cardholder;
using Group = GalleLin.DataProvider.Models.MillenniumNet.Reports.Group;
using Holiday = GalleLin.DataProvider.Models.MillenniumNet.Reports.Holiday;
using OperatorLevel = GalleLin.DataProvider.Models.MillenniumNet.Reports.OperatorLevel;

namespace GalleLin.DataProvider.Interfaces.MillenniumNet;

/// <summary>
/// Groups every report query behind one interface, so a consumer can depend on reporting alone.
/// </summary>
public interface IReports
{
    /// <summary>
    /// The only query here with no filter parameters, apart from the cancellation token on its
    /// async twin.
    /// </summary>
    IList<ReportCategory> ReportCategories_GetList();
    Task<IList<ReportCategory>> ReportCategories_GetListAsync(CancellationToken ct = default);

    /// <summary>
    /// ID and CategoryID are both optional, so a call may supply either, both or neither.
    /// </summary>
    IList<ReportType> ReportTypes_GetList(int? ID = null, int? CategoryID = null);
    Task<IList<ReportType>> ReportTypes_GetListAsync(int? ID = null, int? CategoryID = null, CancellationToken ct = default);

    /// <summary>
    /// From and To are strings here, not the DateTime? bounds that IReportsScheduled uses. Their
    /// text format is therefore a matter between caller and implementation. Many rpt_ methods below
    /// share this From/To/OperatorID shape.
    /// </summary>
    IList<AlarmEventDefinition> rpt_AlarmEventDefinitions(string? From = null, string? To = null, int? OperatorID = null);
    Task<IList<AlarmEventDefinition>> rpt_AlarmEventDefinitionsAsync(string? From = null, string? To = null, int? OperatorID = null, CancellationToken ct = default);

    IList<AcknowledgementTemplate> rpt_AcknowledgementTemplates(string? From = null, string? To = null, int? OperatorID = null);
    Task<IList<AcknowledgementTemplate>> rpt_AcknowledgementTemplatesAsync(string? From = null, string? To = null, int? OperatorID = null, CancellationToken ct = default);

    /// <summary>
    /// emptyAccessLevel is a nullable bool, so it carries three states (true, false, null) rather
    /// than two.
    /// </summary>
    IList<AllAccessLevel> rpt_AllAccessLevels(int? OperatorID = null, int? TenantID = null, string? SearchString = null, bool? emptyAccessLevel = null);
    Task<IList<AllAccessLevel>> rpt_AllAccessLevelsAsync(int? OperatorID = null, int? TenantID = null, string? SearchString = null, bool? emptyAccessLevel = null, CancellationToken ct = default);

    /// <summary>
    /// Returns the same AllAccessLevel element type as rpt_AllAccessLevels, but takes only the
    /// operator and tenant filters.
    /// </summary>
    IList<AllAccessLevel> rpt_NotUsedAccessLevels(int? OperatorID = null, int? TenantID = null);
    Task<IList<AllAccessLevel>> rpt_NotUsedAccessLevelsAsync(int? OperatorID = null, int? TenantID = null, CancellationToken ct = default);

    /// <summary>
    /// ids is an array rather than a single value, so one call can name several cardholders. The
    /// parameter name cardhodlerType must be spelled exactly this way in named arguments.
    /// </summary>
    IList<Cardholder> rpt_Cardholders(int[]? ids = null, CardholderType? cardhodlerType = null, int? OperatorID = null);
    Task<IList<Cardholder>> rpt_CardholdersAsync(int[]? ids = null, CardholderType? cardhodlerType = null, int? OperatorID = null, CancellationToken ct = default);

    /// <summary>
    /// Takes the same parameter list as rpt_Cardholders but returns CardholdersAccess rows.
    /// </summary>
    IList<CardholdersAccess> rpt_CardholdersAccess(int[]? ids = null, CardholderType? cardhodlerType = null, int? OperatorID = null);
    Task<IList<CardholdersAccess>> rpt_CardholdersAccessAsync(int[]? ids = null, CardholderType? cardhodlerType = null, int? OperatorID = null, CancellationToken ct = default);

    /// <summary>
    /// Takes five independent optional IDs. Because their order matters for positional calls, named
    /// arguments are the clearer choice.
    /// </summary>
    IList<CardsWithOverlappedAccessLevel> rpt_CardsWithOverlappedAccessLevels(int? OperatorID = null, int? tenantID = null, int? controllerID = null, int? doorID = null, int? cardholderID = null);
    Task<IList<CardsWithOverlappedAccessLevel>> rpt_CardsWithOverlappedAccessLevelsAsync(int? OperatorID = null, int? tenantID = null, int? controllerID = null, int? doorID = null, int? cardholderID = null, CancellationToken ct = default);

    IList<ControllerConfig> rpt_ControllerConfig(string? From = null, string? To = null, int? OperatorID = null);
    Task<IList<ControllerConfig>> rpt_ControllerConfigAsync(string? From = null, string? To = null, int? OperatorID = null, CancellationToken ct = default);

    IList<DoorByTenant> rpt_DoorByTenant(int? OperatorID = null, int? TenantID = null, int? ControllerID = null);
    Task<IList<DoorByTenant>> rpt_DoorByTenantAsync(int? OperatorID = null, int? TenantID = null, int? ControllerID = null, CancellationToken ct = default);

    /// <summary>
    /// Takes a single DoorID. rpt_DoorsStatus below takes an array of door IDs instead.
    /// </summary>
    IList<DoorsConfig> rpt_DoorsConfig(int? TenantID = null, int? SiteID = null, int? DoorID = null, int? OperatorID = null);
    Task<IList<DoorsConfig>> rpt_DoorsConfigAsync(int? TenantID = null, int? SiteID = null, int? DoorID = null, int? OperatorID = null, CancellationToken ct = default);

    /// <summary>
    /// doorIDs is an int array, so a caller can filter on several doors at once.
    /// </summary>
    IList<DoorsStatus> rpt_DoorsStatus(int? tenantID = null, int? controllerID = null, int[]? doorIDs = null, int? OperatorID = null);
    Task<IList<DoorsStatus>> rpt_DoorsStatusAsync(int? tenantID = null, int? controllerID = null, int[]? doorIDs = null, int? OperatorID = null, CancellationToken ct = default);

    IList<DoorsWithOverlappedAccessLevels> rpt_DoorsWithOverlappedAccessLevels(int? OperatorID = null, int? tenantID = null, int? controllerID = null, int? doorID = null);
    Task<IList<DoorsWithOverlappedAccessLevels>> rpt_DoorsWithOverlappedAccessLevelsAsync(int? OperatorID = null, int? tenantID = null, int? controllerID = null, int? doorID = null, CancellationToken ct = default);

    IList<ElevatorsConfig> rpt_ElevatorsConfig(string? From = null, string? To = null, int? OperatorID = null);
    Task<IList<ElevatorsConfig>> rpt_ElevatorsConfigAsync(string? From = null, string? To = null, int? OperatorID = null, CancellationToken ct = default);

    IList<ElevatorStatus> rpt_ElevatorStatus(string? From = null, string? To = null, int? OperatorID = null);
    Task<IList<ElevatorStatus>> rpt_ElevatorStatusAsync(string? From = null, string? To = null, int? OperatorID = null, CancellationToken ct = default);

    IList<Group> rpt_Groups(string? From = null, string? To = null, int? OperatorID = null, int? TenantID = null);
    Task<IList<Group>> rpt_GroupsAsync(string? From = null, string? To = null, int? OperatorID = null, int? TenantID = null, CancellationToken ct = default);

    IList<Holiday> rpt_Holidays(string? From = null, string? To = null, int? OperatorID = null);
    Task<IList<Holiday>> rpt_HolidaysAsync(string? From = null, string? To = null, int? OperatorID = null, CancellationToken ct = default);

    IList<InputConfig> rpt_InputConfig(string? From = null, string? To = null, int? OperatorID = null);
    Task<IList<InputConfig>> rpt_InputConfigAsync(string? From = null, string? To = null, int? OperatorID = null, CancellationToken ct = default);

    IList<OperatorLevel> rpt_OperatorLevels(string? From = null, string? To = null, int? OperatorID = null);
    Task<IList<OperatorLevel>> rpt_OperatorLevelsAsync(string? From = null, string? To = null, int? OperatorID = null, CancellationToken ct = default);

    IList<OperatorList> rpt_OperatorList(string? From = null, string? To = null, int? OperatorID = null);
    Task<IList<OperatorList>> rpt_OperatorListAsync(string? From = null, string? To = null, int? OperatorID = null, CancellationToken ct = default);

    IList<OutputConfig> rpt_OutputConfig(string? From = null, string? To = null, int? OperatorID = null);
    Task<IList<OutputConfig>> rpt_OutputConfigAsync(string? From = null, string? To = null, int? OperatorID = null, CancellationToken ct = default);

    /// <summary>
    /// The return type is written out in full because no alias exists for it. This ties it to the
    /// Reports RoutingTemplate, not the MillenniumNet one that IRoutingTemplates uses.
    /// </summary>
    IList<GalleLin.DataProvider.Models.MillenniumNet.Reports.RoutingTemplate> rpt_RoutingTemplates(string? From = null, string? To = null, int? OperatorID = null);
    Task<IList<GalleLin.DataProvider.Models.MillenniumNet.Reports.RoutingTemplate>> rpt_RoutingTemplatesAsync(string? From = null, string? To = null, int? OperatorID = null, CancellationToken ct = default);

    /// <summary>
    /// Parameter order here is From, To, OperatorID, TenantID.
    /// </summary>
    IList<ReportTimePeriod> rpt_TimePeriods(string? From = null, string? To = null, int? OperatorID = null, int? TenantID = null);
    Task<IList<ReportTimePeriod>> rpt_TimePeriodsAsync(string? From = null, string? To = null, int? OperatorID = null, int? TenantID = null, CancellationToken ct = default);

    /// <summary>
    /// TenantID comes before OperatorID, the reverse of rpt_TimePeriods. A positional call such as
    /// (null, null, 5, 7) means tenant 5 and operator 7 here, but operator 5 and tenant 7 there.
    /// </summary>
    IList<ReportTimePeriodUsage> rpt_TimePeriodsUsage(string? From = null, string? To = null, int? TenantID = null, int? OperatorID = null);
    Task<IList<ReportTimePeriodUsage>> rpt_TimePeriodsUsageAsync(string? From = null, string? To = null, int? TenantID = null, int? OperatorID = null, CancellationToken ct = default);

    /// <summary>
    /// Unlike most reports, takes no OperatorID, only an optional array of IDs.
    /// </summary>
    IList<ReportVisitor> rpt_Visitors(int[]? ids = null);
    Task<IList<ReportVisitor>> rpt_VisitorsAsync(int[]? ids = null, CancellationToken ct = default);

    /// <summary>
    /// The access levels are passed as one string named AccessLevelsXml, not as a typed collection.
    /// </summary>
    IList<UserByAccessGroup> rpt_UserByAccessGroup(string? AccessLevelsXml = null, int? OperatorID = null, bool? IsActive = null);
    Task<IList<UserByAccessGroup>> rpt_UserByAccessGroupAsync(string? AccessLevelsXml = null, int? OperatorID = null, bool? IsActive = null, CancellationToken ct = default);

    /// <summary>
    /// HardwareTypeId and GlobalHardwareType have non-null enum defaults. Omitting them passes
    /// HardwareType.eVVAny and GlobalHardwareType.Undefined, not null.
    /// </summary>
    IList<UserByAccessPoint> rpt_UserByAccessPoint(int? OperatorID = null, HardwareType HardwareTypeId = HardwareType.eVVAny, int? DeviceId = null, bool? IsActive = null, GlobalHardwareType GlobalHardwareType = GlobalHardwareType.Undefined);
    Task<IList<UserByAccessPoint>> rpt_UserByAccessPointAsync(int? OperatorID = null, HardwareType HardwareTypeId = HardwareType.eVVAny, int? DeviceId = null, bool? IsActive = null, GlobalHardwareType GlobalHardwareType = GlobalHardwareType.Undefined, CancellationToken ct = default);

    /// <summary>
    /// cardholderID has no default, so every call must pass it explicitly, even when the value is
    /// null.
    /// </summary>
    IList<ObjectByCardholder> rpt_ObjectsByCardholder(int? cardholderID);
    Task<IList<ObjectByCardholder>> rpt_ObjectsByCardholderAsync(int? cardholderID, CancellationToken ct = default);
}
