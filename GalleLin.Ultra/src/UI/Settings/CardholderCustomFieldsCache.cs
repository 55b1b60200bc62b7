/*
 * Loads, validates, saves and deletes cardholder custom fields against the server, and keeps the
 * shared `globalData.Cache` list of `CardholderCustomField` in step with it. `GetItemsSource`
 * fetches the list and binds that cached list, sorted by name, to the tree form. `Save` and
 * `Delete` call the injected server client, change the same cache only after the server call
 * succeeds, and then make every open cardholder view reload its user fields. `CheckEnableDelete`
 * returns true only when the user confirms and the server reports no usage. Each server call runs
 * between `form.LongTask.Start` and `Finish` with a matching `LongTaskType`, and the error paths
 * call `Finish` before returning.
 */
using DevExpress.Xpf.Core;
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using GalleLin.Ultra.Business.Interfaces.Cardholders;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Models;
using CardholderCustomField = GalleLin.ClientCommon.WebServiceModels.Cardholders.CardholderCustomField;
using ICardholderCustomFields = GalleLin.Ultra.Interfaces.ServerClient.Cardholders.ICardholderCustomFields;

namespace GalleLin.Ultra.UI.Settings
{
    /// <summary>
    /// Биндинги для обработки кастомных полей в карточке держателя.
    /// </summary>
    public class CardholderCustomFieldsCache : CacheBase
    {
        /// <summary>
        /// Keys passed to `form.LongTask`, so that each operation's `Start` is paired with its
        /// `Finish`.
        /// </summary>
        enum LongTaskType
        {
            SaveCustomField, DeleteCardholderCustomField, DeleteCustomField
        }

        /// <summary>
        /// Server client used for `Add`, `Update`, `Delete` and `CheckForDelete`. It is a different
        /// interface from the Business `ICardholderCustomFields` that `GetItemsSource` resolves.
        /// </summary>
        private readonly ICardholderCustomFields customFields;

        public CardholderCustomFieldsCache(GlobalData globalData, ICardholderCustomFields customFields) : base(globalData) 
        {
            this.customFields = customFields;
        }

        public async Task GetItemsSource(ITreeForm form)
        {
            // The list loader is resolved from the application's service provider at call time
            // rather than injected. `GetService` returns null when the interface isn't registered.
            var serviceProvider = ((App)Application.Current).serviceProvider;
            var fields = serviceProvider.GetService<GalleLin.Ultra.Business.Interfaces.Cardholders.ICardholderCustomFields>();

            // The delegate loads the list with `GetList`, passing the form's content holder and
            // the form itself.
            await DataReceiverHelper.GetServerData<CardholderCustomField>(this, form, globalData, async () => await fields.GetList(form.ContentHolder, form));

            // The flag is cleared while the source and its sort are replaced, and set again once
            // both are in place.
            form.ItemsSortedSourceSorceCompletelySet = false;
            // Binds the shared cache list itself. The next line sorts it with `ByNameSorter`,
            // which requires the view to be a `ListCollectionView`, or the cast throws.
            form.ItemsSortedSource.Source = globalData.Cache.Get<CardholderCustomField>();
            ((System.Windows.Data.ListCollectionView)form.ItemsSortedSource.View).CustomSort = new GalleLin.ClientCommon.ByNameSorter();
            form.ItemsSortedSourceSorceCompletelySet = true;
        }

        /// <summary>
        /// Сохранение кастомного поля в карточке держателя.
        /// </summary>
        public async Task<bool> Save(ITreeForm form, GalleLin.ClientCommon.WebServiceModels.Interfaces.IBaseClass data)
        {
            var field = (CardholderCustomField)data;
            var errorString = string.Empty;

            var customFieldsCache = globalData.Cache.Get<CardholderCustomField>();
            // The name comparison ignores case and skips the field's own ID. Example: if ID 3 is
            // "Badge", saving ID 7 as "badge" fails, while saving ID 3 as "BADGE" passes.
            if (customFieldsCache.Any(x => x.Name.ToLower() == field.Name.ToLower() && x.ID != field.ID))
                errorString = $"Custom field name '{field.Name}' already exists";

            if (!string.IsNullOrEmpty(errorString))
            {
                // The error box is owned by the window that holds the form and is centred on it.
                // Nothing is sent to the server.
                var parameters = new ThemedMessageBoxParameters(MessageBoxImage.Error, false)
                {
                    Owner = Window.GetWindow(form.ContentHolder),
                    ShowActivated = true,
                    AllowTextSelection = true,
                    WindowStartupLocation = WindowStartupLocation.CenterOwner,
                };
                ThemedMessageBox.Show("Custom field validation", errorString, MessageBoxButton.OK, MessageBoxResult.OK, parameters);

                return false;
            }

            // The busy task starts only after validation has passed, so the validation return
            // above needs no `Finish`.
            form.LongTask.Start(LongTaskType.SaveCustomField);

            // An ID of `int.MaxValue` marks an unsaved field. The ID returned by the server
            // replaces it.
            if (field.ID == int.MaxValue) // add
            {
                try
                {
                    field.ID = await customFields.Add(field);
                    field.IsFullObject = true;
                }
                catch (Exception ex)
                {
                    form.LongTask.Finish(LongTaskType.SaveCustomField);
                    HttpExceptionParcer.RequestErrorParce(form.ContentHolder, ex);
                    return false;
                }

                // The field is added to the cache only after the server accepted it, so a failed
                // add leaves the cache unchanged.
                customFieldsCache.Add(field);
            }
            else // update
            {
                try
                {
                    await customFields.Update(field);
                }
                catch (Exception ex)
                {
                    form.LongTask.Finish(LongTaskType.SaveCustomField);
                    HttpExceptionParcer.RequestErrorParce(form.ContentHolder, ex);
                    return false;
                }

                // An updated field is already in the cache. Only the sort is refreshed, since its
                // name may have changed.
                form.RefreshItemSorting();
            }

            // Closes the current edit and opens a new one on the saved values.
            field.EndEdit();
            field.BeginEdit();

            form.LongTask.Finish(LongTaskType.SaveCustomField);

            // Walks the application's windows by index from last to first. Standalone cardholder
            // windows and tree forms that host a cardholder view both reload their user fields, so
            // they show the saved field.
            for (int i = Application.Current.Windows.Count - 1; i >= 0; i--)
            {
                var window = Application.Current.Windows[i];
                if (window is GalleLin.Ultra.UI.Cardholders.ICardholderWindow holderWindow)
                {
                    holderWindow.ReloadUserFields();
                }
                else if (window is ITreeForm { ContentHolder.Content: GalleLin.Ultra.UI.Cardholders.ICardholderWindow holderForm })
                {
                    holderForm.ReloadUserFields();
                }
            }

            return true;
        }

