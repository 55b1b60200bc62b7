/*
 * Holds one cardholder's person, card, vehicle, parking and image data as a bindable object for
 * data-bound views. Each settable property stores its value in a backing field and raises
 * PropertyChanged through NotifyPropertyChanged. The read-only composites FullName, FirstLastNames
 * and FullAddress have no storage of their own: they are rebuilt on every read, and the setters of
 * the fields they depend on raise their names as well. An ID equal to int.MaxValue marks a record
 * that IsNew reports as new, and the constructor starts every instance in that state with both
 * image actions at None.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Drawing;
using System;
using System.Collections.Generic;

using GalleLin.ClientCommon;

namespace Badging.Common
{
    public class Cardholder : INotifyPropertyChanged
    {
        /// <summary>
        /// Puts the object in its new state: the int.MaxValue ID is the sentinel that IsNew tests,
        /// and both image actions start at None.
        /// </summary>
        public Cardholder()
        {
            ID = int.MaxValue;
            PhotoAction = ImageAction.None;
            SignatureAction = ImageAction.None;
        }

        /// <summary>
        /// A plain auto-property that raises no notification. Assigning any value other than
        /// int.MaxValue makes IsNew return false.
        /// </summary>
        public int ID { get; set; }

        #region Person
        private string _FirstName = string.Empty;
        /// <summary>
        /// FullName and FirstLastNames have no setters, so this setter also raises their names.
        /// Without those calls, bound views showing the composites would not refresh. Every
        /// assignment raises all three events, even when the value is unchanged.
        /// </summary>
        public string FirstName { get { return _FirstName; } set { _FirstName = value; NotifyPropertyChanged("FirstName"); NotifyPropertyChanged("FullName"); NotifyPropertyChanged("FirstLastNames"); } }

        private string _LastName = string.Empty;
        /// <summary>
        /// Raises the same three names as FirstName, because LastName also feeds both composites.
        /// </summary>
        public string LastName { get { return _LastName; } set { _LastName = value; NotifyPropertyChanged("LastName"); NotifyPropertyChanged("FullName"); NotifyPropertyChanged("FirstLastNames"); } }

        /// <summary>
        /// Joins the names with a space and trims the result. For example, "Ann" and "" give "Ann "
        /// and then "Ann". Two empty names give "".
        /// </summary>
        public string FullName { get { return (this.FirstName + " " + this.LastName).Trim(); } }
        /// <summary>
        /// The Description attribute supplies display text for this property. Trim removes only
        /// whitespace, so "Ann" and "Lee" give "Ann, Lee", "Ann" and "" give "Ann,", and two empty
        /// names give ",".
        /// </summary>
        [Description("First, Last Names")]
        public string FirstLastNames { get { return (this.FirstName + ", " + this.LastName).Trim(); } }

        private string _MiddleName = string.Empty;
        public string MiddleName { get { return _MiddleName; } set { _MiddleName = value; NotifyPropertyChanged("MiddleName"); } }

        private string _EmployeeID = string.Empty;
        public string EmployeeID { get { return _EmployeeID; } set { _EmployeeID = value; NotifyPropertyChanged("EmployeeID"); } }

        private string _Sex = string.Empty;
        public string Sex { get { return _Sex; } set { _Sex = value; NotifyPropertyChanged("Sex"); } }

        private string _Address1 = string.Empty;
        /// <summary>
        /// Each address part raises FullAddress as well as its own name, because FullAddress is
        /// computed from all five parts.
        /// </summary>
        public string Address1 { get { return _Address1; } set { _Address1 = value; NotifyPropertyChanged("Address1"); NotifyPropertyChanged("FullAddress"); } }

        private string _Address2 = string.Empty;
        public string Address2 { get { return _Address2; } set { _Address2 = value; NotifyPropertyChanged("Address2"); NotifyPropertyChanged("FullAddress"); } }

        private string _City = string.Empty;
        public string City { get { return _City; } set { _City = value; NotifyPropertyChanged("City"); NotifyPropertyChanged("FullAddress"); } }

        private string _State = string.Empty;
        public string State { get { return _State; } set { _State = value; NotifyPropertyChanged("State"); NotifyPropertyChanged("FullAddress"); } }

        private string _Zip = string.Empty;
        public string Zip { get { return _Zip; } set { _Zip = value; NotifyPropertyChanged("Zip"); NotifyPropertyChanged("FullAddress"); } }

        /// <summary>
        /// Builds three lines: Address1, then Address2, then "City State Zip". Trim removes
        /// whitespace and line breaks only at the two ends. For example, "1 Main", "", "Town",
        /// "ST", "12345" give "1 Main", an empty middle line, and then "Town ST 12345".
        /// </summary>
        public string FullAddress { get { return (this.Address1 + Environment.NewLine + this.Address2 + Environment.NewLine + this.City + " " + this.State + " " + this.Zip).Trim(); } }

        private string _Phone = string.Empty;
        public string Phone { get { return _Phone; } set { _Phone = value; NotifyPropertyChanged("Phone"); } }

        /// <summary>
        /// A nullable date, where null means no value is set. The same applies to every DateTime?
        /// property below.
        /// </summary>
        private DateTime? _BirthDay;
        public DateTime? BirthDay { get { return _BirthDay; } set { _BirthDay = value; NotifyPropertyChanged("BirthDay"); } }

        private string _Email = string.Empty;
        public string Email { get { return _Email; } set { _Email = value; NotifyPropertyChanged("Email"); } }
        #endregion

        #region Card
        private string _CurrentStatus = string.Empty;
        public string CurrentStatus { get { return _CurrentStatus; } set { _CurrentStatus = value; NotifyPropertyChanged("CurrentStatus"); } }

        private string _PrintedCardNumber = string.Empty;
        public string PrintedCardNumber { get { return _PrintedCardNumber; } set { _PrintedCardNumber = value; NotifyPropertyChanged("PrintedCardNumber"); } }

        private long? _EncodedCardNumber;
        /// <summary>
        /// Kept as a nullable number, separate from the string PrintedCardNumber; the two are not
        /// kept in sync here.
        /// </summary>
        public long? EncodedCardNumber { get { return _EncodedCardNumber; } set { _EncodedCardNumber = value; NotifyPropertyChanged("EncodedCardNumber"); } }

        private DateTime? _ActivationDate;
        public DateTime? ActivationDate { get { return _ActivationDate; } set { _ActivationDate = value; NotifyPropertyChanged("ActivationDate"); } }

        private DateTime? _ExpirationDate;
        public DateTime? ExpirationDate { get { return _ExpirationDate; } set { _ExpirationDate = value; NotifyPropertyChanged("ExpirationDate"); } }

        /// <summary>
        /// Defaults to true, so a freshly constructed cardholder reports as active.
        /// </summary>
        private bool _Active = true;
        public bool Active { get { return _Active; } set { _Active = value; NotifyPropertyChanged("Active"); } }

        private string _CardFormat = string.Empty;
        public string CardFormat { get { return _CardFormat; } set { _CardFormat = value; NotifyPropertyChanged("CardFormat"); } }

        private string _FacilityCode = string.Empty;
        public string FacilityCode { get { return _FacilityCode; } set { _FacilityCode = value; NotifyPropertyChanged("FacilityCode"); } }

        private string _BadgeType = string.Empty;
        public string BadgeType { get { return _BadgeType; } set { _BadgeType = value; NotifyPropertyChanged("BadgeType"); } }

        private string _CardClass = string.Empty;
        public string CardClass { get { return _CardClass; } set { _CardClass = value; NotifyPropertyChanged("CardClass"); } }

        private int? _PINCode;
        /// <summary>
        /// PINCode and IssueCode are nullable ints and start as null.
        /// </summary>
        public int? PINCode { get { return _PINCode; } set { _PINCode = value; NotifyPropertyChanged("PINCode"); } }

        private int? _IssueCode;
        public int? IssueCode { get { return _IssueCode; } set { _IssueCode = value; NotifyPropertyChanged("IssueCode"); } }

        private string _PrimaryLocation = string.Empty;
        public string PrimaryLocation { get { return _PrimaryLocation; } set { _PrimaryLocation = value; NotifyPropertyChanged("PrimaryLocation"); } }

        private string _Department = string.Empty;
        public string Department { get { return _Department; } set { _Department = value; NotifyPropertyChanged("Department"); } }

        private string _EmployeeClass = string.Empty;
        public string EmployeeClass { get { return _EmployeeClass; } set { _EmployeeClass = value; NotifyPropertyChanged("EmployeeClass"); } }

        private string _MasterArea = string.Empty;
        public string MasterArea { get { return _MasterArea; } set { _MasterArea = value; NotifyPropertyChanged("MasterArea"); } }

        private string _Supervisor = string.Empty;
        public string Supervisor { get { return _Supervisor; } set { _Supervisor = value; NotifyPropertyChanged("Supervisor"); } }

        private DateTime? _IssueDate;
        public DateTime? IssueDate { get { return _IssueDate; } set { _IssueDate = value; NotifyPropertyChanged("IssueDate"); } }

        private DateTime? _EmploymentDate;
        public DateTime? EmploymentDate { get { return _EmploymentDate; } set { _EmploymentDate = value; NotifyPropertyChanged("EmploymentDate"); } }

        private string _CompanyEMail = string.Empty;
        public string CompanyEMail { get { return _CompanyEMail; } set { _CompanyEMail = value; NotifyPropertyChanged("CompanyEMail"); } }

        private string _InternalPhone = string.Empty;
        public string InternalPhone { get { return _InternalPhone; } set { _InternalPhone = value; NotifyPropertyChanged("InternalPhone"); } }

        private string _Comment1 = string.Empty;
        public string Comment1 { get { return _Comment1; } set { _Comment1 = value; NotifyPropertyChanged("Comment1"); } }

        private string _Comment2 = string.Empty;
        public string Comment2 { get { return _Comment2; } set { _Comment2 = value; NotifyPropertyChanged("Comment2"); } }

        private bool _AdaShunt = false;
        public bool AdaShunt { get { return _AdaShunt; } set { _AdaShunt = value; NotifyPropertyChanged("AdaShunt"); } }

        private bool? _AdaShuntSearch;
        /// <summary>
        /// A nullable bool that starts as null and is stored independently of AdaShunt, which
        /// defaults to false.
        /// </summary>
        public bool? AdaShuntSearch { get { return _AdaShuntSearch; } set { _AdaShuntSearch = value; NotifyPropertyChanged("AdaShuntSearch"); } }

        private string _VehicleModel = string.Empty;
        public string VehicleModel { get { return _VehicleModel; } set { _VehicleModel = value; NotifyPropertyChanged("VehicleModel"); } }

        private string _VehicleColor = string.Empty;
        public string VehicleColor { get { return _VehicleColor; } set { _VehicleColor = value; NotifyPropertyChanged("VehicleColor"); } }

        private string _VehicleYear = string.Empty;
        public string VehicleYear { get { return _VehicleYear; } set { _VehicleYear = value; NotifyPropertyChanged("VehicleYear"); } }

        private string _LicensePlateNo = string.Empty;
        public string LicensePlateNo { get { return _LicensePlateNo; } set { _LicensePlateNo = value; NotifyPropertyChanged("LicensePlateNo"); } }

        private DateTime? _BadgePrintDate;
        public DateTime? BadgePrintDate { get { return _BadgePrintDate; } set { _BadgePrintDate = value; NotifyPropertyChanged("BadgePrintDate"); } }

        private DateTime? _ReIssueDate;
        public DateTime? ReIssueDate { get { return _ReIssueDate; } set { _ReIssueDate = value; NotifyPropertyChanged("ReIssueDate"); } }

        private string _ParkingDesignation = string.Empty;
        public string ParkingDesignation { get { return _ParkingDesignation; } set { _ParkingDesignation = value; NotifyPropertyChanged("ParkingDesignation"); } }

        private string _ParkingAssignment = string.Empty;
        public string ParkingAssignment { get { return _ParkingAssignment; } set { _ParkingAssignment = value; NotifyPropertyChanged("ParkingAssignment"); } }

        private DateTime? _DateAdd;
        public DateTime? DateAdd { get { return _DateAdd; } set { _DateAdd = value; NotifyPropertyChanged("DateAdd"); } }

        private DateTime? _DateUpdate;
        public DateTime? DateUpdate { get { return _DateUpdate; } set { _DateUpdate = value; NotifyPropertyChanged("DateUpdate"); } }
        #endregion

        #region UserFields
        /// <summary>
        /// Values are keyed by int. The setter replaces the whole dictionary and raises a
        /// notification. Adding, changing or removing entries in the existing dictionary raises
        /// nothing, because Dictionary does not notify.
        /// </summary>
        private Dictionary<int, string> _UserFields = new Dictionary<int,string>();
        public Dictionary<int, string> UserFields { get { return _UserFields; } set { _UserFields = value; NotifyPropertyChanged("UserFields"); } }
        #endregion

        #region Images
        private Image _Photo = null;
        /// <summary>
        /// Setting Photo raises a notification but leaves PhotoAction unchanged. PhotoAction is a
        /// plain auto-property with no notification, so callers must set both themselves; the same
        /// holds for Signature and SignatureAction.
        /// </summary>
        public Image Photo { get { return _Photo; } set { _Photo = value; NotifyPropertyChanged("Photo"); } }
        public ImageAction PhotoAction { get; set; }

        private Image _Signature = null;
        public Image Signature { get { return _Signature; } set { _Signature = value; NotifyPropertyChanged("Signature"); } }
        public ImageAction SignatureAction { get; set; }
        #endregion

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// When called without an argument, CallerMemberName fills in the calling member's name.
        /// Every setter here passes its names explicitly, because several setters raise names other
        /// than their own. When nothing is subscribed, the null check makes the call a no-op.
        /// </summary>
        protected void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// True only while ID still holds the constructor's int.MaxValue sentinel.
        /// </summary>
        public bool IsNew { get { return ID == int.MaxValue; } }

        /// <summary>
        /// Returns FullName, so anywhere the object is formatted as text shows the trimmed first
        /// and last name.
        /// </summary>
        public override string ToString()
        {
            return this.FullName;
        }
    }
}
