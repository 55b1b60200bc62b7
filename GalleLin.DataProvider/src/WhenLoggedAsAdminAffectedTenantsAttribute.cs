namespace GalleLin.DataProvider
{
    /// <summary>
    /// Marks the operator parameter of the report methods (DataProviderMillenniumNetEntity.Reports.cs)
    /// whose tenant filter applies when the operator is logged in as an administrator; it carries no
    /// data.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter)]
    public sealed class WhenLoggedAsAdminAffectedTenantsAttribute : Attribute
    {
    }
}
