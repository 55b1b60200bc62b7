using GalleLin.Common;

namespace GalleLin.ClientCommon.WebServiceModels
{
    /// <summary>
    /// Cardholder field name and type
    /// </summary>
    public class CardholderField : BaseHardwareClass
    {
        /// <summary>
        /// Screen the field is shown on
        /// </summary>
        public byte ScreenNumber { get; set; }
        /// <summary>
        /// Data type of the field
        /// </summary>
        public CardholderFieldType FieldType { get; set; }
        public string FieldTypeLanguageString { get; set; }
        public bool IsAssignedToImage { get; set; }
        public bool IsDefaultField { get; set; }
        public int NotesCount { get; set; }
        public GalleLin.Common.ObjectType ObjectTypeID { get; set; }
        /// <summary>
        /// Whether the field is shown on the cardholder form, and on the visitor form
        /// </summary>
        public bool Visibility { get; set; }
        public bool VisitorVisibility { get; set; }
    }
}
