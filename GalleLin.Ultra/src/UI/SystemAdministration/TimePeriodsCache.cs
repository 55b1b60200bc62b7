/*
 * Keeps the client-side cache of time periods behind a tree form up to date: it loads the list,
 * validates and saves, deletes, and fills in full details for a selected item. Loaded items live
 * in globalData.Cache, which the form's sorted source binds to. Save and Delete add or remove
 * cache entries only after the server call succeeds. PreloadCache fills the tenant and holiday
 * lists the time period editor shows. Each server call runs between a form.LongTask Start and
 * Finish with a matching LongTaskType, and errors are reported through HttpExceptionParcer instead
 * of being thrown.
 */
using System.Windows;
using System.Windows.Data;
using Microsoft.Extensions.DependencyInjection;
using GalleLin.Common;
using GalleLin.ClientCommon;
using GalleLin.ClientCommon.WebServiceModels;
using DevExpress.Xpf.Core;
using GalleLin.ClientCommon.WebServiceModels.Interfaces;
using GalleLin.Ultra.Models;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Business.Interfaces.SystemAdministration;
using GalleLin.Ultra.Business.Interfaces.HardwareConfiguration;
using TimePeriod = GalleLin.ClientCommon.WebServiceModels.SystemAdministration.TimePeriod;
using GalleLin.Ultra.Interfaces.ServerClient.SystemAdministration;

namespace GalleLin.Ultra.UI.SystemAdministration
{
	/// <summary>
	/// The business ITimePeriods only feeds list loading through DataReceiverHelper. The
	/// server-client ITimePeriods carries the single-item Add, Update, Get, CheckForDelete and
	/// Delete calls.
	/// </summary>
	public class TimePeriodsCache(GlobalData globalData, GalleLin.Ultra.Business.Interfaces.SystemAdministration.ITimePeriods timePeriodsList, GalleLin.Ultra.Interfaces.ServerClient.SystemAdministration.ITimePeriods timePeriods) : CacheBase(globalData)
	{
		private readonly GalleLin.Ultra.Business.Interfaces.SystemAdministration.ITimePeriods timePeriodsList = timePeriodsList;
		private readonly GalleLin.Ultra.Interfaces.ServerClient.SystemAdministration.ITimePeriods timePeriods = timePeriods;

		public async Task GetItemsSource(ITreeForm form)
		{
			await DataReceiverHelper.GetServerData<TimePeriod>(this, form, globalData, () => timePeriodsList.GetList(form.ContentHolder, form));
			// The flag is cleared while the source is swapped and the by-name sort applied, and is
			// set again only once CustomSort is in place.
			form.ItemsSortedSourceSorceCompletelySet = false;
			form.ItemsSortedSource.Source = globalData.Cache.Get<TimePeriod>();
			((ListCollectionView)form.ItemsSortedSource.View).CustomSort = new ByNameSorter();
			form.ItemsSortedSourceSorceCompletelySet = true;
		}

		public async Task<bool> Save(ITreeForm form, IBaseClass data)
		{
			TimePeriod timePeriod = (TimePeriod)data;
			string sErrorMessage = string.Empty;
			// Names are compared case-insensitively and the item's own ID is excluded. Saving
			// "Night" fails if another period is named "night", but re-saving the same item
			// passes. A null cache makes the check false, so the save continues.
			if (globalData.Cache.Get<TimePeriod>()?.Any((x) => x.Name.ToLower() == timePeriod.Name.ToLower() && x.ID != timePeriod.ID) == true)
			{
				sErrorMessage = string.Format("Time Period with name '{0}' already exists", timePeriod.Name);
			}

			if (!string.IsNullOrEmpty(sErrorMessage))
			{
				ThemedMessageBox.Show("Time Period validation", sErrorMessage, MessageBoxButton.OK, MessageBoxResult.OK,
					new ThemedMessageBoxParameters(MessageBoxImage.Hand, false)
					{
						Owner = Window.GetWindow(form.ContentHolder),
						ShowActivated = true,
						AllowTextSelection = true,
						WindowStartupLocation = WindowStartupLocation.CenterOwner
					});
				return false;
			}

			form.LongTask.Start(LongTaskType.SaveTimePeriods);
			// An ID of int.MaxValue is treated as a period not yet stored on the server. Add
			// returns the real ID, which replaces it before the item is added to the cache.
			if (timePeriod.ID == int.MaxValue)
			{
				try
				{
					timePeriod.ID = await timePeriods.Add(timePeriod);
				}
				catch (Exception ex)
				{
					form.LongTask.Finish(LongTaskType.SaveTimePeriods);
					HttpExceptionParcer.RequestErrorParce(form.ContentHolder, ex);
					return false;
				}
				// The freshly added item already holds all its data, so marking it full keeps
				// GetAsync from loading it again.
				timePeriod.IsFullObject = true;
				globalData.Cache.Get<TimePeriod>().Add(timePeriod);
			}
			else
			{
				try
				{
					await timePeriods.Update(timePeriod);
				}
				catch (Exception ex)
				{
					form.LongTask.Finish(LongTaskType.SaveTimePeriods);
					HttpExceptionParcer.RequestErrorParce(form.ContentHolder, ex);
					return false;
				}
			}

			// Ending and restarting the edit makes the saved values the starting point for further
			// edits. The re-sort lets a renamed item move to its new place.
			timePeriod.EndEdit();
			timePeriod.BeginEdit();
			form.RefreshItemSorting();
			form.LongTask.Finish(LongTaskType.SaveTimePeriods);
			return true;
		}

