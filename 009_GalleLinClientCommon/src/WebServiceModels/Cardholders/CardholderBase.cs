namespace GalleLin.ClientCommon.WebServiceModels.Cardholders
{
    /// <summary>
    /// Cardholder as listed
    /// </summary>
    public class CardholderBase : BaseHardwareClass
    {
        [Newtonsoft.Json.JsonIgnore]
        [System.Text.Json.Serialization.JsonIgnore]
        public new string ToString { get; set; }
    }
}
