/*
 * Lets an operator assign cardholders as alarm cards for the threat level in the DataContext,
 * showing an available list and an assigned list side by side. Both lists are
 * CollectionViewSources whose filters check each cardholder against the model's AlarmCards IDs,
 * the other threat levels in the parent's cache, the operator's tenants and, when letter mode is
 * checked, the chosen first letter. Cardholders load either one letter at a time, kept in a
 * per-letter dictionary, or all at once into allCardholders. Loaded wires the control to its
 * parent form and sets ControlInitialized, which the DataContext and checkbox handlers require
 * before they act.
 */
using Microsoft.Extensions.DependencyInjection;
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
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.ClientCommon.WebServiceModels.Cardholders;
using GalleLin.ClientCommon.WebServiceModels.SystemAdministration;
using GalleLin.Common;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Helpers;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Interfaces.ServerClient.SystemAdministration;
using GalleLin.Ultra.Models;
using ThreatLevelAlarmCardsModel = GalleLin.ClientCommon.WebServiceModels.SystemAdministration.ThreatLevelAlarmCards;

namespace GalleLin.Ultra.UI.SystemAdministration
{
	public partial class ThreatLevelAlarmCards : UserControl, IUIType, ICancelForm
	{

		/// <summary>
		/// Selected first letter for the available list; changing it is handled in
		/// OnPropertyChanged, which loads that letter's cardholders.
		/// </summary>
		public static readonly DependencyProperty AvailableCurrentFirstLetterProperty =
			DependencyProperty.Register("AvailableCurrentFirstLetter", typeof(CardholderFistLetter), typeof(ThreatLevelAlarmCards), new PropertyMetadata(CardholderFistLetter.A));
		/// <summary>
		/// Views bound by the XAML; their Source, sorting and filter are set once cardholders are
		/// loaded.
		/// </summary>
		public CollectionViewSource AvailableListSource { get; private set; }
		public CollectionViewSource AssignedListSource { get; private set; }
		public CollectionViewSource AvailableCardholdersLetters { get; private set; }
		public CollectionViewSource AssignedCardholdersLetters { get; private set; }
		public CardholderFistLetter AvailableCurrentFirstLetter
		{
			get => (CardholderFistLetter)GetValue(AvailableCurrentFirstLetterProperty); set => SetValue(AvailableCurrentFirstLetterProperty, value);
		}
		public static readonly DependencyProperty AssignedCurrentFirstLetterProperty =
				DependencyProperty.Register("AssignedCurrentFirstLetter", typeof(CardholderFistLetter), typeof(ThreatLevelAlarmCards), new PropertyMetadata(CardholderFistLetter.A));
		public CardholderFistLetter AssignedCurrentFirstLetter
		{
			get => (CardholderFistLetter)GetValue(AssignedCurrentFirstLetterProperty); set => SetValue(AssignedCurrentFirstLetterProperty, value);
		}
		readonly GlobalData globalData;

		#region IUIType

		public GalleLin.Common.UIInterface UIType => GalleLin.Common.UIInterface.ThreatLevelAlarmCards;

		#endregion

		#region ICancelForm
		/// <summary>
		/// Parent tree form found on Loaded; it supplies the cache, the content area used for
		/// sizing and the toolbar buttons.
		/// </summary>
		protected ITreeForm parentWindow;
		public LongTaskHelper LongTask { get; private set; }
		#endregion

