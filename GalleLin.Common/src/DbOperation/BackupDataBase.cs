/*
 * Holds database backup options; the constructor turns cardholder images off and sets an empty,
 * non-null file-name prefix.
 */
namespace GalleLin.Common.DbOperation
{
    public class BackupDataBase
    {
        public BackupDataBase()
        {
            this.IncludeCardholderImages = false;
            this.FileNamePrefix = string.Empty;
        }

        public bool IncludeCardholderImages { get; set; }
        public string FileNamePrefix { get; set; }
    }
}
