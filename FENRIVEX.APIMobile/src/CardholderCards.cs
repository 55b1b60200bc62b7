/*
 * Carries one cardholder's details, a token, login values and licensed features, together with
 * that cardholder's cards; ToString yields the full name.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace FENRIVEX.APIMobile
{

    public class CardholderCards
    {
        public string Token { get; set; }
        public int CardholderID { get; set; }

        public string FirstName { get; set; }
        public string LastName { get; set; }
        /// <summary>
        /// The names are joined with one space and then trimmed, so a missing first or last name
        /// leaves no stray space: null plus "Smith" gives "Smith", and two nulls give an empty
        /// string.
        /// </summary>
        public string FullName { get => (FirstName + " " + LastName).Trim(); }
        public string EmployeeID { get; set; }
        public byte[] Image { get; set; }
        public string ReaderKey { get; set; }
        public string MLOClientID { get; set; }
        public string MLOSecret { get; set; }
        public string MLOUserName { get; set; }
        public string MLOPassword { get; set; }
        public LicenseFeature LicenseFeature { get; set; }

        public IEnumerable<Card> Cards { get; set; }

        public override string ToString()
        {
            return FullName;
        }
    }
}
