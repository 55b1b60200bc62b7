/*
 * Loads tenant and holiday lists from the server into the shared global cache, binds them to a
 * tree form, and saves or deletes single holidays through a server client while keeping the cache
 * in step. PreloadCache and GetItemsSource fill the cache via GetServerData, then point the form's
 * collection views at the cached lists with a name sorter. Save rejects duplicate names found in
 * the cache, then adds or updates on the server. Every server call sits between LongTask Start and
 * Finish, and Finish is also called on failure.
 */
using DevExpress.Xpf.Core;
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using GalleLin.Ultra.Business.Interfaces.HardwareConfiguration;
using GalleLin.Ultra.Business.Interfaces.SystemAdministration;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces.ServerClient.SystemAdministration;
using GalleLin.Ultra.Models;
using GalleLin.Ultra.UI.HardwareConfiguration;
using GalleLin.ClientCommon;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.ClientCommon.WebServiceModels.SystemAdministration;
using GalleLin.Common;

namespace GalleLin.Ultra.UI.SystemAdministration
{
	public class HolidaysCache : CacheBase
	{
		/// <summary>
		/// Passed to form.LongTask so that each Start has a matching Finish.
		/// </summary>
		enum LongTaskType
		{
			SaveHoliday,
			DeleteHolidays
		}

		/// <summary>
		/// Used only to load the holiday list in GetItemsSource.
		/// </summary>
		readonly Business.Interfaces.SystemAdministration.IHolidays holidaysList;
		/// <summary>
		/// Server client used for Add, Update and Delete.
		/// </summary>
		readonly Interfaces.ServerClient.SystemAdministration.IHolidays holidays;

		public HolidaysCache(GlobalData globalData
			, Business.Interfaces.SystemAdministration.IHolidays holidaysList
			, Interfaces.ServerClient.SystemAdministration.IHolidays holidays)
			: base(globalData)
		{
			this.holidaysList = holidaysList;
			this.holidays = holidays;
		}

		public async Task PreloadCache(Interfaces.ITreeForm form)
		{
			// Nothing is loaded unless the form's content is a Holidays control.
			if (((ContentControl)form.ContentHolder).Content is Holidays control)
			{
				var serviceProvider = ((App)Application.Current).serviceProvider;
				var tenants = serviceProvider.GetService<ITenants>();
				var holidays = serviceProvider.GetService<Business.Interfaces.SystemAdministration.IHolidays>();
				// Both lists load at once, and binding waits for both to finish.
				await Task.WhenAll(new List<Task>()
				{
					this.GetServerData<Tenant>(form, globalData, () => tenants.Get(form.ContentHolder, form)),
					this.GetServerData<Holiday>(form, globalData, () => holidays.GetList(form.ContentHolder, form))
				});

				// Tenants are bound from the cache, sorted by name, and then used as the form's
				// filter source.
				control.TenantListSource.Source = globalData.Cache.Get<Tenant>();
				((ListCollectionView)control.TenantListSource.View).CustomSort = new ByNameSorter();
				await form.SetFilterBySource(globalData.Cache.Get<Tenant>());
			}
		}

		public async Task GetItemsSource(Interfaces.ITreeForm form)
		{
			await this.GetServerData<Holiday>(form, globalData, () => holidaysList.GetList(form.ContentHolder, form));

			// The flag stays false while the source and sorter are replaced, and becomes true once
			// both are set.
			form.ItemsSortedSourceSorceCompletelySet = false;
			form.ItemsSortedSource.Source = globalData.Cache.Get<Holiday>();
			((ListCollectionView)form.ItemsSortedSource.View).CustomSort = new ByNameSorter();
			form.ItemsSortedSourceSorceCompletelySet = true;
		}

