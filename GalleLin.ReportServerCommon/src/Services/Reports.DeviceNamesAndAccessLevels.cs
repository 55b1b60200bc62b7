/*
 * Fills report rows with device names and runs the access-level, cardholder and user report
 * queries for this partial report service. UpdateDeviceName starts one list fetch per hardware
 * type, and each fetch hands its rows to a callback built by _CollectNames, which fills a shared,
 * locked name dictionary. After all fetches finish, each device's object IDs are turned into a
 * comma-joined name string. The public report methods pass a query callback to GetDbData for the
 * named database, log the call, and log and rethrow any exception; CardholdersBy also filters the
 * cardholder rows by last-name range and field value, then sets each row's Group.
 */
using System.Collections.Generic;
using System.Linq;
using GalleLin.Common.Interfaces;
using GalleLin.ClientCommon;
using GalleLin.Common;
using GalleLin.DataProvider.Interfaces;
using GalleLin.DataProvider.Models.MillenniumNet.Reports;
using System.Globalization;
using System.Threading.Tasks;
using AutoMapper;
using System.Reflection;
using GalleLin.ReportCommon.Models;
using GalleLin.DataProvider.Interfaces.MillenniumNet;
using GalleLin.ReportCommon;

namespace GalleLin.ReportServerCommon.Services
{
	public partial class Reports : Interfaces.IReports
	{
		/// <summary>
		/// Sets ObjectName on each device in place and returns nothing; any failure is only logged,
		/// which leaves ObjectName unchanged on every device.
		/// </summary>
		private async Task UpdateDeviceName(int OperatorID, List<ReportScheduledDevice> devices)
		{
			// Maps hardware type to a map of object ID to display name; the fetch callbacks fill
			// it concurrently.
			var deviceNames = new Dictionary<GlobalHardwareType, Dictionary<int, string>>();

			GlobalHardwareType[] hTypes = devices.Select(i => i.GlobalHardwareType).Distinct().ToArray();

			// When every device is a Group, the names that are needed are those of the group
			// members, so the types to fetch come from the devices' ObjectTypes instead.
			if (hTypes.Length == 1 && hTypes[0] == GlobalHardwareType.Group)
				hTypes = devices.SelectMany(i => i.ObjectTypes.Select(j => Converter.ObjectType2GlobalHardwareType(j))).Distinct().ToArray();

			var getDeviceNames = new List<Task>();

			try
			{
				// Each type's inner dictionary is created here, before its fetch starts, because
				// the callbacks write into deviceNames[hType] without creating it.
				foreach (GlobalHardwareType hType in hTypes)
				{
					if (!deviceNames.ContainsKey(hType))
						deviceNames[hType] = new Dictionary<int, string>();

					switch (hType)
					{
						case GlobalHardwareType.Site:
							getDeviceNames.Add(millenniumContext.DCDSites_GetListAsync(OperatorID: OperatorID).ContinueWith(_CollectNames<GalleLin.DataProvider.Models.MillenniumNet.DCDSite>(deviceNames, hType)));
							break;

						case GlobalHardwareType.Door:
							getDeviceNames.Add(millenniumContext.DCDDoors_GetListAsync(OperatorID: OperatorID).ContinueWith(_CollectNames<GalleLin.DataProvider.Models.MillenniumNet.DCDDoor>(deviceNames, hType)));
							break;

						case GlobalHardwareType.Elevators:
							getDeviceNames.Add(millenniumContext.DCDElevators_GetListAsync(OperatorID: OperatorID).ContinueWith(_CollectNames<GalleLin.DataProvider.Models.MillenniumNet.DCDElevator>(deviceNames, hType)));
							break;

						// Range collects both door and elevator names into the same Range
						// dictionary, so a door and an elevator with equal IDs share one entry and
						// the one written last wins.
						case GlobalHardwareType.Range:
							getDeviceNames.Add(millenniumContext.DCDDoors_GetListAsync(OperatorID: OperatorID).ContinueWith(_CollectNames<GalleLin.DataProvider.Models.MillenniumNet.DCDDoor>(deviceNames, hType)).ContinueWith(task =>
								millenniumContext.DCDElevators_GetListAsync(OperatorID: OperatorID).ContinueWith(_CollectNames<GalleLin.DataProvider.Models.MillenniumNet.DCDElevator>(deviceNames, hType))));
							getDeviceNames.Add(millenniumContext.DCDDoors_GetListAsync(OperatorID: OperatorID).ContinueWith(_CollectNames<GalleLin.DataProvider.Models.MillenniumNet.DCDDoor>(deviceNames, hType)));
							getDeviceNames.Add(millenniumContext.DCDElevators_GetListAsync(OperatorID: OperatorID).ContinueWith(_CollectNames<GalleLin.DataProvider.Models.MillenniumNet.DCDElevator>(deviceNames, hType)));
							break;

						case GlobalHardwareType.DCD_manual_relay:
							getDeviceNames.Add(millenniumContext.DCDRcdRelays_GetListAsync(OperatorID: OperatorID).ContinueWith(_CollectNames<GalleLin.DataProvider.Models.MillenniumNet.DCDRcdRelay>(deviceNames, hType)));
							break;

						case GlobalHardwareType.RCD:
							getDeviceNames.Add(millenniumContext.DCDRcds_GetListAsync(OperatorID: OperatorID).ContinueWith(_CollectNames<GalleLin.DataProvider.Models.MillenniumNet.DCDRcd>(deviceNames, hType)));
							break;

						case GlobalHardwareType.DCD_Cabin:
							getDeviceNames.Add(millenniumContext.DCDElevatorCars_GetListAsync(OperatorID: OperatorID).ContinueWith(_CollectNames<GalleLin.DataProvider.Models.MillenniumNet.DCDElevatorCar>(deviceNames, hType)));
							break;

						case GlobalHardwareType.Floor:
							getDeviceNames.Add(millenniumContext.DCDFloors_GetListAsync(OperatorID: OperatorID).ContinueWith(_CollectNames<GalleLin.DataProvider.Models.MillenniumNet.DCDFloor>(deviceNames, hType)));
							break;

						case GlobalHardwareType.Group:
							getDeviceNames.Add(millenniumContext.Groups_GetListAsync(OperatorID: OperatorID).ContinueWith(_CollectNames<GalleLin.DataProvider.Models.MillenniumNet.Group>(deviceNames, hType)));
							break;
					}
				}

				// If any list fetch faults, reading t.Result in its callback throws, the
				// continuation faults, and WhenAll rethrows into the catch below.
				await Task.WhenAll(getDeviceNames);

				foreach (ReportScheduledDevice i in devices)
				{
					var names = new List<string>();
					// ObjectsIDs[j] is paired with ObjectTypes[j]; IDs past the end of ObjectTypes
					// are skipped. For example, IDs [5, 7] with types [Door] give only the name of
					// door 5.
					for (int j = 0; j < i.ObjectsIDs.Length; j++)
						if (j < i.ObjectTypes.Length)
						{
							GlobalHardwareType hType = Converter.ObjectType2GlobalHardwareType(i.ObjectTypes[j]);
							// An ID whose type was not fetched, or that is absent from its list,
							// shows as "<Unknown device>".
							string name = deviceNames.ContainsKey(hType) && deviceNames[hType].ContainsKey(i.ObjectsIDs[j]) ? deviceNames[hType][i.ObjectsIDs[j]] : "<Unknown device>";
							names.Add(name);
						}
					i.ObjectName = string.Join(", ", names.ToArray());
				}
			}
			catch (System.Exception exp)
			{
				logger.LogError(exp, "Report by devices. Unable to get device names.");
			}
		}

