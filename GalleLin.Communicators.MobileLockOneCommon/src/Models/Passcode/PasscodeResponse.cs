namespace GalleLin.Communicators.MobileLockOneCommon.API.Models.Passcode
{
    /// <summary>
    /// Reply to creating a passcode, carrying the new passcode id.
    /// </summary>
    public class PasscodeResponse: ErrorModel
    {
        public int keyboardPwdId { get; set; }
    }
}
