/*
 * Maps one lock record from the API's JSON, with raw integer and millisecond fields next to typed
 * views of them.
 */
using System;

namespace MobileLockOneCommon.API.Models.LockRecords
{
    public class LockRecord
    {
        public long recordId { get; set; }
        public int lockId { get; set; }

        public RecordTypeFromLock recordTypeFromLock { get; set; }

        public LockRecordType recordType { get; set; }

        public int success { get; set; }
        /// <summary>
        /// Only a raw value of 1 reads as true; any other value, such as 0 or 2, reads as false,
        /// and setting the property writes back exactly 1 or 0.
        /// </summary>
        public bool Success { get { return success == 1; } set { success = (value == true ? 1 : 0); } }

        public string username { get; set; }
        public string keyboardPwd { get; set; }

        public long lockDate { get; set; }
        /// <summary>
        /// The raw value is Unix milliseconds, so 0 maps to 1970-01-01 00:00 UTC.
        /// </summary>
        public DateTimeOffset LockDate { get { return DateTimeOffset.FromUnixTimeMilliseconds(lockDate); } }

        public long serverDate { get; set; }
        public DateTimeOffset ServerDate { get { return DateTimeOffset.FromUnixTimeMilliseconds(serverDate); } }

        public byte electricQuantity { get; set; }
    }
}