		/// <summary>
		/// Builds the continuation that copies ID and Name from each fetched row of T into
		/// deviceNames[hardwareType]. Properties are found by reflection once per call, not once
		/// per row.
		/// </summary>
		private System.Action<Task<IList<T>>> _CollectNames<T>(Dictionary<GlobalHardwareType, Dictionary<int, string>> deviceNames, GlobalHardwareType hardwareType)
		{
			var properties = typeof(T).GetProperties();
			// Names match case-insensitively, and SingleOrDefault throws if T has more than one
			// such property, for example both "Id" and "ID".
			var idProp = properties.SingleOrDefault(p => string.Compare(p.Name, "ID", ignoreCase: true) == 0);
			var nameProp = properties.SingleOrDefault(p => string.Compare(p.Name, "Name", ignoreCase: true) == 0);
			return t =>
			{
				foreach (var dev in t.Result)
				{
					// If T lacks an ID or Name property, nothing is collected for this type.
					if ((idProp == null) || (nameProp == null))
						return;

					var id = idProp.GetValue(dev);
					int ID = -1;

					// Only int IDs are used; a non-int or null ID stays -1 and its row is skipped.
					if ((id != null) && (id is int))
						ID = (int)id;

					if (ID >= 0)
					{
						// A null or non-string Name is stored as an empty string, not as a missing
						// entry.
						string name = (nameProp.GetValue(dev) is string result ? result : null) ?? string.Empty;
						// Several fetch callbacks can run at the same time and write into the
						// shared outer dictionary, so every write takes the same lock.
						lock (deviceNames)
							deviceNames[hardwareType][ID] = name;
					}
				}
			};
		}


