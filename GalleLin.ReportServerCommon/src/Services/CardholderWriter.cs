using System.Data;
using System.Dynamic;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.ReportCommon.Models;
using GalleLin.ServerCommon.Models;
using CardholderField = GalleLin.ReportCommon.Models.CardholderField;

namespace GalleLin.ReportServerCommon.Services;

/// <summary>
/// Writes one ExpandoObject per cardholder row for the custom-fields cardholder report. The card,
/// access-level, user-field and image readers are read alongside the cardholder reader: each is
/// already on its first row (or closed) and its rows are taken while their CardholderID is the
/// current cardholder's, so all readers are expected in CardholderID order. Members are named by
/// the field's FieldID ("F" + ID); values come from the column named as the field.
/// </summary>
internal class CardholderWriter
{
	private readonly CardholderCustomFieldsFilter _FieldSettings;
	private readonly Dictionary<int, string> _TenantNames;
	private readonly Dictionary<int, string> _DropDownEntities;
	private readonly Dictionary<int, string> _CardFormats;
	private readonly bool _ReduceImageSize;
	private readonly ILoggerAdapter<Reports> _Logger;

	public CardholderWriter(CardholderCustomFieldsFilter fieldSettings, Dictionary<int, string> tenantNames, Dictionary<int, string> dropDownEntities, Dictionary<int, string> cardFormats, bool reduceImageSize, ILoggerAdapter<Reports> logger)
	{
		_FieldSettings = fieldSettings;
		_TenantNames = tenantNames;
		_DropDownEntities = dropDownEntities;
		_CardFormats = cardFormats;
		_ReduceImageSize = reduceImageSize;
		_Logger = logger;
	}

	public void AddRecord(SortedDictionary<string, ExpandoObject> result, IDataReader res, IDataReader rCards, IDataReader rCardAccessLevels, IDataReader rUserFields, IDataReader rImages, bool includeImages, CardholdersFoldersInformation folders)
	{
		int id = Converter.ToInt32(res["ID"], 0);
		var cards = _TakeRows(rCards, id);
		var accessLevels = _TakeRows(rCardAccessLevels, id);
		var userFields = _TakeRows(rUserFields, id);
		var images = includeImages ? _TakeRows(rImages, id) : new List<Dictionary<string, object>>();

		// Cardholders outside the chosen tenants are left out when tenants were chosen.
		int tenantID = _Column(res, "TenantID") is object t ? Converter.ToInt32(t, 0) : 0;
		if (_TenantNames.Count > 0 && !_TenantNames.ContainsKey(tenantID))
			return;

		var record = new ExpandoObject();
		var values = (IDictionary<string, object?>)record;
		values["ID"] = id;
		foreach (var field in _FieldSettings.Fields ?? Array.Empty<CardholderField>())
		{
			switch (field.GetFieldType())
			{
				case CardholderField.FieldType.Card:
					values[field.FieldID] = string.Join(", ", cards.Select(x => _Text(x, field.Name)).Where(x => !string.IsNullOrEmpty(x)));
					break;
				case CardholderField.FieldType.AccessLevel:
					values[field.FieldID] = string.Join(", ", accessLevels.Select(x => _Text(x, field.Name)).Where(x => !string.IsNullOrEmpty(x)));
					break;
				case CardholderField.FieldType.CustomField:
					values[field.FieldID] = userFields.Where(x => Converter.ToInt32(x.GetValueOrDefault("FieldID"), 0) == field.ID).Select(x => _Text(x, "Value")).FirstOrDefault() ?? string.Empty;
					break;
				default:
					if (field.ID == 10001 || field.ID == 10002)
					{
						var type = field.ID == 10001 ? ImageType.CardholderImage : ImageType.CardholderSign;
						var folder = type == ImageType.CardholderSign ? folders.CardholderSignsPath : folders.CardholderImagesPath;
						var file = images.Where(x => Converter.ToInt32(x.GetValueOrDefault("ImageTypeID"), 0) == (int)type).Select(x => _Text(x, "FileName")).FirstOrDefault();
						values[field.FieldID] = _ReadImage(folder, file);
					}
					else
					{
						values[field.FieldID] = _Value(res, field.Name);
					}
					break;
			}
		}
		result[$"{_Column(res, "LastName")} {_Column(res, "FirstName")} {id:D10}"] = record;
	}

	/// <summary>The rows of reader whose CardholderID is id; rows of lower IDs are passed over. A reader that runs out is closed.</summary>
	private static List<Dictionary<string, object>> _TakeRows(IDataReader reader, int id)
	{
		var rows = new List<Dictionary<string, object>>();
		while (!reader.IsClosed)
		{
			int rowID = Converter.ToInt32(reader["CardholderID"], 0);
			if (rowID > id)
				break;
			if (rowID == id)
			{
				var row = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
				for (int i = 0; i < reader.FieldCount; i++)
					row[reader.GetName(i)] = reader.GetValue(i);
				rows.Add(row);
			}
			if (!reader.Read())
				reader.Close();
		}
		return rows;
	}

	private static object? _Column(IDataReader reader, string name)
	{
		for (int i = 0; i < reader.FieldCount; i++)
			if (string.Equals(reader.GetName(i), name, StringComparison.OrdinalIgnoreCase))
				return reader.IsDBNull(i) ? null : reader.GetValue(i);
		return null;
	}

	/// <summary>The cardholder's value of the named column; tenant, card format and drop-down IDs are given as their names.</summary>
	private object? _Value(IDataReader res, string name)
	{
		var value = _Column(res, name);
		if (value == null)
			return string.Empty;
		if (string.Equals(name, "TenantID", StringComparison.OrdinalIgnoreCase))
			return _TenantNames.GetValueOrDefault(Converter.ToInt32(value, 0), string.Empty);
		if (string.Equals(name, "CardFormatID", StringComparison.OrdinalIgnoreCase))
			return _CardFormats.GetValueOrDefault(Converter.ToInt32(value, 0), string.Empty);
		if (name.EndsWith("ID", StringComparison.OrdinalIgnoreCase) && _DropDownEntities.TryGetValue(Converter.ToInt32(value, 0), out var entity))
			return entity;
		return value;
	}

	private static string _Text(Dictionary<string, object> row, string name) =>
		row.TryGetValue(name, out var value) && value is not DBNull ? Convert.ToString(value) ?? string.Empty : string.Empty;

	/// <summary>The image file as base64, or empty when there is none.</summary>
	private string _ReadImage(string folder, string? file)
	{
		try
		{
			if (string.IsNullOrEmpty(folder) || string.IsNullOrEmpty(file))
				return string.Empty;
			var fullName = Path.Combine(folder, file);
			return File.Exists(fullName) ? Convert.ToBase64String(File.ReadAllBytes(fullName)) : string.Empty;
		}
		catch (Exception ex)
		{
			_Logger.LogError(ex, $"{nameof(CardholderWriter)}: {file}");
			return string.Empty;
		}
	}
}
