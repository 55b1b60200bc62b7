namespace GalleLin.DataProvider.Models.MillenniumNet
{
    /// <summary>
    /// BioEntry biometric reader and how it is connected (serial port or network).
    /// </summary>
    public class BioEntryReader
    {
        public int ID { get; set; }
        public string Name { get; set; }
        public string BIoEntryCOMAddr { get; set; }
        public int BIoEntrySerialBaudRate { get; set; }
        public int BIoEntrySerialPort { get; set; }
        public string BIoEntryNetworkAddress { get; set; }
        public int BIoEntryConnectionType { get; set; }
        public int BIoEntryIPPort { get; set; }
    }
}
