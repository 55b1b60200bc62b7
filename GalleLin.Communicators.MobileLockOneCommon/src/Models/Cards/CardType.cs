/*
 * Card kind, numbered like EKeyType; with no 0 member, default(CardType) is unnamed.
 */
namespace GalleLin.Communicators.MobileLockOneCommon.API.Models.Cards
{
    public enum CardType : byte
    {
        Normal = 1,
        Cyclic = 4
    }
}
