/*
 * Extends the listed cardholder, CardholderBase, into the full record: cardholder type, vehicle
 * and parking details, cards, images, fingerprint, hardware, and tenant ownership. Cars and Owners
 * hold only integer IDs, while Cards, Hardware and Images hold whole objects. Image data is kept
 * as raw byte arrays in current, original and "Safe" variants.
 */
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
        /// <summary>
        /// AdaShunt is a nullable bool, so it can stay unset beside true and false.
        /// </summary>
        public bool? AdaShunt { get; set; }
        public DateTime? BadgeDate { get; set; }
        public DateTime? EmploymentDate { get; set; }
        public string VehicleModel { get; set; }
        public string VehicleColor { get; set; }
        public string VehicleYear { get; set; }
        public string LicensePlateNo { get; set; }
        /// <summary>
        /// Parking fields are nullable ints, so an absent value stays null rather than reading as
        /// zero.
        /// </summary>
        public int? ParkingDesignation { get; set; }
        public int? ParkingAssignment { get; set; }
        public string Comment2 { get; set; }
        /// <summary>
        /// The IDs of the cars assigned to the cardholder.
        /// </summary>
        public System.Collections.Generic.List<int> Cars { get; set; }
        public System.Collections.Generic.List<Card> Cards { get; set; }
        public byte[] CurrentImage { get; set; }
        public byte[] CurrentImageSafe { get; set; }
        public byte[] Fingerprint { get; set; }
        public string FullName { get; set; }
        public System.Collections.Generic.List<BaseHardwareClass> Hardware { get; set; }
        public System.Collections.Generic.List<BLOB.CardholderImage> Images { get; set; }
        public bool IsChecked { get; set; }
        public byte[] OriginalImage { get; set; }
        public byte[] OriginalImageSafe { get; set; }
        /// <summary>
        /// The IDs of the tenants that own the visitor.
        /// </summary>
        public System.Collections.Generic.List<int> Owners { get; set; }
        public string PersonNumber { get; set; }
        public string TenantNames { get; set; }
        public int TenantSerialNumber { get; set; }
        /// <summary>
        /// ThreatLevel is an untyped object kept beside ThreatLevelId and the name, so consumers
        /// cannot rely on its type.
        /// </summary>
        public object ThreatLevel { get; set; }
        public int ThreatLevelId { get; set; }
        public string ThreatLevellName { get; set; }
        public object TreeElement { get; set; }
        public bool bExpand { get; set; }
        public int ClientTimeOffset { get; set; }
    }
}
