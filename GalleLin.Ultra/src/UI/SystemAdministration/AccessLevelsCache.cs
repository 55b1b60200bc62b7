/*
 * Loads and holds the data an access-level editor needs, and saves or deletes access levels
 * through a server client. GetList fills the form's sorted list from the global AccessLevel cache.
 * PreLoadCache runs the tenant, time-period, group, elevator, controller and device loads in
 * parallel, then binds the editor's list views to the results. GetAsync fills in door and floor
 * names from DoorsCache and FloorsCache, so those names stay unset until LoadAvailableDevices has
 * run. Save and Delete wrap each server call in a LongTask Start/Finish pair and keep the global
 * AccessLevel cache in step, with an ID of int.MaxValue marking an access level not yet stored on
 * the server.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using DevExpress.Xpf.Core;
using Microsoft.Extensions.DependencyInjection;
using GalleLin.Common;
using GalleLin.ClientCommon;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.ClientCommon.WebServiceModels.DCD;
using GalleLin.ClientCommon.WebServiceModels.Interfaces;
using GalleLin.ClientCommon.WebServiceModels.SystemAdministration;
using GalleLin.Ultra.Business.Interfaces.SystemAdministration;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Helpers;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Interfaces.ServerClient.SystemAdministration;
using GalleLin.Ultra.Models;
using ITimePeriods = GalleLin.Ultra.Business.Interfaces.SystemAdministration.ITimePeriods;
using IGroups = GalleLin.Ultra.Business.Interfaces.SystemAdministration.IGroups;

namespace GalleLin.Ultra.UI.SystemAdministration
{
	public class AccessLevelsCache
		: CacheBase
	{
		/// <summary>
		/// Keys passed to the form's LongTask Start and Finish; each method here that starts one
		/// finishes it on every return and error path.
		/// </summary>
		private enum LongTaskType
		{
			LoadDevices,
			SaveAccessLevel,
			DeleteAccessLevel,
			LoadAccessLevelInfo
		} 

		/// <summary>
		/// Server client used for add, update, delete, single get and the device list; it is a
		/// different interface from the business IAccessLevels that GetList resolves.
		/// </summary>
		private readonly GalleLin.Ultra.Interfaces.ServerClient.SystemAdministration.IAccessLevels accessLevels;

		/// <summary>
		/// Stays null until LoadAvailableDevices succeeds, and each successful load replaces it
		/// with a new collection.
		/// </summary>
		public ObservableCollection<ObjectForAccessLevel> DoorsCache { get; private set; }

		public ObservableCollection<ObjectForAccessLevel> FloorsCache { get; private set; }

		/// <summary>
		/// Set in the PreLoadCache controller continuation; it stays null if that load fails or
		/// yields null, and the controllers view is then bound to null.
		/// </summary>
		public ObservableCollection<IGroupFilter> ControllersCache { get; private set; }

		public AccessLevelsCache(GlobalData globalData, GalleLin.Ultra.Interfaces.ServerClient.SystemAdministration.IAccessLevels accessLevels)
			: base(globalData)
		{
			this.accessLevels = accessLevels;
		}

		internal async Task GetList(ITreeForm form)
		{
			ServiceProvider provider = ((App)System.Windows.Application.Current).serviceProvider;
			// Resolved from the application's service container rather than injected, and used
			// only for loading the list into the global cache.
			GalleLin.Ultra.Business.Interfaces.SystemAdministration.IAccessLevels accessLevelList = provider.GetService<GalleLin.Ultra.Business.Interfaces.SystemAdministration.IAccessLevels>();
			await DataReceiverHelper.GetServerData(this, form, globalData,
				() => accessLevelList.GetList(form.ContentHolder, form));

			// The flag is cleared before Source and CustomSort are assigned and set again once
			// both are in place, so it brackets the moment the view has a source but not yet its
			// sort.
			form.ItemsSortedSourceSorceCompletelySet = false;
			form.ItemsSortedSource.Source = globalData.Cache.Get<AccessLevel>();
			((ListCollectionView)form.ItemsSortedSource.View).CustomSort = new ByNameSorter();
			form.ItemsSortedSourceSorceCompletelySet = true;
		}

		internal async Task<bool> Save(ITreeForm form, IBaseClass data)
		{
			var accessLevel = (AccessLevel)data;
			// Names compare case-insensitively, and the item's own ID is excluded so saving under
			// an unchanged name passes; an existing "Main" blocks a new "main". If the cache is
			// null, the comparison with true fails and the check is skipped.
			if (globalData.Cache.Get<AccessLevel>()?.Any(x => x.Name.ToLower() == accessLevel.Name.ToLower() && x.ID != accessLevel.ID) == true)
			{
				ThemedMessageBox.Show("Access Level validation",
					$"Access Level with name '{accessLevel.Name}' already exists",
					MessageBoxButton.OK,
					MessageBoxResult.OK,
					new ThemedMessageBoxParameters(MessageBoxImage.Error)
					{
						Owner = Window.GetWindow(form.ContentHolder),
						ShowActivated = true,
						AllowTextSelection = true,
						WindowStartupLocation = WindowStartupLocation.CenterOwner
					});
				return false;
			}

			// Started only after validation, so the early false return leaves no task open.
			form.LongTask.Start(LongTaskType.SaveAccessLevel);

			// int.MaxValue marks an access level that has never been sent to the server.
			if (accessLevel.ID == int.MaxValue)
			{
				try
				{
					// The ID returned by the server replaces the int.MaxValue placeholder before
					// the item enters the cache.
					accessLevel.ID = await accessLevels.Add((AccessLevel)data);
				}
				catch (Exception exception)
				{
					form.LongTask.Finish(LongTaskType.SaveAccessLevel);
					HttpExceptionParcer.RequestErrorParce(form.ContentHolder, exception);
					return false;
				}

				// Marked full before it is added, so GetAsync will not fetch it again from the
				// server.
				accessLevel.IsFullObject = true;
				globalData.Cache.Get<AccessLevel>()?.Add(accessLevel);
			}
			else
			{	
				try
				{
					await accessLevels.Update((AccessLevel)data);
				}
				catch (Exception exception)
				{
					form.LongTask.Finish(LongTaskType.SaveAccessLevel);
					HttpExceptionParcer.RequestErrorParce(form.ContentHolder, exception);
					return false;
				}
				// The name may have changed, so the sorted view is refreshed.
				form.RefreshItemSorting();
			}

			// EndEdit followed by BeginEdit commits the saved values as the new baseline and opens
			// a fresh edit session.
			accessLevel.EndEdit();
			accessLevel.BeginEdit();

			form.LongTask.Finish(LongTaskType.SaveAccessLevel);
			return true;
		}

		internal async Task<bool> Delete(ITreeForm form, IBaseClass data)
		{
			// Any answer other than Yes, including closing the box, cancels without a server call.
			if (ThemedMessageBox.Show("Access Level deleting...", "Do you really want to delete current access level?",
				    MessageBoxButton.YesNo, MessageBoxResult.Yes, new ThemedMessageBoxParameters(MessageBoxImage.Question)
				    {
					    Owner = Window.GetWindow(form.ContentHolder),
					    ShowActivated = true,
					    AllowTextSelection = true,
					    WindowStartupLocation = WindowStartupLocation.CenterOwner
				    }) != MessageBoxResult.Yes)
			{
				return false;
			}

			form.LongTask.Start(LongTaskType.DeleteAccessLevel);
			try
			{
				await accessLevels.Delete(data.ID);
				// The item leaves the cache only after the server delete succeeds; if Delete
				// throws, the cache is untouched.
				globalData.Cache.Get<AccessLevel>()?.Remove((AccessLevel)data);
				form.LongTask.Finish(LongTaskType.DeleteAccessLevel);
			}
			catch (Exception httpException)
			{
				form.LongTask.Finish(LongTaskType.DeleteAccessLevel);
				HttpExceptionParcer.RequestErrorParce(form.ContentHolder, httpException);
				return false;
			}

			return true;
		}

		internal async Task PreLoadCache(ITreeForm form)
		{
			// Runs only when the form is showing the AccessLevels view, whose list sources are
			// bound below.
			if (form.ContentHolder.Content is not AccessLevels control)
			{
				return;
			}

			ServiceProvider provider = ((App)System.Windows.Application.Current).serviceProvider;
			
			GalleLin.Ultra.Business.Interfaces.HardwareConfiguration.ITenants tenants = provider.GetService<GalleLin.Ultra.Business.Interfaces.HardwareConfiguration.ITenants>();
			ITimePeriods timePeriods = provider.GetService<ITimePeriods>();
			IGroups groups = provider.GetService<IGroups>();
			GalleLin.Ultra.Business.Interfaces.HardwareConfiguration.DCD.IElevators elevators = provider.GetService<GalleLin.Ultra.Business.Interfaces.HardwareConfiguration.DCD.IElevators>();
			
			IOperatorCommandHelper operatorCommandHelper =  provider.GetService<IOperatorCommandHelper>();
			
			// The allowed hardware types drive both the controller load and whether the DCD caches
			// are subscribed after loading.
			List<HardwareType> AllowedHardwarwareType = operatorCommandHelper.GetAllowedHardwareTypes();
			
			// All loads start at once; the awaited WhenAll waits for every one, then rethrows the
			// first fault, if any.
			List<Task> tasks = new List<Task>
			{
				DataReceiverHelper.GetServerData(this, form, globalData,
					() => tenants.Get(form.ContentHolder, form)),
				DataReceiverHelper.GetServerData(this, form, globalData,
					() => timePeriods.GetList(form.ContentHolder, form)),
				DataReceiverHelper.GetServerData(this, form, globalData,
					() => groups.GetList(form.ContentHolder, form)), 
				
				DataReceiverHelper.GetServerData(this, form, globalData,
					() => elevators.GetList(form.ContentHolder, form)), 

				
				operatorCommandHelper.Load_Controllers(AllowedHardwarwareType, form, form,
					new List<BaseHardwareClass>
					{
						new DCDSite
						{
							// ID -1 keeps this entry apart from the ID 0 "Visible from other
							// tenants" entry added below.
							ID = -1,
							TenantID = 0,
							Name = "All controllers"
						}
					}).ContinueWith(t =>
				{
					if (t.Exception != null)
					{
						// The Handle predicate throws the first inner exception, which faults this
						// continuation so the WhenAll await sees the error.
						t.Exception.Handle(x =>
						{
							throw x;
						});
						return;
					}
					
					if (t.IsCompleted && !t.IsFaulted && !t.IsCanceled && t.Result != null)
					{
						ControllersCache = new ObservableCollection<IGroupFilter>(t.Result.Cast<IGroupFilter>());
						// The extra tenant entry is added only when the license has SeveralTenants
						// and it is enabled.
						if (globalData.License.OptionalFeatures.Any(x => x.Feature == OptionalFeatures.SeveralTenants && x.IsEnabled))
						{
							ControllersCache.Add(new DCDSite
							{
								ID = 0,
								TenantID = 0,
								Name = "Visible from other tenants"
							});
						}
					}
				}),
				LoadAvailableDevices(Window.GetWindow(form.ContentHolder), form)
			};
			await Task.WhenAll(tasks);
			
			// The door, site and floor caches are subscribed only when DigitalCodeDevice is an
			// allowed hardware type.
			if (AllowedHardwarwareType.Contains(HardwareType.DigitalCodeDevice))
			{
				SubscribeToEvents(globalData.Cache.Get<DCDDoor>());
				SubscribeToEvents(globalData.Cache.Get<DCDSite>());
				SubscribeToEvents(globalData.Cache.Get<DCDFloor>());
			}
			
			// Views are set up only after WhenAll, so each source points at a collection the loads
			// above have filled.
			control.TimePeriodsListSource.Source = globalData.Cache.Get<TimePeriod>();
			ListCollectionView TimePeriodView = (ListCollectionView)control.TimePeriodsListSource.View;
			TimePeriodView.CustomSort = new ByNameSorter();
			TimePeriodView.Filter = control.TimePeriodFilter;

			control.TenantListSource.Source = globalData.Cache.Get<Tenant>();
			((ListCollectionView)control.TenantListSource.View).CustomSort = new ByNameSorter();

			// Same tenant collection as TenantListSource, but bound through a separate view so
			// only this one is filtered.
			control.TenantFilterSource.Source = globalData.Cache.Get<Tenant>();
			ListCollectionView AccessLevelTenantView = (ListCollectionView)control.TenantFilterSource.View;
			AccessLevelTenantView.CustomSort = new ByNameSorter();
			AccessLevelTenantView.Filter = control.TenantFilterBoxFilter;

			control.ControllersListSource.Source = ControllersCache;
			ListCollectionView ControllersView = (ListCollectionView)control.ControllersListSource.View;
			ControllersView.CustomSort = new ByNameSorter();
			ControllersView.Filter = control.ControllersFilter;

			await form.SetFilterBySource(globalData.Cache.Get<Tenant>());
		}

		internal async Task GetAsync(ITreeForm form, IBaseClass data)
		{
			AccessLevel accessLevel = data as AccessLevel;

			// Nothing is fetched for a non-AccessLevel, an item already complete, or a new item
			// with no server record yet.
			if (accessLevel == null
			    || accessLevel.IsFullObject
			    || accessLevel.ID == int.MaxValue)
			{
				return;
			}

			form.LongTask.Start(LongTaskType.LoadAccessLevelInfo);
			try
			{
				// Pending edits are captured before the server data is applied, so the baseline
				// reset at the end happens only when the user had no unsaved changes.
				bool isChanged = accessLevel.HasChanges;
				AccessLevel? receivedData = await accessLevels.Get(accessLevel.ID);

				if (receivedData == null)
				{
					form.LongTask.Finish(LongTaskType.LoadAccessLevelInfo);
					ThemedMessageBox.Show("Access Levels", $"Access level with ID={accessLevel.ID} not found",
						MessageBoxButton.OK,
						MessageBoxResult.OK, new ThemedMessageBoxParameters(MessageBoxImage.Error)
						{
							Owner = Window.GetWindow(this),
							ShowActivated = true,
							AllowTextSelection = true,
							WindowStartupLocation = WindowStartupLocation.CenterOwner
						});
					return;
				}

				// Server values are copied into the existing instance rather than replacing it, so
				// the cached object and its bindings stay the same.
				accessLevel.Update(receivedData);
				accessLevel.IsFullObject = true;

				foreach (AccessLevelObject obj in accessLevel.AccessLevelObjects)
				{
					BaseHardwareClass? objectInformation = null;
					switch (obj.AccessLevelObjectType)
					{
						case AccessLevelObjectType.Door:
							if (DoorsCache != null)
							{
								// Both the ID and the hardware type must match, since a door's ID
								// alone is not checked against other hardware.
								objectInformation = DoorsCache.OfType<BaseHardwareClass>().FirstOrDefault(x => x.ID == obj.ObjectID && Converter.ObjectType2HardwareType(x.ObjectType) == obj.HardwareType);
							}
							
							break;

						case AccessLevelObjectType.Floor:
							if (FloorsCache != null)
							{
								objectInformation = FloorsCache.FirstOrDefault(x => x.ID == obj.ObjectID && Converter.ObjectType2HardwareType(x.ObjectType) == obj.HardwareType);
							}
							
							break;

						case AccessLevelObjectType.Group:
							// Groups match on ID only, and the group's type is copied onto the
							// access-level object.
							if (globalData.Cache.Get<Group>() != null)
							{
								Group? group = globalData.Cache.Get<Group>()?.FirstOrDefault(x => x.ID == obj.ObjectID);

								objectInformation = group;

								if (group != null)
								{
									obj.GroupType = group.GroupType;
								}
							}
							break;
					}

					if (objectInformation != null)
					{
						obj.Name = objectInformation.Name;
					}

					// The time-period name is looked up for every object type, reusing
					// objectInformation only as a holder for the name.
					TimePeriod? timePeriod = globalData.Cache.Get<TimePeriod>()?.FirstOrDefault(x => x.ID == obj.TimePeriodID);
					objectInformation = timePeriod;
					if (objectInformation != null)
					{
						obj.TimePeriodName = objectInformation.Name;
					}
				}

				accessLevel.IsFullObject = true;
				if (!isChanged)
				{
					accessLevel.EndEdit();
					accessLevel.BeginEdit();
				}

				form.LongTask.Finish(LongTaskType.LoadAccessLevelInfo);
			}
			catch (Exception exception)
			{
				form.LongTask.Finish(LongTaskType.LoadAccessLevelInfo);
				HttpExceptionParcer.RequestErrorParce(form.ContentHolder, exception);
			}
		}
		
		/// <summary>
		/// Returns the continuation task so PreLoadCache can await it. A synchronous throw from
		/// Start or GetAvailableDevices is shown to the user and turned into a completed task, so
		/// WhenAll does not fail on it.
		/// </summary>
		public Task LoadAvailableDevices(Window window, ILongTask longTask)
		{
			try
			{
				longTask.LongTask.Start(LongTaskType.LoadDevices);
				return accessLevels.GetAvailableDevices().ContinueWith(t =>
				{
					if (t.Exception != null)
					{
						// Rethrowing here faults the returned task, so the caller awaiting it sees
						// the error; LoadDevices is finished first, because the Finish call below
						// is skipped on this path.
						longTask.LongTask.Finish(LongTaskType.LoadDevices);
						t.Exception.Handle(x =>
						{
							throw x;
						});
					}
					else if (t.IsCompleted && !t.IsFaulted && !t.IsCanceled && t.Result != null)
					{
						// Each device's edit state is committed before it enters DoorsCache or
						// FloorsCache.
						foreach (ObjectForAccessLevel objForAccessLevel in t.Result)
						{
							objForAccessLevel.EndEdit();
						}

						// Readers go to DoorsCache and floors to FloorsCache; devices of any other
						// global hardware type are dropped.
						DoorsCache = new ObservableCollection<ObjectForAccessLevel>(t.Result
							.Where(x => x.ObjectType.ObjectType2GlobalHardwareType() == GlobalHardwareType.Reader));
						FloorsCache = new ObservableCollection<ObjectForAccessLevel>(t.Result
							.Where(x => x.ObjectType.ObjectType2GlobalHardwareType() == GlobalHardwareType.Floor));
					}
					// Reached only when no exception occurred; a canceled or null result finishes
					// the task without replacing either cache.
					longTask.LongTask.Finish(LongTaskType.LoadDevices);
				});
			}
			catch (Exception exception)
			{
				longTask.LongTask.Finish(LongTaskType.LoadDevices);
				HttpExceptionParcer.RequestErrorParce(window, exception);
				return Task.CompletedTask;
			}
		}
	}
}
