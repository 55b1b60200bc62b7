/*
 * Holds the shared personal, address, employment, vehicle and badge fields of a cardholder. The
 * MaxLength attributes cap text lengths for validation and mapping. Lookup-style fields such as
 * department or parking are nullable integer IDs. One property, NameWithParent, is computed from
 * the name parts and is left out of JSON output.
 */
using Newtonsoft.Json;
using System;
using System.ComponentModel.DataAnnotations;
using GalleLin.Common;

namespace GalleLin.DataProvider.Models.MillenniumNet
{
    public class CardholderBase
    {
        [MaxLength(150)]
        public String FirstName { get; set; }
        [MaxLength(150)]
        public String LastName { get; set; }
        [MaxLength(50)]
        public String EmployeeID { get; set; }
        [MaxLength(50)]
        public String MiddleName { get; set; }
        /// <summary>
        /// With a maximum length of 1, this holds at most one character.
        /// </summary>
        [MaxLength(1)]
        public String Sex { get; set; }
        [MaxLength(150)]
        public String Address1 { get; set; }
        [MaxLength(150)]
        public String Address2 { get; set; }
        [MaxLength(150)]
        public String City { get; set; }
        [MaxLength(50)]
        public String State { get; set; }
        [MaxLength(20)]
        public String Zip { get; set; }
        [MaxLength(150)]
        public String Phone { get; set; }
        public DateTime? BirthDay { get; set; }
        public Int32? PrimaryLocation { get; set; }
        public Int32? Department { get; set; }
        public Int32? EmployeeClass { get; set; }
        [MaxLength(150)]
        public String MasterArea { get; set; }
        [MaxLength(150)]
        public String Supervisor { get; set; }
        public DateTime? IssueDate { get; set; }
        public DateTime? EmploymentDate { get; set; }
        [MaxLength(150)]
        public String CompanyEMail { get; set; }
        [MaxLength(150)]
        public String InternalPhone { get; set; }
        public String Comment1 { get; set; }
        public Boolean? AdaShunt { get; set; }
        [MaxLength(150)]
        public String VehicleModel { get; set; }
        [MaxLength(150)]
        public String VehicleColor { get; set; }
        [MaxLength(150)]
        public String VehicleYear { get; set; }
        [MaxLength(150)]
        public String LicensePlateNo { get; set; }
        public DateTime? BadgeDate { get; set; }
        public DateTime? ReIssueDate { get; set; }
        public Int32? ParkingDesignation { get; set; }
        public Int32? ParkingAssignment { get; set; }
        public String Comment2 { get; set; }
        /// <summary>
        /// Tenants are kept here as a single string of up to 1000 characters.
        /// </summary>
        [MaxLength(1000)]
        public String TenantsString { get; set; }
        public DateTime? DateAdd { get; set; }
        public DateTime? DateUpdate { get; set; }

        /// <summary>
        /// Newtonsoft skips this property when serializing, so the formatted name is computed on
        /// read and never sent in JSON.
        /// </summary>
        [JsonIgnore]
        public String NameWithParent
        {
            get
            {
                // A blank or whitespace middle name gives "Last, First". Otherwise the middle name
                // comes before the first name, as "{0}, {2}. {1}": LastName "Lee", FirstName
                // "Ann", MiddleName "B" gives "Lee, B. Ann". If both first and last names are
                // blank, the result is empty whatever the middle name is. Trim only strips outer
                // spaces, so LastName null with FirstName "Ann" gives ", Ann".
                return (String.IsNullOrWhiteSpace(MiddleName) ?
                            String.IsNullOrWhiteSpace(LastName) & String.IsNullOrWhiteSpace(FirstName) ? String.Empty : String.Format("{0}, {1}", LastName, FirstName).Trim() :
                            String.IsNullOrWhiteSpace(LastName) & String.IsNullOrWhiteSpace(FirstName) ? String.Empty : String.Format("{0}, {2}. {1}", LastName, FirstName, MiddleName).Trim());
            }
        }

        public String EMail { get; set; }
        public CardholderType CardholderType { get; set; }
    }
}
