/*
 * Loads and saves the Intercom 2N cardholder-field settings and fills the settings view's choice
 * lists. PreLoadCache reads the settings from the server only once per cache instance. On every
 * call, it fetches standard and custom cardholder fields into the global cache at the same time.
 * It then reduces the standard fields to eligible string fields and binds them to the view. Custom
 * fields are appended to the view's FollowMe collection sorted by name. Save pushes the settings
 * object back to the server and resets its edit state.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Controls;
using System.Collections.ObjectModel;
using GalleLin.ClientCommon;
using GalleLin.Ultra.Business.Interfaces.Cardholders;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Interfaces.ServerClient.ExternalSystems;
using GalleLin.Ultra.Models;
using System.Collections.Generic;
using GalleLin.ClientCommon.WebServiceModels;
using DevExpress.Xpf.Grid;
using GalleLin.Common;
using Microsoft.Extensions.DependencyInjection;
using GalleLin.ClientCommon.WebServiceModels.ExternalSystems;
using GalleLin.ClientCommon.WebServiceModels.Cardholders;
using GalleLin.Common.Interfaces;
using System.Windows.Data;
using System.Linq;

namespace GalleLin.Ultra.UI.ExternalSystems.Intercom2N
{
    public class Intercom2NCardholderFieldsCache : CacheBase
    {
        readonly ILoggerAdapter<Intercom2NCardholderFieldsCache> logger;
        readonly IIntercom2NCardholderFields intercom2nCardholderFields;
        readonly ICardholderFields cardholderFields;
        /// <summary>
        /// Becomes true after the first successful settings read, so later preloads keep the
        /// in-memory object and any edits on it.
        /// </summary>
        bool configReaded = false;
        /// <summary>
        /// Starts as a new, empty instance so GetDataContext in the view has an object to return
        /// before the server read.
        /// </summary>
        public GalleLin.ClientCommon.WebServiceModels.ExternalSystems.Intercom2N_CardholderFields CardholderFieldsSettings { get; private set; }
        public Intercom2NCardholderFieldsCache(GlobalData globalData, 
            ILoggerAdapter<Intercom2NCardholderFieldsCache> logger, IIntercom2NCardholderFields intercom2nCardholderFields, ICardholderFields cardholderFields) : base(globalData)
        {
            this.logger = logger;
            this.intercom2nCardholderFields = intercom2nCardholderFields;
            this.cardholderFields = cardholderFields;
            this.CardholderFieldsSettings = new GalleLin.ClientCommon.WebServiceModels.ExternalSystems.Intercom2N_CardholderFields();
        }

        public async Task PreLoadCache(ITreeForm form)
        {
            // Only runs when the form is showing Intercom2NCardholderFields, because the results
            // are bound to that control.
            if (!(form.ContentHolder.Content is Intercom2NCardholderFields control)) return;
            try
            {
                if (!configReaded)
                {
                    GalleLin.ClientCommon.WebServiceModels.ExternalSystems.Intercom2N_CardholderFields tempmem = await this.intercom2nCardholderFields.Get();
                    this.CardholderFieldsSettings = tempmem;
                    // Ends the edit on the freshly loaded object, so it starts in a settled state.
                    CardholderFieldsSettings.EndEdit();
                    configReaded = true;
                }
                // The custom-field service is resolved from the application's service provider
                // here rather than injected through the constructor.
                ServiceProvider serviceProvider = ((App)System.Windows.Application.Current).serviceProvider;
                ICardholderCustomFields fields = serviceProvider.GetRequiredService<ICardholderCustomFields>();
                
                // Both lists are requested together and must both finish before filtering begins.
                await Task.WhenAll(new[]
                {
                    this.GetServerData<GalleLin.ClientCommon.WebServiceModels.CardholderField>(form, this.globalData, () =>
                    {
                        return cardholderFields.GetList(form.ContentHolder, form);
                    }),
                    this.GetServerData<GalleLin.ClientCommon.WebServiceModels.Cardholders.CardholderCustomField>(form, this.globalData, () => {
                        return fields.GetList(form.ContentHolder, form);
                    })
                });
                var cardholderFieldList = this.globalData.Cache.Get<GalleLin.ClientCommon.WebServiceModels.CardholderField>();
                var FilteredFieldList = new List<Tuple<string, string>>();
                // A missing cache entry is treated as an empty list, so the sources are still
                // bound, just empty.
                if (cardholderFieldList == null)
                {
                    cardholderFieldList = new ObservableCollection<GalleLin.ClientCommon.WebServiceModels.CardholderField>();
                }
                foreach (var item in cardholderFieldList)
                {
                    // Keeps only string fields that are not on screen 2, have an ID below 46, and
                    // are not PIN, CardID, Photo or LicensePlateNo. Example: a String field with
                    // ID 10 on screen 1 is kept, but one with ID 50 is dropped.
                    if (item.FieldType == global::GalleLin.Common.CardholderFieldType.String
                        && item.ScreenNumber != 2
                        && item.ID < 46
                        && item.ID != (int)global::GalleLin.Common.CardholderField.PIN
                        && item.ID != (int)global::GalleLin.Common.CardholderField.CardID
                        && item.ID != (int)global::GalleLin.Common.CardholderField.Photo
                        && item.ID != (int)global::GalleLin.Common.CardholderField.LicensePlateNo
                        )
                    {
                        // Each entry pairs the CardholderField enum name for the ID with the
                        // field's display name.
                        FilteredFieldList.Add(new Tuple<string, string>(global::GalleLin.Common.Converter.ToEnum<global::GalleLin.Common.CardholderField>(item.ID).ToString(), item.Name));
                    }
                }
                control.PinFieldsSource.Source = FilteredFieldList;
                control.EmailFieldsSource.Source = FilteredFieldList;
                control.PhoneFieldsSource.Source = FilteredFieldList;
                control.LicensePlateNoSource.Source = FilteredFieldList;
                // Removes every entry after the first, so repeated preloads replace the
                // custom-field container instead of adding another one each time.
                while(control.FollowMeCompositeCollection.Count > 1)
                {
                    control.FollowMeCompositeCollection.RemoveAt(control.FollowMeCompositeCollection.Count - 1);
                }
                // The custom fields are sorted by name at the moment of binding, and a null cache
                // entry becomes an empty list.
                control.FollowMeCompositeCollection.Add(new System.Windows.Data.CollectionContainer() { Collection = (globalData.Cache.Get<GalleLin.ClientCommon.WebServiceModels.Cardholders.CardholderCustomField>() ?? new ObservableCollection<GalleLin.ClientCommon.WebServiceModels.Cardholders.CardholderCustomField>()).OrderBy(x => x.Name) });
            }
            catch (System.Exception e1)
            {
                // Errors are reported, not rethrown, so a failed load leaves the view with
                // whatever was bound before the exception.
                e1.RequestErrorParce(form.ContentHolder);
            }
        }
        enum LongTask
        {
            Save
        }
        public async Task<bool> Save(ITreeForm form, ClientCommon.WebServiceModels.Interfaces.IBaseClass data)
        {
            // Only an Intercom2N_CardholderFields object can be saved; anything else returns false
            // at once.
            if (!(data is GalleLin.ClientCommon.WebServiceModels.ExternalSystems.Intercom2N_CardholderFields settings)) return false;
            form.LongTask.Start(LongTask.Save);
            try
            {
                await this.intercom2nCardholderFields.Update(settings);
            }
            catch (System.Exception e1)
            {
                form.LongTask.Finish(LongTask.Save);
                e1.RequestErrorParce(form.ContentHolder);
                return false;
            }
            form.RefreshItemSorting();
            // Ends the current edit and begins another, as Intercom2NCache.Save does, so the
            // settings stay in edit mode after a successful update.
            settings.EndEdit();
            settings.BeginEdit();
            form.LongTask.Finish(LongTask.Save);
            return true;
        }
    }
}
