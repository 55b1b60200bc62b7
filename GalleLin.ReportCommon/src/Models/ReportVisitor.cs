/*
 * Holds one visitor report row of identity, card and access level fields. A copy constructor lets
 * callers start a new row from an existing one.
 */
using System;

namespace GalleLin.ReportCommon.Models
{
    public class ReportVisitor
    {
        public int ID { get; set; }
        public string Letter { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string MiddleName { get; set; }
        public string EmployeeID { get; set; }
        public string PrimaryLocation { get; set; }
        public string Department { get; set; }
        public string EmployeeClass { get; set; }
        public string PrintedNumber { get; set; }
        public string EncodedCardNumber { get; set; }
        public string BadgeType { get; set; }
        public string CardFormat { get; set; }
        public string CardClass { get; set; }
        public DateTime? ActivationDate { get; set; }
        public DateTime? ExpirationDate { get; set; }
        public bool Active { get; set; }
        public string AccessLevelName { get; set; }
        public string AccessLevelValue { get; set; }

        /// <summary>
        /// Declaring the copy constructor removes the implicit parameterless one, so this one must
        /// be written out for plain construction and object initializers.
        /// </summary>
        public ReportVisitor() { }
        /// <summary>
        /// Copies all nineteen properties one by one. Each is a string, a value type or a nullable
        /// DateTime, and strings are immutable, so the copy shares nothing that can change under
        /// it. A property added to the class must also be added here, or copies will leave it at
        /// its default.
        /// </summary>
        public ReportVisitor(ReportVisitor origin)
        {
            // A null origin returns a row with every property at its default instead of throwing.
            if (origin == null)
                return;

            ID = origin.ID;
            Letter = origin.Letter;
            FirstName = origin.FirstName;
            LastName = origin.LastName;
            MiddleName = origin.MiddleName;
            EmployeeID = origin.EmployeeID;
            PrimaryLocation = origin.PrimaryLocation;
            Department = origin.Department;
            EmployeeClass = origin.EmployeeClass;
            PrintedNumber = origin.PrintedNumber;
            EncodedCardNumber = origin.EncodedCardNumber;
            BadgeType = origin.BadgeType;
            CardFormat = origin.CardFormat;
            CardClass = origin.CardClass;
            ActivationDate = origin.ActivationDate;
            ExpirationDate = origin.ExpirationDate;
            Active = origin.Active;
            AccessLevelName = origin.AccessLevelName;
            AccessLevelValue = origin.AccessLevelValue;
        }
    }
}
