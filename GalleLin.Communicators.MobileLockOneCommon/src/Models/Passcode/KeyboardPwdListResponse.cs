namespace GalleLin.Communicators.MobileLockOneCommon.API.Models.Passcode
{
    /// <summary>
    /// Paged list of keypad passcodes.
    /// </summary>
    public class KeyboardPwdListResponse: ListResponseModel<KeyboardPwd>
    {
        
    }
}
