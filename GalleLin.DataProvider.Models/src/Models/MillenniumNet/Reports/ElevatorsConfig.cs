/*
 * Holds one elevator row of the elevators configuration report, with its reader, card format and
 * Weigand settings. It also carries the same status fields as the controller and input rows, and
 * its site and card format are given as text.
 */
using GalleLin.Common.DCD;

namespace GalleLin.DataProvider.Models.MillenniumNet.Reports
{
    /// <summary>
    /// Row of the elevators configuration report; Site and CardFormat are names.
    /// </summary>
    public class ElevatorsConfig
    {
        public string Name { get; set; }
        public string Site { get; set; }
        public bool OnLine { get; set; }
        public byte Address { get; set; }
        public ReaderType ReaderType { get; set; }
        public string CardFormat { get; set; }
        public WeigandMode WeigandMode { get; set; }
        public ABAMode ABAMode { get; set; }
        public int Status { get; set; }
        public int OnlineStatus { get; set; }
        public string DependentDevices { get; set; }
        public string DependentDeviceStatus { get; set; }
        /// <summary>
        /// This is separate from Status: the two names differ only in letter case, and this one is
        /// text.
        /// </summary>
        public string status { get; set; }
        public System.DateTime? statusTime { get; set; }
    }
}