		public async Task<bool> Save(Interfaces.ITreeForm form, ClientCommon.WebServiceModels.Interfaces.IBaseClass data)
		{
			Holiday holiday = (Holiday)data;

			var s = string.Empty;

			// The name match ignores case and skips the holiday's own ID, so saving under its
			// current name passes. If the cache list is null, no duplicate is assumed. For
			// example, "Easter" against a cached "easter" with a different ID is rejected.
			if (globalData.Cache.Get<Holiday>()?.Any(x => x.Name.ToLower() == holiday.Name.ToLower() && x.ID != holiday.ID) ?? false)
			{
				s = $"Holiday with name '{holiday.Name}' already exists";
			}

			if (!string.IsNullOrEmpty(s))
			{
				ThemedMessageBox.Show("Holiday validation"
					, s
					, MessageBoxButton.OK, MessageBoxResult.OK
					, new ThemedMessageBoxParameters(MessageBoxImage.Error, false)
					{
						Owner = Window.GetWindow(form.ContentHolder),
						ShowActivated = true,
						AllowTextSelection = true,
						WindowStartupLocation = WindowStartupLocation.CenterOwner
					});

				return false;
			}

			var ltt = LongTaskType.SaveHoliday;

			form.LongTask.Start(ltt);
			// An ID of int.MaxValue marks a new holiday. The ID returned by the server replaces it
			// before the holiday is cached.
			if (holiday.ID == int.MaxValue)
			{
				try
				{
					holiday.ID = await holidays.Add(holiday);
				}
				catch (Exception exc)
				{
					// Finish runs before the error is reported, so the busy state is cleared even
					// when the call fails.
					form.LongTask.Finish(ltt);
					HttpExceptionParcer.RequestErrorParce(form.ContentHolder, exc);
					return false;
				}
				holiday.IsFullObject = true;
				globalData.Cache.Get<Holiday>()?.Add(holiday);
			}
			else
			{
				try
				{
					await holidays.Update(holiday);
				}
				catch (Exception exc)
				{
					form.LongTask.Finish(ltt);
					HttpExceptionParcer.RequestErrorParce(form.ContentHolder, exc);
					return false;
				}

				// After an update, each cached time period is checked against the holiday's new
				// length and tenants.
				var timePeriod = globalData.Cache.Get<TimePeriod>();
				if (timePeriod?.Count > 0)
				{
					foreach (var period in timePeriod)
					{
						// A holiday shorter than 2 is removed from every period's Vacations. For
						// example, "3,7,9" with ID 7 becomes "3,9".
						if (holiday.HolidayLength < 2)
						{
							var vacations = period.Vacations.StringToArrayOfInt().ToList();

							if (vacations.Contains(holiday.ID))
							{
								vacations.Remove(holiday.ID);
								period.Vacations = string.Join(",", vacations);
								period.EndEdit();
							}
						}

						// Unless InTenants is "0", the holiday is dropped from periods that share
						// no tenant with it.
						if (holiday.InTenants != "0")
						{
							var tInTenants = period.InTenants.StringToArrayOfInt();

							if (holiday.InTenantsAsArray.Intersect(tInTenants).Count() == 0)
							{
								var vacations = period.Vacations.StringToArrayOfInt().ToList();

								if (vacations.Contains(holiday.ID))
								{
									vacations.Remove(holiday.ID);
									period.Vacations = string.Join(",", vacations);
									period.EndEdit();
								}
							}
						}
					}
				}
			}

			// Commits the edit and opens a new edit session on the same object.
			holiday.EndEdit();
			holiday.BeginEdit();

			form.RefreshItemSorting();
			form.LongTask.Finish(ltt);
			return true;
		}

		public async Task<bool> Delete(Interfaces.ITreeForm form, ClientCommon.WebServiceModels.Interfaces.IBaseClass data)
		{
			// Any answer other than Yes cancels, with no server call.
			if (ThemedMessageBox.Show("Holiday deleting..."
					, "Do you really want to delete current record?"
					, MessageBoxButton.YesNo, MessageBoxResult.Yes
					, new ThemedMessageBoxParameters(MessageBoxImage.Question, false)
					{
						Owner = Window.GetWindow(form.ContentHolder),
						ShowActivated = true,
						AllowTextSelection = true,
						WindowStartupLocation = WindowStartupLocation.CenterOwner
					}) != MessageBoxResult.Yes)
			{
				return false;
			}

			LongTaskType ltt = LongTaskType.DeleteHolidays;
			form.LongTask.Start(ltt);
			try
			{
				await holidays.Delete(data.ID);
			}
			catch (Exception exc)
			{
				form.LongTask.Finish(ltt);
				HttpExceptionParcer.RequestErrorParce(form.ContentHolder, exc);
				return false;
			}

			// The holiday leaves the cache only after the server delete succeeds.
			globalData.Cache.Get<Holiday>()?.Remove((Holiday)data);

			form.LongTask.Finish(ltt);
			return true;
		}
	}
}
