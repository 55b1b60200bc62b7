/*
 * Backs the cardholder template screens and the cardholder search screens of a tree form. It binds
 * cached template lists to sorted collection views and validates, saves and deletes templates
 * through the cardholder template client. It also runs template-based and free-text cardholder
 * searches, and loads and saves the custom search settings. State is shared through
 * globalData.Cache, inherited from CacheBase. Server results go into that cache, and the views
 * read from it. Each server call is wrapped by form.LongTask.Start and a matching Finish on the
 * success path and in the catch block.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Data;
using Microsoft.Extensions.DependencyInjection;
using GalleLin.ClientCommon;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.ClientCommon.WebServiceModels.SystemAdministration;
using GalleLin.Common;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Interfaces.ServerClient.Cardholders;
using GalleLin.Ultra.Interfaces.ServerClient.Settings;
using GalleLin.Ultra.Models;
using GalleLin.Ultra.UI.Cardholders;
using DevExpress.Xpf.Core;
using System.Windows.Controls;
using System.ComponentModel;
using GalleLin.ClientCommon.WebServiceModels.Cardholders;
using GalleLin.Ultra.Helpers;

namespace GalleLin.Ultra.UI.Cardholders
{
    /// <summary>
    /// Cache and command handler for cardholder templates; the tree form passes itself into each
    /// method so dialogs, progress and error reporting attach to its ContentHolder.
    /// </summary>
    public class CardholderTemplateCache : CacheBase
    {
        /// <summary>
        /// Injected helpers and server clients used by the save, search and settings methods;
        /// PreloadCache and CustomCardholdersSearch_PreloadCache resolve their own business-layer
        /// clients from the service provider instead.
        /// </summary>
        readonly CardholderFieldsHelper cardholderHelpers;
        readonly ICardholderTemplates cardholderTemplates;
        readonly ICustomerSettings customerSettings;
        readonly ICardholderFields cardholderFields;
        readonly ICardholders cardholders;

        public CardholderTemplateCache(GlobalData globalData, CardholderFieldsHelper cardholderHelpers, ICardholderTemplates cardholderTemplates, ICustomerSettings customerSettings, ICardholderFields cardholderFields, ICardholders cardholders) : base(globalData)
        {
            this.cardholderHelpers = cardholderHelpers;
            this.cardholderTemplates = cardholderTemplates;
            this.customerSettings = customerSettings;
            this.cardholderFields = cardholderFields;
            this.cardholders = cardholders;
        }

        /// <summary>
        /// Binds the template list only when LoadCardholderCollections returns true, and does its
        /// work synchronously, so it returns an already completed task.
        /// </summary>
        internal Task GetItems(ITreeForm form)
        {
            if (cardholderHelpers.LoadCardholderCollections(form.ContentHolder))
            {
                // The completely-set flag stays false while the source and custom sort are being
                // replaced, and is set back to true only after both are applied.
                form.ItemsSortedSourceSorceCompletelySet = false;
                form.ItemsSortedSource.Source = globalData.Cache.Get<CardholderTemplate>();
                ((ListCollectionView)form.ItemsSortedSource.View).CustomSort = new ByNameSorter();
                form.ItemsSortedSourceSorceCompletelySet = true;
            }

            return Task.CompletedTask;
        }

        /// <summary>
        /// Returns false without calling the server when validation fails, the server call throws,
        /// or the cache holds a same-named template; returns true after a successful add or update.
        /// </summary>
        internal async Task<bool> Save(ITreeForm form, ClientCommon.WebServiceModels.Interfaces.IBaseClass data)
        {
            var cmd = (CardholderTemplate)data;
            string validationMessage = string.Empty;

            // The name check ignores case and skips the template's own ID. For example, with
            // "Lobby" cached under ID 5, saving a new template named "lobby" is rejected, but
            // re-saving ID 5 as "Lobby" passes. If the cache list is null, the ?? false skips the
            // check.
            if (globalData.Cache.Get<CardholderTemplate>()?.Any(x => x.Name.ToLower() == cmd.Name.ToLower() && x.ID != cmd.ID) ?? false)
            {
                validationMessage = $"Cardholder Template with name '{cmd.Name}' already exists";
            }

            if (!string.IsNullOrEmpty(validationMessage))
            {
                ThemedMessageBox.Show("Cardholder Template validation", validationMessage, MessageBoxButton.OK, MessageBoxResult.OK,
                                           new ThemedMessageBoxParameters(MessageBoxImage.Error)
                                           {
                                               Owner = Window.GetWindow(form.ContentHolder),
                                               ShowActivated = true,
                                               AllowTextSelection = true,
                                               WindowStartupLocation = WindowStartupLocation.CenterOwner
                                           });
                return false;
            }

            form.LongTask.Start(LongTaskType.SaveCardholderTemplate);
            // int.MaxValue marks a template that has not been saved yet; the server's Add returns
            // the real ID, which replaces it.
            if (cmd.ID == int.MaxValue)
            {
                try
                {
                    cmd.ID = await cardholderTemplates.Add(cmd);
                    cmd.IsFullObject = true;
                }
                catch (Exception ex)
                {
                    form.LongTask.Finish(LongTaskType.SaveCardholderTemplate);
                    HttpExceptionParcer.RequestErrorParce(form.ContentHolder, ex);
                    return false;
                }

                // The new template enters the cache only after the server accepted it, so a failed
                // add leaves the cached list unchanged.
                globalData.Cache.Get<CardholderTemplate>().Add(cmd);
            }
            else
            {
                try
                {
                    await cardholderTemplates.Update(cmd);
                }
                catch (Exception ex)
                {
                    form.LongTask.Finish(LongTaskType.SaveCardholderTemplate);
                    HttpExceptionParcer.RequestErrorParce(form.ContentHolder, ex);
                    return false;
                }

                // An updated template is already in the cached list, so only the view's name sort
                // is refreshed, in case the name changed.
                form.RefreshItemSorting();
            }

            // Ending and immediately restarting the edit commits the saved values as the new
            // baseline, so later changes are tracked from the saved state.
            cmd.EndEdit();
            cmd.BeginEdit();
            form.LongTask.Finish(LongTaskType.SaveCardholderTemplate);

            return true;
        }

        /// <summary>
        /// Any answer other than Yes cancels the delete and returns false before the server is
        /// contacted.
        /// </summary>
        internal async Task<bool> Delete(ITreeForm form, ClientCommon.WebServiceModels.Interfaces.IBaseClass data)
        {
            if (ThemedMessageBox.Show("Cardholder Template deleting...", "Do you really want to delete current cardholder template?", MessageBoxButton.YesNo, MessageBoxResult.Yes,
                                      new ThemedMessageBoxParameters(MessageBoxImage.Question)
                                      {
                                          Owner = Window.GetWindow(form.ContentHolder),
                                          ShowActivated = true,
                                          AllowTextSelection = true,
                                          WindowStartupLocation = WindowStartupLocation.CenterOwner
                                      }) != MessageBoxResult.Yes)
                return false;

            form.LongTask.Start(LongTaskType.DeleteCardholderTemplate);
            try
            {
                await cardholderTemplates.Delete(data.ID);

                // The template is removed from the cache only after the server delete succeeded;
                // on an exception the cache keeps it.
                globalData.Cache.Get<CardholderTemplate>().Remove(((CardholderTemplate)data));
                form.LongTask.Finish(LongTaskType.DeleteCardholderTemplate);
            }
            catch (Exception ex)
            {

                form.LongTask.Finish(LongTaskType.DeleteCardholderTemplate);
                HttpExceptionParcer.RequestErrorParce(form.ContentHolder, ex);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Fetches six lists concurrently (templates, tenants, card formats, access levels,
        /// drop-down entities and custom fields) and waits for all of them. Only after that does it
        /// bind templates, and only when the form shows a CardholdersSearch.
        /// </summary>
        internal async Task PreloadCache(ITreeForm form)
        {
            var serviceProvider = App.Current.serviceProvider;

            // This local variable shadows the injected cardholderTemplates field and is a
            // business-layer client resolved from the application's service provider.
            var cardholderTemplates = serviceProvider.GetRequiredService<Business.Interfaces.Cardholders.ICardholderTemplates>();
            var tenants             = serviceProvider.GetRequiredService<Business.Interfaces.HardwareConfiguration.ITenants>();
            var cardFormats         = serviceProvider.GetRequiredService<Business.Interfaces.HardwareConfiguration.ICardFormats>();
            var accessLevels        = serviceProvider.GetRequiredService<Business.Interfaces.SystemAdministration.IAccessLevels>();
            var dropDownFields      = serviceProvider.GetRequiredService<Business.Interfaces.Cardholders.IDropDownFields>();
            var customFields        = serviceProvider.GetRequiredService<Business.Interfaces.Cardholders.ICardholderCustomFields>();

            await Task.WhenAll(new List<Task>()
            {
                this.GetServerData<CardholderTemplate>(form, globalData, () => cardholderTemplates.GetList(form.ContentHolder, form)),
                this.GetServerData<Tenant>(form, globalData, () =>             tenants.Get(form.ContentHolder, form)),
                this.GetServerData<CardFormat>(form, globalData, () =>         cardFormats.Get(form.ContentHolder, form)),
                this.GetServerData<AccessLevel>(form, globalData, () =>        accessLevels.GetList(form.ContentHolder, form)),
                this.GetServerData<CardholderDropDownEntity>(form, globalData, () => dropDownFields.GetList(form.ContentHolder, form)),
                this.GetServerData<CardholderCustomField>(form, globalData, () =>   customFields.GetList(form.ContentHolder, form))
            });

            if (((ContentControl)form.ContentHolder).Content is CardholdersSearch control)
            {
                LoadCardholderTemplates(control);
                // Marks the search control as using template-based search rather than free-text
                // search.
                control.IsCustomSearchType = false;
            }
        }

        /// <summary>
        /// Runs a template-based search limited to maxRowsCount rows. When the call fails, the
        /// error is reported and an empty collection is returned instead of null.
        /// </summary>
        internal async Task<ObservableCollection<Cardholder>> Search(ClientCommon.WebServiceModels.Cardholders.CardholderTemplate template,
                                                                     ITreeForm form, int maxRowsCount)
        {
            ObservableCollection<Cardholder> result = null;
            form.LongTask.Start(LongTaskType.SearchCardholders);
            try
            {
                var res = await cardholderTemplates.Search(template, maxRowsCount);
                // Ending the edit on each result makes the loaded values the baseline for change
                // tracking before they are shown.
                foreach (var r in res)
                    r.EndEdit();
                result = new ObservableCollection<Cardholder>(res);
            }
            catch (Exception ex)
            {
                form.LongTask.Finish(LongTaskType.SearchCardholders);
                HttpExceptionParcer.RequestErrorParce(form.ContentHolder, ex);
            }

            form.LongTask.Finish(LongTaskType.SearchCardholders);
            return result ?? [];
        }

        /// <summary>
        /// Sends the custom search settings to the server and then restarts editing on success, so
        /// the saved values become the unchanged state.
        /// </summary>
        internal async Task<bool> CustomCardholderSearchSettings_Save(ITreeForm form, ClientCommon.WebServiceModels.Interfaces.IBaseClass data)
        {
            form.LongTask.Start(LongTaskType.SaveCustomSearchSettings);

            try
            {
                var newData = (BaseHardwareClass)data;
                // The ID is overwritten with a fixed value before sending, whatever ID the
                // caller's object had.
                newData.ID = 106;
                await cardholders.CustomSearchSettingsSave(newData);
                data.EndEdit();
                data.BeginEdit(); 
            }
            catch (Exception ex)
            {
                form.LongTask.Finish(LongTaskType.SaveCustomSearchSettings);
                HttpExceptionParcer.RequestErrorParce(form.ContentHolder, ex);
                return false;
            }

            form.LongTask.Finish(LongTaskType.SaveCustomSearchSettings);

            return true;
        }

        /// <summary>
        /// Does nothing unless the form currently shows a CustomSearchSettings control. It then
        /// loads the saved search-cardholders option, fills the view model, and binds the filtered,
        /// name-sorted field list.
        /// </summary>
        internal async Task SearchSettingsPreLoadCache(ITreeForm form)
        {
            if (((ContentControl)form.ContentHolder).Content is not CustomSearchSettings control)
                return;

            form.LongTask.Start(LongTaskType.LoadCustomerSettings);
            try
            {
                var data = await customerSettings.CustomerOption_Get(CustomerOption.SearchCardholders);

                // A missing option is replaced by an empty BaseHardwareClass, so the screen still
                // opens with a blank description.
                if (data == null)
                    data = new BaseHardwareClass();

                data.ID = 1;
                data.EndEdit();
                data.BeginEdit();

                // Only the ID and Description are copied into the view model, and HasChanges
                // starts false so a fresh load does not count as an unsaved edit.
                control.SearchSettings = new ViewModels.Cardholders.CustomSearchSettings
                {
                    ID = data.ID,
                    Description = data.Description,
                    HasChanges = false,
                };
            }
            catch (Exception ex)
            {
                form.LongTask.Finish(LongTaskType.LoadCustomerSettings);
                HttpExceptionParcer.RequestErrorParce(form.ContentHolder, ex);
                // On a load failure the method returns before the field list is bound.
                return;
            }

            form.LongTask.Finish(LongTaskType.LoadCustomerSettings);

            // Cardholder fields are fetched from the server only when the cache has no list for
            // them; otherwise AddToCache is called with the form alone.
            if (globalData.Cache.Get<ClientCommon.WebServiceModels.CardholderField>() == null)
            {
                var res = new ObservableCollection<ClientCommon.WebServiceModels.CardholderField>(await cardholderFields.GetList());
                if (res == null)
                    return;

                globalData.Cache.AddToCache<ClientCommon.WebServiceModels.CardholderField>(form, res);

            }
            else
            {
                globalData.Cache.AddToCache<ClientCommon.WebServiceModels.CardholderField>(form);
            }

            control.FieldsSource.Source = globalData.Cache.Get<ClientCommon.WebServiceModels.CardholderField>();
            var source = (ListCollectionView)control.FieldsSource.View;

            // The filter limits the list to searchable fields (see FieldsFilter), and ByNameSorter
            // orders them by name.
            source.Filter = FieldsFilter;
            source.CustomSort = new ByNameSorter();
        }

        /// <summary>
        /// Accepts only CardholderField items that are of String type, whose ScreenNumber is not 2,
        /// and whose ID, converted to the common CardholderField enum, is not a duplicate field.
        /// Any other object is rejected.
        /// </summary>
        bool FieldsFilter(object obj)
        {
            var field = obj as ClientCommon.WebServiceModels.CardholderField;
            if (field == null)
                return false;

            var enumId = field.ID.ToEnum<GalleLin.Common.CardholderField>();

            return field.ScreenNumber != 2 && field.FieldType == CardholderFieldType.String && !enumId.IsDuplicateField();
        }

        /// <summary>
        /// Free-text search: the Name of the given object is sent as the search string. As in
        /// Search, the results get EndEdit, and a failure yields an empty collection.
        /// </summary>
        internal async Task<ObservableCollection<Cardholder>> CustomSearch(BaseHardwareClass template, ITreeForm form, int maxRowsCount)
        {
            ObservableCollection<Cardholder> result = null;
            form.LongTask.Start(LongTaskType.SearchCardholders);
            try
            {
                var res = await cardholderTemplates.CustomSearch(new ClientCommon.WebServiceModels.Cardholders.CustomSearch() {SearchString = template.Name}, maxRowsCount);
                foreach (var r in res)
                    r.EndEdit();
                result = new ObservableCollection<Cardholder>(res);
            }
            catch (Exception ex)
            {
                form.LongTask.Finish(LongTaskType.SearchCardholders);
                HttpExceptionParcer.RequestErrorParce(form.ContentHolder, ex);
            }

            form.LongTask.Finish(LongTaskType.SearchCardholders);
            return result ?? [];
        }

        /// <summary>
        /// Sets up the search screen for free-text search. It fetches only the template list, and
        /// does nothing unless the form shows a CardholdersSearch.
        /// </summary>
        internal async Task CustomCardholdersSearch_PreloadCache(ITreeForm form)
        {
            if (((ContentControl)form.ContentHolder).Content is not CardholdersSearch control)
                return;

            var serviceProvider = App.Current.serviceProvider;
            var cardholderTemplates = serviceProvider.GetRequiredService<Business.Interfaces.Cardholders.ICardholderTemplates>();

            await this.GetServerData<CardholderTemplate>(form, globalData, () => cardholderTemplates.GetList(form.ContentHolder, form));

            LoadCardholderTemplates(control);
            control.IsCustomSearchType = true;

            // New and Delete buttons are collapsed while this search screen is shown.
            form.DeleteButtonControl.Visibility  = Visibility.Collapsed;
            form.NewButtonControl.Visibility     = Visibility.Collapsed;
        }

        /// <summary>
        /// Binds the cached templates to the search control's template view and closes an open
        /// result list so the control returns to the search input.
        /// </summary>
        void LoadCardholderTemplates(CardholdersSearch control)
        {
            control.CardholderTemplateSource.Source = globalData.Cache.Get<CardholderTemplate>();
            ListCollectionView source = (ListCollectionView)control.CardholderTemplateSource.View;
            if (source != null)
            {
                // Templates with ID 0 are kept out of the selectable list.
                source.Filter = o =>
                {
                    var item = o as CardholderTemplate;
                    return item != null && item.ID != 0;
                };

                source.SortDescriptions.Add(new SortDescription("Name", System.ComponentModel.ListSortDirection.Ascending));

                // The template view is appended to the batch update composite only while that
                // collection holds exactly one entry, so a second call does not append it again.
                if (control.BacthCardholderUpdateTemplateSource.Count == 1)
                    control.BacthCardholderUpdateTemplateSource.Add(new CollectionContainer { Collection = source });
            }

            // When search results are visible, calling the back handler switches the control back
            // from the results to the search form after the templates are reloaded.
            if (control.SearchResult.Visibility == Visibility.Visible)
                control.BackButton_Click(control, new RoutedEventArgs());
        }

        /// <summary>
        /// Identifiers for the long-running operations reported through form.LongTask; each Start
        /// in this class passes the same value to its matching Finish.
        /// </summary>
        enum LongTaskType { SaveCardholderTemplate, DeleteCardholderTemplate, SearchCardholders, LoadCustomerSettings, LoadCustomSearchSettings, SaveCustomSearchSettings }
    }
}
