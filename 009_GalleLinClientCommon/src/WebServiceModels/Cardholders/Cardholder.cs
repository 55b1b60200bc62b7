using GalleLin.Common;

namespace GalleLin.ClientCommon.WebServiceModels.Cardholders
{
    /// <summary>
    /// Cardholder
    /// </summary>
    public class Cardholder : CardholderBase
    {
        /// <summary>
        /// Cardholder type
        /// </summary>
        public CardholderType CardholderType { get; set; }
        public string CardholderTypeName { get; set; }
        public System.Collections.Generic.List<Card> Cards { get; set; }
        public byte[] CurrentImage { get; set; }
        public byte[] CurrentImageSafe { get; set; }
        public byte[] Fingerprint { get; set; }
        public string FullName { get; set; }
        public System.Collections.Generic.List<BaseHardwareClass> Hardware { get; set; }
        public System.Collections.Generic.List<byte[]> Images { get; set; }
        public bool IsChecked { get; set; }
        public byte[] OriginalImage { get; set; }
        public byte[] OriginalImageSafe { get; set; }
        public string PersonNumber { get; set; }
        public string TenantNames { get; set; }
        public int TenantSerialNumber { get; set; }
        public object ThreatLevel { get; set; }
        public int ThreatLevelId { get; set; }
        public string ThreatLevellName { get; set; }
        public object TreeElement { get; set; }
        public bool bExpand { get; set; }
        public int ClientTimeOffset { get; set; }
    }
}
