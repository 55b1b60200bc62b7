/*
 * Error fields plus the cardId of the card that was added.
 */
namespace GalleLin.Communicators.MobileLockOneCommon.API.Models.Cards
{
    public class CardAddResponse: ErrorModel
    {
        public int cardId { get; set; }
    }
}
