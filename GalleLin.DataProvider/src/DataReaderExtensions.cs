using System.Data;
using GalleLin.DataProvider.Models.MillenniumNet;

namespace GalleLin.DataProvider
{
    /// <summary>
    /// Row mappers handed to ReadToList as its configureItem callback.
    /// </summary>
    internal static class DataReaderExtensions
    {
        /// <summary>
        /// For OperatorLevelRights_GetList_Mobile: the columns are already mapped to the
        /// properties of the same names by ReadToList, so nothing is left to copy.
        /// </summary>
        internal static void MapOperatorLevelRightMobile(OperatorLevelRightMobile item, IDataReader reader)
        {
        }
    }
}
