namespace GalleLin.Ultra.ViewModels.DatabaseOperatrion;

/// <summary>
/// The backup to restore and whether with the historical log.
/// </summary>
public class RestoreDatabaseSettings : GalleLin.ClientCommon.WebServiceModels.BaseHardwareClass
{
    public string BackupName { get; set; }
    public bool RestoreHistoricalLog { get; set; }
}
