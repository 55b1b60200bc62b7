/*
 * Background services: the first six pair a Display label with a ServiceName attribute that holds
 * a separate name string, and the rest carry neither attribute.
 */
using System.ComponentModel.DataAnnotations;

namespace GalleLin.Common {
    public enum Services
    {
        [Display(Name = "Millennium Ultra Scheduler"), ServiceName("UltraScheduler")]
        RalnerixScheduler,

        [Display(Name = "Millennium Ultra Controller Manager"), ServiceName("UltraControllerManager")]
        RALNERIXControllerManager,

        [Display(Name = "Millennium Ultra Routing Manager"), ServiceName("UltraRoutingManager")]
        RALNERIXRoutingManager,

        /// <summary>
        /// Its ServiceName, W3SVC, is the standard Windows web publishing service name rather than
        /// one of the system's own.
        /// </summary>
        [Display(Name = "Millennium Ultra Web Service"), ServiceName("W3SVC")]
        W3SVC,

        [Display(Name = "Millennium Ultra ExTask Manager"), ServiceName("UltraExTaskManager")]
        RALNERIXExTaskManager,

        [Display(Name = "Tellus Configuration"), ServiceName("UltraTellusConfiguration")]
        TellusConfiguration,
        // Two more services the client's diagnostics (DiagnosticsCache) names.
        AuthorizationHolder,
        ApiIntegration,
        /// <summary>
        /// The explicit values leave 8, 9 and 11 to 13 unused.
        /// </summary>
        GRPCServer = 10,
        Scheduler = 14,
        Ultra = 15,
    }
}
