using System;
using GalleLin.Communicators.MobileLockOneCommon.API.Models.Locks;

namespace GalleLin.Communicators.MobileLockOneCommon.API.Models.Ekey
{
    /// <summary>
    /// An eKey as seen by its holder, carrying the lock's data and settings.
    /// </summary>
    public class EKey
    {
        public int keyId { get; set; }              //eKEY ID
        public string? keyName { get; set; }               //eKEY name
        public string? lockData { get; set; }               // Lock data
        public int lockId { get; set; }             //Lock ID
        public string? userType { get; set; }               //User type, 0-admin, 1-user
        public string? keyStatus { get; set; }              //eKEY status. 0-New (not downloaded), 1-Normal, 2-Frozen, 3-Reset, 4-Resetting
        /// <summary>
        /// Status arrives as a numeric string; null or non-numeric text becomes KeyStatus.Unknown
        /// instead of throwing.
        /// </summary>
        public KeyStatus KeyStatus => int.TryParse(keyStatus, out int value) ? (KeyStatus)value : KeyStatus.Unknown;
        public string? lockName { get; set; }               //Lock Name
        public string? lockAlias { get; set; }                      //Lock Alias
        public string? lockMac { get; set; }                    //Lock MAC address, the format is XX:XX:XX:XX:XX:XX
        public string? noKeyPwd { get; set; }                     //Lock default passcode
        public int electricQuantity { get; set; }       //Current power. For the standard square padlock, it indicates the number of batteries. For the 6178 six-key padlock, 88 means USB power supply, 89 means full, 90 means charging.
        public long startDate { get; set; }              //eKEY start timestamp, accurate to ms
        /// <summary>
        /// 0 means unset and maps to null; other values are Unix milliseconds.
        /// </summary>
        public DateTimeOffset? StartDate => startDate != 0 ? DateTimeOffset.FromUnixTimeMilliseconds(startDate) : null;
        public long endDate { get; set; }              //eKEY end timestamp, accurate to ms
        public DateTimeOffset? EndDate => endDate != 0 ? DateTimeOffset.FromUnixTimeMilliseconds(endDate) : null;
        public string? remarks { get; set; }              //Remark information
        public int specialValue { get; set; }           //Special authority value
        public int keyRight { get; set; }                //Administrator or user. 0 - administrator, 1 - user. Used with userType
        public string? featureValue { get; set; }              //Used to determine which several functions are on or off.
        public int remoteEnable { get; set; }           //Gateway unlock (gateway must have the function), 0-do not have, 1-have
        public int passageMode { get; set; }            //Passage mode on/off. 0- is off, 1- is on.    -2 means this account doesnt have the access to set passage mode
        /// <summary>
        /// Defaults to an empty LockVersion so nested reads never hit null when the reply omits it.
        /// </summary>
        public LockVersion lockVersion { get; set; } = new LockVersion(); // For some special functions, eg: bond a gateway via wifi function must have lock version>=2， could not bond gateway if the version is 1.
        public int timezoneRawOffset { get; set; }   //Lock Timezone offset. It is for changing lock timezone.

        public override string ToString() => $"keyId:{keyId}; LockId:{lockId}";
    }
}
