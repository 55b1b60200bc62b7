using GalleLin.ClientCommon.WebServiceModels.SystemAdministration;

namespace GalleLin.ClientCommon.WebServiceModels.Settings
{
    /// <summary>
    /// Operator command run by a start and an end schedule
    /// </summary>
    public class GroupedSchedule : BaseHardwareClass
    {
        /// <summary>
        /// Schedule that starts the command
        /// </summary>
        public ScheduledTask StartSchedule { get; set; }
        /// <summary>
        /// Schedule that ends the command
        /// </summary>
        public ScheduledTask EndSchedule { get; set; }
        public OperatorCommand StartCommand { get; set; }
        public OperatorCommand EndCommand { get; set; }
    }
}
