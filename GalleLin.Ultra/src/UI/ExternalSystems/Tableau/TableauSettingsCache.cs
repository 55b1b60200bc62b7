/*
 * Keeps the Tableau integration settings for the settings form and wraps the server calls that
 * save them, read them, list projects and check account credentials. Get reads through the
 * injected ITableauSettings, stores the result in TableauSettings and hands it to the Settings
 * content. Save, GetProjectList and ValidateCredentional instead resolve ITableauSettings from the
 * application's service provider. Server work is bracketed by Start and Finish of a private
 * LongTaskType value on form.LongTask.
 */
using System;
using GalleLin.ClientCommon.WebServiceModels.ExternalSystems;
using GalleLin.Common.Interfaces;
using GalleLin.ClientCommon;
using System.Threading.Tasks;
using GalleLin.Ultra.Extentions;
using System.Windows.Controls;
using Microsoft.Extensions.DependencyInjection;
using System.Windows;
using ExternalSystemsModel = GalleLin.ClientCommon.WebServiceModels.ExternalSystems.TableauSettings;
using GalleLin.Ultra.Interfaces.ServerClient.ExternalSystems;
using DevExpress.Xpf.Core;
using System.Threading;
using GalleLin.ClientCommon.WebServiceModels.Interfaces;
using GalleLin.ExTasks.Tableau.Common;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Models;

namespace GalleLin.Ultra.UI.ExternalSystems.Tableau
{
    public class TableauSettingsCache : CacheBase
    {
        private readonly ILoggerAdapter<TableauSettingsCache> logger;
        private readonly ITableauSettings tableau;

        /// <summary>
        /// Stays null until a Get succeeds. A failed Get leaves the previous value in place.
        /// </summary>
        public ExternalSystemsModel? TableauSettings { get; internal set; } = null;

        public TableauSettingsCache(GlobalData globalData, ILoggerAdapter<TableauSettingsCache> logger,
        ITableauSettings tableau) : base(globalData)
        {
            this.logger = logger;
            this.tableau = tableau;
        }

        public async Task<bool> Save(ITreeForm form, IBaseClass data)
        {
            form.LongTask.Start(LongTaskType.UpdateTableauSettings);

            var setting = data as ExternalSystemsModel;
            if (setting == null)
            {
                return false;
            }

            // This local shadows the injected field and is resolved from the App's service
            // provider on each call.
            ITableauSettings tableau = ((App)Application.Current).serviceProvider.GetRequiredService<ITableauSettings>();

            try
            {
                await tableau.Save(setting);
                // After a successful save the edit is ended and a new one begun on the same
                // object.
                setting.EndEdit();
                setting.BeginEdit();
            }
            catch (Exception ex)
            {
                form.LongTask.Finish(LongTaskType.UpdateTableauSettings);
                HttpExceptionParcer.RequestErrorParce(form.ContentHolder, ex);
                return false;
            }

            form.LongTask.Finish(LongTaskType.UpdateTableauSettings);
            return true;
        }

        /// <summary>
        /// Returns without a server call when the form content is not a Settings view.
        /// </summary>
        public async Task Get(ITreeForm form)
        {
            var settings = form.ContentHolder.Content as Tableau.Settings;
            if (settings == null)
            {
                return;
            }

            form.LongTask.Start(LongTaskType.ReadTableauSettings);


            try
            {
                // The request is sent with CancellationToken.None.
                var source = await tableau.Get(CancellationToken.None).ConfigureAwait(false);
                source.IsFullObject = true;
                source.EndEdit();

                TableauSettings = source;
                form.LongTask.Finish(LongTaskType.ReadTableauSettings);
            }
            catch (OperationCanceledException ex)
            {
                form.LongTask.Finish(LongTaskType.ReadTableauSettings);
            }
            catch (Exception ex)
            {
                logger.LogError(ex, Common.Helpers.GetFullName(this));
                form.LongTask.Finish(LongTaskType.ReadTableauSettings);
            }

            // Runs after success and failure alike, so the view receives either the new settings
            // or whatever TableauSettings held before, possibly null.
            settings.TableauSettingsData = TableauSettings;
        }

        /// <summary>
        /// On an exception the error is reported through HttpExceptionParcer and a new empty
        /// TableauResponse is returned, so callers never get null.
        /// </summary>
        internal async Task<TableauResponse> GetProjectList(ITreeForm form, TableauAccount tableauAccount)
        {
            form.LongTask.Start(LongTaskType.ReadProjectList);

            ITableauSettings tableau = ((App)Application.Current).serviceProvider.GetRequiredService<ITableauSettings>();

            try
            {
                var response = await tableau.GetProjects(tableauAccount);
                form.LongTask.Finish(LongTaskType.ReadProjectList);

                return response;
            }
            catch (Exception ex)
            {
                form.LongTask.Finish(LongTaskType.ReadProjectList);
                HttpExceptionParcer.RequestErrorParce(form.ContentHolder, ex);

                return new TableauResponse();
            }
        }

        /// <summary>
        /// Follows the same pattern as GetProjectList: it calls ValidateCredential and returns an
        /// empty TableauResponse on an exception.
        /// </summary>
        internal async Task<TableauResponse> ValidateCredentional(ITreeForm form, TableauAccount tableauAccount)
        {
            form.LongTask.Start(LongTaskType.ValidateCredentional);

            ITableauSettings tableau = ((App)Application.Current).serviceProvider.GetRequiredService<ITableauSettings>();

            try
            {
                var response = await tableau.ValidateCredential(tableauAccount);
                form.LongTask.Finish(LongTaskType.ValidateCredentional);

                return response;
            }
            catch (Exception ex)
            {
                form.LongTask.Finish(LongTaskType.ValidateCredentional);
                HttpExceptionParcer.RequestErrorParce(form.ContentHolder, ex);

                return new TableauResponse();
            }
        }

        private enum LongTaskType
        {
            UpdateTableauSettings,
            ReadTableauSettings,
            ReadProjectList,
            ValidateCredentional
        }
    }
    
}
