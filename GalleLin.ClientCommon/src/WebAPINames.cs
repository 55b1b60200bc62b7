namespace GalleLin.ClientCommon
{
    /// <summary>
    /// Web API route names used by the client. The web server is not in the repository; the
    /// values follow the "WebServices/..." routes the client calls elsewhere, and the long-operation
    /// keys are the names of the LongOperationType values they poll.
    /// </summary>
    public static class WebAPINames
    {
        public const string LongOperation = "WebServices/LongOperation";
        public const string HistoryLog = "HistoricalLog";
        public const string HistoricalLogReports = "HistoryLogReport";
        public const string DropDownEntities = "WebServices/Cardholders/DropDownEntities";
        public const string CustomerOptionsAPIName = "WebServices/CustomerOptions";
        public const string GetCardholderImages = "WebServices/CardholderImages";
        public const string GetCardholderImagesArchive = "WebServices/CardholderImages/Archive";
    }
}
