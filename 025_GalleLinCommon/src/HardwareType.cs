using System.ComponentModel.DataAnnotations;
using System.ComponentModel;

namespace GalleLin.Common
{
    /// <summary>
    /// Contains type of hardware component which is used in order to dynamically
    ///      load and display assigned controls and commands
    /// </summary>
    public enum HardwareType
    {
        /// <summary>
        /// Some members use Display and others Description, so code reading only one attribute
        /// finds no text for the rest.
        /// </summary>
        [Display(Name = "Common")]
        Common = 0,
        [Description("DCD")]
        DCD = 1,
        [Description("Mercury")]
        Mercury = 2,
        /// <summary>
        /// NotImplemented marks types that can be left out wherever that attribute is checked.
        /// </summary>
        [NotImplemented, Description("Salto")]
        Salto = 3,
        [Description("Assa Abloy")]
        AssaAbloy = 5,
        [NotImplemented, Description("Ving Card")]
        VingCard = 6,
        [Display(Name = "CCTV")]
        CCTV = 7,
        [NotImplemented, Description("DMP")]
        DMP = 8,
        [NotImplemented, Description("Allegion")]
        Allegion = 9,
        [Display(Name = "2N Intercom")]
        Intercom2N = 10,
        [NotImplemented, Description("Atma")]
        Atma = 11,
        [NotImplemented, Description("Object Management")]
        ObjectManagement = 12,
        [NotImplemented, Description("Odroid")]
        Odroid = 13,
        [NotImplemented, Description("Mqtt")]
        Mqtt = 14,
        [NotImplemented, Description("Bosch Intrusion")]
        BoschIntrusion = 15,
        [NotImplemented, Description("Mobile Lock One")]
        MobileLockOne = 16,
        [Display(Name = "Face Recognition cameras")]
        MellaTorFaceRecognitionCameras = 17,
        [NotImplemented, Description("Lanlato")]
        Lanlato = 18
    }
}
