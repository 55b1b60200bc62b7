/*
 * Lists the value kinds, with Unknown as the default zero value.
 */
namespace Badging.DataProvider.Common
{
    public enum DataType
    {
        Unknown,
        String,
        Integer,
        Date,
        DateTime,
        Time,
        Image,
        Dictionary
    }
}
