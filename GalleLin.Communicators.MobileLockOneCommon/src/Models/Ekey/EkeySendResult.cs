/*
 * Error fields plus a keyId identifying the eKey concerned.
 */
namespace GalleLin.Communicators.MobileLockOneCommon.API.Models.Ekey
{
    public class EkeySendResult: ErrorModel
    {
        public int keyId { get; set; }
    }
}
