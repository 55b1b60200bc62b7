/*
 * Defines the string keys of report filter dictionaries as constants and exposes all of them at
 * once through NamesCollection. Most values match their constant names, with two exceptions noted
 * below.
 */
namespace GalleLin.ReportCommon
{
    public class ReportFilterNames
    {
        //Filter names

        public const string Text = "Text";
        public const string TextFrom = "TextFrom";
        public const string TextTo = "TextTo";

        public const string AccessLevelIDs = "AccessLevelIDs";

        public const string CardholderGroupBy = "CardholderGroupBy";
        public const string CardholderFilterBy = "CardholderFilterBy";

        public const string Date = "Date";
        /// <summary>
        /// Inside this class the name DateTime refers to this string rather than System.DateTime,
        /// so any date code added here must write System.DateTime in full.
        /// </summary>
        public const string DateTime = "DateTime";
        public const string DateRangeFrom = "DateRangeFrom";
        public const string DateRangeTo = "DateRangeTo";

        public const string FilterCategory = "FilterCategory";

        public const string DateTimeRangeIsInclusive = "DateTimeRangeIsInclusive";
        public const string DateTimeRangeFrom = "DateTimeRangeFrom";
        public const string DateTimeRangeTo = "DateTimeRangeTo";
        public const string DateTimeRangeOffset = "DateTimeRangeOffset";
        public const string SpecifiedDateRange = "SpecifiedDateRange";

        public const string DeviceId = "DeviceId";
        public const string SiteId = "SiteId";
        public const string SiteName = "SiteName";
        public const string DeviceName = "DeviceName";

        /// <summary>
        /// The stored key differs from the constant name, so a lookup by the bare text
        /// "HardwareType" finds nothing.
        /// </summary>
        public const string HardwareType = "ReportHardwareType";

        public const string GlobalHardwareType = "GlobalHardwareType";
        /// <summary>
        /// This key carries the "RF." prefix, unlike its neighbours, so matching on the bare text
        /// "Enabled" fails.
        /// </summary>
        public const string Enabled = "RF.Enabled";
		public const string Active = "Active";
        public const string INandOUTRequired = "INandOUTRequired";

        public const string GroupByCardholder = "GroupByCardholder";

        public const string ScheduleType     = "ScheduleType";
        public const string ScheduleEnabled  = "ScheduleEnabled";
        public const string ScheduleTaskTypes= "ScheduleTaskTypes";

        public const string ObjectIDs = "ObjectIDs";
        public const string ObjectNames = "ObjectNames";

        public const string CredentialCodes = "CredentialCodes";

        public const string TenantID = "TenantID";
        public const string ControllerID = "ControllerID";

        public const string DoorID = "DoorID";
        public const string DoorIDs = "DoorIDs";       
        public const string DoorNames = "DoorNames";
        public const string DevicesSource = "DevicesSource";

		public const string InGroupID = "InGroupID";
        public const string OutGroupID = "OutGroupID";
        public const string InDevices = "InDevices";
        public const string OutDevices = "OutDevices";

        public const string Departments = "Departments";

        public const string CardholderID = "CardholderID";

		public const string ShowDisabledCards = "ShowDisabledCards";
		public const string ShowExpiredUsers = "ShowExpiredUsers";
		public const string ShowUsersWithoutCards = "ShowUsersWithoutCards";
		public const string Parking = "Parking";

        public const string CardholderReportFieldsGroup = "CardholderReportFieldsGroup";
        public const string CardholderReportFieldSettings = "CardholderReportFieldSettings";

        public const string TimezoneOffset = "TimezoneOffset";

        public const string DeviceType = "DeviceType";

        /// <summary>
        /// Builds a new array on every read, so a caller that changes the result affects no other
        /// caller. It lists each of the 52 constants declared above once, in declaration order, so
        /// any new constant must also be added here to appear in it.
        /// </summary>
        public static string[] NamesCollection
        {
            get
            {
                return new string[] { Text, TextFrom, TextTo,
            AccessLevelIDs,
            CardholderGroupBy, CardholderFilterBy,
            Date, DateTime,
                DateRangeFrom, DateRangeTo,
                FilterCategory,
            DateTimeRangeIsInclusive, DateTimeRangeFrom, DateTimeRangeTo, DateTimeRangeOffset, SpecifiedDateRange,
            DeviceId, SiteId, SiteName, DeviceName,
            HardwareType, GlobalHardwareType, Enabled, Active,
                INandOUTRequired,
            GroupByCardholder,
            ScheduleType, ScheduleEnabled, ScheduleTaskTypes,
            ObjectIDs, ObjectNames,
            CredentialCodes,
            TenantID, ControllerID,
            DoorID, DoorIDs, DoorNames, DevicesSource,
            InGroupID, OutGroupID, InDevices, OutDevices,
            Departments,
            CardholderID,
			ShowDisabledCards, ShowExpiredUsers, ShowUsersWithoutCards, Parking,
                CardholderReportFieldsGroup, CardholderReportFieldSettings,
                TimezoneOffset,
                DeviceType };
            }
        }
    }
}
