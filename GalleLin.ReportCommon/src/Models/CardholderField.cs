using Newtonsoft.Json;

using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.Common;

namespace GalleLin.ReportCommon.Models
{
    /// <summary>
    /// CardholderField
    /// </summary>
    public class CardholderField : BaseClass
    {
        /// <summary>
        /// Type of field
        /// </summary>
        public enum FieldType
        {
            /// <summary>
            /// Cardholder field
            /// </summary>
            Cardholder,

            /// <summary>
            /// Card field
            /// </summary>
            Card,

            /// <summary>
            /// Access level field
            /// </summary>
            AccessLevel,

            /// <summary>
            /// Cardholder custom field
            /// </summary>
            CustomField
        }

        /// <summary>
        /// Get Field Type
        /// </summary>
        /// <returns>FieldType</returns>
        public FieldType GetFieldType()
        {
            // AccessLevel covers IDs 200 to 209 and 256 to 767. These ranges are checked before
            // the card range, but they do not overlap it.
            if ((this.ID >= 200 && this.ID < 210) || (this.ID >= 256 && this.ID < 512) || (this.ID >= 512 && this.ID < 768))
            {
                return FieldType.AccessLevel;
            }


            // Card fields are IDs 15 to 26. In this range the export uses FieldID directly as a
            // cell expression.
            if (this.ID >= 15 && this.ID < 27)
            {
                return FieldType.Card;
            }

            // Custom fields are 768 to 1023. Every other ID, including 10001 and 10002, counts as
            // Cardholder.
            if (this.ID >= 768 && this.ID < 1024)
            {
                return FieldType.CustomField;
            }

            return FieldType.Cardholder;
        }

        private CardholderFieldType fieldTypeID;

        /// <summary>
        /// Cardholder field type
        /// </summary>
        [JsonProperty("fdt")]
        public CardholderFieldType FieldDataType
        {
            get => fieldTypeID;
            set => Set(ref fieldTypeID, value);
        }

        private string name;

        /// <summary>
        /// Name of the field
        /// </summary>
        [JsonProperty("n")]
        public virtual string Name
        {
            get { return name; }
            set { Set(ref name, value); }
        }

        /// <summary>
        /// ID_formatted of the field
        /// </summary>
        public string FieldID => $"F{ID}";

        private byte screenNumber;

        /// <summary>
        /// ScreenNumber
        /// </summary>
        [JsonProperty("sn")]
        public byte ScreenNumber
        {
            get => screenNumber;
            set => Set(ref screenNumber, value);
        }

        /// <summary>
        /// CardholderField
        /// </summary>
        /// <param name="origin">origin</param>
        public CardholderField(GalleLin.ClientCommon.WebServiceModels.CardholderField origin):this()
        {
            ID = origin.ID;
            Name = origin.Name;
            ScreenNumber = origin.ScreenNumber;
            FieldDataType = origin.FieldType;
        }

        /// <summary>
        /// CardholderField
        /// </summary>
        public CardholderField()
        { }

        /// <summary>
        /// ToString
        /// </summary>
        /// <returns>string</returns>
        public override string ToString()
        {
            return $"{ID}: {Name}";
        }
    }
}
