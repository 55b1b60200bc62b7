/*
 * Holds the activation and expiration dates and times of cards. Dates and times are kept as
 * separate DateTime values.
 */
using System;

namespace GalleLin.DataProvider.Models.MillenniumNet
{
    public class CardsGetRefreshTime
    {
        public DateTime ActivationDate { get; set; }
        public DateTime ExpirationDate { get; set; }
        public DateTime ActivationTime { get; set; }
        public DateTime ExpirationTime { get; set; }
    }
}
