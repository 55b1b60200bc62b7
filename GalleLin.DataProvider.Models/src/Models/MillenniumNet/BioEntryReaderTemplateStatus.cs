namespace GalleLin.DataProvider.Models.MillenniumNet
{
    /// <summary>
    /// Row of BioEntryReaderTemplates_GeStatus. No caller reads a column of it yet, so it has no
    /// properties.
    /// </summary>
    public class BioEntryReaderTemplateStatus
    {
    }
}
