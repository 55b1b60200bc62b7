namespace GalleLin.ClientCommon.WebServiceModels.Cardholders
{
    /// <summary>
    /// Value of a drop-down cardholder field
    /// </summary>
    public class CardholderDropDownEntity : BaseHardwareClass
    {
    }
}