		/// <summary>
		/// Builds the letter choices and empty views before InitializeComponent, so the XAML
		/// bindings find these objects already in place.
		/// </summary>
		public ThreatLevelAlarmCards(GlobalData globalData)
		{
			this.globalData = globalData;
			AvailableCurrentFirstLetter = CardholderFistLetter.A;
			AssignedCurrentFirstLetter = CardholderFistLetter.A;
			usualListLoaded = false;
			ControlInitialized = false;
			LongTask = new LongTaskHelper();

			AvailableCardholdersLetters = new CollectionViewSource();
			AssignedCardholdersLetters = new CollectionViewSource();
			var letters = new ObservableCollection<UniversalItem<CardholderFistLetter>>();
			// Every letter except None and the -1 value is added in enum order; None is appended
			// afterwards so it always sits last in the letter list.
			foreach (var _letter in Enum.GetValues<CardholderFistLetter>())
				if (_letter != CardholderFistLetter.None && _letter != (CardholderFistLetter)(-1))
					letters.Add(new UniversalItem<CardholderFistLetter>(_letter, _letter.ToString()));
			letters.Add(new UniversalItem<CardholderFistLetter>(CardholderFistLetter.None, CardholderFistLetter.None.ToString()));
			AvailableCardholdersLetters.Source = letters;
			// Both letter pickers share one collection, so they always offer the same choices.
			AssignedCardholdersLetters.Source = letters;
			dict = new Dictionary<CardholderFistLetter, ObservableCollection<CardholderBase>>();
			allCardholders = null;

			AvailableListSource = new CollectionViewSource();
			AssignedListSource = new CollectionViewSource();
			InitializeComponent();
		}

		#region Control
		/// <summary>
		/// Stays false until Loaded has finished its setup; the checkbox and DataContext handlers
		/// do nothing before then.
		/// </summary>
		bool ControlInitialized;
		bool usualListLoaded;

		ThreatLevelAlarmCardsCache cache;
		/// <summary>
		/// Per-letter cardholder lists fetched by CurrentFirstLetterChanged; a letter is only added
		/// once its list is non-empty.
		/// </summary>
		Dictionary<CardholderFistLetter, ObservableCollection<CardholderBase>> dict;
		/// <summary>
		/// Full cardholder list, fetched once on the first call to TreeVisibleUnchecked and reused
		/// after that.
		/// </summary>
		ObservableCollection<CardholderBase> allCardholders;

		/// <summary>
		/// Does nothing if no ITreeForm parent is found. Otherwise it sizes the list, takes the
		/// threat level cache that AvailableListFilter reads, registers the shared letter
		/// dictionary with the global cache, and fills the available list for the current letter.
		/// </summary>
		private async void Control_Loaded(object sender, RoutedEventArgs e)
		{
			#region ICancelForm
			parentWindow = this.FindParent<ITreeForm>();
			if (parentWindow != null)
			{
				ResizeGrid();
				parentWindow.SizeChanged += ParentWindow_SizeChanged;
				cache = (ThreatLevelAlarmCardsCache)parentWindow.RootTreeSelectedItem.Cache;
				// This local dictionary is the one held in the global cache and registered against
				// the parent form, not the dict field.
				var dict = globalData.Cache.Get<CardholderFistLetter, ObservableCollection<CardholderBase>>(CacheHolder.DictionaryType.CardholderCardsLoadedLetter);
				if (dict == null)
				{
					dict = new Dictionary<CardholderFistLetter, ObservableCollection<CardholderBase>>();
					globalData.Cache.AddDictionaryToCache(parentWindow, CacheHolder.DictionaryType.CardholderCardsLoadedLetter, dict);
				}
				else
					globalData.Cache.AddDictionaryToCache(parentWindow, CacheHolder.DictionaryType.CardholderCardsLoadedLetter);

				if (!dict.ContainsKey(AvailableCurrentFirstLetter))
					await CurrentFirstLetterChanged(AvailableCurrentFirstLetter, true);
				else
					SetAvailableCardholdersSource(dict[AvailableCurrentFirstLetter]);
				parentWindow?.ShowHideButtons(this);
				if (parentWindow?.DeleteButtonControl?.Visibility != null)
					parentWindow.DeleteButtonControl.Visibility = Visibility.Collapsed;
				if (parentWindow?.NewButtonControl?.Visibility != null)
					parentWindow.NewButtonControl.Visibility = Visibility.Collapsed;
				// Must be set before the next call, because TreeVisibleUnchecked returns at once
				// while this flag is false.
				ControlInitialized = true;
				// Fills the assigned list with the full cardholder list.
				await TreeVisibleUnchecked(AssignedTreeVisible);
			}
			#endregion
		}

