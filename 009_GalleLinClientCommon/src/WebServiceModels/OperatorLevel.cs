using GalleLin.ClientCommon.WebServiceModels.Reports;
using GalleLin.Common;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace GalleLin.ClientCommon.WebServiceModels;

/// <summary>
/// An operator level: the rights on each screen and the reports allowed.
/// </summary>
public class OperatorLevel : BaseClass
{
    private ObservableCollection<UserRight> operatorRights = new();
    public ObservableCollection<UserRight> OperatorRights
    {
        get { return operatorRights; }
        set { Set(ref operatorRights, value); }
    }

    private ObservableCollection<AllowedReport> allowedReports = new();
    public ObservableCollection<AllowedReport> AllowedReports
    {
        get { return allowedReports; }
        set { Set(ref allowedReports, value); }
    }

    /// <summary>
    /// The report rights by category, built by FillReports from the reports the server offers.
    /// </summary>
    [Newtonsoft.Json.JsonIgnore]
    public ObservableCollection<ReportCategoryRights> ReportRights { get; } = new();
    
    /// <summary>
    /// Lists every report of each category with whether this level allows it.
    /// </summary>
    public void FillReports(IEnumerable<ReportCategory> categories, IEnumerable<ReportType> types)
    {
        ReportRights.Clear();
        foreach (var category in categories ?? [])
        {
            var rights = new ReportCategoryRights() { ID = category.ID, Name = category.Name };
            foreach (var type in (types ?? []).Where(x => x.ParentID == category.ID))
            {
                rights.ReportRights.Add(new ReportRight()
                {
                    ID = type.ID,
                    Name = type.Name,
                    ReportCategoryID = category.ID,
                    Allow = AllowedReports.Any(x => x.CategoryID == category.ID && x.ReportID == type.ID),
                });
            }
            ReportRights.Add(rights);
        }
    }
}
