/*
 * Narrows historical log rows to the chosen floors, elevators and elevator cars for the
 * access-denied and access-granted categories, then fills ParentInfo with employee ids. The id
 * sets and the employee map are filled before Filter runs. An empty set means its object kind
 * places no restriction.
 */
#nullable disable
using System.Collections.Generic;
using System.Linq;
using GalleLin.Common;
using GalleLin.Common.HistoricalLog;

namespace GalleLin.ReportCommon
{
	public class BeforeReadElevatorCarsData
	{
		public HashSet<int> FloorIds = new HashSet<int>();
		public HashSet<int> ElevatorIds = new HashSet<int>();
		public HashSet<int> ElevatorCarIds = new HashSet<int>();
		public Dictionary<int, string> CarholderIdToEmployeeId { get; set; } = new Dictionary<int, string>();

        public IEnumerable<HistoricalLogRow> Filter(FilterCategory filterCategory, IEnumerable<HistoricalLogRow> rows)
		{
			// Each flag is computed once up front, so the lambdas check the flag rather than
			// calling Any for every row.
			bool isFloors = FloorIds.Any();
			bool isElevators = ElevatorIds.Any();
			bool isElevatorCars = ElevatorCarIds.Any();

            switch (filterCategory)
			{
				case FilterCategory.CardholderAccessDenied:
					// Denied rows are matched against elevators and cars, granted rows against
					// floors and cars; other categories pass through unfiltered.
					if (isElevators || isElevatorCars)
					{
						rows = rows.Where(r => (isElevators && r.ObjectTypeID == ObjectType.Elevator && ElevatorIds.Contains(r.ObjectID)) || (isElevatorCars && r.ObjectTypeID == ObjectType.ElevatorCar && ElevatorCarIds.Contains(r.ObjectID)));
					}
					break;
				case FilterCategory.CardholderAccessGranted:
					if (isFloors || isElevatorCars)
					{
						rows = rows.Where(r => (isFloors && r.ObjectTypeID == ObjectType.Floor && FloorIds.Contains(r.ObjectID)) || (isElevatorCars && r.ObjectTypeID == ObjectType.ElevatorCar && ElevatorCarIds.Contains(r.ObjectID)));
					}
					break;
			}

            // Same as the cardholder filter: ParentInfo is overwritten, with an empty string for
            // non-cardholder origins.
            if (CarholderIdToEmployeeId.Count > 0)
            {
                rows = rows.Select(r => {
                    r.ParentInfo = r.OriginTypeID == ObjectType.Cardholder && CarholderIdToEmployeeId.ContainsKey(r.OriginID) ? CarholderIdToEmployeeId[r.OriginID] : string.Empty;
                    return r;
                });
            }

            return rows;
		}
	}
}
