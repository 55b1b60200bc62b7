/*
 * Report filters raise property-change notifications and can check whether their current values
 * are valid.
 */
using System.ComponentModel;

using GalleLin.ClientCommon.WebServiceModels.Reports;

namespace GalleLin.ReportCommon.Filters
{
    public interface IReportFilter : INotifyPropertyChanged
    {
        bool ValidateFilterValues();
    }
}
