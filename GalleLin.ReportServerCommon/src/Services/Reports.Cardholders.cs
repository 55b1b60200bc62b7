/*
 * Builds cardholder report data for the Reports service. Cardholder opens a scoped IMillenniumNet
 * connection and loads lookup maps: drop-down entity names, card format names and the names of the
 * requested tenants. When image fields are requested, it also loads the image and sign folder
 * options. It then calls _AddCardholderRecord once per requested ID, or once with -1, and that
 * method streams five stored procedure readers into CardholderWriter.AddRecord, which fills a
 * SortedDictionary shared across the calls. CardholderAccess and Visitors hand their report
 * queries to GetDbData, and the private helpers filter grouped rows or attach custom field values
 * by name.
 */
using System.Data;
using System.Dynamic;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.DataProvider.Extensions;
using GalleLin.DataProvider.Interfaces;
using GalleLin.DataProvider.Interfaces.MillenniumNet;
using GalleLin.DataProvider.Models.MillenniumNet;
using GalleLin.DataProvider.Models.MillenniumNet.Reports;
using GalleLin.ReportCommon.Models;
using GalleLin.ReportServerCommon.Interfaces;
using GalleLin.ServerCommon.Models;
using ReportVisitor = GalleLin.DataProvider.Models.MillenniumNet.Reports.ReportVisitor;

namespace GalleLin.ReportServerCommon.Services;

public partial class Reports : Interfaces.IReports {

