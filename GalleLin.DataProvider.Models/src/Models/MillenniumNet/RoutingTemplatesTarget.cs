/*
 * Holds one target of a routing template as settable properties with no logic. It identifies what
 * the target is, when and by whom it applies, the linked input and output, and the step and
 * template routing falls back to on failure.
 */
using GalleLin.Common;

namespace GalleLin.DataProvider.Models.MillenniumNet
{
    /// <summary>
    /// Target (step) of a routing template and where routing goes when it fails.
    /// </summary>
    public class RoutingTemplatesTarget
    {
        public int ID { get; set; }
        public int RoutingTemplateID { get; set; }
        public int TemplateID { get; set; }
        public byte TargetType { get; set; }
        public int TargetID { get; set; }
        public int TimePeriodID { get; set; }
        public int OperatorID { get; set; }
        public int InputId { get; set; }
        public int OutputId { get; set; }
        public bool Enabled { get; set; }
        public byte FailRoutingStep { get; set; }
        public int FailRoutingTemplateID { get; set; }
        public RoutingLevel RoutingLevelID { get; set; }
        /// <summary>
        /// RoutingLevelID and RoutingLevel are two separate properties of the same RoutingLevel
        /// type, and each one is set on its own.
        /// </summary>
        public RoutingLevel RoutingLevel { get; set; }
    }
}
