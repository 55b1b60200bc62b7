/*
 * Binds the generic list response model to LockRecord for deserializing record lists.
 */
using GalleLin.Communicators.MobileLockOneCommon.API.Models;

namespace MobileLockOneCommon.API.Models.LockRecords
{
    public class LockRecordListResponse : ListResponseModel<LockRecord>
    {
    }
}