		/// <summary>
		/// Binds the list to a new source, sorts it by Name, and attaches the filter on the first
		/// call only; later calls just refresh the view.
		/// </summary>
		private void SetAvailableCardholdersSource(ObservableCollection<CardholderBase> source)
		{
			if (usualListLoaded)
				return;
			AvailableListSource.Source = source;
			var view = (ListCollectionView)AvailableListSource.View;

			AvailableListSource.SortDescriptions.Clear();
			AvailableListSource.SortDescriptions.Add(new SortDescription() { PropertyName = "Name", Direction = ListSortDirection.Ascending });
			if (view.Filter == null)
				view.Filter = AvailableListFilter;
			else
				view.Refresh();
		}

		/// <summary>
		/// Cardholders with a negative ID always pass. Others are hidden once any threat level in
		/// the cache lists them as an alarm card, and also unless they share a tenant with the
		/// operator or the operator is a global admin. In letter mode, their LetterID must also
		/// equal the selected letter.
		/// </summary>
		public bool AvailableListFilter(object Item)
		{
			var result = false;
			var item = DataContext as ThreatLevelAlarmCardsModel;
			var cardholder = Item as CardholderBase;
			if (item == null || cardholder == null)
				return result;
			if (cardholder.ID < 0)
				return true;
			result = !cache.ThreatLevelAlarmCards.Any(x => x.AlarmCards.Contains(cardholder.ID))
				&& (cardholder.Tenants.Intersect(globalData.Operator.Tenants).Count() > 0 || globalData.Operator.IsGlobalAdmin);
			if (!result)
				return result;
			return AvailableTreeVisible.IsChecked != true || cardholder.LetterID == (int)AvailableCurrentFirstLetter;
		}

		/// <summary>
		/// A cardholder passes only if its ID is in the current model's AlarmCards, it passes the
		/// same tenant check, and, in letter mode, it matches the assigned list's letter.
		/// </summary>
		public bool AssignedListFilter(object Item)
		{
			var result = false;
			var item = DataContext as ThreatLevelAlarmCardsModel;
			var cardholder = Item as CardholderBase;
			if (item == null || cardholder == null)
				return result;
			result = item.AlarmCards.Contains(cardholder.ID)
				&& (cardholder.Tenants.Intersect(globalData.Operator.Tenants).Count() > 0 || globalData.Operator.IsGlobalAdmin);
			if (!result)
				return result;
			return AssignedTreeVisible.IsChecked != true || cardholder.LetterID == (int)AssignedCurrentFirstLetter;
		}

		private void SetAssignedCardholdersSource(ObservableCollection<CardholderBase> source)
		{
			if (usualListLoaded)
				return;
			AssignedListSource.Source = source;
			var view = (ListCollectionView)AssignedListSource.View;

			AssignedListSource.SortDescriptions.Clear();
			AssignedListSource.SortDescriptions.Add(new SortDescription() { PropertyName = "Name", Direction = ListSortDirection.Ascending });
			if (view.Filter == null)
				view.Filter = AssignedListFilter;
			else
				view.Refresh();
		}

		/// <summary>
		/// Uses the stored list for the letter if there is one; otherwise it fetches the letter
		/// from the service while LongTask shows progress. On failure the error is reported and the
		/// list is left unchanged.
		/// </summary>
		private async Task CurrentFirstLetterChanged(CardholderFistLetter firstLetter, bool setToAvailable)
		{
			var isNew = false;
			ObservableCollection<CardholderBase> source;
			if (!(dict?.ContainsKey(firstLetter) ?? false))
			{
				source = [];
				isNew = true;
			}
			else
				source = dict?[firstLetter];

			if (isNew)
			{
				LongTask.Start(LongTaskType.LoadCardholderLetter);
				try
				{
					var repo = ((App)Application.Current).serviceProvider.GetService<IThreatLevelAlarmCards>();
					source = [.. await repo.CardsGetList(firstLetter)];
					// An empty result is not stored, so that letter is fetched again on its next
					// selection.
					if (source.Count > 0)
						dict.Add(firstLetter, source);
					LongTask.Finish(LongTaskType.LoadCardholderLetter);
				}
				catch (Exception ex)
				{
					LongTask.Finish(LongTaskType.LoadCardholderLetter);
					this.RequestErrorParce(ex);
					return;
				}
			}
			if (setToAvailable)
				SetAvailableCardholdersSource(source);
			else
				SetAssignedCardholdersSource(source);
		}

