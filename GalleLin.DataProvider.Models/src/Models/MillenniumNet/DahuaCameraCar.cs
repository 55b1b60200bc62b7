/*
 * Holds a car plate with its activation and expiration dates, and defines value equality over
 * those three fields.
 */
using System;

namespace GalleLin.DataProvider.Models.MillenniumNet
{
    public class DahuaCameraCar
    {
        public string LicensePlate { get; set; } = string.Empty;
        public DateTime ActivationDate { get; set; }
        public DateTime ExpirationDate { get; set; }

        /// <summary>
        /// Equality uses ordinal string comparison on the plate and tick comparison on the dates.
        /// Any subclass instance passes the type check, so extra fields in subclasses are ignored.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            if (!(obj is DahuaCameraCar))
            {
                return false;
            }

            DahuaCameraCar carInfo = (DahuaCameraCar)obj;

            return (LicensePlate == carInfo.LicensePlate && ActivationDate == carInfo.ActivationDate && ExpirationDate == carInfo.ExpirationDate);
        }
        /// <summary>
        /// The XOR of the three hashes matches Equals. A null plate adds 0, so two cars with null
        /// plates and equal dates hash alike.
        /// </summary>
        public override int GetHashCode()
        {
            return (LicensePlate?.GetHashCode() ?? 0) ^ ActivationDate.GetHashCode() ^ ExpirationDate.GetHashCode();
        }
    }
}
