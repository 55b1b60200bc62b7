namespace GalleLin.ReportCommon.Filters
{
    //Filter for ficelds containing alphanumeric values
    public interface IAlphaNumericFilter
    {
        /// <summary>
        /// Bounds of an alphanumeric range, held as text and not as numbers.
        /// </summary>
        string From { get; }
        string To { get; }
    }
}
