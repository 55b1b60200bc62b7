using System.Collections.ObjectModel;

namespace GalleLin.ClientCommon.WebServiceModels;

/// <summary>
/// A report an operator level allows.
/// </summary>
public class AllowedReport
{
    public int CategoryID { get; set; }
    public int ReportID { get; set; }
}

/// <summary>
/// The reports of a category with the level's right on each (OperatorLevel.FillReports).
/// </summary>
public class ReportCategoryRights
{
    public int ID { get; set; }
    public string Name { get; set; }
    public ObservableCollection<ReportRight> ReportRights { get; } = new();
}

/// <summary>
/// A report and whether the level allows it.
/// </summary>
public class ReportRight
{
    public int ID { get; set; }
    public string Name { get; set; }
    public int ReportCategoryID { get; set; }
    public bool Allow { get; set; }
}
