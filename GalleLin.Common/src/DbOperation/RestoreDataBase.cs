/*
 * Holds restore options; with no constructor, BackupFile starts null and RestoreHistoricalLog
 * false.
 */
namespace GalleLin.Common.DbOperation
{
    public class RestoreDataBase
    {
        public string BackupFile { get; set; }
        public bool RestoreHistoricalLog { get; set; }
    }
}
