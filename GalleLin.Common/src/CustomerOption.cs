/*
 * Enumerates option keys that span SMTP and contact details, storage paths, versions, MusterTrac,
 * visitor management, LDAP, Tableau and single sign-on settings. Members from Unknown through
 * FenrivexVisitorCardNumberMinValue are numbered by position, 0 to 134 with no gaps. The remaining
 * members take explicit values from 135 to 172. Two pairs of members share a Display label but not
 * a value.
 */
using System.ComponentModel.DataAnnotations;

namespace GalleLin.Common
{
    /// <summary>
    /// Only Unknown is numbered explicitly, and every later member is numbered by position. Add new
    /// members only at the end, because inserting or reordering one renumbers every option after it
    /// and breaks any value stored by number.
    /// </summary>
    public enum CustomerOption
    {
        Unknown = 0,
        ControllerOwnerID,

        /// <summary>
        /// Positional numbering puts SmtpServer at 2 and SmtpUseSsl at 8, after Unknown at 0 and
        /// ControllerOwnerID at 1.
        /// </summary>
        SmtpServer,
        SmtpServerPort,
        SmtpRequiredAuthentication,
        SmtpLogin,
        SmtpPassword,
        SmtpEmail,
        SmtpUseSsl,


        HistoricalLogPath,

        /// <summary>
        /// CompanyInfo_FullName is 10 and CompanyInfo_Comments is 21. The later
        /// CompanyInfo_Address2 sits at 83, apart from this block.
        /// </summary>
        CompanyInfo_FullName,
        CompanyInfo_ShortName,
        CompanyInfo_VerticalMarket,
        CompanyInfo_Address,
        CompanyInfo_City,
        CompanyInfo_State,
        CompanyInfo_Zip,
        CompanyInfo_Phone,
        CompanyInfo_EMail,
        CompanyInfo_ContactName,
        CompanyInfo_Position,
        CompanyInfo_Comments,

        /// <summary>
        /// The dealer block runs from 22 to 30, and the next contact block runs from 31 to 38.
        /// </summary>
        DealerPerson_Company,
        DealerPerson_Address,
        DealerPerson_City,
        DealerPerson_State,
        DealerPerson_Zip,
        DealerPerson_ContactName,
        DealerPerson_Phone,
        DealerPerson_EMail,
        DealerPerson_Position,

        MillenniumGroupPerson_ContactName,
        MillenniumGroupPerson_Address,
        MillenniumGroupPerson_City,
        MillenniumGroupPerson_State,
        MillenniumGroupPerson_Zip,
        MillenniumGroupPerson_Phone,
        MillenniumGroupPerson_EMail,
        MillenniumGroupPerson_Position,

        CardholderCardsAging,

        CardholderImagesPath,
        CardholderSignsPath,

        FloorImagesPath,

        ReportsPath,
        
        CCTVArcPath,
        DatabaseBackupPath,

        SessionTimeOut,

        /// <summary>
        /// DatabaseVersion and DatabaseVersionCore share a Display name, so they have the same
        /// label but are distinct values.
        /// </summary>
        [Display(Name = "Database Version")]
        DatabaseVersion,
        /// <summary>
        /// SystemVersion shares its Display name with SystemVersionCore.
        /// </summary>
        [Display(Name = "Millennium Ultra Version")]
        SystemVersion,

        ShowSupportExpiredMessage,
        InstallationDate,

        SystemSerialNumber,

        IsEmployeeIDIsRequiredFiled,

        IsExternalAlarmWindowAllowed,

        DCDCardFormatsPerReader,

        IsEmployeeIDIsUnique,

        BadgesPath,

        /// <summary>
        /// The three default-expiration options are 57, 58 and 59.
        /// </summary>
        DefaultCardExpirationIsPeriod,
        DefaultCardExpirationPeriod,
        DefaultCardExpirationDate,

        OperatorDomainName,

        OperatorPasswordPolicy,

        HistoricalLogAutoDelete,

        MusterTracOvertimeStartsAfter,
        /// <summary>
        /// DeleteScheduledReportsOlderThanXDays takes 64, between MusterTracOvertimeStartsAfter at
        /// 63 and MusterTracDefaultReport at 65, so the MusterTrac options do not form one
        /// contiguous range.
        /// </summary>
        [Display(Name = "Delete scheduled reports older than X days")]
        DeleteScheduledReportsOlderThanXDays,
	    /// <summary>
	    /// The line is indented with a tab. It has no effect on numbering.
	    /// </summary>
	    MusterTracDefaultReport,
        MusterTracTimePeriod,
        MusterTracDefaultPrinter,

        /// <summary>
        /// The MusterTrac entrance and exit settings run from 68 to 71, with the regular-time and
        /// overtime pairs at 73 to 76.
        /// </summary>
        MusterTracDefaultEntranceGroup,
        MusterTracDefaultEntranceDevices,
        MusterTracDefaultExitGroup,
        MusterTracDefaultExitDevices,
        MusterTracDevicesSource,

        MusterTracRegularTime,
        MusterTracRegularTimeIsPerDay,

        MusterTracOvertime,
        MusterTracOvertimeIsPerDay,

        BioEntrySDKMode,
        BioEntryFingerprintQuality,

