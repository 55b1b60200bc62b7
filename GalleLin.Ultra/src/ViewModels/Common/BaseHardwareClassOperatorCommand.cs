/*
 * Pairs a device with its hardware type, object type and tenant, so the command lists can offer it
 * and know where to send a command; DeviceSorter orders these by the wrapped device's name.
 */
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.Common;

namespace GalleLin.Ultra.ViewModels.Common;

/// <summary>
/// A device an operator command can be sent to.
/// </summary>
public class BaseHardwareClassOperatorCommand
{
    /// <summary>
    /// The values are stored as given, with no check against the device itself.
    /// </summary>
    public BaseHardwareClassOperatorCommand(BaseHardwareClass baseHardwareClass, GlobalHardwareType globalHardwareType, ObjectType objectType, int tenantID)
    {
        BaseHardwareClass = baseHardwareClass;
        GlobalHardwareType = globalHardwareType;
        ObjectType = objectType;
        TenantID = tenantID;
    }

    public BaseHardwareClass BaseHardwareClass { get; set; }
    public GlobalHardwareType GlobalHardwareType { get; set; }
    public ObjectType ObjectType { get; set; }
    public int TenantID { get; set; }
}
