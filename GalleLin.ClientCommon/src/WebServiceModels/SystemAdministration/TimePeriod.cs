/*
 * Holds a time period's intervals and two comma-separated ID lists, for tenants and for vacations.
 * The strings are what Newtonsoft serializes, and the int arrays are rebuilt from them on every
 * read.
 */
using GalleLin.Common;
using System.Collections.ObjectModel;

namespace GalleLin.ClientCommon.WebServiceModels.SystemAdministration;

/// <summary>
/// A time period: its intervals, its vacations and the tenants it belongs to (InTenants, comma separated).
/// </summary>
public class TimePeriod : BaseHardwareClass
{
    private string inTenants = string.Empty;
    public string InTenants
    {
        get { return inTenants; }
        set { Set(ref inTenants, value); }
    }

    private string vacations = string.Empty;
    public string Vacations
    {
        get { return vacations; }
        set { Set(ref vacations, value); }
    }

    private ObservableCollection<TimePeriodItem> timePeriodItems = new();
    public ObservableCollection<TimePeriodItem> TimePeriodItems
    {
        get { return timePeriodItems; }
        set { Set(ref timePeriodItems, value); }
    }

    /// <summary>
    /// Empty entries are dropped and int.Parse accepts spaces around a number, so "3,,7" and "3, 7"
    /// both give [3, 7]. A non-numeric entry such as "x" throws FormatException.
    /// </summary>
    [Newtonsoft.Json.JsonIgnore]
    public int[] InTenantArray => InTenants.Split(',', StringSplitOptions.RemoveEmptyEntries).Select(int.Parse).ToArray();
    [Newtonsoft.Json.JsonIgnore]
    public int[] VacationsList => Vacations.Split(',', StringSplitOptions.RemoveEmptyEntries).Select(int.Parse).ToArray();
}
