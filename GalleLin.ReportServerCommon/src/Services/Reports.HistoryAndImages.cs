/*
 * Builds the typed cardholder, DCD device status, history and cardholder image reports. Most of
 * them use the shared millenniumContext, which is switched to the request's database before its
 * list calls, so that switch must stay ahead of them. The three history reports differ only in the
 * HistoryReportFilter, search string and object they hand to _HistoryReport. That method prepares
 * a scoped normalizer, reads database rows and XML data through IHisLogDataReader callbacks, and
 * gathers the normalized rows. Both public image methods take their file paths from
 * _GetCardholderImageFiles. Failures in the public methods are logged and rethrown.
 */
using System.Data;
using System.IO.Compression;
using Microsoft.Extensions.DependencyInjection;
using GalleLin.Common;
using GalleLin.DataProvider.Extensions;
using GalleLin.DataProvider.Interfaces;
using GalleLin.ReportCommon.Models;
using GalleLin.ReportServerCommon.Interfaces;
using GalleLin.ServerCommon.Interfaces;

namespace GalleLin.ReportServerCommon.Services;

/// <summary>
/// Reports service: the typed cardholder report, DCD device statuses, the history reports and the
/// cardholder images that IReports declares and ReportData calls.
/// </summary>
public partial class Reports {

	public async Task<IList<ReportCardholder>> Cardholder(string DatabaseName, int OperatorID, CardholderType? cardholderType, int[] IDs, CardholderReportFieldsGroup cardholderReportFieldsGroup) {
		logger.LogInformation($"{Helpers.GetFullName(this, nameof(Cardholder))}()");
		try {
			return await GetDbData<ReportCardholder>(DatabaseName, async c => {
				IList<ReportCardholder> items = mapper.Map<IList<DataProvider.Models.MillenniumNet.Reports.Cardholder>, IList<ReportCardholder>>(await c.rpt_CardholdersAsync(IDs, cardholderType, OperatorID).ConfigureAwait(false));
				// The flag test needs every bit of Fields to be set. When IDs is null the
				// procedure still gets null, but _FillUserFields gets an empty array.
				if ((cardholderReportFieldsGroup & CardholderReportFieldsGroup.Fields) == CardholderReportFieldsGroup.Fields)
					await _FillUserFields(c, IDs ?? new int[] { }, items).ConfigureAwait(false);
				return items;
			}).ConfigureAwait(false);
		}
		catch (Exception ex) {
			// The exception is logged with the method's full name and then rethrown unchanged, so
			// callers still see it.
			logger.LogError(ex, Helpers.GetFullName(this, nameof(Cardholder)));
			throw;
		}
	}

	/// <summary>
	/// Statuses of the devices of one object type, one entry per device (named from its DCD door or
	/// RCD row), from the device-map status list; from/to bound the status time when they parse as dates.
	/// </summary>
	public async Task<List<DCDDeviceStatuses>> DCDDevicesStatuses(string DatabaseName, int CompanyID, int OperatorID, ObjectType objectType, string from, string to, int UTCTimeOffsetMinutes, IEnumerable<int> controllerIDs = null) {
		logger.LogInformation($"{Helpers.GetFullName(this, nameof(DCDDevicesStatuses))}({objectType}, {from}, {to}, {UTCTimeOffsetMinutes})");
		try {
			// A null controllerIDs means no filter. Otherwise each status is kept only when its
			// ObjectID is in this set.
			var ids = controllerIDs?.ToHashSet();
			// A from or to value that does not parse leaves that side of the range open, so an
			// empty string means no bound.
			bool hasFrom = DateTime.TryParse(from, out var dateFrom);
			bool hasTo = DateTime.TryParse(to, out var dateTo);
			// GetStatus is given the database name itself, so it is called before the context
			// switch below. It returns the statuses of every object of the type, and the ID and
			// date filters are applied afterwards.
			var statuses = await serviceProvider.GetRequiredService<IDeviceMapHelper>().GetStatus(DatabaseName, null, objectType).ConfigureAwait(false);
			millenniumContext.ChangeDatabase(DatabaseName);
			// ToDictionary throws on duplicate IDs in the DCD list.
			var names = objectType == ObjectType.DCDDoor
				? (await millenniumContext.DCDDoors_GetListAsync(OperatorID: OperatorID).ConfigureAwait(false)).ToDictionary(x => x.ID, x => x.Name)
				: (await millenniumContext.DCDRcds_GetListAsync(OperatorID: OperatorID).ConfigureAwait(false)).ToDictionary(x => x.ID, x => x.Name);
			// Status times are shifted by the offset before the inclusive comparison. For example,
			// 10:00 with an offset of 120 is compared as 12:00. StatusDate is the latest status
			// time of the device, shifted the same way. Name is null when the device is missing
			// from the list.
			return statuses
				.Where(x => ids == null || ids.Contains(x.ObjectID))
				.Where(x => (!hasFrom || x.StatusDateTime.AddMinutes(UTCTimeOffsetMinutes) >= dateFrom) && (!hasTo || x.StatusDateTime.AddMinutes(UTCTimeOffsetMinutes) <= dateTo))
				.GroupBy(x => x.ObjectID)
				.Select(g => new DCDDeviceStatuses {
					ID = g.Key,
					Name = names.GetValueOrDefault(g.Key),
					StatusDate = g.Max(x => x.StatusDateTime).AddMinutes(UTCTimeOffsetMinutes),
					CurrentStatuses = g.ToList()
				})
				.ToList();
		}
		catch (Exception ex) {
			logger.LogError(ex, Helpers.GetFullName(this, nameof(DCDDevicesStatuses)));
			throw;
		}
	}

