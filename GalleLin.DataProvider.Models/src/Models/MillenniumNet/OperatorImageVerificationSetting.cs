namespace GalleLin.DataProvider.Models.MillenniumNet
{
    /// <summary>
    /// How an operator's image verification window is shown.
    /// </summary>
    public class OperatorImageVerificationSetting
    {
        public bool Enabled { get; set; }
        public bool ShowInPopup { get; set; }
        public byte WindowsOnScreen { get; set; }
        public short SecondsToDisplay { get; set; }
    }
}
