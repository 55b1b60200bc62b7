/*
 * Three options: SampleData, FieldNames and RealData.
 */
namespace Badging.Designer.Helpers
{
    enum ViewData
    {
        SampleData,
        FieldNames,
        RealData,
    }
}
