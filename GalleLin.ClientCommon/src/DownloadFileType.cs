/*
 * Names the kinds of file that can be downloaded; Unknown, value 0, is the default.
 */
namespace GalleLin.ClientCommon
{
  public enum DownloadFileType
  {
    Unknown,
    HistoricalLog,
    DatabaseBackup,
    CardholdersExport,
    Firmware,
    Update,
    CardholdersImport,
    FloorMap,
    FloorMapItemImage,
    HistoricalLogArchive,
    CardholdersDelete,
    InActiveCards,
    Temporary,
    MapItemPicture,
    Msi,
    MgiDataBase,
  }
}
