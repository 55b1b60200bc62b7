using GalleLin.ClientCommon.WebServiceModels.SystemAdministration;

namespace GalleLin.ClientCommon.WebServiceModels.Settings;

/// <summary>
/// The archiving of the historical log: how long events stay active, when archives are deleted,
/// where they go, and the schedule of the archiving task.
/// </summary>
public class HistoricalLogArchivingSettings : BaseHardwareClass
{
    private int activePeriodMonths;
    public int ActivePeriodMonths
    {
        get { return activePeriodMonths; }
        set { Set(ref activePeriodMonths, value); }
    }

    private int activePeriodDays;
    public int ActivePeriodDays
    {
        get { return activePeriodDays; }
        set { Set(ref activePeriodDays, value); }
    }

    private int autoDeleteDays;
    public int AutoDeleteDays
    {
        get { return autoDeleteDays; }
        set { Set(ref autoDeleteDays, value); }
    }

    private string archiveFolder;
    public string ArchiveFolder
    {
        get { return archiveFolder; }
        set { Set(ref archiveFolder, value); }
    }

    private ScheduledTask schedule;
    public ScheduledTask Schedule
    {
        get { return schedule; }
        set { Set(ref schedule, value); }
    }
}
