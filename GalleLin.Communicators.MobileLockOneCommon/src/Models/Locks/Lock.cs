using System;
using System.Collections.Generic;

namespace GalleLin.Communicators.MobileLockOneCommon.API.Models.Locks
{
    /// <summary>
    /// A lock entry as it appears in list replies.
    /// </summary>
    public class Lock
    {
        public int lockId { get; set; }                 //Lock ID
        public string? lockName { get; set; }               //Lock name
        public string? lockAlias { get; set; }                      //Lock alias
        public string? lockMac { get; set; }                //Lock MAC address, format XX:XX:XX:XX:XX:XX
        public int electricQuantity { get; set; }       //Current power. If it is a five-number stock lock, it represents the percentage. If it is a six-number padlock, it represents the number of five batteries.
        public string? featureValue { get; set; }              // Lock characteristic value, used to determine the feature supported by the lock
        /// <summary>
        /// Recomputed on every read, so cache the set when checking many features.
        /// </summary>
        public HashSet<FeatureValue> FeatureValue => FeatureValueTranslator.StringToFeatureValue(featureValue);
        public byte hasGateway { get; set; }          //Whether the lock is linked to the gateway, 0-not associated, 1-associated
        public string? lockData { get; set; }               //Lock data
        public int groupId { get; set; }                //Lock group ID
        public string? groupName { get; set; }              //Lock group name
        public long date { get; set; }              //Lock creation time
        /// <summary>
        /// date is Unix milliseconds; 0 gives the epoch, not null.
        /// </summary>
        public DateTimeOffset InitTime => DateTimeOffset.FromUnixTimeMilliseconds(date);
    }
}
