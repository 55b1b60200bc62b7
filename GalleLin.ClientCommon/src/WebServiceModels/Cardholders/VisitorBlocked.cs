/*
 * Models a blocked visitor as a hardware object with a name and comment. It also holds cabinet,
 * locker and object names and flags used in list display.
 */
using GalleLin.Common;

namespace GalleLin.ClientCommon.WebServiceModels.Cardholders;

/// <summary>
/// A blocked visitor.
/// </summary>
public class VisitorBlocked : BaseHardwareClass
{
    /// <summary>
    /// First name, last name and comment go through Set, while the members from CabinetName on are
    /// plain auto-properties.
    /// </summary>
    private string firstName;
    public string FirstName
    {
        get { return firstName; }
        set { Set(ref firstName, value); }
    }

    private string lastName;
    public string LastName
    {
        get { return lastName; }
        set { Set(ref lastName, value); }
    }

    private string comment;
    public string Comment
    {
        get { return comment; }
        set { Set(ref comment, value); }
    }

    public string CabinetName { get; set; }
    public bool HadAssign { get; set; }
    public bool IsChecked { get; set; }
    public string LockerName { get; set; }
    public string ObjectName { get; set; }
    public int UOID { get; set; }
}
