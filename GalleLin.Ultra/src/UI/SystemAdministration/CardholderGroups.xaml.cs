/*
 * Implements the editor for a cardholder group as two sorted, filtered lists over cardholder
 * collections, one for cardholders outside the group and one for its members. Membership is
 * decided by the ID being in group.Objects and by the cardholder belonging to the group's tenant.
 * Cardholders come either per first letter, cached in a dictionary in globalData.Cache, or as one
 * full list, depending on each side's tree-visible checkbox. The add and remove handlers change
 * group.Objects and then refresh both views, because the filters read it. Loading finds the
 * ITreeForm parent, hooks resizing and loads data; unloading unhooks them; Cancel reverts the
 * group through CancelEdit and BeginEdit.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using Microsoft.Extensions.DependencyInjection;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.ClientCommon.WebServiceModels.Cardholders;
using GalleLin.ClientCommon.WebServiceModels.SystemAdministration;
using GalleLin.Common;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Helpers;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Interfaces.ServerClient.Cardholders;
using GalleLin.Ultra.Models;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid;

namespace GalleLin.Ultra.UI.SystemAdministration
{
    public partial class CardholderGroups : UserControl, IValidateForm, IUIType, ICancelForm, IGroupContol
    {
        /// <summary>
        /// The selected first letter for each side, defaulting to A. Changes are caught in
        /// OnPropertyChanged, which loads that letter's cardholders into the matching list.
        /// </summary>
        public static readonly DependencyProperty AvailableCurrentFirstLetterProperty = DependencyProperty.Register("AvailableCurrentFirstLetter", typeof(CardholderFistLetter), typeof(CardholderGroups), new PropertyMetadata(CardholderFistLetter.A));
        public static readonly DependencyProperty AssignedCurrentFirstLetterProperty = DependencyProperty.Register("AssignedCurrentFirstLetter", typeof(CardholderFistLetter), typeof(CardholderGroups), new PropertyMetadata(CardholderFistLetter.A));
        public CardholderFistLetter AvailableCurrentFirstLetter
        {
            get => (CardholderFistLetter)GetValue(AvailableCurrentFirstLetterProperty);
            set => SetValue(AvailableCurrentFirstLetterProperty, value);
        }

        public CardholderFistLetter AssignedCurrentFirstLetter
        {
            get => (CardholderFistLetter)GetValue(AssignedCurrentFirstLetterProperty);
            set => SetValue(AssignedCurrentFirstLetterProperty, value);
        }

        /// <summary>
        /// These view sources are created in the constructor before InitializeComponent runs, and
        /// their Source is replaced each time a letter or the full list is loaded.
        /// </summary>
        public CollectionViewSource TenantListSource { get; private set; }
        public CollectionViewSource AvailableListSource { get; private set; }
        public CollectionViewSource AssignedListSource { get; private set; }
        public CollectionViewSource AvailableCardholdersLetters { get; private set; }
        public CollectionViewSource AssignedCardholdersLetters { get; private set; }

        /// <summary>
        /// Read on every get with no change notification; Hidden rather than Collapsed keeps the
        /// tenant controls' layout space when the license has no enabled MultiTentant feature.
        /// </summary>
        public Visibility TenantVisibility
        {
            get
            {
                if (!globalData.License.OptionalFeatures.Any(x => x.IsEnabled && x.Feature == OptionalFeatures.MultiTentant))
                {
                    return Visibility.Hidden;
                }
                else
                {
                    return Visibility.Visible;
                }
            }
        }
        public UIInterface UIType => UIInterface.CardholderGroups;

        private readonly GlobalData globalData;
        protected ITreeForm parentWindow;
        /// <summary>
        /// The ListHolder's top-left offset inside the parent's ContentHolder, captured on load;
        /// ResizeGrid subtracts its Y from the available height.
        /// </summary>
        private Point ZiroPoint = new Point(0.0, 0.0);

        /// <summary>
        /// Becomes true only at the end of the constructor, so checkbox events raised while
        /// InitializeComponent builds the controls return early.
        /// </summary>
        private readonly bool ControlInitialized = false;
        /// <summary>
        /// Tracks whether this control is subscribed to the current Group's PropertyChanged, so
        /// Loaded doesn't add a second handler after DataContextChanged already did.
        /// </summary>
        private bool PropertyChangedSubscribed = false;

        public CardholderGroups(GlobalData globalData)
        {
            this.globalData = globalData;

            AvailableCardholdersLetters = new CollectionViewSource();
            AssignedCardholdersLetters = new CollectionViewSource();

            // Letters are taken in enum order, skipping None and All, then None is appended last.
            // The same collection instance backs both letter views.
            var sorutce = new ObservableCollection<UniversalItem<CardholderFistLetter>>();
            foreach (CardholderFistLetter item in Enum.GetValues(typeof(CardholderFistLetter)))
            {
                if (item == CardholderFistLetter.None || item == CardholderFistLetter.All)
                {
                    continue;
                }

                sorutce.Add(new UniversalItem<CardholderFistLetter>(item, item.ToString()));
            }
            sorutce.Add(new UniversalItem<CardholderFistLetter>(CardholderFistLetter.None, CardholderFistLetter.None.ToString()));

            AvailableCardholdersLetters.Source = sorutce;
            AssignedCardholdersLetters.Source = sorutce;

            AvailableListSource = new CollectionViewSource();
            AssignedListSource = new CollectionViewSource();
            TenantListSource = new CollectionViewSource();

            InitializeComponent();

            ControlInitialized = true;
        }
        /// <summary>
        /// The parent must be found before anything else, because resizing, the cache registration
        /// and the busy indicator all go through it.
        /// </summary>
        private async void Control_Loaded(object sender, RoutedEventArgs e)
        {
            if (parentWindow is null)
            {
                parentWindow = Extentions.ContentExtention.FindParent<ITreeForm>(this);
            }

            if (parentWindow is null)
            {
                throw new NullReferenceException($"Parent window should inherit {nameof(ITreeForm)} interface");
            }

            parentWindow.ContentHolder.SizeChanged += ParentWindow_SizeChanged;
            // The offset is taken before the first ResizeGrid call, which depends on it.
            ZiroPoint = ListHolder.TranslatePoint(new Point(0, 0), parentWindow.ContentHolder);
            ResizeGrid(parentWindow.ActualHeight);

            // When no letter dictionary exists yet, an empty one is created and registered against
            // parentWindow. Otherwise the same call is made without a dictionary for the existing
            // entry.
            var cardholders = globalData.Cache.Get<CardholderFistLetter, ObservableCollection<CardholderBase>>(CacheHolder.DictionaryType.CardholdersByLetter);
            if (cardholders is null)
            {
                cardholders = new Dictionary<CardholderFistLetter, ObservableCollection<CardholderBase>>();
                globalData.Cache.AddDictionaryToCache(parentWindow, CacheHolder.DictionaryType.CardholdersByLetter, cardholders);
            }
            else
            {
                globalData.Cache.AddDictionaryToCache(parentWindow, CacheHolder.DictionaryType.CardholdersByLetter);
            }

            // On a cache miss, the first call fetches the letter and stores it in the dictionary,
            // so the second call for the assigned side finds it there. Load errors are swallowed
            // here. On a hit, both lists are given the same cached collection.
            if (!cardholders.TryGetValue(AvailableCurrentFirstLetter, out var letters))
            {
                try
                {
                    await CurrentFirstLetterChanged(AvailableCurrentFirstLetter, true);
                    await CurrentFirstLetterChanged(AvailableCurrentFirstLetter, false);
                }
                catch { }
            }
            else
            {
                SetAssignedCardholdersSource(letters);
                SetAvailableCardholdersSource(letters);
            }

            if (!PropertyChangedSubscribed && DataContext is Group group)
            {
                group.PropertyChanged += CardholderGroups_PropertyChanged;
                PropertyChangedSubscribed = true;
            }

            // Runs whatever the checkbox state is: it loads the full list and shows it on the
            // assigned side with the letter selector hidden.
            await TreeVisibleUnchecked(AssignedTreeVisible);
        }

        /// <summary>
        /// Replacing Source rebuilds the view, so the sort is reapplied each time. The filter is
        /// attached only on the first call; later calls refresh the filter that is already
        /// attached.
        /// </summary>
        private void SetAvailableCardholdersSource(ObservableCollection<CardholderBase> source)
        {
            if (AvailableListSource is null)
            {
                return;
            }

            AvailableListSource.Source = source;

            // A view that isn't a ListCollectionView is left unsorted and unfiltered.
            if (AvailableListSource?.View is not ListCollectionView holder)
            {
                return;
            }

            AvailableListSource.SortDescriptions.Clear();
            AvailableListSource.SortDescriptions.Add(new SortDescription("NameWithParent", ListSortDirection.Ascending));

            if (holder.Filter == null)
            {
                holder.Filter = new Predicate<object>(AvailableListFilter);
            }
            else
            {
                holder.Refresh();
            }
        }

        /// <summary>
        /// Entries with a negative ID are always shown. Any other entry must be outside
        /// group.Objects and list the group's TenantID among its tenants. The letter test applies
        /// only while AvailableTreeVisible is checked. Example: ID 7, tenants {1, 2}, group tenant
        /// 2, 7 not in Objects, checkbox unchecked gives true.
        /// </summary>
        public bool AvailableListFilter(object Item)
        {
            bool value = false;
            if (DataContext is not Group group)
            {
                return value;
            }

            if (Item is not CardholderBase cardholder)
            {
                return value;
            }

            if (cardholder.ID < 0)
            {
                return true;
            }

            value = !group.Objects.Any(x => x.ID == cardholder.ID) &&
                     cardholder.Tenants.Contains(group.TenantID);

            if (!value)
            {
                return value;
            }

            if (!AvailableTreeVisible.IsChecked.GetValueOrDefault())
            {
                return true;
            }

            return cardholder.LetterID == (int)AvailableCurrentFirstLetter;
        }

        /// <summary>
        /// Mirrors SetAvailableCardholdersSource for the assigned side but casts the view directly,
        /// so a view of another type would throw here.
        /// </summary>
        private void SetAssignedCardholdersSource(ObservableCollection<CardholderBase> source)
        {
            AssignedListSource.Source = source;

            var holder = (ListCollectionView)AssignedListSource.View;
            AssignedListSource.SortDescriptions.Clear();
            AssignedListSource.SortDescriptions.Add(new SortDescription("NameWithParent", ListSortDirection.Ascending));

            if (holder.Filter == null)
            {
                holder.Filter = new Predicate<object>(AssignedListFilter);
            }
            else
            {
                holder.Refresh();
            }
        }

        /// <summary>
        /// The membership test is inverted from AvailableListFilter. Example: ID 7 in Objects,
        /// tenants {1, 2}, group tenant 2, checkbox checked, LetterID 3 shows only when
        /// (int)AssignedCurrentFirstLetter is 3.
        /// </summary>
        public bool AssignedListFilter(object Item)
        {
            bool value = false;
            if (DataContext is not Group group)
            {
                return value;
            }

            if (Item is not CardholderBase cardholder)
            {
                return value;
            }

            if (cardholder.ID < 0)
            {
                return true;
            }

            value = group.Objects.Any(x => x.ID == cardholder.ID) &&
                     cardholder.Tenants.Contains(group.TenantID);

            if (!value)
            {
                return value;
            }

            if (!AssignedTreeVisible.IsChecked.GetValueOrDefault())
            {
                return true;
            }

            return cardholder.LetterID == (int)AssignedCurrentFirstLetter;
        }

        /// <summary>
        /// Three cases: the dictionary lacks the letter, so it is fetched; the letter is present,
        /// so the cached collection is reused; or there is no dictionary at all. In the last case
        /// ContainsKey via ?. gives null, not false, so the else branch runs, the collection is
        /// null and the method returns without touching either list.
        /// </summary>
        private async Task CurrentFirstLetterChanged(CardholderFistLetter firstLetter, bool setToAvailable)
        {
            bool CollectionCreation = false;
            ObservableCollection<CardholderBase> collection;

            var cardholders = globalData.Cache.Get<CardholderFistLetter, ObservableCollection<CardholderBase>>(CacheHolder.DictionaryType.CardholdersByLetter);
            if (cardholders?.ContainsKey(firstLetter) == false)
            {
                collection = new ObservableCollection<CardholderBase>();
                CollectionCreation = true;
            }
            else
            {
                collection = cardholders?[firstLetter];
                if (collection is null)
                {
                    return;
                }
            }

            if (CollectionCreation)
            {
                // Start is matched by a Finish on both the success and the failure path.
                parentWindow?.LongTask?.Start(LongTaskType.LoadCardholderLetter);

                try
                {
                    var loaded = await App.Current.serviceProvider.GetService<ICardholders>()
                                  .ShortByLetter_GetList(firstLetter);

                    foreach (var item in loaded)
                    {
                        // EndEdit is called on every loaded item before it goes into the
                        // collection.
                        item.EndEdit();
                    }

                    collection = new ObservableCollection<CardholderBase>(loaded);
                    // Storing the collection lets a later switch to the same letter skip the
                    // service call; without a dictionary nothing is stored.
                    cardholders?.Add(firstLetter, collection);

                    parentWindow?.LongTask?.Finish(LongTaskType.LoadCardholderLetter);
                }
                catch (Exception ex)
                {
                    parentWindow?.LongTask?.Finish(LongTaskType.LoadCardholderLetter);
                    // Errors are reported on the parent's ContentHolder and neither list is
                    // changed.
                    HttpExceptionParcer.RequestErrorParce(parentWindow.ContentHolder, ex);

                    return;
                }
            }

            if (setToAvailable)
            {
                SetAvailableCardholdersSource(collection);
            }
            else
            {
                SetAssignedCardholdersSource(collection);
            }
        }

        /// <summary>
        /// Example: Height 600 with ZiroPoint.Y 120 leaves 410 after the 70 margin check, so
        /// ListHolder becomes 600 - 120 - 50 = 430. A visible horizontal scrollbar then takes
        /// SystemParameters.ScrollHeight off that. A height of 0, or less than 70 pixels left below
        /// the offset, leaves the height unchanged.
        /// </summary>
        private void ResizeGrid(double Height)
        {
            if (Height == 0.0)
            {
                return;
            }

            if (Height - ZiroPoint.Y - 70.0 < 0.0)
            {
                return;
            }

            ListHolder.Height = Height - ZiroPoint.Y - 50.0;

            if (parentWindow.ContentHolder.ComputedHorizontalScrollBarVisibility == Visibility.Visible)
            {
                double tmp = ListHolder.Height - SystemParameters.ScrollHeight;
                if (tmp < 0.0)
                {
                    return;
                }

                ListHolder.Height = tmp;
            }
        }
        /// <summary>
        /// Sized from the ContentHolder's new height, whereas the first sizing on load uses the
        /// parent's ActualHeight.
        /// </summary>
        private void ParentWindow_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            var newpoint = ListHolder.TranslatePoint(ZiroPoint, parentWindow.ContentHolder);
            ResizeGrid(e.NewSize.Height);
        }

        /// <summary>
        /// parentWindow is cleared so the next Loaded looks the parent up again and re-hooks
        /// SizeChanged.
        /// </summary>
        private void Control_Unloaded(object sender, RoutedEventArgs e)
        {
            if (parentWindow != null)
            {
                parentWindow.ContentHolder.SizeChanged -= ParentWindow_SizeChanged;
            }

            parentWindow = null;

            if (PropertyChangedSubscribed && DataContext is Group group)
            {
                group.PropertyChanged -= CardholderGroups_PropertyChanged;
                PropertyChangedSubscribed = false;
            }
        }

        /// <summary>
        /// Changing the tenant drops every member, because the filters admit only cardholders of
        /// the group's tenant; both lists are then refreshed.
        /// </summary>
        private void CardholderGroups_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "TenantID")
            {
                if (DataContext is Group group)
                {
                    group.Objects.Clear();
                    RefreshList();
                }
            }
        }

        /// <summary>
        /// The subscription moves from the old group to the new one. The refresh makes both filters
        /// re-run against the new group's Objects and TenantID.
        /// </summary>
        private void Control_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (e.OldValue != null)
            {
                if (e.OldValue is Group grp)
                {
                    grp.PropertyChanged -= CardholderGroups_PropertyChanged;
                    PropertyChangedSubscribed = false;
                }
            }

            if (e.NewValue != null)
            {
                if (e.NewValue is Group grp)
                {
                    grp.PropertyChanged += CardholderGroups_PropertyChanged;
                    PropertyChangedSubscribed = true;
                    RefreshList();
                }
            }
        }

        /// <summary>
        /// Handles both letter properties. A new available letter is loaded and, while the assigned
        /// side is in letter mode, copied to the assigned letter, which re-enters this override and
        /// loads the assigned side too. Exceptions are swallowed because this is async void.
        /// </summary>
        protected override async void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            try
            {
                if (e.Property == AvailableCurrentFirstLetterProperty)
                {
                    await CurrentFirstLetterChanged(AvailableCurrentFirstLetter, true);

                    if (AssignedTreeVisible.IsChecked.GetValueOrDefault())
                    {
                        AssignedCurrentFirstLetter = AvailableCurrentFirstLetter;
                    }
                }
                else if (e.Property == AssignedCurrentFirstLetterProperty)
                {
                    await CurrentFirstLetterChanged(AssignedCurrentFirstLetter, false);
                }
            }
            catch { }
        }

        /// <summary>
        /// Any sender other than AvailableTreeVisible is treated as the assigned checkbox. The
        /// letter selector is shown and the list is reloaded for the current letter.
        /// </summary>
        private async void TreeVisible_Checked(object sender, RoutedEventArgs e)
        {
            if (!ControlInitialized)
            {
                return;
            }

            try
            {
                if (sender == AvailableTreeVisible)
                {
                    AvailableLetters.Visibility = Visibility.Visible;
                    await CurrentFirstLetterChanged(AvailableCurrentFirstLetter, true);
                    return;
                }

                AssignedLetters.Visibility = Visibility.Visible;
                await CurrentFirstLetterChanged(AssignedCurrentFirstLetter, false);
            }
            catch { }
        }

        /// <summary>
        /// Uses the full cardholder list from the cache, or fetches it when none is cached. If the
        /// control was unloaded during the fetch (parentWindow null), it stops without touching
        /// either list. Afterwards the letter selector is hidden and the list is bound to the full
        /// collection.
        /// </summary>
        private async Task TreeVisibleUnchecked(object sender)
        {
            if (!ControlInitialized)
            {
                return;
            }

            var collection = globalData.Cache.Get<CardholderBase>();
            if (collection is null)
            {
                parentWindow?.LongTask?.Start(LongTaskType.LoadCardholderLetter);

                try
                {
                    var cardholders = await App.Current.serviceProvider.GetService<ICardholders>().ShortByLetter_GetList();
                    foreach (var item in cardholders)
                    {
                        item.EndEdit();
                    }

                    collection = new ObservableCollection<CardholderBase>(cardholders);

                    if (parentWindow is null)
                    {
                        return;
                    }

                    parentWindow?.LongTask?.Finish(LongTaskType.LoadCardholderLetter);
                }
                catch (Exception ex)
                {
                    parentWindow?.LongTask?.Finish(LongTaskType.LoadCardholderLetter);
                    var contentHolder = parentWindow?.ContentHolder;
                    if (contentHolder is not null)
                    {
                        HttpExceptionParcer.RequestErrorParce(contentHolder, ex);
                    }

                    return;
                }
            }

            if (sender == AvailableTreeVisible)
            {
                AvailableLetters.Visibility = Visibility.Hidden;
                SetAvailableCardholdersSource(collection);
                return;
            }

            AssignedLetters.Visibility = Visibility.Hidden;
            SetAssignedCardholdersSource(collection);
        }

        /// <summary>
        /// Wrapper that lets the awaited task run from the checkbox's event.
        /// </summary>
        private async void TreeVisible_Unchecked(object sender, RoutedEventArgs e)
        {
            await TreeVisibleUnchecked(sender);
        }

        /// <summary>
        /// A left double-click on AvailableList adds its selection; on any other list it removes
        /// the selection. The handlers are called with null sender and args, which they don't read.
        /// </summary>
        private void List_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (sender == AvailableList)
            {
                if (e.ChangedButton == MouseButton.Left)
                {
                    AddSelected_Click(null, null);
                }
                return;
            }

            if (e.ChangedButton == MouseButton.Left)
            {
                RemoveSelected_Click(null, null);
            }
        }

        /// <summary>
        /// Entries with a negative ID are never added, though both filters always show them.
        /// </summary>
        private void AddSelected_Click(object sender, RoutedEventArgs e)
        {
            if (DataContext is not Group)
            {
                return;
            }

            var group = (Group)DataContext;

            if (AvailableList.SelectedItems.Count == 0)
            {
                return;
            }

            foreach (CardholderBase item in AvailableList.SelectedItems)
            {
                if (item.ID >= 0)
                {
                    group.Objects.Add(item);
                }
            }

            RefreshList();
        }
        /// <summary>
        /// Adds each non-negative-ID entry in AvailableList.Items, then refreshes so they move to
        /// the assigned list.
        /// </summary>
        private void AddAll_Clicked(object sender, RoutedEventArgs e)
        {
            if (DataContext is not Group)
            {
                return;
            }

            var group = (Group)DataContext;

            foreach (CardholderBase item in AvailableList.Items)
            {
                if (item.ID >= 0)
                {
                    group.Objects.Add(item);
                }
            }

            RefreshList();
        }

        /// <summary>
        /// Removal is by ID, not by reference, so a different instance of the same cardholder still
        /// removes the member. First throws if no member has that ID.
        /// </summary>
        private void RemoveSelected_Click(object sender, RoutedEventArgs e)
        {
            if (DataContext is not Group)
            {
                return;
            }

            var group = (Group)DataContext;

            if (AssignedList.SelectedItems.Count == 0)
            {
                return;
            }

            foreach (CardholderBase item in AssignedList.SelectedItems)
            {
                if (item.ID >= 0)
                {
                    group.Objects.Remove(group.Objects.First(x => x.ID == item.ID));
                }
            }

            RefreshList();
        }

        /// <summary>
        /// Removes the member matching each non-negative-ID entry in AssignedList.Items.
        /// </summary>
        private void RemoveAll_Clicked(object sender, RoutedEventArgs e)
        {
            if (DataContext is not Group)
            {
                return;
            }

            var group = (Group)DataContext;

            foreach (CardholderBase item in AssignedList.Items)
            {
                if (item.ID >= 0)
                {
                    group.Objects.Remove(group.Objects.First(x => x.ID == item.ID));
                }
            }

            RefreshList();
        }

        /// <summary>
        /// CancelEdit reverts the group's pending changes and BeginEdit opens a new edit so later
        /// changes can be cancelled again. Both views are then refreshed because the membership the
        /// filters read may have changed.
        /// </summary>
        public void Cancel()
        {
            if (DataContext is not Group group)
            {
                return;
            }

            group.CancelEdit();
            group.BeginEdit();
            ((ListCollectionView)AssignedListSource.View).Refresh();
            ((ListCollectionView)AvailableListSource.View).Refresh();
        }

        /// <summary>
        /// UpdateSource pushes GroupNameBox's text to the bound property first, so HasError
        /// reflects the current text rather than the last committed value.
        /// </summary>
        public bool Validate()
        {
            bool value = true;

            var bindingExpression = GroupNameBox.GetBindingExpression(TextEditBase.TextProperty);
            bindingExpression.UpdateSource();
            if (bindingExpression.HasError)
            {
                value = false;
            }

            return value;
        }

        /// <summary>
        /// Both views must be refreshed after group.Objects changes, since the filters depend on it
        /// and not on the listed items' own properties.
        /// </summary>
        private void RefreshList()
        {
            ((ListCollectionView)AssignedListSource.View)?.Refresh();
            ((ListCollectionView)AvailableListSource.View)?.Refresh();
        }

        /// <summary>
        /// Key passed to LongTask Start and Finish to mark a cardholder load in progress.
        /// </summary>
        private enum LongTaskType
        {
            LoadCardholderLetter = 0,
        }
    }
}