        /// <summary>
        /// Options naming FENRIVEX or Fenrivex sit at 79, 100, 105, 132 to 134 and 142 to 145, so
        /// they cannot be picked out by range.
        /// </summary>
        FENRIVEXInterfaceTicket,

        CheckOemCode,
        OemCode,

        DefaultTimeZone,

        CompanyInfo_Address2,

        /// <summary>
        /// The end-user portal registration block runs from 84 to 89.
        /// </summary>
        EndUserPortalRegistration_SiteName,
        EndUserPortalRegistration_Country,
        EndUserPortalRegistration_Subscription,
        EndUserPortalRegistration_Contact2_Name,
        EndUserPortalRegistration_Contact2_EMail,
        EndUserPortalRegistration_Contact2_Phone,

        DatabaseBackupAutoDelete,

        /// <summary>
        /// The Intercom2N fields sit at 91 to 93, 96 and 130, and Intercom2NPasswordFormat is at
        /// 150.
        /// </summary>
        Intercom2N_EmailField,
        Intercom2N_PhoneField,
        Intercom2N_PinField,

        ProductRegistrationShown,

        TFARequiredForAllOperators,

        Intercom2N_LicensePlateNo,

        DeviceMapHideEmptyTenant,

        /// <summary>
        /// This member carries the same label as DatabaseVersion but is a separate value.
        /// </summary>
        [Display(Name = "Database Version")]
        DatabaseVersionCore,
        /// <summary>
        /// SystemVersionCore is 99, one after DatabaseVersionCore at 98. Both differ from the
        /// same-labelled 47 and 48, so a lookup by label alone cannot tell the members of each pair
        /// apart.
        /// </summary>
        [Display(Name = "Millennium Ultra Version")]
        SystemVersionCore,

        IsFENRIVEXOnline,
        PbxExtentionMin,
        PbxExtentionMax,

        ScanDriverLicenseSettings,
        PbxPasswordFormat,

        IsFENRIVEXSyncScheduleEnabled,

        [Display(Name = "Custom Cardholders Search Settings")]
        CustomCardholderSearchSettings,

        DoorsCommentBlockVisible,

        ReportLogoImage,
        VisitorTenantLimitType,
        VisitorTenantQuantity,

        /// <summary>
        /// LdapServer is 111 while LdapPort is 124, and the Tableau block runs from 112 to 116.
        /// </summary>
        LdapServer,
        TableauLogin,
        TableauPassword,
        TableauSiteName,
        TableauServerAddress,
        TableauProjectName,
        /// <summary>
        /// The visitor management ID and card number settings run from 117 to 123, with each
        /// min/max pair adjacent and both last-value entries at the end.
        /// </summary>
        VisitorManagementEnableGenerateID,
        VisitorManagementEmployeeIDMinValue,
        VisitorManagementEmployeeIDMaxValue,
        VisitorManagementCardNumberMinValue,
        VisitorManagementCardNumberMaxValue,
        VisitorManagementEmployeeIDLastValue,
        VisitorManagementCardNumberLastValue,
        LdapPort,
        SSO_SamlEndpoint,
        SSO_ApplicationID,
        SSO_ReplyUrlDesktop,
        SSO_Certificate,
        SSO_ReplyUrlWeb,
        Intercom2N_FollowMeCardholderField,
        TouchNetModule,
        FenrivexVisitorCardNumberLastValue,
        FenrivexVisitorCardNumberMaxValue,
        /// <summary>
        /// Add any new option after this member.
        /// </summary>
        FenrivexVisitorCardNumberMinValue,
        /// <summary>
        /// Explicit values start at 135, one past the last positional value of 134. A new member
        /// declared without a value just above this line would also take 135 and share it with
        /// BadgeImageLocation.
        /// </summary>
        BadgeImageLocation = 135,
        ChemicalHistoricalLogFolder = 136,
        DeleteHistoricalLogAfterMonths = 137,
        DeleteUltraDatabaseBackupFilesAfterMonths = 138,
        DoorsCommentStatus = 139,
        EmployeeIdMustBeUnique = 140,
        ExtraFeaturesEnabled = 141,
        FENRIVEXAuthorizationToken = 142,
        FENRIVEXCardholdersSynchronizationEnabled = 143,
        FENRIVEXIntegration = 144,
        FENRIVEXPropertiesSynchronize = 145,
        FaceImagesDownloadFolder = 146,
        FullCompanyName = 147,
        HistoricalLog = 148,
        ImagePath = 149,
        Intercom2NPasswordFormat = 150,
        MasterTandemConfig = 151,
        /// <summary>
        /// Value 152 is skipped before OnlineService.
        /// </summary>
        OnlineService = 153,
        OwnerName = 154,
        /// <summary>
        /// Values 155 to 160 are skipped. SMTPPort at 161 is a separate value from SmtpServerPort
        /// at 3.
        /// </summary>
        SMTPPort = 161,
        SearchCardholders = 162,
        Setup_Card_Prop_Default_Expir = 163,
        Setup_Card_Prop_Period = 164,
        Setup_Card_Prop_Period_Value = 165,
        SignatureLocation = 166,
        SystemEmail = 167,
        TimeZone = 168,
        UltraDatabaseBackupFolder = 169,
        UltraFoldersPath = 170,
        UltraHistoricalLogFolder = 171,
        UseSecureSocketLayer = 172,
    }
}
