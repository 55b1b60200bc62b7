namespace GalleLin.Ultra.ViewModels.DatabaseOperatrion;

/// <summary>
/// The backup to restore and whether with the historical log.
/// </summary>
public class RestoreDatabaseSettings
{
    public string BackupName { get; set; }
    public bool RestoreHistoricalLog { get; set; }
}
