/*
 * One page of ICCard records, with paging and error fields.
 */
namespace GalleLin.Communicators.MobileLockOneCommon.API.Models.Cards
{
    public class CardListResponse: ListResponseModel<ICCard>
    {
        
    }
}
