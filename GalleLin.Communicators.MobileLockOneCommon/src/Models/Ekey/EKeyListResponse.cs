/*
 * One page of EKey records, with paging and error fields.
 */
namespace GalleLin.Communicators.MobileLockOneCommon.API.Models.Ekey
{
    public class EKeyListResponse: ListResponseModel<EKey>
    {
        
    }
}
