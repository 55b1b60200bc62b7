namespace GalleLin.ClientCommon.WebServiceModels.SystemAdministration
{
    /// <summary>
    /// Row of the objects-by-cardholder report
    /// </summary>
    public class ObjectByCardholder
    {
    }
}
