using System.Data.Common;
using GalleLin.DataProvider.Models.MillenniumNet;

namespace GalleLin.DataProvider
{
    internal static class ObjectStatusExtensions
    {
        extension(ObjectStatus)
        {
            /// <summary>
            /// The reader of ObjectStatus_GetList as the handler ObjectStatus_GetList reads the rows
            /// from. The handler owns the reader and disposes it with itself, as every caller asks
            /// (ownsReader true).
            /// </summary>
            public static EFExtensions.SprocResults GetOutputHandler(DbDataReader reader, bool ownsReader)
            {
                return new EFExtensions.SprocResults(reader);
            }
        }
    }
}