		internal async Task PreloadCache(ITreeForm form)
		{
			if (!(form.ContentHolder.Content is TimePeriods control))
			{
				return;
			}

			var serviceProvider = ((App)Application.Current).serviceProvider;
			var tenants = serviceProvider.GetService<ITenants>();
			var holidays = serviceProvider.GetService<Business.Interfaces.SystemAdministration.IHolidays>();

			// Tenants and holidays are fetched at the same time, and both must finish before their
			// cached lists are bound below.
			await Task.WhenAll(
			[
				DataReceiverHelper.GetServerData<ClientCommon.WebServiceModels.Tenant>(this, form, globalData, () => tenants.Get(form.ContentHolder, form)),
				DataReceiverHelper.GetServerData<ClientCommon.WebServiceModels.SystemAdministration.Holiday>(this, form, globalData, () => holidays.GetList(form.ContentHolder, form))
			]);

			control.TenantListSource.Source = globalData.Cache.Get<ClientCommon.WebServiceModels.Tenant>();
			((ListCollectionView)control.TenantListSource.View).CustomSort = new ByNameSorter();

			control.HolidayListSource.Source = globalData.Cache.Get<ClientCommon.WebServiceModels.SystemAdministration.Holiday>();
			ListCollectionView holidayView = (ListCollectionView)control.HolidayListSource.View;
			holidayView.CustomSort = new ByNameSorter();
			// Besides sorting by name, the holiday view hides entries that
			// control.FilterByVacation rejects.
			holidayView.Filter = control.FilterByVacation;

			await form.SetFilterBySource(globalData.Cache.Get<ClientCommon.WebServiceModels.Tenant>());
		}

		public async Task<bool> Delete(ITreeForm form, IBaseClass data)
		{
			if (ThemedMessageBox.Show("Time Period deleting...", "Do you really want to delete current record?", MessageBoxButton.YesNo, MessageBoxResult.Yes,
				new ThemedMessageBoxParameters(MessageBoxImage.Question, false)
				{
					Owner = Window.GetWindow(form.ContentHolder),
					ShowActivated = true,
					AllowTextSelection = true,
					WindowStartupLocation = WindowStartupLocation.CenterOwner
				}) != MessageBoxResult.Yes)
			{
				return false;
			}

			form.LongTask.Start(LongTaskType.DeleteTimePeriods);
			try
			{
				// A non-blank result names what still uses the period and blocks deletion. The
				// long task is finished before the message is shown.
				string sTenant = await timePeriods.CheckForDelete(data.ID);
				if (!string.IsNullOrWhiteSpace(sTenant))
				{
					form.LongTask.Finish(LongTaskType.DeleteTimePeriods);
					ThemedMessageBox.Show("Time Period deleting...", "Selected Time Period used by:" + Environment.NewLine + sTenant + Environment.NewLine + "Selected Time Period can not be deleted.",
						MessageBoxButton.OK, MessageBoxResult.OK,
						new ThemedMessageBoxParameters(MessageBoxImage.Hand, false)
						{
							Owner = Window.GetWindow(form.ContentHolder),
							ShowActivated = true,
							AllowTextSelection = true,
							WindowStartupLocation = WindowStartupLocation.CenterOwner
						});
					return false;
				}
				await timePeriods.Delete(data.ID);
				// The item leaves the cache only after the server delete has returned without an
				// exception.
				globalData.Cache.Get<TimePeriod>().Remove((TimePeriod)data);
				form.LongTask.Finish(LongTaskType.DeleteTimePeriods);
			}
			catch (Exception ex)
			{
				form.LongTask.Finish(LongTaskType.DeleteTimePeriods);
				HttpExceptionParcer.RequestErrorParce(form.ContentHolder, ex);
				return false;
			}
			return true;
		}

		public async Task GetAsync(ITreeForm form, IBaseClass data)
		{
			// Nothing is loaded for other types, for items already complete, or for new items
			// still carrying the int.MaxValue ID.
			if (data is not TimePeriod timePeriod || timePeriod.IsFullObject || timePeriod.ID == int.MaxValue)
			{
				return;
			}
			form.LongTask.Start(LongTaskType.LoadTimePeriodInfo);
			try
			{
				// HasChanges is read before Update overwrites the fields. Only when there were no
				// pending edits is the loaded state committed as the edit baseline; otherwise the
				// edit session is left as it was.
				bool isChanged = timePeriod.HasChanges;
				timePeriod.Update(await timePeriods.Get(timePeriod.ID));
				timePeriod.IsFullObject = true;
				if (!isChanged)
				{
					timePeriod.EndEdit();
					timePeriod.BeginEdit();
				}
				form.LongTask.Finish(LongTaskType.LoadTimePeriodInfo);
			}
			catch (Exception ex)
			{
				form.LongTask.Finish(LongTaskType.LoadTimePeriodInfo);
				// On failure IsFullObject stays false, so a later call tries the load again.
				HttpExceptionParcer.RequestErrorParce(form.ContentHolder, ex);
			}
		}

		public void InitNewObject(BaseClass baseClass)
		{
			if (!(baseClass is TimePeriod timePeriod))
			{
				return;
			}
			// New time periods start with InTenants set to "0".
			timePeriod.InTenants = "0";
		}

		/// <summary>
		/// Each value pairs a LongTask.Start with its Finish, and each path out of a method after a
		/// Start calls Finish with the same value.
		/// </summary>
		private enum LongTaskType
		{
			SaveTimePeriods,
			DeleteTimePeriods,
			LoadTimePeriodInfo
		}
	}
}
