using System;
using System.Collections.Generic;
using System.ComponentModel;
using GalleLin.Common;

namespace GalleLin.ClientCommon.WebServiceModels.Maps
{
    /// <summary>
    /// Node of the device map tree: a device with its child devices. The root node has no Device.
    /// </summary>
    public class DeviceMapItem : INotifyPropertyChanged, IDisposable
    {
        /// <summary>
        /// Connection state shown next to the device
        /// </summary>
        public enum ConnectionState
        {
            Unknown,
            Online,
            Offline,
            Local,
        }

        private ConnectionState currentState;

        public DeviceMapItem()
        {
            Child = new List<DeviceMapItem>();
        }

        public DeviceMapItem(int id, ObjectType objectType) : this()
        {
            ID = id;
            ObjectType = objectType;
        }

        /// <summary>
        /// Returns the root of a new tree
        /// </summary>
        public static DeviceMapItem GetRootElement()
        {
            return new DeviceMapItem();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Object identificator
        /// </summary>
        public int ID { get; set; }

        /// <summary>
        /// Object type
        /// </summary>
        public ObjectType ObjectType { get; set; }

        /// <summary>
        /// The device of this node
        /// </summary>
        public BaseHardwareClass Device { get; set; }

        /// <summary>
        /// Child nodes
        /// </summary>
        public List<DeviceMapItem> Child { get; set; }

        /// <summary>
        /// Whether the state icon is shown
        /// </summary>
        public bool IconVisible { get; set; }

        /// <summary>
        /// Kind of hardware
        /// </summary>
        public GlobalHardwareType HardwareType { get; set; }

        /// <summary>
        /// Display name of the device type
        /// </summary>
        public string DeviceType { get; set; }

        /// <summary>
        /// Whether stored statuses can be requested for the device
        /// </summary>
        public bool StatusAvailable { get; set; } = true;

        /// <summary>
        /// Current connection state
        /// </summary>
        public ConnectionState CurrentState
        {
            get { return currentState; }
            set
            {
                if (currentState != value)
                {
                    currentState = value;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(CurrentState)));
                }
            }
        }

        /// <summary>
        /// The node holds no resources of its own.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
