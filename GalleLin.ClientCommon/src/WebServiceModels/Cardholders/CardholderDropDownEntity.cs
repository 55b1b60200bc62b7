namespace GalleLin.ClientCommon.WebServiceModels.Cardholders
{
    /// <summary>
    /// Value of a drop-down cardholder field
    /// </summary>
    public class CardholderDropDownEntity : BaseHardwareClass
    {
        public string FullName { get; set; }
        public int TenantSerialNumber { get; set; }
        public GalleLin.Common.CardholderField FieldID { get; set; }
    }
}
