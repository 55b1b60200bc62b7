namespace GalleLin.ReportCommon.Interfaces
{
    /// <summary>
    /// The report server (ReportServerCommon ReportData) imports this namespace but uses none of its types, and
    /// none of them are in the tree. This keeps the namespace present.
    /// </summary>
    internal static class InterfacesNamespace
    {
    }
}