        /// <summary>
        /// Удаление кастомного поля в карточке держателя.
        /// </summary>
        public async Task<bool> Delete(ITreeForm form, GalleLin.ClientCommon.WebServiceModels.Interfaces.IBaseClass data)
        {
            var field = (CardholderCustomField)data;

            form.LongTask.Start(LongTaskType.DeleteCardholderCustomField);

            try
            {
                // Deletes on the server first. The cache entry is removed only if this call
                // succeeds.
                await customFields.Delete(data.ID);

                var customFieldsCache = globalData.Cache.Get<CardholderCustomField>();
                // Removes the same object that was passed in, so the grid bound to this cache
                // loses the row.
                customFieldsCache.Remove(field);

                form.LongTask.Finish(LongTaskType.DeleteCardholderCustomField);
            }
            catch (Exception ex)
            {
                form.LongTask.Finish(LongTaskType.DeleteCardholderCustomField);
                HttpExceptionParcer.RequestErrorParce(form.ContentHolder, ex);
                return false;
            }

            // Same reload of open cardholder views as after `Save`.
            for (int i = Application.Current.Windows.Count - 1; i >= 0; i--)
            {
                var window = Application.Current.Windows[i];
                if (window is GalleLin.Ultra.UI.Cardholders.ICardholderWindow holderWindow)
                {
                    holderWindow.ReloadUserFields();
                }
                else if (window is ITreeForm { ContentHolder.Content: GalleLin.Ultra.UI.Cardholders.ICardholderWindow holderForm })
                {
                    holderForm.ReloadUserFields();
                }
            }

            return true;
        }

        /// <summary>
        /// Проверяем, используется ли текущее поля.
        /// </summary>
        public async Task<bool> CheckEnableDelete(ITreeForm form, GalleLin.ClientCommon.WebServiceModels.Interfaces.IBaseClass cls)
        {
            var parameters = new ThemedMessageBoxParameters(MessageBoxImage.Question, false)
            {
                Owner = Window.GetWindow(form.ContentHolder),
                ShowActivated = true,
                AllowTextSelection = true,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
            };

            // Defaults to Yes. Any other answer returns false without calling the server.
            var message = ThemedMessageBox.Show("Custom field deleting...", "Do you really want to delete current custom field?", MessageBoxButton.YesNo, MessageBoxResult.Yes, parameters);

            if (message != MessageBoxResult.Yes)
                return false;

            form.LongTask.Start(LongTaskType.DeleteCustomField);

            try
            {
                // A non-blank result is the server's description of what still uses the field.
                // Null, empty or whitespace means it is unused.
                var result = await customFields.CheckForDelete(cls.ID);

                if (!string.IsNullOrWhiteSpace(result))
                {
                    form.LongTask.Finish(LongTaskType.DeleteCustomField);
                    var errorParameters = new ThemedMessageBoxParameters(MessageBoxImage.Error, false)
                    {
                        Owner = Window.GetWindow(form.ContentHolder),
                        ShowActivated = true,
                        AllowTextSelection = true,
                        WindowStartupLocation = WindowStartupLocation.CenterOwner,
                    };
                    // Shows the usage text under a header line and refuses the delete.
                    ThemedMessageBox.Show("Custom field deleting...", "Current custom field used by:"+Environment.NewLine+ result, MessageBoxButton.OK, MessageBoxResult.OK, errorParameters);
                    return false;
                }
                form.LongTask.Finish(LongTaskType.DeleteCustomField);
                return true;
            }
            catch (Exception ex)
            {
                form.LongTask.Finish(LongTaskType.DeleteCustomField);
                HttpExceptionParcer.RequestErrorParce(form.ContentHolder, ex);
                return false;
            }
        }
    }
}
