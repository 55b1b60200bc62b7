/*
 * Keeps the shared cache of data charts in step with the server for a tree form. GetItems loads
 * the list through the business layer and binds the cached collection to the form, sorted by name.
 * Save checks names, then adds or updates through the server client. Delete asks for confirmation,
 * then deletes on the server. Save and Delete change that same cached collection only after their
 * server call succeeds, and they stop the form's long-task indicator on both the success and the
 * failure path.
 */
using System.Threading.Tasks;
using GalleLin.ClientCommon.WebServiceModels.ExternalSystems;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.Ultra.Business.Interfaces.ExternalSystems;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Models;
using System.Windows;
using System.Linq;
using DevExpress.Xpf.Core;
using GalleLin.ClientCommon;
using WebServiceModels = GalleLin.ClientCommon.WebServiceModels;

namespace GalleLin.Ultra.UI.ExternalSystems.DataChart
{
    using Helpers = GalleLin.Common.Helpers;
    /// <summary>
    /// Класс описывающий кэширование графиков данных
    /// </summary>
    public class DataChartCache : CacheBase
    {
        /// <summary>
        /// Хелпер для вывода сообщений в логи
        /// </summary>
        private readonly ILoggerAdapter<DataChartCache> logger;

        /// <summary>
        /// Хелпер для работы с Бизнес уровнем
        /// </summary>
        private readonly IDataCharts dataChartsBusineess;

        /// <summary>
        /// Хелпер для работы с сервером
        /// </summary>
        private readonly GalleLin.Ultra.Interfaces.ServerClient.ExternalSystems.IDataCharts dataCharts;

        /// <summary>
        /// Конструктор
        /// </summary>
        public DataChartCache(GlobalData globalData, ILoggerAdapter<DataChartCache> logger, IDataCharts dataChartsBusineess, GalleLin.Ultra.Interfaces.ServerClient.ExternalSystems.IDataCharts dataCharts) : base(globalData)
        {
            this.logger = logger;
            this.dataChartsBusineess = dataChartsBusineess;
            this.dataCharts = dataCharts;
        }

        public async Task GetItems(ITreeForm form)
        {
            this.logger.LogInformation(Helpers.GetFullName(this));

            // The list request is passed as a delegate to the base class helper and awaited, so
            // the cache read below happens only after that helper returns.
            await this.GetServerData(form, globalData, () => dataChartsBusineess.GetList(form.ContentHolder , form));

            // The flag is cleared before the source swap and set again only after the custom sort
            // is in place, so it reads true only once the view is fully set up.
            form.ItemsSortedSourceSorceCompletelySet = false;
            // The cast on the next line assumes the view is a ListCollectionView; setting
            // CustomSort there clears any SortDescriptions and orders items with ByNameSorter.
            form.ItemsSortedSource.Source = globalData.Cache.Get<WebServiceModels.ExternalSystems.DataChart>();
            ((System.Windows.Data.ListCollectionView)form.ItemsSortedSource.View).CustomSort = new ByNameSorter();
            form.ItemsSortedSourceSorceCompletelySet = true;
        }

        /// <summary>
        /// Метод сохранения 
        /// </summary>
        public async Task<bool> Save(ITreeForm form, WebServiceModels.Interfaces.IBaseClass data)
        {
            // Only DataChart objects are saved; any other IBaseClass returns false without a
            // message.
            if (data is not WebServiceModels.ExternalSystems.DataChart device)
                return false;

            var message = string.Empty;
            var DataChartCache = globalData.Cache.Get<WebServiceModels.ExternalSystems.DataChart>();
            // Names are compared through ToLower and the chart's own ID is excluded, so renaming
            // one chart from "Temp" to "TEMP" passes, but a second chart named "temp" is rejected.
            if (DataChartCache.Any(x => x.Name.ToLower() == device.Name.ToLower() && x.ID != device.ID))
                message = string.Format("Chart with name '{0}' already exists", device.Name);

            // On a duplicate name an error box opens, owned by and centred on the form's window,
            // and the save stops before the long task starts or the server is called.
            if (!string.IsNullOrEmpty(message))
            {
                var parameters = new ThemedMessageBoxParameters(System.Windows.MessageBoxImage.Error);
                parameters.Owner = System.Windows.Window.GetWindow(form.ContentHolder);
                parameters.ShowActivated = true;
                parameters.AllowTextSelection = true;
                parameters.WindowStartupLocation = WindowStartupLocation.CenterOwner;

                ThemedMessageBox.Show("Chart validation", message, MessageBoxButton.OK, MessageBoxResult.OK, parameters);
                return false;
            }

            form.LongTask.Start(LongTask.Save);
            try
            {
                // An ID of int.MaxValue marks an unsaved chart: the ID returned by Add replaces it
                // and the chart joins the cache. Any other ID goes to Update, and the cache is
                // left as it is.
                if (device.ID == int.MaxValue)
                {
                    device.ID = await dataCharts.Add(device);
                    DataChartCache.Add(device);
                }
                else
                    await dataCharts.Update(device);
            }
            catch (System.Exception x)
            {
                // The indicator is finished here because the success path's Finish is skipped; the
                // error is passed to RequestErrorParce and false is returned before EndEdit, so
                // edits stay uncommitted.
                form.LongTask.Finish(LongTask.Save);
                x.RequestErrorParce(form.ContentHolder);
                return false;
            }

            // The form is re-sorted so a new or renamed chart moves into place; EndEdit followed
            // at once by BeginEdit commits the saved state and opens a fresh edit on the same
            // object.
            form.RefreshItemSorting();
            device.EndEdit();
            device.BeginEdit();
            form.LongTask.Finish(LongTask.Save);
            return true;
        }

        /// <summary>
        /// Метод удаления
        /// </summary>
        public async Task<bool> Delete(ITreeForm form, WebServiceModels.Interfaces.IBaseClass data)
        {
            if (data is not WebServiceModels.ExternalSystems.DataChart device)
                return false;

            // The cached collection is fetched first so the chart can be removed from it after the
            // server delete.
            var DataChartCache = globalData.Cache.Get<WebServiceModels.ExternalSystems.DataChart>();

            var questionParameters = new DevExpress.Xpf.Core.ThemedMessageBoxParameters(System.Windows.MessageBoxImage.Question);
            questionParameters.Owner = System.Windows.Window.GetWindow(form.ContentHolder);
            questionParameters.ShowActivated = true;
            questionParameters.AllowTextSelection = true;
            questionParameters.WindowStartupLocation = WindowStartupLocation.CenterOwner;

            var result = DevExpress.Xpf.Core.ThemedMessageBox.Show("Chart deleting...", "Do you really want to delete current chart?",
                            System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxResult.Yes, questionParameters);
            // Any answer other than Yes returns false before the long task starts or the server is
            // called.
            if (result != System.Windows.MessageBoxResult.Yes)
                return false;

            form.LongTask.Start(LongTask.Delete);
            try
            {
                await this.dataCharts.Delete(device.ID);
                // The chart leaves the cache only after the server delete completes, so a failed
                // delete keeps it listed.
                DataChartCache.Remove(device);
                form.LongTask.Finish(LongTask.Delete);
            }
            catch (System.Exception x)
            {
                form.LongTask.Finish(LongTask.Delete);
                x.RequestErrorParce(form.ContentHolder);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Each operation has its own key, and Start and Finish are always paired with the same
        /// value.
        /// </summary>
        enum LongTask { Save, Delete }
    }
}