	/// <summary>
	/// A filterBy of 0 keeps only rows with no card format. Otherwise the format is looked up by ID
	/// and rows are matched on its Name, and an unknown ID returns the input list unfiltered.
	/// </summary>
	private IList<ReportCardholderGrouped> _CardholderFilterByCardFormat(IMillenniumNet c, IList<ReportCardholderGrouped> result, int filterBy) {
		if (filterBy == 0) {
			return result.Where(x => string.IsNullOrEmpty(x.CardFormat)).ToList();
		}
		var cf = c.CardFormats_GetList(filterBy).FirstOrDefault();
		if (cf == null) {
			return result;
		}
		return result.Where(x => x.CardFormat == cf.Name).ToList();
	}
	/// <summary>
	/// Works like the card format filter, but for drop-down fields; getField picks the row property
	/// to compare, so one helper serves every drop-down column.
	/// </summary>
	private IList<ReportCardholderGrouped> _CardholderFilterBy(IMillenniumNet c, IList<ReportCardholderGrouped> result, GalleLin.Common.CardholderField cardholderField, int filterBy, Func<ReportCardholderGrouped, string?> getField) {
		if (filterBy == 0) {
			return result.Where(x => string.IsNullOrEmpty(getField(x))).ToList();
		}
		// Only entries belonging to cardholderField are searched, so an ID from another field
		// finds nothing and leaves the list unfiltered.
		var item = c.CardholderDropDownEntities_GetList().Where(x => x.FieldID == cardholderField)?.FirstOrDefault(x => x.ID == filterBy);
		if (item == null) {
			return result;
		}
		return result.Where(x => getField(x) == item.Name).ToList();
	}
	/// <summary>
	/// Copies each row's custom field values into UserFields, keyed by field Name instead of field
	/// ID; rows without data are left as they are, and field IDs missing from the field list are
	/// skipped.
	/// </summary>
	private async Task _FillUserFields<T>(IMillenniumNet client, int[] ids, IList<T> result) where T : ReportCardholder {
		IList<CardholderCustomField> fieldsList = await client.CardholderCustomFields_GetListAsync().ConfigureAwait(false);
		// ToDictionary throws if two custom fields share an ID.
		var fields = fieldsList.ToDictionary(k => k.ID, v => v.Name);
		var allUserFieldsData = await _GetCustomFields(client, ids).ConfigureAwait(false);
		foreach (var item in result) {
			if (allUserFieldsData.ContainsKey(item.ID)) {
				if (item.UserFields == null) {
					item.UserFields = new Dictionary<string, string?>();
				}
				foreach (var cf in allUserFieldsData[item.ID]) {
					if (fields.ContainsKey(cf.Key)) {
						item.UserFields.Add(fields[cf.Key], cf.Value);
					}
				}
			}
		}
	}
	/// <summary>
	/// Groups every custom field data row as cardholder ID → (field ID → value). A repeated
	/// cardholder/field pair keeps the last value read, and failures are logged and rethrown.
	/// </summary>
	private async Task<Dictionary<int, Dictionary<int, string?>>> _GetCustomFields(IMillenniumNet client, int[]? ids = null) {
		var result = new Dictionary<int, Dictionary<int, string?>>();
		try {
			foreach (var item in await client.CardholderCustomFieldDatas_GetListAsync().ConfigureAwait(false)) {
				if (!result.ContainsKey(item.CardholderID)) {
					result[item.CardholderID] = new Dictionary<int, string?>();
				}
				result[item.CardholderID][item.FieldID] = item.Value;
			}
		}
		catch (Exception ex) {
			logger.LogError(ex, Helpers.GetFullName(this, nameof(_GetCustomFields)));
			throw;
		}
		return result;
	}
	public async Task<IList<ExpandoObject>> Cardholder(string DatabaseName, int OperatorID, CardholderCustomFieldsFilter fieldSettings) {
		try {
			var result = new SortedDictionary<string, ExpandoObject>();
			// A null Tenants list gives an empty set, so tenantNames stays empty.
			var tenants = new HashSet<int>(fieldSettings.Tenants ?? Array.Empty<int>());
			var dropDownEntities = new Dictionary<int, string>();
			var cardFormats = new Dictionary<int, string>();
			var tenantNames = new Dictionary<int, string>();

			using (var scope = serviceProvider.CreateScope()) {
				var oConn = scope.ServiceProvider.GetService<IMillenniumNet>()!;
				oConn.ChangeDatabase(DatabaseName);
				oConn.Open();
				foreach (var item in await oConn.CardholderDropDownEntities_GetListAsync().ConfigureAwait(false)) {
					dropDownEntities[item.ID] = item.Name;
				}
				foreach (var item in await oConn.CardFormats_GetListAsync().ConfigureAwait(false)) {
					cardFormats[item.ID] = item.Name;
				}
				foreach (var item in await oConn.Tenants_GetListAsync().ConfigureAwait(false)) {
					if (tenants.Contains(item.ID)) {
						tenantNames[item.ID] = item.Name;
					}
				}
				// Image loading starts only if a requested field has ID 10001 or 10002.
				bool incudeImages = fieldSettings.Fields?.Any(x => x.ID == 10001 || x.ID == 10002) == true;
				// The setting defaults to true when absent, and any value other than "true"
				// (case-insensitive) turns reduction off.
				bool reduceImageSize = "true".Equals(configuration["Ultra:Reports:ReduceImageSize"] ?? "true", StringComparison.InvariantCultureIgnoreCase);
				var folders = new CardholdersFoldersInformation();
				if (incudeImages) {
					var options = await oConn.CustomerOptions_GetListAsync().ConfigureAwait(false);
					folders.CardholderImagesPath = options.FirstOrDefault(x => x.Name == GalleLin.Common.CustomerOption.CardholderImagesPath)?.Value;
					folders.CardholderSignsPath = options.FirstOrDefault(x => x.Name == GalleLin.Common.CustomerOption.CardholderSignsPath)?.Value;
					// With neither folder set there is nowhere to read images from, so images are
					// switched off and the image query later gets -1.
					if (string.IsNullOrEmpty(folders.CardholderImagesPath) && string.IsNullOrEmpty(folders.CardholderSignsPath)) {
						incudeImages = false;
					}
				}
				var writer = new CardholderWriter(fieldSettings, tenantNames, dropDownEntities, cardFormats, reduceImageSize, logger);
				// Each ID gets its own pass, and all passes share result and writer. With no IDs a
				// single pass runs with -1, which is sent as a null ID.
				if (fieldSettings.IDs != null && fieldSettings.IDs.Length > 0) {
					foreach (var value in fieldSettings.IDs) {
						_AddCardholderRecord(result, value, oConn, OperatorID, scope, DatabaseName, fieldSettings.Cards, fieldSettings.Fields ?? Array.Empty<GalleLin.ReportCommon.Models.CardholderField>(), writer, incudeImages, folders);
					}
				}
				else {
					_AddCardholderRecord(result, -1, oConn, OperatorID, scope, DatabaseName, fieldSettings.Cards, fieldSettings.Fields ?? Array.Empty<GalleLin.ReportCommon.Models.CardholderField>(), writer, incudeImages, folders);
				}
			}
			// Output is ordered by the SortedDictionary's string keys.
			return result.Values.ToList();
		}
		catch (Exception ex) {
			logger.LogError(ex, $"Cardholder({DatabaseName}, {OperatorID}, {fieldSettings?.ToJson()})");
			throw;
		}
	}
	private void _AddCardholderRecord(SortedDictionary<string, ExpandoObject> result, int ID, IMillenniumNet oConn, int operatorID, IServiceScope scope, string databaseName, int[] cards, GalleLin.ReportCommon.Models.CardholderField[] fields, CardholderWriter writer, bool incudeImages, CardholdersFoldersInformation folders) {
		// Four more connections come from the same scope so the five readers below can be open at
		// the same time, each on its own connection.
		var uConn = scope.ServiceProvider.GetService<IMillenniumNet>()!;
		var uConnCardAccessLevels = scope.ServiceProvider.GetService<IMillenniumNet>()!;
		var uConnCardholderImages = scope.ServiceProvider.GetService<IMillenniumNet>()!;
		var uConnCardholderCustomDatas = scope.ServiceProvider.GetService<IMillenniumNet>()!;
		
		uConn.ChangeDatabase(databaseName);
		uConn.Open();
		uConnCardAccessLevels.ChangeDatabase(databaseName);
		uConnCardAccessLevels.Open();
		uConnCardholderImages.ChangeDatabase(databaseName);
		uConnCardholderImages.Open();
		uConnCardholderCustomDatas.ChangeDatabase(databaseName);
		uConnCardholderCustomDatas.Open();
			
		
		
		using (var cmdC = oConn.LoadStoredProc("Cardholders_GetList")
			.WithSqlParam("OperatorID", DbType.Int32, operatorID)
			.WithSqlParam("ID", DbType.Int32, (ID > 0) ? ID : null)) {
			using (var cmdCardholdersData = uConn.LoadStoredProc("Cards_GetList")) {
				using (var cmdCardAccessLevel = uConnCardAccessLevels.LoadStoredProc("CardAccessLevels_GetList")) {
					using (var cmdImages = uConnCardholderImages.LoadStoredProc("CardholderImages_GetList")) {
						using (var cmdUserFields = uConnCardholderCustomDatas.LoadStoredProc("CardholderCustomFieldDatas_GetList")) {
							// 1800 seconds gives each query a 30-minute timeout.
							cmdC.CommandTimeout = 1800;
							cmdCardholdersData.CommandTimeout = 1800;
							cmdCardAccessLevel.CommandTimeout = 1800;
							cmdImages.CommandTimeout = 1800;
							cmdUserFields.CommandTimeout = 1800;
							// With no cards requested, -1 goes to both card queries. With cards
							// but no field ID of 200 or more, only the access level query gets -1.
							if (cards.Length == 0) {
								cmdCardholdersData.WithSqlParam("CardholderID", DbType.Int32, -1);
								cmdCardAccessLevel.WithSqlParam("CardID", DbType.Int32, -1);
							}
							else if (!fields.Any(x => x.ID >= 200)) {
								cmdCardAccessLevel.WithSqlParam("CardID", DbType.Int32, -1);
							}

							// Images off sends -1. Images on with a positive ID sends that ID, and
							// images on in the -1 pass sends no parameter.
							if (!incudeImages) {
								cmdImages.WithSqlParam("CardholderID", DbType.Int32, -1);
							}
							else if (ID > 0) {
								cmdImages.WithSqlParam("CardholderID", DbType.Int32, ID);
							}
							// In a per-cardholder pass the three detail queries are limited to
							// that cardholder; in the -1 pass they get no CardholderID.
							if (ID > 0) {
								cmdCardholdersData.WithSqlParam("CardholderID", DbType.Int32, ID);
								cmdCardAccessLevel.WithSqlParam("CardholderID", DbType.Int32, ID);
								cmdUserFields.WithSqlParam("CardholderID", DbType.Int32, ID);
							}
							using (var res = cmdC.ExecuteReader()) {
								using (var rCardholdersData = cmdCardholdersData.ExecuteReader()) {
									using (var rCardAccessLevel = cmdCardAccessLevel.ExecuteReader()) {
										using (var rImages = cmdImages.ExecuteReader()) {
											using (var rUserFields = cmdUserFields.ExecuteReader()) {

												// Each detail reader is moved to its first row
												// before the main loop, and one with no rows is
												// closed at once.
												if (!rCardholdersData.Read()) {
													rCardholdersData.Close();
												}
												if (!rCardAccessLevel.Read()) {
													rCardAccessLevel.Close();
												}
												// When images are off, the image reader is neither
												// read nor closed here.
												if (incudeImages && !rImages.Read()) {
													rImages.Close();
												}
												if (!rUserFields.Read()) {
													rUserFields.Close();
												}
												// Each main cardholder row is handed to the writer
												// together with the detail readers.
												while (res.Read()) {
													writer.AddRecord(result, res, rCardholdersData, rCardAccessLevel, rUserFields, rImages, incudeImages, folders);
												}
												
												// Detail readers still open after the loop are
												// closed here. The image reader is left to its using
												// block.
												if (!rCardAccessLevel.IsClosed) {
													rCardAccessLevel.Close();
												}
												if (!rCardholdersData.IsClosed) {
													rCardholdersData.Close();
												}
												if (!rUserFields.IsClosed) {
													rUserFields.Close();
												}
												
												res.Close();
											}
										}
									}
								}
							}
						}
					}
				}
			}
		}
		
	}
	/// <summary>
	/// The IDs, cardholder type and operator are passed straight to the report query. Errors are
	/// logged and rethrown.
	/// </summary>
	public async Task<IList<CardholdersAccess>> CardholderAccess(string DatabaseName, int OperatorID, CardholderType? cardholderType, int[] IDs) {
		logger.LogInformation($"{Helpers.GetFullName(this, nameof(CardholderAccess))}()");
		try {
			return await GetDbData<CardholdersAccess>(DatabaseName, async c => {
				return await c.rpt_CardholdersAccessAsync(IDs, cardholderType, OperatorID).ConfigureAwait(false);
			}).ConfigureAwait(false);
		}
		catch (Exception ex) {
			logger.LogError(ex, Helpers.GetFullName(this, nameof(CardholderAccess)));
			throw;
		}
	}
	/// <summary>
	/// Same pattern as CardholderAccess, but with only the visitor IDs.
	/// </summary>
	public async Task<IList<ReportVisitor>> Visitors(string DatabaseName, int[] IDs) {
		logger.LogInformation($"{Helpers.GetFullName(this, nameof(Visitors))}()");
		try {
			return await GetDbData<ReportVisitor>(DatabaseName, async c => {
				return await c.rpt_VisitorsAsync(IDs).ConfigureAwait(false);
			}).ConfigureAwait(false);
		}
		catch (Exception ex) {
			logger.LogError(ex, Helpers.GetFullName(this, nameof(Visitors)));
			throw;
		}
	}
}
