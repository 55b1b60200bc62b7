using System.Collections.Generic;
using Newtonsoft.Json;
using GalleLin.ClientCommon;
using GalleLin.Common;
using GalleLin.Common.Interfaces;

namespace GalleLin.ReportCommon.Models
{
    /// <summary>
    /// List of filters from ReportCardholderCustomFieldsRunner
    /// </summary>
    public class CardholderCustomFieldsFilter
    {
        /// <summary>
        /// Begin of the interval
        /// </summary>
        public string TextFrom { get; set; }

        /// <summary>
        /// End of the interval
        /// </summary>
        public string TextTo { get; set; }

        /// <summary>
        /// GroupBy Option of the report
        /// </summary>
        public CardholderGroupBy GroupBy { get; set; }

        /// <summary>
        /// Id list of the cardholder groups
        /// </summary>
        [JsonProperty("ids")]
        public int[] IDs { get; set; } = [];

        /// <summary>
        /// Cardholder Type List
        /// </summary>
        [JsonProperty("ct")]
        public CardholderType? CardhodlerType { get; set; } = CardholderType.Unspecified;

        /// <summary>
        /// List of the chooise fields
        /// </summary>
        [JsonProperty("f")]
        public CardholderField[] Fields { get; set; } = [];


        /// <summary>
        /// Cards
        /// </summary>
        [JsonProperty("c")]
        public int[] Cards { get; set; } = [];


        /// <summary>
        /// Tenants
        /// </summary>
        [JsonProperty("t")]
        public int[] Tenants { get; set; } = [];

        /// <summary>
        /// Selected filder options
        /// </summary>
        public int? FilterBy { get; set; }
    }
}
