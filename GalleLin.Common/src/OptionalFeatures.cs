/*
 * Numbers a set of optional features as an enum counted implicitly from 0 in declaration order.
 * Members up to SSO mostly carry Display names, and some also carry NotImplemented; the members
 * from ASSAABLOYDOORSTENANTS onward carry no attributes. Since the values are positional, adding a
 * member anywhere but the end shifts the number of every later member.
 */
using System.ComponentModel.DataAnnotations;
namespace GalleLin.Common
{
    public enum OptionalFeatures
    {
        /// <summary>
        /// Undefined is 0 and is therefore the default value; unlike the features that follow it,
        /// it has no Display name.
        /// </summary>
        Undefined,

        [Display(Name = "Cards View Interface")]
        CardsView,

        [Display(Name = "Badging")]
        Badging,

        [Display(Name = "Tenants")]
        Tenants,

        [Display(Name = "New Cardholder Download")]
        NewCardholderDownload,

        [Display(Name = "Web Interface")]
        WebInterface,

        [NotImplemented]
        [Display(Name = "March Network CCTV")]
        MarchNetworkCCTV,

        [NotImplemented]
        [Display(Name = "Property Management")]
        PropertyManagement,

        [Display(Name = "Two-Factor Authentication")]
        TFA,

        [NotImplemented]
        [Display(Name = "Milestone CCTV")]
        MilestoneCCTV,

        [Display(Name = "Ultra Mobile Credential")]
        FENRIVEX,

        [Display(Name = "Dashboard")]
        Dashboard,

        [Display(Name = "Visitors")]
        Visitors,

        [Display(Name = "Time & Attendance Reports")]
        TimeAndAttendanceReports,

        [Display(Name = "Cardholders Auto Import")]
        CardholdersImport,

        [Display(Name = "Digital Watchdog CCTV")]
        DigitalWatchDogCCTV,

        /// <summary>
        /// Parking, value 16, is the only member before SSO that is marked NotImplemented but has
        /// no Display name.
        /// </summary>
        [NotImplemented]
        Parking,

        [Display(Name = "REST API")]
        RestAPI,

        [NotImplemented]
        [Display(Name = "Avigilon CCTV")]
        AvigilonCCTV,

        [Display(Name = "Tableau integration")]
        Tableau,

        [NotImplemented]
        [Display(Name = "Bosch CCTV")]
        BoschCCTV,

        [Display(Name = "MELLATOR")]
        MellaTor,

        [Display(Name = "Visitors Tenant")]
        VisitorsTenant,

        [Display(Name = "Speech Control")]
        SpeechControl,

        [Display(Name = "Dahua camera integration")]
        DahuaCamera,

        [Display(Name = "Multilanguage Support")]
        MultilanguageSupport,

        /// <summary>
        /// SSO, value 26, is the last member with a Display name. The rest continue the count, so
        /// ASSAABLOYDOORSTENANTS is 27 and VisitorTenantControl is 70.
        /// </summary>
        [Display(Name = "Single Sign-On")]
        SSO,
        ASSAABLOYDOORSTENANTS,
        Ad,
        AddTenantsAndControlOfLimits,
        CCTV,
        CameraConfiguration,
        Cardholders_Count,
        Cards,
        Cars,
        ClientServer,
        DWCamera,
        DataCorrectness,
        DcdDashboard,
        DcdNewDownload,
        DeviceMap,
        DigitalWatchDog,
        DriverLicense,
        EnableTenants,
        Enterprise,
        FENRIVEXFeature,
        FeatureMercuryNoMonitorMode,
        MGI,
        MGICamera,
        MultiSiteTenancy,
        MultiTenancy,
        MultiTenancyFeature,
        MultiTenant,
        MultiTenants,
        MultiTentant,
        Multitenancy,
        Mutli_Tenant_Mode,
        ParkingService,
        ReportTaskAssignment,
        SchedulerOptionalFeature,
        SeveralTenants,
        TFAForAllOperators,
        Tenant,
        TenantOption,
        TenantSupport,
        TenentDatabase,
        Thematic,
        UltraGraf,
        UltraIdentity,
        VisitorManagement,
        VisitorTenantControl,
    }
}
