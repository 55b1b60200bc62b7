/*
 * Door status row for status reports. It adds client, icon colour, status text, address, online
 * state, reader type and version to BaseHardwareClass.
 */
using System;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.ClientCommon.WebServiceModels.DCD;
using GalleLin.ClientCommon.WebServiceModels.History;
using GalleLin.ClientCommon.WebServiceModels.Maps;
using GalleLin.Common;
using GalleLin.Common.DCD;

namespace GalleLin.ReportCommon.Models
{
    public class DoorStatus : BaseHardwareClass, IComparable<DoorStatus>
    {
        public int ClientId { get; set; }
        public string IconColor { get; set; }
        public string Status { get; set; }
        public bool IsChecked { get; set; }
        public bool bStatus { get; set; }
        public byte Address { get; set; }
        public bool Online { get; set; }
        public ReaderType ReaderType { get; set; }
        public string ReaderTypeAsString => AttributeHelper.GetDescriptionAttribute(ReaderType);
        public string Version { get; set; }
        public bool IsEmergency { get; set; }
        /// <summary>
        /// Orders doors by Name using the culture-sensitive string.CompareTo, so sorting a list of
        /// DoorStatus sorts it alphabetically by name. Both Name and other must be non-null.
        /// </summary>
        public int CompareTo(DoorStatus other)
        {
            return Name.CompareTo(other.Name);
        }
    }
}
