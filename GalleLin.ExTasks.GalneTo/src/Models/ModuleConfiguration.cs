using System.Xml.Serialization;
using GalleLin.Common;
namespace GalleLin.ExTasks.GalneTo.Models
{
    /// <summary>
    /// Serialized with the root element name "configuration", which the XML file must use.
    /// </summary>
    [XmlType(TypeName = "configuration")]
    [Serializable]
    public class ModuleConfiguration
    {
        public string SqlConnectionString { get; set; } = string.Empty;
        public string SelectQuery { get; set; } = string.Empty;
        /// <summary>
        /// Defaults to int.MaxValue, so no limit applies unless the configuration sets one.
        /// </summary>
        public int CardholdersToProcess { get; set; } = int.MaxValue;

        /// <summary>
        /// This is used to specify how frequently hardware table is updated
        /// </summary>
        public int MinutsBetweenCheck { get; set; }
        public string DormFile { get; set; } = string.Empty;
        public string SqlConnectionStagingString { get; set; } = string.Empty;
        /// <summary>
        /// Card format values are passed through as integers; the property name decides which card
        /// slot each applies to.
        /// </summary>
        public int Card1CardFormat { get; set; }
        public int Card2CardFormat { get; set; }
        public int Card3CardFormat { get; set; }
        public string AccessLevelExpirationDate { get; set; } = string.Empty;

        /// <summary>
        /// Gets access level expiration date in DateTime format
        /// </summary>
        public DateTime AccessLevelExpiration
        {
            get
            {
                // Falls back to PublicConst.FakeDate when the text cannot be converted, so an
                // empty or malformed date never throws here.
                return Converter.ToDateTime(AccessLevelExpirationDate, PublicConst.FakeDate);
            }
        }

        /// <summary>
        /// If true, we allow third card to be inserted in hardware table
        /// </summary>
        public bool ThirdCardAllow { get; set; }

        /// <summary>
        /// Those Access levels that can be inserted into Lenel database
        /// </summary>
        public string[] MandatoryAccessLevels { get; set; } = Array.Empty<string>();

        /// <summary>
        /// If true, it will attach mandatory access level only to the records that SP<br />
        /// has processed, for those records that already exist in Lenel database this option is disabled.
        /// </summary>
        public bool MandatoryAccessLevelOnlyForNewCardholder { get; set; } = true;

        /// <summary>
        /// If false, then deletion of records from the Lenel database will not happen even
        /// if the records are not supposed to exist based on the rule sets.
        /// </summary>
        public bool AllowDeleteRecords { get; set; }

        /// <summary>
        /// Copies every setting from a freshly read configuration into this instance; a setting
        /// added to the class must also be copied here or reloads will keep its old value.
        /// </summary>
        internal void Update(ModuleConfiguration config)
        {
            SqlConnectionString = config.SqlConnectionString;
            SelectQuery = config.SelectQuery;
            CardholdersToProcess = config.CardholdersToProcess;
            MinutsBetweenCheck = config.MinutsBetweenCheck;
            DormFile = config.DormFile;
            SqlConnectionStagingString = config.SqlConnectionStagingString;
            Card1CardFormat = config.Card1CardFormat;
            Card2CardFormat = config.Card2CardFormat;
            Card3CardFormat = config.Card3CardFormat;
            AccessLevelExpirationDate = config.AccessLevelExpirationDate;
            ThirdCardAllow = config.ThirdCardAllow;
            // The array reference is shared with the source configuration, not copied.
            MandatoryAccessLevels = config.MandatoryAccessLevels;
            MandatoryAccessLevelOnlyForNewCardholder = config.MandatoryAccessLevelOnlyForNewCardholder;
            AllowDeleteRecords = config.AllowDeleteRecords;
        }
    }
}
