namespace GalleLin.ClientCommon.WebServiceModels.Cardholders
{
    /// <summary>
    /// Cardholder as listed
    /// </summary>
    public class CardholderBase : BaseHardwareClass
    {
    }
}