		/// <summary>
		/// Stretches ListHolder down to the bottom of the parent content area. For example, a
		/// content height of 600 with the list's top at 150 gives 450, less the scroll bar height
		/// when a horizontal scroll bar is shown.
		/// </summary>
		private void ResizeGrid()
		{
			var greed_height = parentWindow.ContentHolder.ActualHeight;
			var translatePoint = ListHolder.TranslatePoint(new Point(0, 0), parentWindow.ContentHolder);
			if (greed_height == 0)
				return;
			// Skips resizing when fewer than 70 units would remain below the list's top.
			if (greed_height - translatePoint.Y - 70 < 0) return;
			ListHolder.Height = greed_height - translatePoint.Y;
			if (parentWindow.ContentHolder.ComputedHorizontalScrollBarVisibility == Visibility.Visible)
			{
				var newPosition = ListHolder.Height - SystemParameters.ScrollHeight;
				if (newPosition < 0) return;
				ListHolder.Height = newPosition;
			}
		}

		private void ParentWindow_SizeChanged(object sender, SizeChangedEventArgs e)
		{
			ResizeGrid();
		}

		/// <summary>
		/// Detaches the size handler so the parent form no longer calls into this control.
		/// </summary>
		private void Control_Unloaded(object sender, RoutedEventArgs e)
		{
			if (parentWindow != null)
				parentWindow.SizeChanged -= ParentWindow_SizeChanged;
			parentWindow = null;
		}

		/// <summary>
		/// A new model changes which IDs count as assigned, so both filters are run again.
		/// </summary>
		private void WindowControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			if (!ControlInitialized)
				return;
			RefreshList();
		}

		/// <summary>
		/// Refreshing a view runs its filter again over every item; views not yet created are
		/// skipped.
		/// </summary>
		private void RefreshList()
		{
			var view = (ListCollectionView)AssignedListSource.View;
			if (view != null)
				view.Refresh();
			view = (ListCollectionView)AvailableListSource.View;
			if (view != null)
				view.Refresh();
		}

		/// <summary>
		/// Checking a letter-mode box switches that list to the current letter's cardholders.
		/// </summary>
		private async void TreeVisible_Checked(object sender, RoutedEventArgs e)
		{
			if (!ControlInitialized)
				return;
			if (sender == AvailableTreeVisible)
				await CurrentFirstLetterChanged(AvailableCurrentFirstLetter, true);
			else
				await CurrentFirstLetterChanged(AssignedCurrentFirstLetter, false);
		}

		/// <summary>
		/// Unchecking switches the list given by sender back to the full cardholder list, fetching
		/// it on first use.
		/// </summary>
		private async Task TreeVisibleUnchecked(object sender)
		{
			if (!ControlInitialized)
				return;
			if (allCardholders == null)
			{
				LongTask.Start(LongTaskType.LoadCardholderLetter);
				try
				{
					var repo = ((App)Application.Current).serviceProvider.GetService<IThreatLevelAlarmCards>();
					var list = await repo.CardsGetList();
					allCardholders = new ObservableCollection<CardholderBase>(list);
					LongTask.Finish(LongTaskType.LoadCardholderLetter);
				}
				catch (Exception ex)
				{
					LongTask.Finish(LongTaskType.LoadCardholderLetter);
					this.RequestErrorParce(ex);
					return;
				}
			}
			if (sender == AvailableTreeVisible)
				SetAvailableCardholdersSource(allCardholders);
			else
				SetAssignedCardholdersSource(allCardholders);
		}

