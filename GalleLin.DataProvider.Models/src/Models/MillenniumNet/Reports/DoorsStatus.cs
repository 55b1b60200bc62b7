/*
 * Holds one door row of the doors status report as plain properties with no logic: its ID, name,
 * address, online flag, reader type, version text and emergency flag.
 */
using GalleLin.Common.DCD;

namespace GalleLin.DataProvider.Models.MillenniumNet.Reports
{
    /// <summary>
    /// Door row of the doors status report.
    /// </summary>
    public class DoorsStatus
    {
        public int ID { get; set; }
        public string Name { get; set; }
        public byte Address { get; set; }
        public bool Online { get; set; }
        public ReaderType ReaderType { get; set; }
        public string Version { get; set; }
        public bool IsEmergency { get; set; }
    }
}
