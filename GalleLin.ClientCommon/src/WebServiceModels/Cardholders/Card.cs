/*
 * A plain data carrier for one card of a cardholder. Unlike the BaseClass models it has no change
 * notification and no edit cycle, so bound screens get no updates when its properties change. Its
 * nullable dates and codes hold null when unset, and the object-typed Owner, OwnerClass and
 * ValidationFunc take whatever value is assigned.
 */
using GalleLin.Common;
using GalleLin.Common.AssaAbloy;

namespace GalleLin.ClientCommon.WebServiceModels.Cardholders;

/// <summary>
/// A card of a cardholder. PrintedCardNumber and AssaAbloyCardUserFlag carry the stored
/// PrintedNumber and AssaAbloyUserFlag.
/// </summary>
public class Card
{
    public int ID { get; set; }
    public string Name { get; set; }
    public int CardholderID { get; set; }
    public byte CardNumber { get; set; }
    public long EncodedCardNumber { get; set; }
    public string PrintedCardNumber { get; set; }
    public short FacilityCode { get; set; }
    public int CardFormat { get; set; }
    public bool Active { get; set; }
    public DateTime? ActivationDate { get; set; }
    public DateTime? ExpirationDate { get; set; }
    public int? BadgeType { get; set; }
    public int? CardClass { get; set; }
    public int? PINCode { get; set; }
    public int? IssueCode { get; set; }
    public CardUserFlag AssaAbloyCardUserFlag { get; set; }
    /// <summary>
    /// CardAccessLevel_List and AccessLevels are two separate lists with no default, and each stays
    /// null until assigned.
    /// </summary>
    public List<CardAccessLevel> CardAccessLevel_List { get; set; }
    public List<CardAccessLevel> AccessLevels { get; set; }
    public int Cy { get; set; }
    public bool DeletedAtClient { get; set; }
    public bool EditMode { get; set; }
    public int HardwareIndexNr { get; set; }
    public HardwareType HardwareType { get; set; }
    public bool IgnoreSelectedItemsChange { get; set; }
    public int Index { get; set; }
    public bool IsInherited { get; set; }
    public bool IsSelected { get; set; }
    public string ModifiedBy { get; set; }
    public ObjectType ObjectType { get; set; }
    public object Owner { get; set; }
    public object OwnerClass { get; set; }
    public object ValidationFunc { get; set; }
}
