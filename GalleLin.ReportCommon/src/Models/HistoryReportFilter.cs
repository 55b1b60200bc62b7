/*
 * History report filter that adds object, door, card, cardholder and hardware criteria;
 * GetObjectTypes narrows the base category's object types by HardwareType.
 */
using System;
using System.Linq;

namespace GalleLin.ReportCommon.Models
{
    public class HistoryReportFilter: HistoryBaseReportFilter
    {
        public int[] ObjectIDs { get; set; }
        public int[] DoorIDs { get; set; }
        /// <summary>
        /// The name lists default to empty strings rather than null.
        /// </summary>
        public string ObjectNames { get; set; } = string.Empty;
        public string DoorNames { get; set; } = string.Empty;
        public CredentialCode[] CardCodes { get; set; }
        public GalleLin.Common.CardholderType? CardholderType { get; set; }
        public GalleLin.Common.HardwareType HardwareType { get; set; }
        public GalleLin.Common.HardwareType? FilterHardwareType { get; set; }
        public int? TenantID { get; set; }
        public int? ControllerID { get; set; }

        /// <summary>
        /// HardwareType None returns every type for the categories. Otherwise only types whose
        /// Converter.ObjectType2HardwareType equals HardwareType are kept, and FilterHardwareType
        /// is not consulted.
        /// </summary>
        public GalleLin.Common.ObjectType[] GetObjectTypes()
        {
            var objectTypesForCategory = GetObjectTypesFromCategory();
            if (HardwareType == GalleLin.Common.HardwareType.None) return objectTypesForCategory.ToArray();
            return objectTypesForCategory.Where(x => GalleLin.Common.Converter.ObjectType2HardwareType(x) == HardwareType).ToArray();
        }
    }
}
