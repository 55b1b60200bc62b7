/*
 * Holds one passcode of a lock. Its three Unix-millisecond timestamps are exposed as UTC
 * DateTimeOffset values, where zero means unset and gives null. Unlike ICCard, these views do not
 * convert to local time.
 */
using System;

namespace GalleLin.Communicators.MobileLockOneCommon.API.Models.Passcode
{
    public class KeyboardPwd
    {
        public int keyboardPwdId { get; set; }
        public int lockId { get; set; }
        public string? keyboardPwd { get; set; }
        public string? keyboardPwdName { get; set; }
        public KeyboardPwdType keyboardPwdType { get; set; }
        public long startDate { get; set; }
        /// <summary>
        /// A startDate of 0 gives null, while 1700000000000 gives the matching instant at offset
        /// zero.
        /// </summary>
        public DateTimeOffset? StartDate => startDate != 0 ? DateTimeOffset.FromUnixTimeMilliseconds(startDate) : null;
        public long endDate { get; set; }
        public DateTimeOffset? EndDate => endDate != 0 ? DateTimeOffset.FromUnixTimeMilliseconds(endDate) : null;
        public long sendDate { get; set; }
        public DateTimeOffset? SendDate => sendDate != 0 ? DateTimeOffset.FromUnixTimeMilliseconds(sendDate) : null;
        public int isCustom { get; set; }
        /// <summary>
        /// Only exactly 1 counts as custom; 0 and any other value give false.
        /// </summary>
        public bool IsCustom => isCustom == 1;
        public string? senderUsername { get; set; }

        public override string ToString() => keyboardPwdName;
    }
}
