/*
 * Holds a username and its registration time. regtime is read as Unix milliseconds without a zero
 * check, so 0 gives the 1970 epoch.
 */
using System;

namespace GalleLin.Communicators.MobileLockOneCommon.API.Models.User
{
    public class User
    {
        public string username { get; set; } = string.Empty;
        public long regtime { get; set; }

        public DateTimeOffset RegTime => DateTimeOffset.FromUnixTimeMilliseconds(regtime);

        public override string ToString() => username;
    }
    
}
