/*
 * One page of Gateway records, with paging and error fields.
 */
namespace GalleLin.Communicators.MobileLockOneCommon.API.Models.Gateways
{
    public class GatewayListResponse : ListResponseModel<Gateway>
    {
    }
}
