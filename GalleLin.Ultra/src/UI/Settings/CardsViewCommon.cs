/*
 * Holds two WPF value converters and the cache that loads, edits and deletes card view
 * configurations for a settings form. The converters turn a bound collection into a Visibility or
 * an enabled flag, depending on whether it has any items. CardsViewConfigCache fills the editor's
 * tenant and custom field lists in PreLoadCache and loads the configurations into the form's
 * sorted source in GetItemsSource. It sends deletes, adds and updates through the
 * constructor-injected ICardsViewConfig, and changes the shared cache only after the server call
 * succeeds. The model type is written with its full namespace to tell it apart from the editor
 * control named CardsViewConfig.
 */
namespace GalleLin.Ultra.UI.Settings {
    using ClientCommon.WebServiceModels.Cardholders;
    using Models;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Globalization;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using DevExpress.Xpf.Core;
    using Extentions;
    using Microsoft.Extensions.DependencyInjection;
    using UI;
    using GalleLin.Ultra.Business.Interfaces.Cardholders;
    using GalleLin.Ultra.Business.Interfaces.HardwareConfiguration;
    using ClientCommon;
    using ClientCommon.WebServiceModels;
    using ClientCommon.WebServiceModels.Settings;
    using System.Linq;
    using GalleLin.Ultra.Helpers;
    using GalleLin.Ultra.Interfaces;
    using GalleLin.Ultra.Interfaces.ServerClient.Settings;

    /// <summary>
    /// Returns Visible only when the value is a collection view with at least one item. Enumerating
    /// the view yields only the items its filter lets through. Any other value, null included,
    /// gives Hidden, which keeps the element's layout space.
    /// </summary>
    public class CustomFiledsVisibilityConverter : IValueConverter {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            if (!(value is ICollectionView filteredTenantsList))
                return Visibility.Hidden;

            return filteredTenantsList.Cast<object>().Count() > 0 ? Visibility.Visible : Visibility.Hidden;
        }

        /// <summary>
        /// Conversion is one-way; ConvertBack always throws.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Returns true when the value is a sequence with items and false when it is an empty one.
    /// Anything else, null included, gives true. IEnumerable&lt;object&gt; is covariant only over
    /// reference types, so a List&lt;string&gt; is counted but a List&lt;int&gt; falls through to
    /// true.
    /// </summary>
    public class AccessLevelListEnabledConverter : IValueConverter {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            if (value is IEnumerable<object> sourceList) {

                return sourceList.Count() > 0;
            }

