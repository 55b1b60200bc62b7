/*
 * Report row for a visitor, with name, employee, card, badge, activation and access level fields.
 * The copy constructor lets a caller derive a new row from an existing one, and the default
 * constructor leaves every property unset.
 */
using System;

namespace GalleLin.DataProvider.Models.MillenniumNet.Reports
{
    public class ReportVisitor
    {
        public ReportVisitor() { }

        /// <summary>
        /// Copies each property one by one. All of them are strings, DateTime? or value types, so
        /// the copy shares no mutable state with origin. A null origin returns early and yields the
        /// same empty object as the default constructor. Any property added to the class must also
        /// be copied here, or copies will silently leave it at its default.
        /// </summary>
        public ReportVisitor(ReportVisitor origin)
        {
            if (origin == null) return;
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
            this.CardFormat = origin.CardFormat;
            CardClass = origin.CardClass;
            ActivationDate = origin.ActivationDate;
            ExpirationDate = origin.ExpirationDate;
            Active = origin.Active;
            AccessLevelName = origin.AccessLevelName;
            AccessLevelValue = origin.AccessLevelValue;
        }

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
    }
}