		/// <summary>
		/// Returns the rows of rpt_AllAccessLevelsAsync; TenantID, EmptyAccessLevels and
		/// SearchString are passed through unchanged.
		/// </summary>
		public async Task<IList<AllAccessLevel>> AllAccessLevels(string DatabaseName, int OperatorID, int? TenantID, bool? EmptyAccessLevels, string SearchString)
		{
			logger.LogInformation($"{Helpers.GetFullName(this)}()");
			try
			{
				return await GetDbData<AllAccessLevel>(DatabaseName, async (c) =>
				{
					return await c.rpt_AllAccessLevelsAsync(OperatorID, TenantID, SearchString, EmptyAccessLevels).ConfigureAwait(false);
				}).ConfigureAwait(false);
			}
			catch (System.Exception e)
			{
				logger.LogError(e, Helpers.GetFullName(this));
				throw;
			}
		}

		/// <summary>
		/// Returns the rows of rpt_NotUsedAccessLevelsAsync for the operator and optional tenant.
		/// </summary>
		public async Task<IList<AllAccessLevel>> NotUsedAccessLevels(string DatabaseName, int OperatorID, int? TenantID)
		{
			logger.LogInformation($"{Helpers.GetFullName(this)}()");
			try
			{
				return await GetDbData<AllAccessLevel>(DatabaseName, async (c) =>
				{
					return await c.rpt_NotUsedAccessLevelsAsync(OperatorID, TenantID).ConfigureAwait(false);
				}).ConfigureAwait(false);
			}
			catch (System.Exception e)
			{
				logger.LogError(e, Helpers.GetFullName(this));
				throw;
			}
		}

		/// <summary>
		/// Returns the rows of rpt_ObjectsByCardholderAsync; a null cardholderID is passed through
		/// to the query as is.
		/// </summary>
		public async Task<IList<ObjectByCardholder>> ObjectsByCardholder(string DatabaseName, int? cardholderID)
		{
			logger.LogInformation($"{Helpers.GetFullName(this)}()");
			try
			{
				return await GetDbData<ObjectByCardholder>(DatabaseName, async (c) =>
				{
					return await c.rpt_ObjectsByCardholderAsync(cardholderID).ConfigureAwait(false);
				}).ConfigureAwait(false);
			}
			catch (System.Exception e)
			{
				logger.LogError(e, Helpers.GetFullName(this));
				throw;
			}
		}

