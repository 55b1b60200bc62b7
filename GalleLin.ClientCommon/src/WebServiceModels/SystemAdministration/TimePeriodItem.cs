/*
 * Holds one interval of a time period as five values: start and end times, the days and the
 * holiday list as text, and a flag for all holidays. Each setter hands its backing field by
 * reference to the inherited Set instead of assigning it directly.
 */
using GalleLin.Common;

namespace GalleLin.ClientCommon.WebServiceModels.SystemAdministration;

/// <summary>
/// An interval of a time period: the times, the days and holidays it applies on.
/// </summary>
public class TimePeriodItem : BaseClass
{
    private DateTime timeFrom;
    public DateTime TimeFrom
    {
        get { return timeFrom; }
        set { Set(ref timeFrom, value); }
    }

    private DateTime timeTo;
    public DateTime TimeTo
    {
        get { return timeTo; }
        set { Set(ref timeTo, value); }
    }

    private string inDays;
    public string InDays
    {
        get { return inDays; }
        set { Set(ref inDays, value); }
    }

    private string inHolidayList;
    public string InHolidayList
    {
        get { return inHolidayList; }
        set { Set(ref inHolidayList, value); }
    }

    private bool allHolidays;
    public bool AllHolidays
    {
        get { return allHolidays; }
        set { Set(ref allHolidays, value); }
    }

}
