/*
 * Persists the last chosen cardholder report fields as indented JSON in the current user's local
 * application data folder. Construct it from a filter to capture that filter's FieldSettings, then
 * call Save. Load reads the file back, or returns an empty instance with FieldSettings null when
 * the file is missing or deserializes to null.
 */
using System;
using System.IO;
using Newtonsoft.Json;
using GalleLin.ReportCommon.Filters;
using GalleLin.ReportCommon.Models;

namespace GalleLin.Ultra.UI.Reports.Filters.Models
{
    /// <summary>
    /// The cardholder fields last chosen for the custom cardholder report, kept as
    /// CardholderCustomFilterDefaultValues.json beside UserSettings.json.
    /// </summary>
    public class CardholderCustomFilterDefaultValues
    {
        /// <summary>
        /// Resolved once per process from the current user's LocalApplicationData folder.
        /// </summary>
        private static readonly string fileName = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Millennium Ultra", "CardholderCustomFilterDefaultValues.json");

        public CardholderFieldSettings? FieldSettings { get; set; }

        public CardholderCustomFilterDefaultValues()
        {
        }

        public CardholderCustomFilterDefaultValues(ICardholderCustomFieldsFilter filter)
        {
            FieldSettings = filter.FieldSettings;
        }

        /// <summary>
        /// The saved values, or none when none were saved.
        /// </summary>
        public static CardholderCustomFilterDefaultValues Load()
        {
            if (!File.Exists(fileName))
            {
                return new CardholderCustomFilterDefaultValues();
            }
            return JsonConvert.DeserializeObject<CardholderCustomFilterDefaultValues>(File.ReadAllText(fileName)) ?? new CardholderCustomFilterDefaultValues();
        }

        public void Save()
        {
            // Creates the folder first because writing the file would fail without it; an existing
            // folder is left as it is.
            Directory.CreateDirectory(Path.GetDirectoryName(fileName)!);
            File.WriteAllText(fileName, JsonConvert.SerializeObject(this, Formatting.Indented));
        }
    }
}
