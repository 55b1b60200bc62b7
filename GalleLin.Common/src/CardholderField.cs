/*
 * Numbers cardholder and card fields, each with an explicit value, so the number and not the
 * source order identifies a field; 58, 59, 61, 63, 71, 79, 83 to 85, 88 and 89 are unused.
 */
namespace GalleLin.Common
{
    public enum CardholderField
    {
        Undefined = 0,

        FirstName = 1,
        LastName = 2,
        MiddleName = 3,
        EmployeeID = 4,
        Sex = 5,
        Address1 = 6,
        Address2 = 7,
        City = 8,
        State = 9,
        Zip = 10,
        Phone = 11,
        BirthDay = 12,
        EMail = 13,
        CurrentStatus = 14,
        PrintedCardNumber = 15,
        EncodedCardNumber = 16,
        ActivationDate = 17,
        ExpirationDate = 18,
        Active = 19,
        CardFormat = 20,
        FacilityCode = 21,
        BadgeType = 22,
        CardClass = 23,
        PinCode = 24,
        IssueCode = 25,
        AssaAbloyCardUserFlag = 26,

        PrimaryLocation = 27,
        Department = 28,
        EmployeeClass = 29,
        IssueDate = 30,
        EmploymentDate = 31,
        CompanyEMail = 32,
        MasterArea = 33,
        InternalPhone = 34,
        Supervisor = 35,
        Comment1 = 36,
        AdaShunt = 37,
        VehicleModel = 38,
        VehicleColor = 39,
        VehicleYear = 40,
        LicensePlateNo = 41,
        BadgeDate = 42,
        ReIssueDate = 43,
        ParkingDesignation = 44,
        ParkingAssignment = 45,
        Comment2 = 46,
        UserField = 47,
        AccessLevel = 48,

        /// <summary>
        /// Six members, 49 to 54, carry the DuplicateField attribute; no other member does.
        /// </summary>
        [DuplicateField]
        CarName1 = 49,
        [DuplicateField]
        CarName2 = 50,
        [DuplicateField]
        CarID = 51,

        [DuplicateField]
        ObjectName1 = 52,
        [DuplicateField]
        ObjectName2 = 53,
        [DuplicateField]
        ObjectID = 54,
        AreaPrivileges = 55,
        AssaAbloyUserFlag = 56,
        BadgePrintDate = 57,
        CardID = 60,
        // A card's access-level columns are 200 + slot; a level's activation and expiration date
        // columns are that ID | 256 and | 512 (the import, the export and the client build them so).
        Card_AccessLevel0 = 200,
        Card_ActivationDate = 62,
        /// <summary>
        /// The slot columns stay clear of the 256 and 512 bits only while the slot is 0 to 55,
        /// since 200 + 55 = 255; for slot 3 the access-level, activation and expiration IDs are
        /// 203, 203 | 256 = 459 and 203 | 512 = 715.
        /// </summary>
        Card_ActivationDateAccessLevel0 = 256,
        Card_Active = 64,
        Card_AssaAbloyUserFlag = 65,
        Card_BadgeType = 66,
        Card_CardClass = 67,
        Card_CardFormat = 68,
        Card_EncodedCardNumber = 69,
        Card_ExpirationDate = 70,
        /// <summary>
        /// 256 and 512 are single bits, so an ID can be tested for either flag with &amp;, and ID
        /// &amp; 255 gives back 200 + slot, e.g. 459 &amp; 255 = 203.
        /// </summary>
        Card_ExpirationDateAccessLevel0 = 512,
        Card_FacilityCode = 72,
        Card_IssueCode = 73,
        Card_PINCode = 74,
        Card_PrintedNumber = 75,
        Card_TemporaryCardUse = 76,
        Control1 = 77,
        Control2 = 78,
        DestCategory = 80,
        DestDevice = 81,
        DestLocation = 82,
        PIN = 86,
        Photo = 87,
        UpdatedByControl = 90,
        UserFields1 = 91,
        UserFields2 = 92,
        UserFields3 = 93,
        UserTypeID = 94,
    }
}
