/*
 * Loads the Tableau report list into a tree form and asks the server to generate a chosen report,
 * polling until the server reports it finished. GetItems runs GetList through
 * DataReceiverHelper.GetServerData, then binds the report collection read from globalData.Cache to
 * the form's sorted source with a name sorter. SendGenerateCommand builds a request from the
 * selected report and the filter values of the TableauReport content, sends it, polls GetResult
 * and shows the outcome in a message box. Both paths bracket server work with Start and Finish of
 * a private LongTaskType value and pass exceptions to HttpExceptionParcer.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Controls;
using System;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.ClientCommon.WebServiceModels.ExternalSystems;
using GalleLin.ClientCommon.WebServiceModels.Interfaces;
using GalleLin.ClientCommon;
using GalleLin.Common.Interfaces;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces.ServerClient.ExternalSystems;
using System.Windows.Data;
using ExternalSystemsModel = GalleLin.ClientCommon.WebServiceModels.ExternalSystems.TableauReport;
using DevExpress.Xpf.Core;
using GalleLin.ExTasks.Tableau.Common;
using System.Windows;
using System.Net.Http;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Models;

namespace GalleLin.Ultra.UI.ExternalSystems.Tableau
{
    public class TableauReportsCache : CacheBase
    {
        private readonly ILoggerAdapter<TableauReportsCache> logger;
        private readonly ITableau tableau;

        public TableauReportsCache(GlobalData globalData, ILoggerAdapter<TableauReportsCache> logger,
        ITableau tableau) : base(globalData)
        {
            this.logger = logger;
            this.tableau = tableau;
        }

        public async Task GetItems(ITreeForm form)
        {
            logger.LogInformation(Common.Helpers.GetFullName(this));
            await DataReceiverHelper.GetServerData(this, form, globalData,
                    () =>
                    GetList(form.ContentHolder, form));

            // The completely-set flag is lowered before the source and CustomSort are replaced and
            // raised after, so it is true only once both are in place.
            form.ItemsSortedSourceSorceCompletelySet = false;

            form.ItemsSortedSource.Source = globalData.Cache.Get<ExternalSystemsModel>();
            (form.ItemsSortedSource.View as ListCollectionView).CustomSort = new ByNameSorter();

            form.ItemsSortedSourceSorceCompletelySet = true;
        }

        /// <summary>
        /// When the owner itself implements ILongTask it replaces the LongTask argument. The result
        /// is never null: a failed load yields an empty collection.
        /// </summary>
        async Task<ObservableCollection<ExternalSystemsModel>> GetList(UIElement owner, 
            ILongTask LongTask = null)
        {
            if (owner is ILongTask)
                LongTask = (ILongTask)owner;

            // LoadTableauReport is finished exactly once, either after the collection is built or
            // in the catch block.
            LongTask?.LongTask?.Start(LongTaskType.LoadTableauReport);
            IEnumerable<ExternalSystemsModel>? services = null;
            ObservableCollection<ExternalSystemsModel>? result = null;
            try
            {
                services = await tableau.GetList()
                       .ConfigureAwait(false);

                // Each fetched report is flagged as a full object and its edit is ended before it
                // goes into the collection.
                foreach (var service in services)
                {
                    var bc = (BaseClass)service;
                    bc.IsFullObject = true;

                    bc.EndEdit();
                }

                result = new ObservableCollection<ExternalSystemsModel>(services);
                LongTask?.LongTask?.Finish(LongTaskType.LoadTableauReport);
            }
            catch (Exception e)
            {
                logger.LogError(e, Common.Helpers.GetFullName(this));
                LongTask?.LongTask?.Finish(LongTaskType.LoadTableauReport);
                // The error is logged and then handed to HttpExceptionParcer with the owner
                // element, and result stays null.
                HttpExceptionParcer.RequestErrorParce(owner, e);
            }
            return result ?? new ObservableCollection<ExternalSystemsModel>();
        }

        /// <summary>
        /// Returns false without starting a long task when the form content is not a TableauReport
        /// or the data is not a report model. Otherwise it returns true only when the polled result
        /// is both finished and successful.
        /// </summary>
        internal async Task<bool> SendGenerateCommand(ITreeForm form, IBaseClass data)
        {
            

            var report = (form.ContentHolder.Content as TableauReport);
            if (report == null)
            {
                return false;
            }

            var source = data as ExternalSystemsModel;
            if (source == null)
            {
                return false;
            }

            form.LongTask.Start(LongTaskType.SendGenerateCommand);


            var request = new TableauRequest
            {
                IsGlobalReport = source.IsGlobal,
                ReportID = source.ID
            };

            // Filter values are copied by key through the indexer, so a repeated key keeps its
            // last value.
            var values = report.GetFilterValues();
            foreach (var value in values)
            {
                request.Parameters[value.Key] = value.Value;
            }

            try
            {
                var response = await tableau.Generate(request);
                // If the first response already fails, the long task is finished and the error
                // dialog is shown without any polling.
                if (!response.IsSuccess)
                {
                    form.LongTask.Finish(LongTaskType.SendGenerateCommand);

                    ThemedMessageBox.Show("Tableau Report",
                        "Report generation failed" + Environment.NewLine + response.Message,
                        MessageBoxButton.OK, MessageBoxResult.OK,
                        new ThemedMessageBoxParameters(System.Windows.MessageBoxImage.Error, false)
                        {
                            Owner = Window.GetWindow(form.ContentHolder),
                            ShowActivated = true,
                            AllowTextSelection = true,
                            WindowStartupLocation = WindowStartupLocation.CenterOwner
                        });

                    return false;
                }

                // The do-while waits one second before every GetResult call, even if the first
                // response was already finished. There is no limit on attempts. A job that
                // finishes after 3.5 s is seen on the fourth call, at about 4 s. Each call uses
                // the RequestID of the latest response.
                do
                {
                    await Task.Delay(1_000);
                    response = await tableau.GetResult(response.RequestID);
                } while (!response.IsFinished);

                // The long task is finished before either result dialog, so the indicator stops
                // before the modal box appears.
                form.LongTask.Finish(LongTaskType.SendGenerateCommand);
                if (!response.IsSuccess)
                {
                    ThemedMessageBox.Show("Tableau Report",
                        "Report generation failed" + Environment.NewLine + response.Message,
                        MessageBoxButton.OK, MessageBoxResult.OK,
                        new ThemedMessageBoxParameters(System.Windows.MessageBoxImage.Error, false)
                        {
                            Owner = Window.GetWindow(form.ContentHolder),
                            ShowActivated = true,
                            AllowTextSelection = true,
                            WindowStartupLocation = WindowStartupLocation.CenterOwner
                        });

                    return false;
                }

                ThemedMessageBox.Show("Tableau Report",
                        "Report generation successfully finished",
                        MessageBoxButton.OK, MessageBoxResult.OK,
                        new ThemedMessageBoxParameters(System.Windows.MessageBoxImage.Information, false)
                        {
                            Owner = Window.GetWindow(form.ContentHolder),
                            ShowActivated = true,
                            AllowTextSelection = true,
                            WindowStartupLocation = WindowStartupLocation.CenterOwner
                        });

                return true;
            }
            catch (Exception ex)
            {
                form.LongTask.Finish(LongTaskType.SendGenerateCommand);
                HttpExceptionParcer.RequestErrorParce(form.ContentHolder, ex);
                return false;
            }
        }

        /// <summary>
        /// Keys that pair each Start with its matching Finish on the form's long-task indicator.
        /// </summary>
        private enum LongTaskType
        {
            LoadTableauReport,
            SendGenerateCommand
        }
    }
}
