using GalleLin.Common;

namespace GalleLin.ClientCommon.WebServiceModels.Cardholders
{
    /// <summary>
    /// Cardholder
    /// </summary>
    public class Cardholder : CardholderBase
    {
        /// <summary>
        /// Employee identificator
        /// </summary>
        public string EmployeeID { get; set; }
        /// <summary>
        /// Cardholder type
        /// </summary>
        public CardholderType CardholderType { get; set; }
    }
}
