/*
 * Holds the label text and show/hide flags for a cardholder form, plus one label per access-level
 * slot. The constructor fills the slots with numbered placeholder labels and turns every
 * visibility flag on. ResetValues then overwrites labels and, for most fields, visibility from a
 * list of CardholderField items keyed by numeric ID. Clone copies the labels, flags and
 * access-level list into a new instance with the same slot count. CombineVisibility merges another
 * instance's flags into this one with a logical OR and leaves labels untouched.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using GalleLin.ClientCommon.WebServiceModels;

namespace GalleLin.Ultra.Models
{
    public class CardholderFormFields
    {
        // 进程所占用的锁定标记
        private enum LongTsk { LoadCustomFieldNames }

        /// <summary>
        /// Number of access-level slots given to the constructor; ResetValues uses it as the width
        /// of the accepted ID range, and Clone passes it on so the copy has the same slot count.
        /// </summary>
        private readonly int accessLevelPerCard;

        /// <summary>
        /// Each string property below starts empty and becomes a label in the form Name + ":" once
        /// ResetValues sees its ID; a field whose ID never arrives keeps its empty string.
        /// </summary>
        public string FirstName {get;set;} = string.Empty;
        public string LastName {get;set;} = string.Empty;
        public string MiddleName {get;set;} = string.Empty;
        public string EmployeeID {get; set;} = string.Empty;
        public string Sex {get;set;} = string.Empty;
        public string Address1 {get;set;} = string.Empty;
        public string Address2 {get;set;} = string.Empty;
        public string City {get;set;} = string.Empty;
        public string State {get;set;} = string.Empty;        // 县/州也用了此字段
        public string Zip {get;set;} = string.Empty;
        public string Phone {get;set;} = string.Empty;
        public string Birthday {get;set;} = string.Empty;
        public string EMail {get;set;} = string.Empty;
        public string CurrentStatus { get; set; } = string.Empty;
        public string PrintedCardNo {get;set;} = string.Empty;
        public string EncodedCardNo {get;set;} = string.Empty;
        public string ActivationDate {get;set;} = string.Empty;
        public string ExpirationDate {get;set;} = string.Empty;
        public string Active {get;set;} = string.Empty;
        public string CardFormat {get;set;} = string.Empty;
        public string FacilityCode {get;set;} = string.Empty;
        public string BadgeType {get;set;} = string.Empty;        // 别名CardType
        public string CardClass {get;set;} = string.Empty;
        public string PINCode {get;set;} = string.Empty;
        public string IssueCode {get;set;} = string.Empty;
        public string PrimaryLocation {get;set;} = string.Empty;  // 别名HomeLocation
        public string Department {get;set;} = string.Empty;
        public string EmployeeClass {get;set;} = string.Empty;    // 别名CardholderClass
        public string IssueDate {get;set;} = string.Empty;        // 别名TroubleDate
        public string EmploymentDate {get;set; } = string.Empty;  // 别名AuthorityDate
        public string CompanyEMail {get;set;} = string.Empty;
        public string MasterArea {get;set;} = string.Empty;
        public string InternalPhone {get;set;} = string.Empty;    // 别名Ext
        public string Supervisor {get;set;} = string.Empty;       // 别名Watcher
        public string Comment1 {get;set;} = string.Empty;         // 别名Notes
        public string ADAShunt {get;set;} = string.Empty;         // 别名Priority
        public string VehicleModel {get;set;} = string.Empty;
        public string VehicleColor {get;set;} = string.Empty;
        public string VehicleYear {get;set;} = string.Empty;      // 别名VehicleMake
        public string LicensePlateNo {get;set;} = string.Empty;    // 别名LicenseTag
        public string BadgePrintDate {get;set;} = string.Empty;    // 别名BadgeLastIssued
        public string ReIssueDate {get;set;} = string.Empty;       // 别名BadgeNextDue
        public string ParkingDesignation {get;set;} = string.Empty;  // 别名ParkingLot
        public string ParkingAssignment {get;set;} = string.Empty;   // 别名ForceAntipassback
        public string Comment2 {get;set;} = string.Empty;            // 别名LimitCard
        /// <summary>
        /// One label per access-level slot, indexed from 0; the constructor gives it exactly
        /// accessLevelPerCard entries. Only this class can replace the list, though callers can
        /// still change its contents through the getter.
        /// </summary>
        public List<string> AccessLevel {get; private set;}

        // 卡编号的字段别名为Control1
        public string CarName1 {get;set;} = string.Empty;
        // 卡编号的字段别名为Control2
        public string CarName2 {get;set;} = string.Empty;
        // 卡编号的字段别名为UpdatedByControl
        public string CarID {get;set;} = string.Empty;
        // 卡编号的字段别名为DestLocation
        public string ObjectName1 {get;set;} = string.Empty;
        // 卡编号的字段别名为DestCategory
        public string ObjectName2 {get;set;} = string.Empty;
        // 卡编号的字段别名为DestDevice
        public string ObjectID {get;set;} = string.Empty;
        public string AssaAbloyUserFlag {get;set; } = string.Empty;

        // 这些字段显示权限
        public bool MiddleNameVisibility {get;set;}
        public bool SexVisibility {get;set;}
        public bool Address1Visibility {get;set;}
        public bool Address2Visibility {get;set;}
        public bool CityVisibility {get;set;}
        public bool StateVisibility {get;set;}
        public bool ZipVisibility {get;set;}
        public bool PhoneVisibility {get;set;}
        public bool BirthdayVisibility {get;set;}
        public bool EMailVisibility {get;set;}
        public bool CurrentStatusVisibility {get;set;}
        public bool PrintedCardNoVisibility {get;set;}
        public bool BadgeTypeVisibility {get; set;}
        public bool CardClassVisibility {get; set;}
        public bool PINCodeVisibility {get;set;}
        public bool IssueCodeVisibility {get;set;}
        public bool PrimaryLocationVisibility {get; set;}
        public bool DepartmentVisibility {get; set;}
        public bool EmployeeClassVisibility {get;set;}
        public bool IssueDateVisibility {get;set;}
        public bool EmploymentDateVisibility {get;set;}
        public bool CompanyEMailVisibility {get;set;}
        public bool MasterAreaVisibility {get;set;}
        public bool InternalPhoneVisibility {get;set;}
        public bool SupervisorVisibility {get;set;}
        public bool Comment1Visibility { get;set;}
        public bool ADAShuntVisibility {get;set;}
        public bool VehicleModelVisibility {get;set;}
        public bool VehicleColorVisibility {get;set;}
        public bool VehicleYearVisibility {get;set;}
        public bool LicensePlateNoVisibility {get;set;}
        public bool BadgePrintDateVisibility {get;set;}
        public bool ReIssueDateVisibility {get;set;}
        public bool ParkingDesignationVisibility {get;set;}
        public bool ParkingAssignmentVisibility {get;set;}
        public bool Comment2Visibility {get;set;}
        public bool AssaAbloyUserFlagVisibility { get; set; }

        /// <summary>
        /// Builds AccessLevelPerCard placeholder labels, numbered from 1 while the list index
        /// starts at 0: for 3 the list becomes "Access Level 1", "Access Level 2", "Access Level
        /// 3". Zero gives an empty list. A negative count makes the List&lt;string&gt; capacity
        /// constructor throw ArgumentOutOfRangeException before the list or flags are set.
        /// </summary>
        public CardholderFormFields(int AccessLevelPerCard)
        {
            accessLevelPerCard = AccessLevelPerCard;
            AccessLevel = new List<string>(AccessLevelPerCard);
            for(int no=0; no < AccessLevelPerCard; no++) 
            {
                // Placeholders carry no trailing colon, unlike labels written by ResetValues, so a
                // slot whose ID never arrives keeps this text without one.
                AccessLevel.Add("Access Level " + (no+1).ToString());
            }

            // Every flag starts true, so a field stays visible unless ResetValues receives an item
            // for it whose Visibility is false; CombineVisibility can only turn flags on, never
            // off.
            MiddleNameVisibility = true;
            SexVisibility = true;
            Address1Visibility = true;
            Address2Visibility = true;
            CityVisibility = true;
            StateVisibility = true;
            ZipVisibility = true;
            PhoneVisibility = true;
            BirthdayVisibility = true;
            EMailVisibility = true;
            CurrentStatusVisibility = true;
            PrintedCardNoVisibility = true;
            BadgeTypeVisibility = true;
            CardClassVisibility = true;
            PINCodeVisibility = true;
            IssueCodeVisibility = true;
            PrimaryLocationVisibility = true;
            DepartmentVisibility = true;
            EmployeeClassVisibility = true;
            IssueDateVisibility = true;
            EmploymentDateVisibility = true;
            CompanyEMailVisibility = true;
            MasterAreaVisibility = true;
            InternalPhoneVisibility = true;
            SupervisorVisibility = true;
            Comment1Visibility = true;
            ADAShuntVisibility = true;
            VehicleModelVisibility = true;
            VehicleColorVisibility = true;
            VehicleYearVisibility = true;
            LicensePlateNoVisibility = true;
            BadgePrintDateVisibility = true;
            ReIssueDateVisibility = true;
            ParkingDesignationVisibility = true;
            ParkingAssignmentVisibility = true;
            Comment2Visibility = true;
            AssaAbloyUserFlagVisibility = true;
        }

        /// <summary>
        /// Walks the items in order. For each one it converts the integer ID to the
        /// Common.CardholderField enum and writes Name + ":" into the matching label, and for
        /// fields that have a visibility flag it also copies Visibility. Fields absent from the
        /// input keep what they held, so this updates rather than clears everything. When two items
        /// share an ID, the later one wins. Items whose ID matches no case and lies outside the
        /// access-level range are ignored. A null sequence makes the foreach throw
        /// NullReferenceException.
        /// </summary>
        public void ResetValues(IEnumerable<CardholderField> CardholdersField)
        {
            foreach(CardholderField itm in CardholdersField)
            {
                // The cast accepts any int, including values with no named member; such values
                // fall through to the default branch.
                switch((Common.CardholderField)itm.ID)
                {
                    // FirstName, LastName and EmployeeID have no visibility flag, so only their
                    // labels change.
                    case Common.CardholderField.FirstName:
                           FirstName = itm.Name + ":";
                           break;
                    case Common.CardholderField.LastName:
                           LastName = itm.Name + ":";
                           break;
                    case Common.CardholderField.MiddleName:
                           MiddleName = itm.Name + ":";
                           MiddleNameVisibility = itm.Visibility;
                           break;
                    case Common.CardholderField.EmployeeID:
                           EmployeeID = itm.Name + ":";
                           break;
                    case Common.CardholderField.Sex :
                           Sex = itm.Name + ":";
                           SexVisibility = itm.Visibility;
                           break;
                    case Common.CardholderField.Address1:
                           Address1 = itm.Name + ":";
                           Address1Visibility = itm.Visibility;
                           break;
                    case Common.CardholderField.Address2:
                           Address2 = itm.Name + ":";
                           Address2Visibility = itm.Visibility;
                           break;
                    case Common.CardholderField.City:
                           City = itm.Name + ":";
                           CityVisibility = itm.Visibility;
                           break;
                    case Common.CardholderField.State:
                           State = itm.Name + ":";
                           StateVisibility = itm.Visibility;
                           break;
                    case Common.CardholderField.Zip:
                           Zip = itm.Name + ":";
                           ZipVisibility = itm.Visibility;
                           break;
                    case Common.CardholderField.Phone:
                           Phone = itm.Name + ":";
                           PhoneVisibility = itm.Visibility;
                           break;
                    case Common.CardholderField.BirthDay:
                           Birthday = itm.Name + ":";
                           BirthdayVisibility = itm.Visibility;
                           break;
                    case Common.CardholderField.EMail :
                           EMail = itm.Name + ":";
                           EMailVisibility = itm.Visibility;
                           break;
                    case Common.CardholderField.CurrentStatus :
                           CurrentStatus = itm.Name + ":";
                           CurrentStatusVisibility = itm.Visibility;
                           break;
                    case Common.CardholderField.PrintedCardNumber :
                           PrintedCardNo = itm.Name + ":";
                           PrintedCardNoVisibility = itm.Visibility;
                           break;
                    // From here through FacilityCode, and for the six Control/Dest cases further
                    // down, only the label is written; none of these fields has a visibility flag.
                    case Common.CardholderField.EncodedCardNumber :
                           EncodedCardNo = itm.Name + ":";
                           break;
                    case Common.CardholderField.ActivationDate :
                           ActivationDate = itm.Name + ":";
                           break;
                    case Common.CardholderField.ExpirationDate:
                           ExpirationDate = itm.Name + ":";
                           break;
                    case Common.CardholderField.Active:
                           Active = itm.Name + ":";
                           break;
                    case Common.CardholderField.CardFormat:
                           CardFormat = itm.Name + ":";
                           break;
                    case Common.CardholderField.FacilityCode:
                           FacilityCode = itm.Name + ":";
                           break;
                    case Common.CardholderField.BadgeType:
                           BadgeType = itm.Name + ":";
                           BadgeTypeVisibility = itm.Visibility;
                           break;
                    case Common.CardholderField.CardClass:
                           CardClass = itm.Name + ":";
                           CardClassVisibility = itm.Visibility;
                           break;
                    case Common.CardholderField.PinCode:
                           PINCode = itm.Name + ":";
                           PINCodeVisibility = itm.Visibility;
                           break;
                    case Common.CardholderField.IssueCode:
                           IssueCode = itm.Name + ":";
                           IssueCodeVisibility = itm.Visibility;
                           break;
                    case Common.CardholderField.PrimaryLocation:
                           PrimaryLocation = itm.Name + ":";
                           PrimaryLocationVisibility = itm.Visibility;
                           break;
                    case Common.CardholderField.Department :
                           Department = itm.Name + ":";
                           DepartmentVisibility = itm.Visibility;
                           break;
                    case Common.CardholderField.EmployeeClass :
                           EmployeeClass = itm.Name + ":";
                           EmployeeClassVisibility = itm.Visibility;
                           break;
                    case Common.CardholderField.IssueDate :
                           IssueDate = itm.Name + ":";
                           IssueDateVisibility = itm.Visibility;
                           break;
                    case Common.CardholderField.EmploymentDate :
                           EmploymentDate = itm.Name + ":";
                           EmploymentDateVisibility = itm.Visibility;
                           break;
                    case Common.CardholderField.CompanyEMail:
                           CompanyEMail = itm.Name + ":";
                           CompanyEMailVisibility = itm.Visibility;
                           break;
                    case Common.CardholderField.MasterArea:
                           MasterArea = itm.Name + ":";
                           MasterAreaVisibility = itm.Visibility;
                           break;
                    case Common.CardholderField.InternalPhone:
                           InternalPhone = itm.Name + ":";
                           InternalPhoneVisibility = itm.Visibility;
                           break;
                    case Common.CardholderField.Supervisor:
                           Supervisor = itm.Name + ":";
                           SupervisorVisibility = itm.Visibility;
                           break;
                    case Common.CardholderField.Comment1:
                           Comment1 = itm.Name + ":";
                           Comment1Visibility = itm.Visibility;
                           break;
                    case Common.CardholderField.AdaShunt:
                           ADAShunt = itm.Name + ":";
                           ADAShuntVisibility = itm.Visibility;
                           break;
                    case Common.CardholderField.VehicleModel:
                           VehicleModel = itm.Name + ":";
                           VehicleModelVisibility = itm.Visibility;
                           break;
                    case Common.CardholderField.VehicleColor:
                           VehicleColor = itm.Name + ":";
                           VehicleColorVisibility = itm.Visibility;
                           break;
                    case Common.CardholderField.VehicleYear:
                           VehicleYear = itm.Name + ":";
                           VehicleYearVisibility = itm.Visibility;
                           break;
                    case Common.CardholderField.LicensePlateNo:
                           LicensePlateNo = itm.Name + ":";
                           LicensePlateNoVisibility = itm.Visibility;
                           break;
                    case Common.CardholderField.BadgePrintDate:
                           BadgePrintDate = itm.Name + ":";
                           BadgePrintDateVisibility = itm.Visibility;
                           break;
                    case Common.CardholderField.ReIssueDate:
                           ReIssueDate = itm.Name + ":";
                           ReIssueDateVisibility = itm.Visibility;
                           break;
                    case Common.CardholderField.ParkingDesignation :
                           ParkingDesignation = itm.Name + ":";
                           ParkingDesignationVisibility = itm.Visibility;
                           break;
                    case Common.CardholderField.ParkingAssignment:
                           ParkingAssignment = itm.Name + ":";
                           ParkingAssignmentVisibility = itm.Visibility;
                           break;
                    case Common.CardholderField.Comment2 :
                           Comment2 = itm.Name + ":";
                           Comment2Visibility = itm.Visibility;
                           break;
                    case Common.CardholderField.AssaAbloyUserFlag :
                           AssaAbloyUserFlag = itm.Name + ":";
                           AssaAbloyUserFlagVisibility = itm.Visibility;
                           break;
                    case Common.CardholderField.Control1:
                           CarName1 = itm.Name + ":";
                           break;
                    case Common.CardholderField.Control2:
                           CarName2 = itm.Name + ":";
                           break;
                    case Common.CardholderField.UpdatedByControl:
                           CarID = itm.Name + ":";
                           break;
                    case Common.CardholderField.DestLocation:
                           ObjectName1 = itm.Name + ":";
                           break;
                    case Common.CardholderField.DestCategory:
                           ObjectName2 = itm.Name + ":";
                           break;
                    case Common.CardholderField.DestDevice:
                           ObjectID = itm.Name + ":";
                           break;
                    default :
                        // Remaining IDs count as access-level slots when they lie in the half-open
                        // range from Card_AccessLevel0 up to Card_AccessLevel0 +
                        // accessLevelPerCard. With 4 slots, for example, Card_AccessLevel0 + 2
                        // writes AccessLevel[2], while Card_AccessLevel0 + 4 is outside the range
                        // and ignored. The upper bound keeps the index inside the list the
                        // constructor built.
                        if(itm.ID >= (int)Common.CardholderField.Card_AccessLevel0 && itm.ID < (int)Common.CardholderField.Card_AccessLevel0+accessLevelPerCard)
                        {
                            // The offset from Card_AccessLevel0 is the list index, so the first
                            // access-level ID lands in AccessLevel[0], the slot whose placeholder
                            // was "Access Level 1".
                            AccessLevel[itm.ID-(int)Common.CardholderField.Card_AccessLevel0] = itm.Name + ":";
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Produces a separate copy: a fresh instance with the same slot count, its own
        /// access-level list holding the same label strings, and every settable string and
        /// value-type property copied by reflection. Because the copy owns its list, later
        /// ResetValues calls on either instance leave the other's access-level labels alone.
        /// </summary>
        public CardholderFormFields Clone()
        {
            CardholderFormFields cardholderFormFields = new CardholderFormFields(accessLevelPerCard);

            // Clear drops the placeholders the constructor just added before this instance's
            // labels are copied in; without it, a clone with N slots would hold 2N entries, with
            // the copied labels after the placeholders.
            cardholderFormFields.AccessLevel.Clear();
            cardholderFormFields.AccessLevel.AddRange(AccessLevel);
            // Only non-indexed public properties are visited. AccessLevel is never copied here
            // because List<string> fails the value-type-or-string test below, which is why it was
            // copied by hand above.
            foreach (PropertyInfo propInfo in typeof(CardholderFormFields).GetProperties().Where(p => p.GetIndexParameters().Length == 0))
            {
                //Skip readonly properties
                if (propInfo.SetMethod == null) continue;

                //Grab source property
                PropertyInfo otherProp = typeof(CardholderFormFields).GetProperty(propInfo.Name);
                
                //We only want value and string types, not classes
                if (otherProp == null || (!otherProp.PropertyType.IsValueType && otherProp.PropertyType != typeof(string)))
                    continue;
                
                //Only set if the types are the same
                if (otherProp.PropertyType != propInfo.PropertyType) continue;
                
                // Each label and flag is read from this instance and written to the clone; strings
                // cannot be changed in place, so reassigning a label on one instance leaves the
                // other's label as it was.
                object value = otherProp.GetValue(this);//Read from this instance
                propInfo.SetValue(cardholderFormFields, value); //Set in clone
            }

            return cardholderFormFields;
        }

        /// <summary>
        /// Merges visibility in place: every settable bool property on this instance becomes this
        /// OR other, so false and true give true, while false and false stay false. The Visibility
        /// flags are the class's only bool properties, so labels and access-level labels are not
        /// touched. It returns this rather than a new instance, so Clone first to keep the
        /// original. other must not be null, because reading an instance property from a null
        /// target makes reflection throw TargetException.
        /// </summary>
        public CardholderFormFields CombineVisibility(CardholderFormFields other)
        {
            //Iterate over all the properties
            foreach (PropertyInfo propInfo in typeof(CardholderFormFields).GetProperties().Where(p => p.GetIndexParameters().Length == 0))
            {
                //Skip readonly properties
                if (propInfo.SetMethod == null) continue;
                
                //We only want bool types
                if (propInfo.PropertyType != typeof(bool)) continue;
                
                object thisPropertyValue = propInfo.GetValue(this);
                // GetValue returns a boxed bool; the null test only matters if a read ever yields
                // null, in which case the flag counts as false.
                bool thisValue = thisPropertyValue != null && (bool)thisPropertyValue;

                object otherPropertyValue = propInfo.GetValue(other);
                bool otherValue = otherPropertyValue != null && (bool)otherPropertyValue;
                
                propInfo.SetValue(this, thisValue || otherValue);
            }

            return this;
        }
    }
}