		private async void TreeVisible_Unchecked(object sender, RoutedEventArgs e)
		{
			await TreeVisibleUnchecked(sender);
		}
		#endregion
		#region Button event
		/// <summary>
		/// A left double-click moves the selection: from the available list it adds, from the
		/// assigned list it removes.
		/// </summary>
		private void List_MouseDoubleClick(object sender, MouseButtonEventArgs e)
		{
			if (sender == AvailableList)
			{
				if (e.ChangedButton == MouseButton.Left)
					AddSelected_Click(null, null);
			}
			else
			{
				if (e.ChangedButton == MouseButton.Left)
					RemoveSelected_Click(null, null);
			}
		}

		/// <summary>
		/// Adds the IDs of the selected non-negative cardholders to the model, then refreshes both
		/// filters so the lists update.
		/// </summary>
		private void AddSelected_Click(object sender, RoutedEventArgs e)
		{
			if (DataContext is not ThreatLevelAlarmCardsModel)
				return;
			var timeZone = (ThreatLevelAlarmCardsModel)DataContext;
			if (AvailableList.SelectedItems.Count == 0) return;
			foreach (CardholderBase item in AvailableList.SelectedItems)
				if (item.ID >= 0)
					timeZone.AlarmCards.Add(item.ID);
			RefreshList();
		}

		private void RemoveSelected_Click(object sender, RoutedEventArgs e)
		{
			if (DataContext is not ThreatLevelAlarmCardsModel)
				return;
			var timeZone = (ThreatLevelAlarmCardsModel)DataContext;
			// Each selected cardholder passed AssignedListFilter, so its ID is in AlarmCards; one
			// occurrence is removed for each.
			foreach (CardholderBase item in AssignedList.SelectedItems)
				if (item.ID >= 0)
					timeZone.AlarmCards.Remove(timeZone.AlarmCards.First(x => x == item.ID));
			RefreshList();
		}

		private void RemoveAll_Clicked(object sender, RoutedEventArgs e)
		{
			if (DataContext is not ThreatLevelAlarmCardsModel)
				return;
			var timeZone = (ThreatLevelAlarmCardsModel)DataContext;
			// Items holds only what the filter shows, so cardholders hidden by the tenant or
			// letter filter stay assigned.
			foreach (CardholderBase item in AssignedList.Items)
				if (item.ID >= 0)
					timeZone.AlarmCards.Remove(timeZone.AlarmCards.First(x => x == item.ID));
			RefreshList();
		}
		#endregion
		#region ICancelForm
		/// <summary>
		/// Runs both filters again so the lists match the model's AlarmCards after a cancel.
		/// </summary>
		public void Cancel()
		{
			((ListCollectionView)AssignedListSource.View).Refresh();
			((ListCollectionView)AvailableListSource.View).Refresh();
		}
		#endregion

		/// <summary>
		/// Loads the cardholders for a newly chosen letter into the matching list.
		/// </summary>
		protected override async void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
		{
			base.OnPropertyChanged(e);
			if (e.Property == AvailableCurrentFirstLetterProperty)
			{
				await CurrentFirstLetterChanged(AvailableCurrentFirstLetter, true);
				// In assigned letter mode the assigned letter follows the available one, which in
				// turn loads that letter for the assigned list.
				if (AssignedTreeVisible.IsChecked == true)
					AssignedCurrentFirstLetter = AvailableCurrentFirstLetter;
			}
			else if (e.Property == AssignedCurrentFirstLetterProperty)
				await CurrentFirstLetterChanged(AssignedCurrentFirstLetter, false);
		}

		#region
		/// <summary>
		/// Key for the progress that LongTask shows while cardholders load.
		/// </summary>
		enum LongTaskType
		{
			LoadCardholderLetter
		}
		#endregion
	}
}
