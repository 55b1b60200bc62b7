/*
 * Describes one elevator controller for reports. Its reader, WeigandMode and ABA enums are each
 * paired with a text property derived from that enum.
 */
using GalleLin.Common;
using GalleLin.Common.DCD;

namespace GalleLin.ReportCommon.Models
{
    public class DCDElevatorsConfig
    {
        public HardwareType HardwareType { get; set; }
        public string Name { get; set; }
        public string Site { get; set; }
        public bool OnLine { get; set; }
        /// <summary>
        /// Byte address, so 0 to 255.
        /// </summary>
        public byte Address { get; set; }
        public ReaderType ReaderType { get; set; }
        /// <summary>
        /// These AsString setters ignore assigned values; the getters always reflect the enum
        /// through AttributeHelper on every read.
        /// </summary>
        public string ReaderTypeAsString { get { return AttributeHelper.GetDescriptionAttribute(ReaderType); } set { return; } }
        public string CardFormat { get; set; }
        public WeigandMode WeigandMode { get; set; }
        public string WeigandModeAsString { get { return AttributeHelper.GetDescriptionAttribute(WeigandMode); } set { return; } }
        public ABAMode ABAMode { get; set; }
        public string ABAModeAsString { get { return AttributeHelper.GetDescriptionAttribute(ABAMode); } set { return; } }

    }
}
