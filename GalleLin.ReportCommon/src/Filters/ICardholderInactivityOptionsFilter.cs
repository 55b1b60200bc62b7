/*
 * Exposes three independent switches for expired users, users without cards, and disabled cards.
 */
namespace GalleLin.ReportCommon.Filters
{
    public interface ICardholderInactivityOptionsFilter
    {
        bool ShowExpiredUsers { get; }
        bool ShowUsersWithoutCards { get; }
        bool ShowDisabledCards { get; }
    }
}
