/*
 * Adds a card number and an owner name to a plate record, both defaulting to empty.
 */
namespace GalleLin.DataProvider.Models.MillenniumNet
{
    /// <summary>
    /// Equals and GetHashCode are inherited, so two downloads that differ only in CardNumber or
    /// OwnerName count as equal, for example in a HashSet or Distinct.
    /// </summary>
    public class DahuaCameraCarDownload : DahuaCameraCar
    {
        public string CardNumber { get; set; } = string.Empty;
        public string OwnerName { get; set; } = string.Empty;
    }
}
