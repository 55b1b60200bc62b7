/*
 * Numbers the commands an ExTask can carry, grouped by integration: DMP, Bosch, MellaTor, Tableau,
 * Dahua and 2N. Only some members have Description text. Several later names reuse an earlier
 * number instead of adding a new one, and the explicit numbering has gaps.
 */
using System.ComponentModel;
namespace GalleLin.Common
{
    public enum ExTaskCommandType
    {
        /// <summary>
        /// Zero is default(ExTaskCommandType), so an unset field reads as Undefined.
        /// </summary>
        Undefined = 0,
        BioentryConfigure = 1,
        BioentryTemplateCommand = 2,
        CctvCameraSynchronization = 3,
        [Description("DMP Panel Download")]
        DMPPanel_Download = 4,
        [Description("DMP Area Download")]
        DMPArea_Download = 5,
        [Description("DMP Area Synchronize")]
        DMPArea_Synchronize = 6,
        [Description("DMP Area Arm")]
        DMPArea_Arm = 7,
        [Description("DMP Area Disarm")]
        DMPArea_Disarm = 8,
        [Description("DMP Zone Download")]
        DMPZone_Download = 9,
        [Description("DMP Zone ByPass")]
        DMPZone_ByPass = 10,
        [Description("DMP Zone Reset")]
        DMPZone_Reset = 11,
        [Description("Cardholders auto import configuration changed")]
        CardholderAutoImportConfigChanged = 12,
        [Description("Download cardholders to 2N intercom")]
        DownloadIntercom2N = 13,
        AvigilonCommand = 14,
        [Description("Bosch Intrusion Area Arm")]
        BoschIntrusionArea_Arm = 15,
        [Description("Bosch Intrusion Area Disarm")]
        BoschIntrusionArea_Disarm = 16,
        [Description("Bosch CCTV Lock")]
        BoschCCTV_Lock = 17,
        [Description("Bosch CCTV Unlock")]
        BoschCCTV_Unlock = 18,
        [Description("Bosch CCTV Momentary")]
        BoschCCTV_Momentary = 19,
        [Description("Bosch CCTV Get Status")]
        BoschCCTV_GetStatus = 20,
        [Description("Bosch CCTV Get All Status")]
        BoschCCTV_GetAllStatus = 21,
        /// <summary>
        /// Unlike HardwareCommands.MELLATOR_CreateClip, these numbers belong to this enum, so the
        /// two must not be cast into each other.
        /// </summary>
        MellaTor_CreateFaceCollection = 22,
        MellaTor_DeleteFaceCollection = 23,
        MellaTor_SyncCameras = 24,
        MellaTor_SyncFaces = 25,
        MellaTor_AddFace = 26,
        MellaTor_DeleteFace = 27,
        MellaTor_FullDownloadFaces = 28,
        MellaTor_CreateClip = 29,
        Tableau_GenerateReport = 30,
        Tableau_GetReportResult = 31,
        Tableau_GetProjectList = 32,
        Tableau_ValidateCredential = 33,      
        Dahua_ValidateCredential = 34,
        Intercom2N_ValidateAddress = 35,
        Intercom2N_ValidateCredential = 36,
        /// <summary>
        /// This is an alias of CctvCameraSynchronization and has the value 3. Because both names
        /// share a number, a switch cannot list both as cases, and ToString on 3 may return either
        /// name.
        /// </summary>
        CameraSynchronization = CctvCameraSynchronization,
        /// <summary>
        /// The explicit values skip 37 here, and later skip 40 to 45, 47 to 49, and 52 to 53. None
        /// of those numbers matches a member.
        /// </summary>
        CreateAlarmClip = 38,
        CreateClip = 39,
        /// <summary>
        /// This is an alias of DownloadIntercom2N and has the value 13.
        /// </summary>
        DownloadCardholders = DownloadIntercom2N,
        FaceRecognitionSyncCameras = 46,
        SyncCameras = 50,
        SynchronizeData = 51,
        /// <summary>
        /// TableauCheckExecutionResult is 31 and TableauStartReportGeneration is 30, the same
        /// values as Tableau_GetReportResult and Tableau_GenerateReport.
        /// </summary>
        TableauCheckExecutionResult = Tableau_GetReportResult,
        TableauStartReportGeneration = Tableau_GenerateReport,
        UpdateLicenses = 54,
    }

}
