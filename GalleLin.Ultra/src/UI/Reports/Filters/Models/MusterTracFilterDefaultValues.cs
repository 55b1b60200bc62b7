using System;
using System.IO;
using Newtonsoft.Json;
using GalleLin.ReportCommon.Filters;

namespace GalleLin.Ultra.UI.Reports.Filters.Models
{
    /// <summary>
    /// The MusterTrac devices last chosen (source, in/out groups, in/out devices as the JSON list
    /// of (ID, ObjectType) pairs), kept as MusterTracFilterDefaultValues.json beside
    /// UserSettings.json.
    /// </summary>
    public class MusterTracFilterDefaultValues
    {
        private static readonly string fileName = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Millennium Ultra", "MusterTracFilterDefaultValues.json");

        public byte DevicesSource { get; set; }

        public int InDeviceGroup { get; set; }

        public int OutDeviceGroup { get; set; }

        public string? InDevices { get; set; }

        public string? OutDevices { get; set; }

        public MusterTracFilterDefaultValues()
        {
        }

        public MusterTracFilterDefaultValues(IMusterTracInOutDevices filter)
        {
            DevicesSource = filter.DevicesSource;
            InDeviceGroup = filter.InDeviceGroup;
            OutDeviceGroup = filter.OutDeviceGroup;
            InDevices = JsonConvert.SerializeObject(filter.InDevices);
            OutDevices = JsonConvert.SerializeObject(filter.OutDevices);
        }

        /// <summary>
        /// The saved values, or the defaults when none were saved.
        /// </summary>
        public static MusterTracFilterDefaultValues Load()
        {
            if (!File.Exists(fileName))
            {
                return new MusterTracFilterDefaultValues();
            }
            return JsonConvert.DeserializeObject<MusterTracFilterDefaultValues>(File.ReadAllText(fileName)) ?? new MusterTracFilterDefaultValues();
        }

        public void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(fileName)!);
            File.WriteAllText(fileName, JsonConvert.SerializeObject(this, Formatting.Indented));
        }
    }
}
