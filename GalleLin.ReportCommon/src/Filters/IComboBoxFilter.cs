/*
 * Pairs the name of a filtered property with one selected value ID.
 */
namespace GalleLin.ReportCommon.Filters
{
    public interface IComboBoxFilter
    {
        string PropertyFilterName { get; }
        int ValueID { get; }
    }
}
