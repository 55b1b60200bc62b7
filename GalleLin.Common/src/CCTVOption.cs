/*
 * Lists option keys for CCTV integrations. Every member has an explicit value, so declaration
 * order does not affect numbering. Members are grouped by integration prefix, and values run from
 * 0 to 45 with the gaps noted below.
 */
namespace GalleLin.Common
{
    public enum CCTVOption
    {
        /// <summary>
        /// Numbers 9 to 13 and 28 to 29 are unused. Keep the gaps and never reuse them, since
        /// stored option rows may key on these values.
        /// </summary>
        MarchNetwork_IPAddress = 0,
        MarchNetwork_Port = 1,
        MarchNetwork_Protocol = 2,
        MarchNetwork_SiteMode = 3,
        MarchNetwork_AppId = 4,
        MarchNetwork_Signature = 5,
        MarchNetwork_Login = 6,
        MarchNetwork_Password = 7,
        DefaultTenatID = 8,
        Milestone_Address = 14,
        Milestone_Login = 15,
        Milestone_Password = 16,
        Milestone_AuthorizationMode = 17,
        DigitalWatchDog_Address = 18,
        DigitalWatchDog_Login = 19,
        DigitalWatchDog_Password = 20,
        Acoba_APIKey = 21,
        Acoba_UserID = 22,
        Avigilon_Address = 23,
        Avigilon_Login = 24,
        Avigilon_Password = 25,
        Avigilon_OnLine = 26,
        /// <summary>
        /// The DigitalWatchDog options are not numerically contiguous: 18 to 20 above, 27 here, 30
        /// next and 37 further down, so select them by member rather than by range.
        /// </summary>
        DigitalWatchDog_CloudBased = 27,
        DigitalWatchDog_Online = 30,
        //MGI
        MGI_AuthorizationSI = 31,
        MGI_OnLine = 32,
        MGI_FaceRecognitionCollectionName = 33,
        MGI_LPRCompanyNameUnique = 34,
        MGI_CreateClipOnAlarm = 35,
        /// <summary>
        /// The members from here on carry no integration prefix.
        /// </summary>
        CreateAlarmClips = 36,
        DigitalWatchdogCctvIsActive = 37,
        FaceRecognitionCollectionName = 38,
        Key = 39,
        MGI_CCTVOnline = 40,
        OnLine = 41,
        RALNERIXNotificationServerCollection = 42,
        SelectedTenantId = 43,
        TenantID = 44,
        UseFaceRecognition = 45,
    }
}
