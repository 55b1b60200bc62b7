/*
 * UserRight is a bindable model that pairs a Rights value with a UIInterface page and raises
 * PropertyChanged through Set only when a stored value actually changes. SetRightInformation reads
 * Page and derives Name from the page's description attribute and HardwareType from a fixed
 * switch; it dereferences its argument at once, so a null right throws. GetUserRightsTemplate
 * builds a fresh collection from the enum values, setting Page first and then calling
 * SetRightInformation on each entry. ObjectName, RightID and UIInterfaceID use the same
 * notification pattern but are independent of Right, Page and the derived values.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using GalleLin.Common;

namespace GalleLin.ClientCommon.WebServiceModels
{
    /// <summary>
    /// User right
    /// </summary>
    public class UserRight : INotifyPropertyChanged
    {
        /// <summary>
        /// Name and HardwareType are excluded from both JSON serializers. They are rebuilt from
        /// Page by SetRightInformation.
        /// </summary>
        private Rights right;
        /// <summary>
        /// Page is the only input SetRightInformation reads, so assigning Page later leaves name
        /// and hardwareType stale until SetRightInformation runs again.
        /// </summary>
        private UIInterface page;
        private string name;
        /// <summary>
        /// Several branches of SetRightInformation write this field directly, so its value can
        /// change without any PropertyChanged for HardwareType.
        /// </summary>
        private HardwareType hardwareType;
        /// <summary>
        /// Property changed event
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Property changed event raiser
        /// </summary>
        /// <param name="propertyName">Property name</param>
        protected virtual void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            // With no subscribers the null-conditional makes this a no-op, and the delegate is
            // read once, so the check and the call use the same value.
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        /// <summary>
        /// Backing field setter which raises PropertyChanged event
        /// </summary>
        /// <typeparam name="T">Backing field type</typeparam>
        /// <param name="storage">Backing field reference</param>
        /// <param name="value">Value</param>
        /// <param name="propertyName">Property name</param>
        /// <returns></returns>
        protected bool Set<T>(ref T storage, T value, [CallerMemberName] string propertyName = null)
        {
            // The static object.Equals compares enums by value and treats two nulls as equal; for
            // example, setting Right to the value it already holds returns false and raises
            // nothing.
            if (Equals(storage, value))
            {
                return false;
            }
            // The field is written before the event fires, so a handler that reads the property
            // back sees the new value.
            storage = value;
            this.RaisePropertyChanged(propertyName);
            // Every caller in this class ignores the result; it only reports whether a change and
            // notification happened.
            return true;
        }
        /// <summary>
        /// Right
        /// </summary>
        public Rights Right {
            get { return this.right; }
            // CallerMemberName fills in "Right" as the property name for the notification.
            set { this.Set(ref this.right, value); }
        }
        /// <summary>
        /// Interface (page)
        /// </summary>
        public UIInterface Page {
            get { return this.page; }
            // This setter does not recompute Name or HardwareType.
            set { this.Set(ref this.page, value); }
        }
        /// <summary>
        /// Name
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        [System.Text.Json.Serialization.JsonIgnore]
        public string Name {
            get { return this.name; }
            // SetRightInformation bypasses this setter, so bindings on Name see the derived value
            // only when they re-read it.
            set { this.Set(ref this.name, value); }
        }
        /// <summary>
        /// Hardware type
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        [System.Text.Json.Serialization.JsonIgnore]
        public HardwareType HardwareType {
            get { return this.hardwareType; }
            // A notification is raised only when the value differs; a right already at None that
            // falls to the default branch again raises nothing.
            set { this.Set(ref this.hardwareType, value); }
        }
        /// <summary>
        /// Sets UserRight informations
        /// </summary>
        /// <param name="right">User right</param>
        public static void SetRightInformation(UserRight right)
        {
            // This writes the field directly, so no PropertyChanged is raised for Name.
            right.name = AttributeHelper.GetDescriptionAttribute(right.Page);
            // Only the PortableAccessControlUnit branch and the default branch assign through the
            // HardwareType property and raise PropertyChanged. The other branches set the field
            // without an event.
            switch (right.Page)
            {
                // All nine cases down to Upack2ServerGroup share the PortableAccessControlUnit
                // mapping.
                case UIInterface.PortableAccessControlUnits:
                case UIInterface.PortableAccessControlUnitGroups:
                case UIInterface.PortableAccessControlUnitReaders:
                case UIInterface.PortableAccessControlUnitInputs:
                case UIInterface.PortableAccessControlUnitOutputs:
                case UIInterface.PortableAccessControlUnitEvents:
                case UIInterface.PortableAccessControlUnitSettings:
                case UIInterface.PortableAccessControlUnitAlarms:
                case UIInterface.Upack2ServerGroup:
                    // Going through the property raises PropertyChanged for HardwareType when the
                    // previous value was different.
                    right.HardwareType = HardwareType.PortableAccessControlUnit;
                    break;
                case UIInterface.WebOblivionSettings:
                case UIInterface.SecurityGroups:
                case UIInterface.ZoneTypes:
                case UIInterface.OblivionEvents:
                case UIInterface.AnalyticVideo:
                    // For example, a ZoneTypes page yields Oblivion silently, even when
                    // hardwareType previously held another value.
                    right.hardwareType = HardwareType.Oblivion;
                    break;
                case UIInterface.WebISSSettings:
                case UIInterface.IssCameraEvents:
                    right.hardwareType = HardwareType.IntegraSols;
                    break;
                case UIInterface.WebDahuaSettings:
                case UIInterface.DahuaCameraEvents:
                    right.hardwareType = HardwareType.Dahua;
                    break;
                case UIInterface.RegistrationCardholdersLockOnline:
                case UIInterface.LockOnlineSettings:
                case UIInterface.LockOnlineEvents:
                case UIInterface.LockOnlineDoors:
                case UIInterface.LockOnlineGateways:
                case UIInterface.LockOnlineTimeZones:
                    right.hardwareType = HardwareType.PublicMifareLocksOnline;
                    break;
                // This is the only page mapped to PublicMifareLocksLocal; the other lock
                // registration and lock pages above map to the online type.
                case UIInterface.RegistrationCardholdersLockLocal:
                    right.hardwareType = HardwareType.PublicMifareLocksLocal;
                    break;
                case UIInterface.RegistrationCardholdersAssaAbloy:
                case UIInterface.AssaAbloySettings:
                case UIInterface.AssaAbloyEvents:
                    right.hardwareType = HardwareType.AssaAbloyLocks;
                    break;
                case UIInterface.Streaming:
                case UIInterface.StreamingDesigner:
                case UIInterface.Cameras:
                case UIInterface.CctvAlarms:
                case UIInterface.CctvZones:
                case UIInterface.CctvSettings:
                case UIInterface.CameraSettings:
                case UIInterface.Monitors:
                    right.hardwareType = HardwareType.HikVision;
                    break;
                case UIInterface.IntercomSettings:
                case UIInterface.IntercomEvents:
                case UIInterface.IntercomDevices:
                    right.hardwareType = HardwareType.Intercom;
                    break;
                case UIInterface.ElevatorSettings:
                case UIInterface.ElevatorEvents:
                case UIInterface.ElevatorFloors:
                case UIInterface.ElevatorGroups:
                    right.hardwareType = HardwareType.Elevator;
                    break;
                case UIInterface.WebMgiSettings:
                case UIInterface.MgiCameraEvents:
                    right.hardwareType = HardwareType.MGI;
                    break;
                case UIInterface.WebDwSettings:
                case UIInterface.DwCameraEvents:
                    right.hardwareType = HardwareType.DigitalWatchDog;
                    break;
                case UIInterface.FireAlarmSettings:
                case UIInterface.FireAlarmEvents:
                case UIInterface.FireAlarmZones:
                    right.hardwareType = HardwareType.FireAlarmPanel;
                    break;
                case UIInterface.LprSettings:
                case UIInterface.LprEvents:
                    right.hardwareType = HardwareType.LicensePlateReader;
                    break;
                case UIInterface.KioskSettings:
                case UIInterface.KioskEvents:
                case UIInterface.Kiosks:
                    right.hardwareType = HardwareType.VisitorKiosk;
                    break;
                case UIInterface.WirelessLockSettings:
                case UIInterface.WirelessLockEvents:
                case UIInterface.WirelessLocks:
                    right.hardwareType = HardwareType.WirelessLock;
                    break;
                // Any page not listed above, including newly added UIInterface values, maps to
                // HardwareType.None.
                default:
                    // Because this uses the property, moving a right from, say, a Cameras page to
                    // an unlisted page raises a HardwareType notification (HikVision to None).
                    right.HardwareType = HardwareType.None;
                    break;
            }
        }
        /// <summary>
        /// Returns collection of user right templates
        /// </summary>
        /// <returns></returns>
        public static ObservableCollection<UserRight> GetUserRightsTemplate()
        {
            // One entry per UIInterface value except None, ControllerUsers and values flagged as
            // not implemented. Every entry starts as UiElementUnAvailable.
            ObservableCollection<UserRight> rights = new ObservableCollection<UserRight>();
            // Enum.GetValues returns values sorted by their numeric value rather than declaration
            // order, and it yields a member more than once if several names share one value, so
            // the template order follows the enum's numbers.
            foreach (UIInterface page in System.Enum.GetValues(typeof(UIInterface)))
            {
                // Pages for which AttributeHelper.IsNotImplemented returns true are skipped in the
                // same test as the two named exclusions.
                if (page != UIInterface.None && page != UIInterface.ControllerUsers && !AttributeHelper.IsNotImplemented(page))
                {
                    // Page must be set before SetRightInformation, because the name and hardware
                    // type are derived from it.
                    UserRight right = new UserRight() { Right = Rights.UiElementUnAvailable, Page = page };
                    // After this call the entry's name and hardwareType reflect its page.
                    UserRight.SetRightInformation(right);
                    // The collection is local, so its CollectionChanged has no listeners while it
                    // is being filled.
                    rights.Add(right);
                }
            }
            // Each call builds new UserRight objects, so edits by one caller do not affect another
            // caller's template.
            return rights;
        }

        private string objectName;
        /// <summary>
        /// Unlike Name, this property carries no JsonIgnore, and neither SetRightInformation nor
        /// the template sets it.
        /// </summary>
        public string ObjectName
        {
            get { return objectName; }
            set { Set(ref objectName, value); }
        }

        private GalleLin.Common.Rights rightID;
        /// <summary>
        /// This is stored apart from Right; setting one never changes the other.
        /// </summary>
        public GalleLin.Common.Rights RightID
        {
            get { return rightID; }
            set { Set(ref rightID, value); }
        }

        private GalleLin.Common.UIInterface uIInterfaceID;
        /// <summary>
        /// SetRightInformation reads Page, not this value, so changing UIInterfaceID does not
        /// affect Name or HardwareType.
        /// </summary>
        public GalleLin.Common.UIInterface UIInterfaceID
        {
            get { return uIInterfaceID; }
            set { Set(ref uIInterfaceID, value); }
        }
    }
}
