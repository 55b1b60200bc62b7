/*
 * Counts cardholders added and updated and drop-down entries added during an import.
 */
namespace GalleLin.ServerCommon.Services.CardholdersImport
{
    internal class ImportSummary
    {
        public int CardholdersAdded;
        public int CardholdersUpdated;
        public int DropDownEntryAdded;
    }
}
