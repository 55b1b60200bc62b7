using GalleLin.Common;

namespace GalleLin.ClientCommon.WebServiceModels
{
    /// <summary>
    /// Base of the client models of hardware and other tenant-owned objects.
    /// </summary>
    public class BaseHardwareClass : BaseClass, GalleLin.ClientCommon.WebServiceModels.Interfaces.IGroupFilter
    {
        private int tenantID;
        private HardwareType hardwareType;
        private int parentID;

        /// <summary>
        /// Owning tenant
        /// </summary>
        public int TenantID
        {
            get { return tenantID; }
            set { Set(ref tenantID, value); }
        }

        /// <summary>
        /// Hardware type
        /// </summary>
        public HardwareType HardwareType
        {
            get { return hardwareType; }
            set { Set(ref hardwareType, value); }
        }

        /// <summary>
        /// Description
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Parent object identificator
        /// </summary>
        public int ParentID
        {
            get { return parentID; }
            set { Set(ref parentID, value); }
        }

        /// <summary>
        /// Parent object (client side only)
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        [System.Text.Json.Serialization.JsonIgnore]
        public BaseHardwareClass Parent { get; set; }

        /// <summary>
        /// Hardware identificator (client side only)
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        [System.Text.Json.Serialization.JsonIgnore]
        public int HardwareId { get; set; }

        /// <summary>
        /// Selection state in lists (client side only)
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        [System.Text.Json.Serialization.JsonIgnore]
        public bool Selected { get; set; }

        /// <summary>
        /// All children selected (client side only)
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        [System.Text.Json.Serialization.JsonIgnore]
        public bool SelectedAll { get; set; }

        /// <summary>
        /// Port attributes
        /// </summary>
        public string PortAttributes { get; set; }

        /// <summary>
        /// Indicates that PortAttributes are set
        /// </summary>
        public bool HavePortAttributes { get; set; }

        /// <summary>
        /// Input/output properties
        /// </summary>
        public string IOProps { get; set; }

        /// <summary>
        /// Indicates that the operator may access the object
        /// </summary>
        public bool IsAuthorized { get; set; }

        private GalleLin.ClientCommon.WebServiceModels.BaseClass baseClass;
        public GalleLin.ClientCommon.WebServiceModels.BaseClass BaseClass
        {
            get { return baseClass; }
            set { Set(ref baseClass, value); }
        }

        private string displayLabel;
        public string DisplayLabel
        {
            get { return displayLabel; }
            set { Set(ref displayLabel, value); }
        }

        private bool isOldVersion;
        public bool IsOldVersion
        {
            get { return isOldVersion; }
            set { Set(ref isOldVersion, value); }
        }

        private bool isSelected;
        public bool IsSelected
        {
            get { return isSelected; }
            set { Set(ref isSelected, value); }
        }
    }

    /// <summary>
    /// Base of the client models of objects that sit on a controller (site).
    /// </summary>
    public class BaseHardwareOnControllerClass : BaseHardwareClass
    {
        private int controllerID;

        /// <summary>
        /// Controller (site) identificator
        /// </summary>
        public int ControllerID
        {
            get { return controllerID; }
            set { Set(ref controllerID, value); }
        }

        private int objectID;
        public int ObjectID
        {
            get { return objectID; }
            set { Set(ref objectID, value); }
        }
    }
}
