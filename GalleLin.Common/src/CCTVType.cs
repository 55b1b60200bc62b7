/*
 * Numbers CCTV system types with explicit int values; three members carry Display names, the
 * values 2 to 4, 6 and 7 are unused, and Undefined, NoCCTV and Unknown are three distinct values.
 */
using System.ComponentModel.DataAnnotations;

namespace GalleLin.Common
{
    public enum CCTVType : int
    {
        Undefined = 0,
        [Display(Name = "March Network")]
        MarchNetwork = 1,
        [Display(Name = "Digital Watchdog")]
        DigitalWatchDog = 5,
        MGI = 8,
        [Display(Name = "Dahua camera")]
        DahuaCamera = 9,
        CEIPLAYER = 10,
        Dahua = 11,
        FaceRecognition = 12,
        FacewareServer_NcrVision = 13,
        Hikvision = 14,
        IPSM = 15,
        Milestone = 16,
        NoCCTV = 17,
        Unknown = 18,
        miDMS = 19,
    }
}
