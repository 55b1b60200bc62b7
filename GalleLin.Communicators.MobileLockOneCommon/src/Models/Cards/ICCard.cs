/*
 * Holds one card of a lock. The raw millisecond timestamps are kept as sent, and the views derived
 * from them give local times.
 */
using System;

namespace GalleLin.Communicators.MobileLockOneCommon.API.Models.Cards
{
    public class ICCard
    {
        public int cardId { get; set; }
        public int lockId { get; set; }
        public string? cardNumber { get; set; }
        public string? cardName { get; set; }
        public long startDate { get; set; }
        /// <summary>
        /// Zero means no date and gives null rather than the 1970 epoch; 1700000000000, for
        /// example, converts to a local DateTime.
        /// </summary>
        public DateTime? Activation => startDate != 0
            ? DateTimeOffset.FromUnixTimeMilliseconds(startDate).LocalDateTime
            : null;
        public long endDate { get; set; }
        public DateTime? Expiration => endDate != 0
            ? DateTimeOffset.FromUnixTimeMilliseconds(endDate).LocalDateTime
            : null;
        public long createDate { get; set; }
        public string? senderUsername { get; set; }
        public CardType cardType { get; set; } = CardType.Normal;
        /// <summary>
        /// Starts as an empty array, so it can be looped over when never assigned.
        /// </summary>
        public CyclicConfig[] cyclicConfig { get; set; } = new CyclicConfig[0];

        public override string ToString()=>$"{cardId}:{cardName}";
    }
}
