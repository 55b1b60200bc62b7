/*
 * One page of Lock records, with paging and error fields.
 */
namespace GalleLin.Communicators.MobileLockOneCommon.API.Models.Locks
{
    public class LockListResponse : ListResponseModel<Lock>
    {
    }
}
