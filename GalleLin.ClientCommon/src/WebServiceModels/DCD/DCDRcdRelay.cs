using System;
using System.Collections.Generic;
using System.Linq;
using GalleLin.Common;

namespace GalleLin.ClientCommon.WebServiceModels.DCD
{
    /// <summary>
    /// DCD relay of a relay control device
    /// </summary>
    public class DCDRcdRelay : BaseHardwareOnControllerClass
    {
        public byte Address { get; set; }
        /// <summary>
        /// Relay control device the relay belongs to
        /// </summary>
        public int RCDID { get; set; }

        private GalleLin.Common.DCD.RcdRelayMode mode;
        public GalleLin.Common.DCD.RcdRelayMode Mode
        {
            get { return mode; }
            set { Set(ref mode, value); }
        }

        private string selectedDevices = string.Empty;
        /// <summary>
        /// Comma-separated devices the relay follows (D12: door 12, E3: elevator 3, ...)
        /// </summary>
        public string SelectedDevices
        {
            get { return selectedDevices; }
            set { if (Set(ref selectedDevices, value ?? string.Empty)) RaisePropertyChanged(nameof(SelectedDevicesList)); }
        }

        private string selectedEvents = string.Empty;
        /// <summary>
        /// Comma-separated RCD event types (RcdEventType values) the relay follows
        /// </summary>
        public string SelectedEvents
        {
            get { return selectedEvents; }
            set { if (Set(ref selectedEvents, value ?? string.Empty)) RaisePropertyChanged(nameof(SelectedEventsList)); }
        }

        /// <summary>
        /// SelectedDevices as the list a checked list box edits (client side only)
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        [System.Text.Json.Serialization.JsonIgnore]
        public List<object> SelectedDevicesList
        {
            get { return SelectedDevices.Split(',', StringSplitOptions.RemoveEmptyEntries).Cast<object>().ToList(); }
            set { SelectedDevices = string.Join(",", value ?? new List<object>()); }
        }

        /// <summary>
        /// SelectedEvents as the list of RcdEventType a checked list box edits (client side only)
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        [System.Text.Json.Serialization.JsonIgnore]
        public List<object> SelectedEventsList
        {
            get { return SelectedEvents.Split(',', StringSplitOptions.RemoveEmptyEntries).Select(x => (object)(GalleLin.Common.DCD.RcdEventType)int.Parse(x)).ToList(); }
            set { SelectedEvents = string.Join(",", (value ?? new List<object>()).Select(x => (int)(GalleLin.Common.DCD.RcdEventType)x)); }
        }
    }
}