	public async Task<IList<HistoricalLogRowReport>> EventsReport(string databaseName, string databaseLogName, int companyID, int operatorID, HistoryEventReportFilter filter) {
		logger.LogInformation($"{Helpers.GetFullName(this, nameof(EventsReport))}()");
		// Events of every hardware: the normalizer keeps only the filter's HardwareType otherwise.
		var reportFilter = filter.ToHistoryReportFilter();
		reportFilter.HardwareType = HardwareType.AllHardware;
		// TextFilter becomes the procedure's SearchString; no object ID or object type is passed.
		return await _HistoryReport(databaseName, databaseLogName, companyID, operatorID, reportFilter, filter.TextFilter, null, null).ConfigureAwait(false);
	}

	public async Task<IList<HistoricalLogRowReport>> SimpleHistoryReport(string databaseName, string databaseLogName, int companyID, int operatorID, HistoryReportFilter filter) {
		logger.LogInformation($"{Helpers.GetFullName(this, nameof(SimpleHistoryReport))}()");
		// There is no search string here; any object restriction comes only from the filter's own
		// ObjectIDs.
		return await _HistoryReport(databaseName, databaseLogName, companyID, operatorID, filter, null, null, null).ConfigureAwait(false);
	}

	public async Task<IList<HistoricalLogRowReport>> EventsReportByObject(string databaseName, string databaseLogName, int companyID, int operatorID, HistoryByObjectFilter filter) {
		logger.LogInformation($"{Helpers.GetFullName(this, nameof(EventsReportByObject))}({filter.ObjectID}, {filter.ObjectType})");
		// Only the range, the time zone offset, all hardware and the one object are set; every
		// other filter member keeps its default.
		var reportFilter = new HistoryReportFilter {
			DateTimeRangeFrom = filter.DateTimeRangeFrom,
			DateTimeRangeTo = filter.DateTimeRangeTo,
			TimezoneOffset = filter.TimezoneOffset,
			HardwareType = HardwareType.AllHardware,
			ObjectIDs = new[] { filter.ObjectID }
		};
		// The object is passed twice: to the procedure as ObjectID and ObjectTypeID, and through
		// ObjectIDs to the row check.
		return await _HistoryReport(databaseName, databaseLogName, companyID, operatorID, reportFilter, null, filter.ObjectID, filter.ObjectType).ConfigureAwait(false);
	}

