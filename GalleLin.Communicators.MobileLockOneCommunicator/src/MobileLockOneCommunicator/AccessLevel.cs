/*
 * Fetches the access-level rows waiting to be downloaded for one lock through the communicator
 * singleton's SQL access. Each row is copied field by field into an AccessLevelItem that links a
 * card, a door, an access level and a time period, with optional activation and expiration times.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Collections.Generic;
using GalleLin.DataProvider.Models.MillenniumNet;

namespace GalleLin.Communicators.MobileLockOneCommunicator
{
    internal class AccessLevel
    {
        public class AccessLevelItem
        {
            public int AccessLevelID { get; set; }
            public DateTime? AccessLevelActivationTime { get; set; }
            public DateTime? AccessLevelExpirationTime { get; set; }
            public int TimePeriodID { get; set; }
            public int DoorID { get; set; }
            public int CardID { get; set; }

            public override string ToString()
            {
                // Example: card 5, door 2, level 7 and period 1 give "C:5, D:2 | AL:7, TP:1"; the
                // activation and expiration times are left out.
                return $"C:{CardID}, D:{DoorID} | AL:{AccessLevelID}, TP:{TimePeriodID}";
            }
        }

        public static async Task<IEnumerable<AccessLevelItem>> GetList(int lockId)
        {
            // Only the query is awaited here; Select is deferred, so every enumeration of the
            // result builds new AccessLevelItem objects.
            return (await MobileLockOneCommunicator.Instance.SqlAccess.MobileLockOneAccessLevel_GetToDownloadAsync(lockId)).Select((MobileLockOneAccessLevelItem v) =>
            {
                return new AccessLevelItem()
                {
                    AccessLevelID = v.AccessLevelID,
                    TimePeriodID = v.TimePeriodID,
                    DoorID = v.DoorID,
                    CardID = v.CardID,
                    AccessLevelActivationTime = v.AccessLevelActivationTime,
                    AccessLevelExpirationTime = v.AccessLevelExpirationTime
                };
            });

        }
    }
}
