/*
 * Links one car ID to a cardholder ID, along with the cardholder's type.
 */
namespace GalleLin.DataProvider.Models.MillenniumNet
{
    public class CardholderCar
    {
        public System.Int32 CardholderID { get; set; }
        public System.Int32 CarID { get; set; }
        /// <summary>
        /// The type is fully qualified because this file imports no namespaces.
        /// </summary>
        public GalleLin.Common.CardholderType CardholderType { get; set; }
    }
}