	/// <summary>
	/// Reads the log rows of the range from the log database, its archives and its files
	/// (IHisLogDataReader), keeps those of the filter's objects that the normalizer's filter passes and normalizes them.
	/// </summary>
	private async Task<IList<HistoricalLogRowReport>> _HistoryReport(string databaseName, string databaseLogName, int companyID, int operatorID, HistoryReportFilter filter, string searchString, int? objectID, ObjectType? objectType) {
		try {
			var result = new List<HistoricalLogRowReport>();
			// The scope ends when this method returns, so the normalizer and the log reader live
			// for this one report.
			using var scope = serviceProvider.CreateScope();
			var normalizer = scope.ServiceProvider.GetRequiredService<IHistoricalLogRowNormalizer>();
			// Prepare must finish before ObjectIDs is read and before Filter or Normalize is
			// called.
			await normalizer.Prepare(databaseName, companyID, operatorID, filter).ConfigureAwait(false);
			// The objects asked for (a door report's DoorIDs once Prepare has copied them), as the archived rows are kept.
			var objectIDs = filter.ObjectIDs?.ToHashSet();

			millenniumContext.ChangeDatabase(databaseName);
			// The HistoricalLog customer option gives the log file folder; it is an empty string
			// when the option is missing.
			var folder = (await millenniumContext.CustomerOptions_GetListAsync(CustomerOption.HistoricalLog).ConfigureAwait(false)).FirstOrDefault()?.Value ?? string.Empty;

			// Three callbacks feed one result list: the first sets up the command, the second
			// handles each database row, and the third handles each XML chunk.
			await scope.ServiceProvider.GetRequiredService<IHisLogDataReader>().GetData(filter.DateTimeRangeFrom, filter.DateTimeRangeTo,
				cmd => {
					cmd.CommandType = CommandType.StoredProcedure;
					cmd.CommandText = "HistoricalLog_Search";
					// ADO.NET counts this timeout in seconds, so 18000 allows five hours.
					cmd.CommandTimeout = 18000;
					cmd.WithSqlParam("FromDate", filter.DateTimeRangeFrom)
						.WithSqlParam("ToDate", filter.DateTimeRangeTo)
						.WithSqlParam("SearchString", searchString)
						.WithSqlParam("CategoriesFilter", null)
						.WithSqlParam("Tenants", null)
						.WithSqlParam("IsAlarm", null)
						.WithSqlParam("ObjectID", objectID)
						.WithSqlParam("ObjectTypeID", objectType);
				},
				rd => {
					var row = _ReadHistoricalLogRow(rd, filter.TimezoneOffset);
					// Database rows must pass the normalizer's filter and, when the ID set is
					// non-empty, match one of its IDs. XML rows instead go through FilterAndRead
					// with the filter and then through normalizer.Filter.
					if (normalizer.Filter(row) && (objectIDs == null || objectIDs.Count == 0 || objectIDs.Contains(row.ObjectID)))
						result.Add(normalizer.Normalize(row));
				},
				xml => result.AddRange(HistoricalLogRowReader.FilterAndRead(xml, normalizer, filter).Where(normalizer.Filter)),
				databaseLogName, folder, scope.ServiceProvider).ConfigureAwait(false);
			return result;
		}
		catch (Exception ex) {
			logger.LogError(ex, Helpers.GetFullName(this, nameof(_HistoryReport)));
			throw;
		}
	}

	/// <summary>One row of HistoricalLog_Search, by the column names of the HistoricalLog model.</summary>
	private static HistoricalLogRowReport _ReadHistoricalLogRow(IDataReader rd, int? timezoneOffset) {
		// Each column is read through the indexer by name. DBNull becomes an empty string, and any
		// other value is trimmed.
		string Text(string name) => rd[name] is DBNull ? string.Empty : Convert.ToString(rd[name])?.Trim() ?? string.Empty;
		// Numeric columns fall back to 0 through Converter. A DateAdd value that is not a DateTime
		// becomes PublicConst.FakeDate. IsAlarm is true for the integer 1 or the boolean true.
		var row = new HistoricalLogRowReport {
			LocalTimeOffset = timezoneOffset,
			ID = Converter.ToInt32(rd["ID"], 0),
			EventCategoryID = Converter.ToEnum<EventStateIDs>(rd["EventCategoryID"]),
			EventID = Converter.ToInt32(rd["EventID"], 0),
			EventName = Text("EventName"),
			OriginTypeID = Converter.ToEnum<ObjectType>(rd["OriginTypeID"]),
			OriginID = Converter.ToInt32(rd["OriginID"], 0),
			OriginName = Text("OriginName"),
			ObjectTypeID = Converter.ToEnum<ObjectType>(rd["ObjectTypeID"]),
			ObjectID = Converter.ToInt32(rd["ObjectID"], 0),
			ObjectName = Text("ObjectName"),
			EncodedCardNumber = Converter.ToInt64(rd["EncodedCardNumber"], 0L),
			FacilityCode = Converter.ToInt16(rd["FacilityCode"], 0),
			ParentInfo = Text("ParentInfo"),
			AdditionalInfo = Text("AdditionalInfo"),
			HardwareTypeID = Converter.ToEnum<HardwareType>(rd["HardwareTypeID"]),
			DateAdd = rd["DateAdd"] is DateTime d ? d : PublicConst.FakeDate,
			EventTimeOffset = Converter.ToInt16(rd["EventTimeOffset"], 0),
			ServerTimeOffset = Converter.ToInt16(rd["ServerTimeOffset"], 0),
			AlarmID = Converter.ToInt32(rd["AlarmID"], 0),
			AlarmStateID = Converter.ToEnum<AlarmState>(rd["AlarmStateID"]),
			Acknowlegements = Converter.ToByte(rd["Acknowlegements"], 0),
			AckCount = Converter.ToByte(rd["AckCount"], 0),
			CameraID = Converter.ToInt32(rd["CameraID"], 0),
			MgiClipID = Converter.ToInt32(rd["MellaTorClipID"], 0),
			IsAlarm = Converter.ToInt32(rd["IsAlarm"], 0) == 1 || rd["IsAlarm"] is true
		};
		// The Tenants text is split on commas and empty parts are dropped, so "3,,7" gives 3 and
		// 7. Parts for which TryParseInt32 returns null are skipped.
		row.Tenants.AddRange(Text("Tenants").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(t => Converter.TryParseInt32(t)).Where(x => x is not null).Select(x => x.Value));
		return row;
	}

