/*
 * Describes one access level assigned to a card. Nullable activation and expiration dates give the
 * level its own validity, and flags and owner references serve the client lists that show it.
 */
using GalleLin.Common;

namespace GalleLin.ClientCommon.WebServiceModels.Cardholders;

/// <summary>
/// An access level of a card, with its own validity.
/// </summary>
public class CardAccessLevel
{
    public int AccessLevelID { get; set; }
    public DateTime? ActivationDate { get; set; }
    public DateTime? ExpirationDate { get; set; }
    public int Cy { get; set; }
    public int HardwareIndexNr { get; set; }
    public GalleLin.Common.HardwareType HardwareType { get; set; }
    public bool HasPairedAccesLevel { get; set; }
    public bool IgnoreSelectedItemsChange { get; set; }
    public bool IsInherited { get; set; }
    public bool IsSelected { get; set; }
    public GalleLin.Common.ObjectType ObjectType { get; set; }
    /// <summary>
    /// Owner, OwnerClass and ReportingOwner are typed as object, so this model does not fix their
    /// contents.
    /// </summary>
    public object Owner { get; set; }
    public object OwnerClass { get; set; }
    public object ReportingOwner { get; set; }
}