		/// <summary>
		/// Loads employee cardholders, maps them to report rows, optionally adds user fields,
		/// filters them, and sets Group from the chosen groupBy field.
		/// </summary>
		public async Task<IList<ReportCardholderGrouped>> CardholdersBy(string DatabaseName, int OperatorID, ReportCardholderGroupedFilter filter)
		{
			logger.LogInformation($"{Helpers.GetFullName(this)}()");
			try
			{
				return await GetDbData<ReportCardholderGrouped>(DatabaseName, async (c) =>
				{
					IList<ReportCardholderGrouped> items = mapper.Map<IList<Cardholder>, IList<ReportCardholderGrouped>>(await c.rpt_CardholdersAsync(null, CardholderType.Employee, OperatorID));

					// User fields are loaded only when FieldsGroup has the Fields flag set.
					if (filter.FieldsGroup.HasValue && (filter.FieldsGroup.Value & CardholderReportFieldsGroup.Fields) == CardholderReportFieldsGroup.Fields)
						await _FillUserFields(c, new int[] { }, items).ConfigureAwait(false);

					// Keeps last names at or after textFrom, compared case-insensitively.
					if (!string.IsNullOrEmpty(filter.textFrom))
						items = items.Where(i => string.Compare(i.LastName, filter.textFrom, ignoreCase: true) >= 0).ToList();

					if (!string.IsNullOrEmpty(filter.textTo))
					{
						// Padding with 'z' makes textTo an inclusive prefix bound: "Smi" becomes
						// "Smizz…" (100 characters), so "Smith" still compares <= it. The padded
						// value is written back into the caller's filter object.
						filter.textTo = filter.textTo.PadRight(100, 'z');
						items = items.Where(i => string.Compare(i.LastName, filter.textTo, ignoreCase: true) <= 0).ToList();
					}

					// The value filter uses the field that groupBy selects; Letter and
					// ExpirationDate have no case here, so their rows pass through unfiltered.
					if (filter.FilterBy.HasValue)
						items = filter.groupBy switch
						{
							CardholderGroupBy.CardFormat => _CardholderFilterByCardFormat(millenniumContext, items, filter.FilterBy.Value),
							CardholderGroupBy.CardClass => _CardholderFilterBy(millenniumContext, items, GalleLin.Common.CardholderField.CardClass, filter.FilterBy.Value, x => x.CardClass),
							CardholderGroupBy.BadgeType => _CardholderFilterBy(millenniumContext, items, GalleLin.Common.CardholderField.BadgeType, filter.FilterBy.Value, x => x.BadgeType),
							CardholderGroupBy.Department => _CardholderFilterBy(millenniumContext, items, GalleLin.Common.CardholderField.Department, filter.FilterBy.Value, x => x.Department),
							CardholderGroupBy.PrimaryLocation => _CardholderFilterBy(millenniumContext, items, GalleLin.Common.CardholderField.PrimaryLocation, filter.FilterBy.Value, x => x.PrimaryLocation),
							CardholderGroupBy.EmployeeClass => _CardholderFilterBy(millenniumContext, items, GalleLin.Common.CardholderField.EmployeeClass, filter.FilterBy.Value, x => x.EmployeeClass),
							_ => items
						};

					switch (filter.groupBy)
					{
						case CardholderGroupBy.CardFormat:
							return items.Select(i => { i.Group = i.CardFormat; return i; }).ToList();

						case CardholderGroupBy.CardClass:
							return items.Select(i => { i.Group = i.CardClass; return i; }).ToList();

						case CardholderGroupBy.BadgeType:
							return items.Select(i => { i.Group = i.BadgeType; return i; }).ToList();

						case CardholderGroupBy.Department:
							return items.Select(i => { i.Group = i.Department; return i; }).ToList();

						case CardholderGroupBy.PrimaryLocation:
							return items.Select(i => { i.Group = i.PrimaryLocation; return i; }).ToList();

						case CardholderGroupBy.EmployeeClass:
							return items.Select(i => { i.Group = i.EmployeeClass; return i; }).ToList();

						case CardholderGroupBy.ExpirationDate:
							// Dates use the invariant short-date pattern, for example 03/07/2024;
							// rows without a date go into a "<Not set>" group.
							return items.Select(i => { i.Group = i.ExpirationDate.HasValue ? i.ExpirationDate.Value.ToString("d", CultureInfo.InvariantCulture) : "<Not set>"; return i; }).ToList();

						case CardholderGroupBy.Letter:
						default:
							// Letter and any groupBy value not listed above group by the row's
							// Letter value.
							return items.Select(i => { i.Group = i.Letter; return i; }).ToList();
					}
				}).ConfigureAwait(false);
			}
			catch (System.Exception e)
			{
				logger.LogError(e, Helpers.GetFullName(this));
				throw;
			}
		}

		public async Task<IList<UserByAccessGroup>> UserByAccessGroup(string DatabaseName, int OperatorID, int[] AccessLevels, bool? IsActive)
		{
			logger.LogInformation($"{Helpers.GetFullName(this)}()");
			try
			{
				// The access-level IDs are serialized to XML under the names "ids" and "id" before
				// the query, which takes them as one XML parameter.
				var accessLevelXml = ReportFilterHelper.Instance.ToArrayXml(AccessLevels, "ids", "id");
				return await GetDbData<UserByAccessGroup>(DatabaseName, async (c) =>
				{
					return await c.rpt_UserByAccessGroupAsync(accessLevelXml, OperatorID, IsActive).ConfigureAwait(false);
				}).ConfigureAwait(false);
			}
			catch (System.Exception e)
			{
				logger.LogError(e, Helpers.GetFullName(this));
				throw;
			}
		}
	}
}
