/*
 * Loads and saves the cardholder auto-import configuration shown in a tree form's
 * AutoImportConfigure control. Get first fills the tenant cache. It then takes the configuration
 * from the global cache, or fetches it from the server and caches it. Last, it builds the list of
 * fields the user can map: standard fields without duplicates, custom fields, card fields repeated
 * for three cards, and two image fields. Save numbers the field maps by position and sends the
 * configuration to the server. Both methods report progress through the form's long-task
 * indicator.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Controls;
using System.Windows.Data;
using GalleLin.Ultra.Business.Interfaces.Cardholders;
using GalleLin.Ultra.Business.Interfaces.HardwareConfiguration;
using GalleLin.ClientCommon;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.ClientCommon.WebServiceModels.Cardholders;
using GalleLin.ClientCommon.WebServiceModels.DbOperatrion;
using GalleLin.ClientCommon.WebServiceModels.Interfaces;
using GalleLin.Common;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Interfaces.ServerClient.DatabaseOperatrion;
using GalleLin.Ultra.Models;
using System.Collections.ObjectModel;
using Microsoft.Extensions.DependencyInjection;
using CardholderField = GalleLin.ClientCommon.WebServiceModels.CardholderField;

namespace GalleLin.Ultra.UI.DatabaseOperatrion
{
    public class CardholdersAutoImportConfig : CacheBase
    {
        /// <summary>
        /// Server client for the configuration, used by both Get and Update.
        /// </summary>
        private readonly IAutoImportConfig autoImportConfig;
        /// <summary>
        /// Resolves the field, custom-field and tenant loaders on each Get call instead of at
        /// construction.
        /// </summary>
        private readonly IServiceProvider serviceProvider;

        public CardholdersAutoImportConfig(GlobalData globalData, IAutoImportConfig autoImportConfig, IServiceProvider serviceProvider) : base(globalData)
        {
            this.autoImportConfig = autoImportConfig;
            this.serviceProvider = serviceProvider;
        }

        public async Task Get(ITreeForm form)
        {
            // ContentHolder must be a ContentControl, since this cast is outside the try. Any
            // other content returns before the long task is started.
            if(((ContentControl)form.ContentHolder).Content is not AutoImportConfigure control)
            {
                return;
            }
            form.LongTask.Start(LongTaskType.LoadCardholderAutoImportConfigure);
            try
            {
                var fieldsLoader = serviceProvider.GetRequiredService<ICardholderFields>();
                var customFieldsLoader = serviceProvider.GetRequiredService<ICardholderCustomFields>();
                var tenantsLoader = serviceProvider.GetRequiredService<ITenants>();

                // Tenants must reach the cache here, because the tenant view near the end binds to
                // that cache.
                await this.GetServerData<Tenant>(form, globalData, () => tenantsLoader.Get(form.ContentHolder, form));

                var config = globalData.Cache.Get<AutoImportConfig>();
                AutoImportConfig? returnedConfig = null;
                // The cached copy is used only when the cache holds exactly one configuration.
                // Otherwise the server copy is marked full, committed with EndEdit and cached as a
                // one-item collection, so the next call reuses it.
                if (config != null && config.Count == 1)
                {
                    returnedConfig = config[0];
                }
                else
                {
                    returnedConfig = await autoImportConfig.Get();
                    returnedConfig.IsFullObject = true;
                    returnedConfig.EndEdit();
                    globalData.Cache.AddToCache<AutoImportConfig>(form, new ObservableCollection<AutoImportConfig> { returnedConfig });
                }

                var fields = await fieldsLoader.GetList(form.ContentHolder, form);
                // ToArray takes a snapshot first, so removing items does not change the collection
                // being enumerated.
                foreach (var field in fields.Where(x => AttributeHelper.IsDuplicateField(Converter.ToEnum<GalleLin.Common.CardholderField>(x.ID))).ToArray())
                {
                    fields.Remove(field);
                }
                var customFields = await customFieldsLoader.GetList(form.ContentHolder, form);
                var list = new List<CardholderFieldMap>();
                foreach (var field in customFields)
                {
                    // ORing with 768 sets bits 8 and 9, so custom ID 5 becomes 773. Every custom
                    // ID is then at least 768 and falls outside the per-card ID ranges below.
                    fields.Add(new CardholderField
                    {
                        ID = field.ID | 768,
                        Name = field.Name,
                        TenantID = 0,
                        HardwareType = HardwareType.None,
                        FieldType = CardholderFieldType.CustomField
                    });
                }
                // Fields not on screen 2 appear once, sorted by name. Every map here is typed
                // CustomField, whatever the source field's type.
                list.AddRange(fields.Where(f => f.ScreenNumber != 2).OrderBy(x => x.Name).Select(f => new CardholderFieldMap
                {
                    ID = f.ID,
                    Name = f.Name,
                    ScreenNumber = f.ScreenNumber,
                    FieldType = CardholderFieldType.CustomField,
                }));
                // Screen 2 fields are per-card. Each one is listed three times, with the Card
                // number set and "Card n" put before its name.
                for (int card = 1; card <= 3; card++)
                {
                    list.AddRange(fields.Where(f => f.ScreenNumber == 2 && f.ID < 200).OrderBy(x => x.Name).Select(f => new CardholderFieldMap
                    {
                        ID = f.ID,
                        Card = card,
                        Name = "Card " + card.ToString() + " " + f.Name,
                        ScreenNumber = f.ScreenNumber,
                        FieldType = CardholderFieldType.CustomField,
                    }));
                    // IDs 200 to 767 give three entries each, and unlike the loop above they are
                    // not sorted. ID 210 gives 210, 210|256 = 466 for the activation date, and
                    // 210|512 = 722 for the expiration date.
                    foreach (var field in fields.Where(f => f.ScreenNumber == 2 && f.ID >= 200 && f.ID < 768))
                    {
                        list.Add(new CardholderFieldMap { ID = field.ID, Name = "Card " + card.ToString() + " " + field.Name, Card = card, ScreenNumber = field.ScreenNumber, TenantID = 0, FieldType = CardholderFieldType.CustomField });
                        list.Add(new CardholderFieldMap { ID = field.ID | 256, Name = "Card " + card.ToString() + " " + field.Name + " Activation Date", Card = card, ScreenNumber = field.ScreenNumber, TenantID = 0, FieldType = CardholderFieldType.CustomField });
                        list.Add(new CardholderFieldMap { ID = field.ID | 512, Name = "Card " + card.ToString() + " " + field.Name + " Expiration Date", Card = card, ScreenNumber = field.ScreenNumber, TenantID = 0, FieldType = CardholderFieldType.CustomField });
                    }
                }
                // Image and Sign use fixed IDs, have no card, and always come last.
                list.Add(new CardholderFieldMap { ID = 10001, Name = "Image", FieldType = CardholderFieldType.CustomField });
                list.Add(new CardholderFieldMap { ID = 10002, Name = "Sign", FieldType = CardholderFieldType.CustomField });
                // The control's filter is applied through the view, so the source list itself
                // stays complete.
                control.AvailableFieldListSource.Source = new ObservableCollection<CardholderFieldMap>(list);
                ((ListCollectionView)control.AvailableFieldListSource.View).Filter = control.AvailableListFilter;
                control.TenantsSourceView.Source = globalData.Cache.Get<Tenant>();
                ((ListCollectionView)control.TenantsSourceView.View).CustomSort = new ByNameSorter();
            }
            catch (Exception ex)
            {
                // Ends the indicator before the error is reported to the user.
                form.LongTask.Finish(LongTaskType.LoadCardholderAutoImportConfigure);
                HttpExceptionParcer.RequestErrorParce(form.ContentHolder, ex);                
            }
            form.LongTask.Finish(LongTaskType.LoadCardholderAutoImportConfigure);
        }

        /// <summary>
        /// Returns true only when the server update succeeds. Data that is not an AutoImportConfig
        /// returns false without starting the long task.
        /// </summary>
        public async Task<bool> Save(ITreeForm form, IBaseClass data)
        {
            if(data is not AutoImportConfig config)
            {
                return false;
            }
            form.LongTask.Start(LongTaskType.SaveCardholderAutoImportConfigure);
            try
            {
                // Each UserColumnID is set to the map's index, so three maps get 0, 1 and 2, in
                // list order.
                for (int i = 0; i < config.FieldMaps.Count; i++)
                {
                    config.FieldMaps[i].UserColumnID = i;
                }
                await autoImportConfig.Update(config);
            }
            catch (ExecutionException e)
            {
                ExecutionException ex = e;
                if (e.IsVisibleToUser)
                {
                    // Messages shown to the user have doubled backslashes collapsed, so C:\\import
                    // is shown as C:\import.
                    ex = new ExecutionException(e.Message.Replace("\\\\", "\\"), true);
                }
                form.LongTask.Finish(LongTaskType.SaveCardholderAutoImportConfigure);
                HttpExceptionParcer.RequestErrorParce(form.ContentHolder, ex);
                return false;
            }
            catch (Exception ex)
            {
                form.LongTask.Finish(LongTaskType.SaveCardholderAutoImportConfigure);
                HttpExceptionParcer.RequestErrorParce(form.ContentHolder, ex);
                return false;
            }
            // Reached only on success. EndEdit commits the edits and BeginEdit starts a new edit
            // session, so a failed save leaves the edits pending.
            config.EndEdit();
            config.BeginEdit();
            form.LongTask.Finish(LongTaskType.SaveCardholderAutoImportConfigure);
            return true;
        }

        /// <summary>
        /// Names which long task the form shows, for loading or for saving.
        /// </summary>
        enum LongTaskType
        {
            LoadCardholderAutoImportConfigure,
            SaveCardholderAutoImportConfigure
        }
    }
}
