namespace GalleLin.DataProvider.Models.MillenniumNet
{
    /// <summary>
    /// Row of BioEntryReaderStatus_GetUpdatedCards. No caller reads a column of it yet, so it has no
    /// properties.
    /// </summary>
    public class BioEntryReaderStatusUpdatedCard
    {
    }
}
