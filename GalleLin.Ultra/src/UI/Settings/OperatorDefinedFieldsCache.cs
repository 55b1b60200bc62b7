/*
 * Loads and saves the cardholder field definitions for the OperatorDefinedFields page, with
 * globalData.Cache as the shared store. GetItemsSource fetches the list through the cardholder
 * fields provider, binds the cached collection to the page and keeps clones for Cancel. Save sends
 * the cached collection to the server and, only if that succeeds, commits every field and rebuilds
 * the cardholder and visitor label sets from it.
 */
using OptionalFeatures = GalleLin.Common.OptionalFeatures;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.ClientCommon.WebServiceModels.Interfaces;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Models;
using GalleLin.Ultra.Business.Interfaces.Cardholders;
using Microsoft.Extensions.DependencyInjection;
using System.Windows;

namespace GalleLin.Ultra.UI.Settings
{
    public class OperatorDefinedFieldsCache : CacheBase
    {
        private enum LongTaskType
        {
            SaveData
        }

        public OperatorDefinedFieldsCache(GlobalData globalData) : base(globalData)
        {
        }

        /// <summary>
        /// Does nothing unless the form shows an OperatorDefinedFields page.
        /// </summary>
        public async Task GetItemsSource(ITreeForm form)
        {
            if (!(form.ContentHolder.Content is OperatorDefinedFields control))
            {
                return;
            }

            ServiceProvider applicationServiceProvider = ((App)Application.Current).serviceProvider;
            ICardholderFields cardholderFieldsProvider = applicationServiceProvider.GetService<ICardholderFields>();
            await DataReceiverHelper.GetServerData(this, form, globalData, () => cardholderFieldsProvider.GetList(form.ContentHolder, form));

            // Empties the form's own sorted list; the flag is false while Source changes and set
            // back to true afterwards.
            form.ItemsSortedSourceSorceCompletelySet = false;
            form.ItemsSortedSource.Source = null;
            form.ItemsSortedSourceSorceCompletelySet = true;

            ObservableCollection<CardholderField> cache = globalData.Cache.Get<CardholderField>();
            if (cache != null)
            {
                // Clones rather than references, so edits to the bound fields leave OriginalValues
                // intact for Cancel.
                control.OriginalValues.AddRange(cache.Select(x => (CardholderField)x.Clone()).ToList());
            }
            control.FieldsListSource.Source = cache;
            control.Subscribes();
        }
        public async Task<bool> Save(ITreeForm form, IBaseClass data)
        {
            // Without DataCorrectness the visitor column is not on the page, so visitor visibility
            // copies cardholder visibility. Example: a field with Visibility false is saved with
            // VisitorVisibility false as well.
            if (!globalData.License.OptionalFeatures.Any(item => item.Feature == OptionalFeatures.DataCorrectness && item.IsEnabled))
            {
                foreach (CardholderField field in globalData.Cache.Get<CardholderField>() ?? new())
                {
                    field.VisitorVisibility = field.Visibility;
                }
            }

            form.LongTask.Start(LongTaskType.SaveData);

            try
            {
                await ((App)Application.Current).serviceProvider.GetService<GalleLin.Ultra.Interfaces.ServerClient.Cardholders.ICardholderFields>().Save(globalData.Cache.Get<CardholderField>());
            }
            catch (Exception exc)
            {
                // Returns false after ending the long task, so the caller knows the fields were
                // not committed.
                form.LongTask.Finish(LongTaskType.SaveData);
                HttpExceptionParcer.RequestErrorParce(form.ContentHolder, exc);
                return false;
            }

            // Commits each cached field only after the server has accepted the whole list.
            foreach (CardholderField field in globalData.Cache.Get<CardholderField>())
            {
                field.EndEdit();
                field.BeginEdit();
            }

            ((CardholderField)data).EndEdit();
            ((CardholderField)data).BeginEdit();

            var cacheItems = globalData.Cache.Get<CardholderField>();

            globalData.CardholderFormLabelFields.ResetValues(cacheItems);
            // Visitor labels come from new objects that carry only ID and Name, with
            // VisitorVisibility passed as Visibility.
            globalData.VisitorFormLabelFields.ResetValues(cacheItems.Select(c => new ClientCommon.WebServiceModels.CardholderField { ID = c.ID, Name = c.Name, Visibility = c.VisitorVisibility }));

            form.LongTask.Finish(LongTaskType.SaveData);

            return true;
        }
    }
}