	/// <summary>
	/// The first image of the type of each cardholder, as base64, keyed by cardholder ID; cardholders
	/// without an image file are left out.
	/// </summary>
	public async Task<Dictionary<int, string>> GetCardholderImages(string databaseName, int companyID, int operatorID, int[] cardholderIDs, ImageType imageType) {
		logger.LogInformation($"{Helpers.GetFullName(this, nameof(GetCardholderImages))}({imageType})");
		try {
			var result = new Dictionary<int, string>();
			// Cardholders that have no existing file never reach this loop, so they are missing
			// from the result rather than mapped to empty text.
			foreach (var file in await _GetCardholderImageFiles(databaseName, cardholderIDs, imageType).ConfigureAwait(false)) {
				result[file.Key] = Convert.ToBase64String(await File.ReadAllBytesAsync(file.Value).ConfigureAwait(false));
			}
			return result;
		}
		catch (Exception ex) {
			logger.LogError(ex, Helpers.GetFullName(this, nameof(GetCardholderImages)));
			throw;
		}
	}

	/// <summary>The same images packed into one zip, one entry per cardholder named by its ID.</summary>
	public async Task<byte[]> GetCardholderImagesArchive(string databaseName, int companyID, int operatorID, int[] cardholderIDs, ImageType imageType) {
		logger.LogInformation($"{Helpers.GetFullName(this, nameof(GetCardholderImagesArchive))}({imageType})");
		try {
			var files = await _GetCardholderImageFiles(databaseName, cardholderIDs, imageType).ConfigureAwait(false);
			using var ms = new MemoryStream();
			// The archive leaves ms open (the third argument). Disposing the archive at the end of
			// this block writes its closing records before ms.ToArray reads the bytes.
			using (var zip = new ZipArchive(ms, ZipArchiveMode.Create, true)) {
				foreach (var file in files) {
					// Each entry is named after the cardholder ID with the file's extension, so
					// cardholder 42 with "a.jpg" becomes "42.jpg".
					zip.CreateEntryFromFile(file.Value, file.Key + Path.GetExtension(file.Value));
				}
			}
			return ms.ToArray();
		}
		catch (Exception ex) {
			logger.LogError(ex, Helpers.GetFullName(this, nameof(GetCardholderImagesArchive)));
			throw;
		}
	}

	/// <summary>Full paths of the existing image files, keyed by cardholder ID (signs in the signs folder, the rest in the images folder).</summary>
	private async Task<Dictionary<int, string>> _GetCardholderImageFiles(string databaseName, int[] cardholderIDs, ImageType imageType) {
		var result = new Dictionary<int, string>();
		millenniumContext.ChangeDatabase(databaseName);
		var options = await millenniumContext.CustomerOptions_GetListAsync().ConfigureAwait(false);
		// Signs come from the signs path option, and every other image type from the images path.
		// A missing or empty option returns an empty dictionary before any cardholder is queried.
		var folder = options.FirstOrDefault(x => x.Name == (imageType == ImageType.CardholderSign ? CustomerOption.CardholderSignsPath : CustomerOption.CardholderImagesPath))?.Value;
		if (string.IsNullOrEmpty(folder))
			return result;
		foreach (var id in cardholderIDs ?? Array.Empty<int>()) {
			// Each cardholder is queried separately, and only its first image of the type is used.
			var image = (await millenniumContext.CardholderImages_GetListAsync(id, imageType).ConfigureAwait(false)).FirstOrDefault();
			if (image == null || string.IsNullOrEmpty(image.FileName))
				continue;
			var fullName = Path.Combine(folder, image.FileName);
			// Files that do not exist are skipped silently. A repeated cardholder ID in the input
			// keeps a single entry.
			if (File.Exists(fullName))
				result[id] = fullName;
		}
		return result;
	}
}
