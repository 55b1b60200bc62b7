/*
 * Pairs a cardholder field, which it inherits from CardholderField, with the import file column
 * that fills it. It holds the column's names and IDs and the field's edit settings, all as plain
 * auto-properties.
 */
using GalleLin.Common;

namespace GalleLin.ClientCommon.WebServiceModels;

/// <summary>
/// A cardholder field and the import file column mapped to it.
/// </summary>
public class CardholderFieldMap : CardholderField
{
    public int Card { get; set; }
    public string UserColumnName { get; set; }
    public int UserColumnID { get; set; }
    /// <summary>
    /// UserField is a separate CardholderField object, distinct from the field this map itself
    /// inherits.
    /// </summary>
    public CardholderField UserField { get; set; }
    public string CardProdNumber { get; set; }
    public int ColumnID { get; set; }
    public string DataColumnName { get; set; }
    public string EditDtil { get; set; }
    public bool EditIsFixed { get; set; }
    public string EditStr { get; set; }
    public object Field { get; set; }
    public bool FormatFix { get; set; }
    public string HidName { get; set; }
    public bool IsAsDealCard { get; set; }
}
