/*
 * Declares two asynchronous fetches, report types and report categories, each returned as an
 * observable collection.
 */
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows;
using GalleLin.ClientCommon.WebServiceModels.Reports;
using GalleLin.Ultra.Interfaces;

namespace GalleLin.Ultra.Business.Interfaces.Reports
{
    public interface IReportTypes
    {
        Task<ObservableCollection<ReportType>> GetList(UIElement owner, ILongTask? LongTask = null);

        /// <summary>
        /// Like GetList, this takes a non-nullable owner and an optional LongTask.
        /// </summary>
        Task<ObservableCollection<ReportCategory>> CategoriesGetList(UIElement owner, ILongTask? LongTask = null);
    }
}
