/*
 * Models an operator level: its rights, the reports it allows and plain settings. FillReports
 * joins the categories and report types the server offers against AllowedReports and rebuilds
 * ReportRights, a grid of every report with an Allow flag that is not serialized. AllowedReports
 * must be filled before FillReports runs, because each Allow value is read from it at that moment;
 * later changes to AllowedReports do not update ReportRights.
 */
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
        // Cleared first, so calling FillReports again rebuilds the list instead of appending
        // duplicate categories.
        ReportRights.Clear();
        // A null categories or types argument is treated as empty, which leaves ReportRights empty
        // or gives each category no reports.
        foreach (var category in categories ?? [])
        {
            var rights = new ReportCategoryRights() { ID = category.ID, Name = category.Name };
            // Types are matched to a category by ParentID, and a type whose ParentID matches no
            // category is left out. For example, categories 1 and 2 with types A (parent 1) and B
            // (parent 3) give category 1 holding A and category 2 empty.
            foreach (var type in (types ?? []).Where(x => x.ParentID == category.ID))
            {
                // Allow is true only when AllowedReports has an entry with both this category ID
                // and this report ID; a matching report ID under another category does not count.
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

    private string description;
    public string Description
    {
        get { return description; }
        set { Set(ref description, value); }
    }

    private System.Collections.Generic.List<int> groups;
    public System.Collections.Generic.List<int> Groups
    {
        get { return groups; }
        set { Set(ref groups, value); }
    }

    private GalleLin.Common.HardwareType hardwareType;
    public GalleLin.Common.HardwareType HardwareType
    {
        get { return hardwareType; }
        set { Set(ref hardwareType, value); }
    }

    private bool isActive;
    public bool IsActive
    {
        get { return isActive; }
        set { Set(ref isActive, value); }
    }

    private bool isAssignedToImage;
    public bool IsAssignedToImage
    {
        get { return isAssignedToImage; }
        set { Set(ref isAssignedToImage, value); }
    }

    private GalleLin.Common.ObjectType objectTypeID;
    public GalleLin.Common.ObjectType ObjectTypeID
    {
        get { return objectTypeID; }
        set { Set(ref objectTypeID, value); }
    }

    private object parent;
    public object Parent
    {
        get { return parent; }
        set { Set(ref parent, value); }
    }

    private System.Collections.Generic.List<ReportCategory> reportCategoryList;
    public System.Collections.Generic.List<ReportCategory> ReportCategoryList
    {
        get { return reportCategoryList; }
        set { Set(ref reportCategoryList, value); }
    }
}
