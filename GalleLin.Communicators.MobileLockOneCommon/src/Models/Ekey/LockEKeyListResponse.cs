/*
 * One page of LockEKey records, with paging and error fields.
 */
namespace GalleLin.Communicators.MobileLockOneCommon.API.Models.Ekey
{
    public class LockEKeyListResponse: ListResponseModel<LockEKey>
    {
        
    }
}
