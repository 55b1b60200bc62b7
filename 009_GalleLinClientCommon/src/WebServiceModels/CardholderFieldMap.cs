using GalleLin.Common;

namespace GalleLin.ClientCommon.WebServiceModels;

/// <summary>
/// A cardholder field and the import file column mapped to it.
/// </summary>
public class CardholderFieldMap : CardholderField
{
    public int Card { get; set; }
    public string UserColumnName { get; set; }
    public CardholderField UserField { get; set; }
}
