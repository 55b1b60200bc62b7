/*
 * Runs the configuration and door status reports. Each method logs its name with its filter
 * arguments, then hands GetDbData a callback that calls the matching rpt_ procedure on the context
 * it is given and returns that call's rows. OperatorID comes right after the database name in
 * every signature, but it goes to each procedure as the last argument. The text range pairs and
 * the nullable tenant, controller and door IDs are passed on unchanged, so a null stays null for
 * the procedure.
 */
using GalleLin.Common;
using GalleLin.DataProvider.Models.MillenniumNet.Reports;

namespace GalleLin.ReportServerCommon.Services
{
    /// <summary>
    /// Reports service: the configuration and status reports IReports declares and ReportData calls,
    /// each read from its rpt_ stored procedure in the style of the other report methods.
    /// </summary>
    public partial class Reports
    {
        /// <summary>Gets report: Alarm Event Definitions</summary>
        public async Task<IList<AlarmEventDefinition>> AlarmEventDefinitions(string DatabaseName, int OperatorID, string textFrom, string textTo)
        {
            // The log entry carries only the text range, not the database name or the operator.
            logger.LogInformation($"{Helpers.GetFullName(this, nameof(AlarmEventDefinitions))}({textFrom}, {textTo})");
            // Argument order matters here: the procedure takes textFrom, textTo and then
            // OperatorID, which differs from this method's parameter order.
            return await GetDbData(DatabaseName, async c => await c.rpt_AlarmEventDefinitionsAsync(textFrom, textTo, OperatorID).ConfigureAwait(false)).ConfigureAwait(false);
        }

        /// <summary>Gets report: Input Configuration</summary>
        public async Task<IList<InputConfig>> InputConfiguration(string DatabaseName, int OperatorID, string textFrom, string textTo)
        {
            logger.LogInformation($"{Helpers.GetFullName(this, nameof(InputConfiguration))}({textFrom}, {textTo})");
            return await GetDbData(DatabaseName, async c => await c.rpt_InputConfigAsync(textFrom, textTo, OperatorID).ConfigureAwait(false)).ConfigureAwait(false);
        }

        /// <summary>Gets report: Output Configuration</summary>
        public async Task<IList<OutputConfig>> OutputConfiguration(string DatabaseName, int OperatorID, string textFrom, string textTo)
        {
            logger.LogInformation($"{Helpers.GetFullName(this, nameof(OutputConfiguration))}({textFrom}, {textTo})");
            return await GetDbData(DatabaseName, async c => await c.rpt_OutputConfigAsync(textFrom, textTo, OperatorID).ConfigureAwait(false)).ConfigureAwait(false);
        }

        /// <summary>Gets report: Controller Configuration</summary>
        public async Task<IList<ControllerConfig>> ControllerConfiguration(string DatabaseName, int OperatorID, string textFrom, string textTo)
        {
            logger.LogInformation($"{Helpers.GetFullName(this, nameof(ControllerConfiguration))}({textFrom}, {textTo})");
            return await GetDbData(DatabaseName, async c => await c.rpt_ControllerConfigAsync(textFrom, textTo, OperatorID).ConfigureAwait(false)).ConfigureAwait(false);
        }

        /// <summary>Gets report: Elevator Configuration</summary>
        public async Task<IList<ElevatorsConfig>> ElevatorConfiguration(string DatabaseName, int OperatorID, string textFrom, string textTo)
        {
            logger.LogInformation($"{Helpers.GetFullName(this, nameof(ElevatorConfiguration))}({textFrom}, {textTo})");
            return await GetDbData(DatabaseName, async c => await c.rpt_ElevatorsConfigAsync(textFrom, textTo, OperatorID).ConfigureAwait(false)).ConfigureAwait(false);
        }

        /// <summary>Gets report: Doors Status</summary>
        public async Task<IList<DoorsStatus>> DoorsStatuses(string DatabaseName, int OperatorID, int? TenantID, int? ControllerID, IEnumerable<int> doorsID = null)
        {
            // The door ID list is left out of the log; only the tenant and controller filters
            // appear in it.
            logger.LogInformation($"{Helpers.GetFullName(this, nameof(DoorsStatuses))}({TenantID}, {ControllerID})");
            // doorsID is copied into an array once, before the procedure call, and a null list is
            // passed on as null.
            return await GetDbData(DatabaseName, async c => await c.rpt_DoorsStatusAsync(TenantID, ControllerID, doorsID?.ToArray(), OperatorID).ConfigureAwait(false)).ConfigureAwait(false);
        }

        /// <summary>Gets report: Door Configuration (the procedure names the controller SiteID)</summary>
        public async Task<IList<DoorsConfig>> DoorConfiguration(string DatabaseName, int OperatorID, int? TenantID = null, int? ControllerID = null, int? DoorID = null)
        {
            logger.LogInformation($"{Helpers.GetFullName(this, nameof(DoorConfiguration))}({TenantID}, {ControllerID}, {DoorID})");
            // All three filters default to null, so a call that gives only the database and
            // operator passes three nulls to the procedure.
            return await GetDbData(DatabaseName, async c => await c.rpt_DoorsConfigAsync(TenantID, ControllerID, DoorID, OperatorID).ConfigureAwait(false)).ConfigureAwait(false);
        }
    }
}
