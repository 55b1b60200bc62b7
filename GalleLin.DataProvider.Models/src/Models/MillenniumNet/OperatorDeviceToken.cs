namespace GalleLin.DataProvider.Models.MillenniumNet
{
    /// <summary>
    /// Push notification token of one of an operator's devices.
    /// </summary>
    public class OperatorDeviceToken
    {
        public int OperatorID { get; set; }
        public string DeviceToken { get; set; }
        public string Device { get; set; }
    }
}
