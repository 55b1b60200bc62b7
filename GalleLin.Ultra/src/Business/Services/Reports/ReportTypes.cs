/*
 * Loads report types and report categories through the server client for display in the UI. Both
 * public methods follow one pattern. They choose a progress indicator, start it, fetch the items,
 * mark each item as fully loaded and commit its edit state, then finish the indicator. On any
 * failure they log the error, still finish the indicator, hand the error to the owner as a request
 * error, and return an empty collection instead of null.
 */
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows;

using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.ClientCommon.WebServiceModels.Reports;
using GalleLin.Ultra.Business.Interfaces.Reports;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Models;
using DevExpress.Xpf.Core;

namespace GalleLin.Ultra.Business.Services.Reports
{
    using Helpers = GalleLin.Common.Helpers;
    public class ReportTypes : IReportTypes
    {
        private readonly ILoggerAdapter<ReportTypes> logger;
        private readonly GalleLin.Ultra.Interfaces.ServerClient.Reports.IReportTypes reportTypes;

        enum LongTaskType
        {
            LoadReportTypes,
            LoadReportCategories
        }


        public ReportTypes(ILoggerAdapter<ReportTypes> logger, GalleLin.Ultra.Interfaces.ServerClient.Reports.IReportTypes reportTypes)
        {
            this.logger = logger;
            this.reportTypes = reportTypes;
        }


        public async Task<ObservableCollection<ReportType>> GetList(UIElement owner, ILongTask LongTask = null)
        {
            ObservableCollection<ReportType> returnValue = null;

            // An owner that implements ILongTask takes precedence over the LongTask argument, so
            // the argument only matters for owners that don't.
            if (owner is ILongTask)
            {
                LongTask = (ILongTask)owner;
            }

            LongTask?.LongTask?.Start(LongTaskType.LoadReportTypes);
            try
            {
                var items = await reportTypes.GetList().ConfigureAwait(false);

                foreach(var item in items)
                {
                    // Flagging each item as full and calling EndEdit commits the freshly loaded
                    // server values as the item's edit state before it reaches the UI.
                    item.IsFullObject = true;
                    item.EndEdit();
                }

                returnValue = new ObservableCollection<ReportType>(items);
                LongTask?.LongTask?.Finish(LongTaskType.LoadReportTypes);
            }
            catch (Exception ex)
            {
                logger.LogError(ex, Helpers.GetFullName(this, "GetList"));
                // Finish also runs on the error path, so the indicator started above does not stay
                // running after a failed request.
                LongTask?.LongTask?.Finish(LongTaskType.LoadReportTypes);
                HttpExceptionParcer.RequestErrorParce(owner, ex);
            }

            // Callers always get a collection: on failure returnValue stays null and an empty one
            // is returned in its place.
            return returnValue ?? new ObservableCollection<ReportType>();
        }

        public async Task<ObservableCollection<ReportCategory>> CategoriesGetList(UIElement owner, ILongTask LongTask = null)
        {
            ObservableCollection<ReportCategory> returnValue = null;

            if (owner is ILongTask)
            {
                LongTask = (ILongTask)owner;
            }

            LongTask?.LongTask?.Start(LongTaskType.LoadReportCategories);
            try
            {
                var items = await reportTypes.CategoriesGetList().ConfigureAwait(false);

                foreach (var item in items)
                {
                    item.IsFullObject = true;
                    item.EndEdit();
                }

                returnValue = new ObservableCollection<ReportCategory>(items);
                LongTask?.LongTask?.Finish(LongTaskType.LoadReportCategories);
            }
            catch (Exception ex)
            {
                logger.LogError(ex, Helpers.GetFullName(this, "CategoriesGetList"));
                LongTask?.LongTask?.Finish(LongTaskType.LoadReportCategories);
                HttpExceptionParcer.RequestErrorParce(owner, ex);
            }

            return returnValue ?? new ObservableCollection<ReportCategory>();
        }
    }
}
