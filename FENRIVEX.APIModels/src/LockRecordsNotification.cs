/*
 * Lock ID with its lockMac and records, all records held as one string.
 */
namespace FENRIVEX.APIModels
{
    public class LockRecordsNotification
    {
        public int lockId { get; set; }

        public string lockMac { get; set; }

        public string records { get; set; }
    }
}
