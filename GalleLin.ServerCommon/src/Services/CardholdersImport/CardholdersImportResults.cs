/*
 * Carries the ID and name parts of one cardholder, defaulting names to empty strings, plus a
 * finished flag for an import result.
 */
using GalleLin.DataProvider.Models.MillenniumNet;

namespace GalleLin.ServerCommon.Services.CardholdersImport
{
    public class CardholderImportCardholder
    {
        public int CardholderID { get; set; }


        public string FirstName { get; set; } = string.Empty;

        public string LastName { get; set; } = string.Empty;

        public string MiddleName { get; set; } = string.Empty;
    }

    public class CardholdersImportResult : CardholderImportCardholder
    {
        public bool IsSuccessfullyFinised { get; set; }
    }
}