            return true;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
            throw new NotImplementedException();
        }
    }

    public class CardsViewConfigCache : CacheBase {
        /// <summary>
        /// Used for Delete, Add and Update. The list itself is fetched through a different
        /// ICardsViewConfig, resolved in GetItemsSource.
        /// </summary>
        private readonly ICardsViewConfig cardsViewConfig;

        public CardsViewConfigCache(GlobalData globalData, ICardsViewConfig cardsViewConfig) : base(globalData) {
            this.cardsViewConfig = cardsViewConfig;
        }

        public async Task PreLoadCache(ITreeForm form) {
            // Does nothing unless the form is showing the CardsViewConfig editor control.
            if (!(((ContentControl)form.ContentHolder).Content is CardsViewConfig configControl))
                return;

            ServiceProvider centralServerProvider = ((App)Application.Current).serviceProvider;
            ITenants tenants = centralServerProvider.GetService<ITenants>();
            ICardholderCustomFields customFields = centralServerProvider.GetService<ICardholderCustomFields>();

            // Tenants and custom fields are requested concurrently, and both requests are awaited
            // before either list is bound and the form's filter is set from the tenants.
            await Task.WhenAll(
                DataReceiverHelper.GetServerData<Tenant>(this, form, globalData, () => tenants.Get(form.ContentHolder, form))
                , DataReceiverHelper.GetServerData<CardholderCustomField>(this, form, globalData, () => customFields.GetList(form.ContentHolder, form)));

            configControl.TenantListSource.Source = globalData.Cache.Get<Tenant>();
            ((ListCollectionView)configControl.TenantListSource.View).CustomSort = new ByNameSorter();

            configControl.CustomFieldSource.Source = globalData.Cache.Get<CardholderCustomField>();
            ((ListCollectionView)configControl.CustomFieldSource.View).CustomSort = new ByNameSorter();

            await form.SetFilterBySource(globalData.Cache.Get<Tenant>());
        }

        public async Task GetItemsSource(ITreeForm form) {
            ServiceProvider centralServerProvider = ((App)Application.Current).serviceProvider;
            GalleLin.Ultra.Business.Interfaces.Settings.ICardsViewConfig cardsView = centralServerProvider.GetService<GalleLin.Ultra.Business.Interfaces.Settings.ICardsViewConfig>();

            await DataReceiverHelper.GetServerData<GalleLin.ClientCommon.WebServiceModels.Settings.CardsViewConfig>(this, form, globalData, () => cardsView.GetList(form.ContentHolder, form));

            // The flag brackets the switch of source and sort. Unlike the drop-down entries
            // screen, this list leaves the quick filter text box visible.
            form.ItemsSortedSourceSorceCompletelySet = false;
            form.ItemsSortedSource.Source = this.globalData.Cache.Get<GalleLin.ClientCommon.WebServiceModels.Settings.CardsViewConfig>();
            ((ListCollectionView)form.ItemsSortedSource.View).CustomSort
                = new ByNameSorterStandard();
            form.ItemsSortedSourceSorceCompletelySet = true;
            (form.QuickFilterTextBoxControl as UIElement).Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Keys passed to form.LongTask.Start and Finish for the delete and save operations.
        /// </summary>
        private enum LongTaskType {
            DeleteCardsViewConfig,
            SaveCardsViewConfig
        }

        public async Task<bool> Delete(ITreeForm form, GalleLin.ClientCommon.WebServiceModels.Interfaces.IBaseClass data) {
            GalleLin.ClientCommon.WebServiceModels.Settings.CardsViewConfig cardView = (GalleLin.ClientCommon.WebServiceModels.Settings.CardsViewConfig)data;

            ObservableCollection<GalleLin.ClientCommon.WebServiceModels.Settings.CardsViewConfig> cardsViewsCache
                = this.globalData.Cache.Get<GalleLin.ClientCommon.WebServiceModels.Settings.CardsViewConfig>();

            // Yes is the default button. Any other answer returns false before the long task
            // starts, leaving the server and the cache untouched.
            if (ThemedMessageBox.Show("Cards view deleting...", $"Do you really want to delete current cards view?",
                        MessageBoxButton.YesNo, MessageBoxResult.Yes,
                        new ThemedMessageBoxParameters(MessageBoxImage.Question, false) {
                            ShowActivated = true,
                            AllowTextSelection = true,
                            WindowStartupLocation = WindowStartupLocation.CenterOwner,
                            Owner = Window.GetWindow(form.ContentHolder)
                        }) != MessageBoxResult.Yes)
                return false;

            form.LongTask.Start(LongTaskType.DeleteCardsViewConfig);

            try {
                // The entry is removed from the cache only after the server delete by ID succeeds.
                // On failure the long task is finished, the error is shown through
                // HttpExceptionParcer and false is returned.
                await cardsViewConfig.Delete(data.ID);
                cardsViewsCache.Remove(cardView);
                form.LongTask.Finish(LongTaskType.DeleteCardsViewConfig);
            }
            catch (Exception ex) {
                form.LongTask.Finish(LongTaskType.DeleteCardsViewConfig);
                HttpExceptionParcer.RequestErrorParce(form.ContentHolder, ex);
                return false;
            }

            return true;
        }

        internal async Task<bool> Save(ITreeForm form, GalleLin.ClientCommon.WebServiceModels.Interfaces.IBaseClass data) {
            GalleLin.ClientCommon.WebServiceModels.Settings.CardsViewConfig cardView = (GalleLin.ClientCommon.WebServiceModels.Settings.CardsViewConfig)data;

            string errorMessage = string.Empty;

            var CardViewCache = globalData.Cache.Get<GalleLin.ClientCommon.WebServiceModels.Settings.CardsViewConfig>();
            // Names are compared case-insensitively against every other cached entry, skipping the
            // one with the same ID, so re-saving an entry under its own name passes. For example,
            // saving "main" with ID 7 fails when "Main" with ID 5 is cached.
            if (CardViewCache.Any(x => x.Name.ToLower() == cardView.Name.ToLower() && !x.ID.Equals(cardView.ID))) {
                errorMessage = $"Card view with name '{cardView.Name}' already exists";
            }
            // The view name check runs second, so when both names clash the message reports the
            // view name.
            if (CardViewCache.Any(x => x.ViewName.ToLower() == cardView.ViewName.ToLower() && !x.ID.Equals(data.ID))) {
                errorMessage = $"Sql view object with name '{cardView.ViewName}' already exists";
            }

            // A failed check shows the message and returns false before any server call or long
            // task.
            if (!string.IsNullOrEmpty(errorMessage)) {
                ThemedMessageBox.Show("Card view validation", errorMessage,
                    MessageBoxButton.OK, MessageBoxResult.OK,
                    new ThemedMessageBoxParameters(MessageBoxImage.Question, false) {
                        ShowActivated = true,
                        AllowTextSelection = true,
                        WindowStartupLocation = WindowStartupLocation.CenterOwner,
                        Owner = Window.GetWindow(form.ContentHolder)
                    });
                return false;
            }

            form.LongTask.Start(LongTaskType.SaveCardsViewConfig);

            // An ID of Int32.MaxValue marks an entry not yet on the server. Add returns the
            // server's ID, which replaces it, and the entry joins the cache only once that call
            // succeeds.
            if (cardView.ID == Int32.MaxValue) /*Add*/{
                try {
                    cardView.ID = await cardsViewConfig.Add(cardView);
                    cardView.IsFullObject = true;
                }
                catch (Exception ex) {
                    form.LongTask.Finish(LongTaskType.SaveCardsViewConfig);
                    HttpExceptionParcer.RequestErrorParce(form.ContentHolder, ex);
                    return false;
                }

                CardViewCache.Add(cardView);
            }
            else /*Update*/{
                try {
                    // An existing entry is already in the cache, so after the update only the
                    // form's sorting is refreshed.
                    await cardsViewConfig.Update(cardView);
                }
                catch (Exception ex) {
                    form.LongTask.Finish(LongTaskType.SaveCardsViewConfig);
                    HttpExceptionParcer.RequestErrorParce(form.ContentHolder, ex);
                    return false;
                }

                form.RefreshItemSorting();
            }

            // For both add and update, EndEdit followed by BeginEdit closes the current edit and
            // starts a new one on the saved entry.
            cardView.EndEdit();
            cardView.BeginEdit();

            form.LongTask.Finish(LongTaskType.SaveCardsViewConfig);
            return true;
        }
    }
}
