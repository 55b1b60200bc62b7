using System;

namespace GalleLin.Communicators.MobileLockOneCommon.API.Models.Ekey
{
    /// <summary>
    /// An eKey as seen from its lock, one entry per assigned user.
    /// </summary>
    public class LockEKey
    {
        public int keyId { get; set; }              //eKEY ID
        public int lockId { get; set; }             //Lock ID
        public string? username { get; set; }             //The user name of the user assigned with eKEY
        public int uid { get; set; }                //The user ID of the user assigned with eKEY
        public string? keyName { get; set; }               //eKEY name
        public string? keyStatus { get; set; }              // number string status of eKEY, 0-Normal, 1-Deleting, 2-Failed
        /// <summary>
        /// A numeric string that fails to parse becomes KeyStatus.Unknown, so a missing status
        /// never throws.
        /// </summary>
        public KeyStatus KeyStatus => int.TryParse(keyStatus, out int value) ? (KeyStatus)value : KeyStatus.Unknown; 
        public long startDate { get; set; }              // Start timestamp of eKEY，accurate to ms; Meaningful for all key type
        public DateTimeOffset? StartDate => startDate != 0 ? DateTimeOffset.FromUnixTimeMilliseconds(startDate) : null;
        public long startDay { get; set; }               // Start timestamp of eKEY，accurate to minute; Meaningful for without-start-time key type
        /// <summary>
        /// Converted to the machine's local time, so the same key shows different clock times on
        /// hosts in other zones.
        /// </summary>
        public DateTime? Activation  // Exact timestamp when key starts to work. For key with start time, it's the same as startDate; Otherwise it's the same as startDay;
        {
            get
            {
                // Normal keys take their start from startDate; every other key type uses startDay
                // instead.
                if (keyType == EKeyType.Normal)
                {
                    // 0 means unset and returns null through default rather than the epoch.
                    if(startDate==0)
                        return default;
                    else
                        return DateTimeOffset.FromUnixTimeMilliseconds(startDate).LocalDateTime;
                }
                else
                {
                    if (startDay==0)
                        return default;
                    else
                        return DateTimeOffset.FromUnixTimeMilliseconds(startDay).LocalDateTime;
                }
            }
        }
        
        public long endDate { get; set; }              //End timestamp of eKEY，accurate to ms; Meaningful for all key type
        public DateTimeOffset? EndDate => endDate != 0 ? DateTimeOffset.FromUnixTimeMilliseconds(endDate) : null;
        public long endDay { get; set; }              //End timestamp of eKEY，accurate to minute; Meaningful for without-start-time key type
        /// <summary>
        /// Mirrors Activation: Normal keys use endDate, others endDay, and 0 returns null; results
        /// are local time.
        /// </summary>
        public DateTime? Expiration  // Exact timestamp when key stops working. For key with start time, it's the same as endDate; Otherwise it's the same as endDay;
        {
            get
            {
                if (keyType == EKeyType.Normal)
                {
                    if(endDate==0)
                        return default;
                    else
                        return DateTimeOffset.FromUnixTimeMilliseconds(endDate).LocalDateTime;
                }
                else
                {
                    if (endDay==0)
                        return default;
                    else
                        return DateTimeOffset.FromUnixTimeMilliseconds(endDay).LocalDateTime;
                }
            }
        }
        public string? weekDays { get; set; }               // Week cycle. eg:1,3,7. Meaningful for 4-Timing Cyclic Key
        /// <summary>
        /// Typed view over the weekDays text; setting it rewrites that string through
        /// Utils.WeekDays.
        /// </summary>
        public WeekDay[] WeekDays
        {
            get => Utils.WeekDays(weekDays);
            set => weekDays = Utils.WeekDays(value);
        }

        public int keyRight { get; set; }                //Administrator or user. 0 - administrator, 1 - user. Used with userType
        public int remoteEnable { get; set; }           //Gateway unlock (gateway must have the function), 0-do not have, 1-have
        /// <summary>
        /// Only the value 1 counts as enabled.
        /// </summary>
        public bool RemoteEnable => remoteEnable == 1;
        public string? senderUsername { get; set; }
        public string? remarks { get; set; }              //Remark information
        /// <summary>
        /// Defaults to Normal, so a reply without keyType takes the startDate and endDate branches.
        /// </summary>
        public EKeyType keyType { get; set; } = EKeyType.Normal;//Key type;   1 - Normal ; 4 - Times key for cyclic peroid; 5 - Times key for cyclic on SUN; 6 - Times key for cyclic on MON; 7 - Times key for cyclic on TUE; 8 - Times key for cyclic on WED; 9 - Times key for cyclic on THU; 10 - Times key for cyclic on FRI; 11 - Times key for cyclic on SAT;  
        public override string ToString() => $"keyId:{keyId}; LockId:{lockId}";
    }
}
