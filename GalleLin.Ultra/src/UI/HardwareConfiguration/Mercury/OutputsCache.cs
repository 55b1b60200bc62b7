/*
 * Keeps the Mercury output list in the shared client cache and drives the outputs editor: it
 * preloads controllers and time periods, loads outputs into the form's sorted view, validates and
 * saves edits, checks whether an output may be deleted, deletes it, and fills defaults on new
 * objects. Every method works through an ITreeForm, whose ContentHolder owns the dialogs and
 * server requests and whose LongTask brackets each server call with a Start/Finish pair. Cached
 * lists from globalData.Cache are changed in place only after the server call succeeds, so bound
 * views follow. Delete itself neither asks for confirmation nor checks usage; CheckEnableDelete
 * does both.
 */
using DevExpress.Xpf.Core;

using Microsoft.Extensions.DependencyInjection;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Data;

using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.ClientCommon.WebServiceModels.Interfaces;
using GalleLin.ClientCommon.WebServiceModels.Mercury;
using GalleLin.ClientCommon.WebServiceModels.SystemAdministration;
using GalleLin.Common.Interfaces;
using GalleLin.Ultra.Business.Interfaces.HardwareConfiguration.Mercury;
using GalleLin.Ultra.Business.Interfaces.SystemAdministration;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Interfaces.ServerClient.HardwareConfiguration.Mercury;
using GalleLin.Ultra.Models;

using IControllers = GalleLin.Ultra.Business.Interfaces.HardwareConfiguration.Mercury.IControllers;

namespace GalleLin.Ultra.UI.HardwareConfiguration.Mercury
{
	public class OutputsCache(GlobalData globalData,
						 ILoggerAdapter<OutputsCache> logger,
						 GalleLin.Ultra.Interfaces.ServerClient.HardwareConfiguration.Mercury.IOutputs outputs) : CacheBase(globalData)
	{
		private readonly ILoggerAdapter<OutputsCache> logger = logger;
		private readonly GalleLin.Ultra.Interfaces.ServerClient.HardwareConfiguration.Mercury.IOutputs outputs = outputs;
		/// <summary>
		/// Keys for form.LongTask; every Start below is matched by a Finish on both the success and
		/// the error path.
		/// </summary>
		enum LongTaskType { SaveOutput, CheckDeleteOutput, DeleteOutput }
		internal async Task PreLoadCache(ITreeForm form)
		{
			// Returns without loading anything unless the form currently shows the Outputs
			// control.
			if (form.ContentHolder.Content is not Outputs control) return;

			var controllers = ((App)Application.Current).serviceProvider.GetRequiredService<IControllers>();
			var timePeriods = ((App)Application.Current).serviceProvider.GetRequiredService<ITimePeriods>();

			// Controllers and time periods are fetched concurrently, and both must finish before
			// the lists are read back from the cache.
			await Task.WhenAll(new List<Task>
			{
				DataReceiverHelper.GetServerData<MercuryController>(this, form, globalData,
					() => controllers.GetList(form.ContentHolder, form)),
				DataReceiverHelper.GetServerData<TimePeriod>(this, form, globalData,
					() => timePeriods.GetList(form.ContentHolder, form))
			});

			control.ControllersSource.Source = globalData.Cache.Get<MercuryController>();
			((ListCollectionView)control.ControllersSource.View).CustomSort = new ClientCommon.ByNameSorter();

			control.TimePeriodsSource.Source = globalData.Cache.Get<TimePeriod>();
			((ListCollectionView)control.TimePeriodsSource.View).CustomSort = new ClientCommon.ByNameSorter();

			// The form's filter is built from the controller list, so it must run after the
			// controllers have been cached.
			await form.SetFilterBySource(globalData.Cache.Get<MercuryController>());
		}
		internal async Task GetItems(ITreeForm form)
		{
			var list = ((App)Application.Current).serviceProvider.GetRequiredService<GalleLin.Ultra.Business.Interfaces.HardwareConfiguration.Mercury.IOutputs>();

			await DataReceiverHelper.GetServerData<MercuryOutput>(this, form, globalData,
				() => list.GetList(form.ContentHolder, form));

			// The flag stays false while the source and its sort are swapped and becomes true only
			// once both are set.
			form.ItemsSortedSourceSorceCompletelySet = false;
			form.ItemsSortedSource.Source = globalData.Cache.Get<MercuryOutput>();
			((ListCollectionView)form.ItemsSortedSource.View).CustomSort = new ClientCommon.ByNameSorter();
			form.ItemsSortedSourceSorceCompletelySet = true;
		}
		internal async Task<bool> Save(ITreeForm form, IBaseClass data)
		{
			var OutputsCache = globalData.Cache.Get<MercuryOutput>();
			var output = (MercuryOutput)data;

			var validationmessage = string.Empty;
			// The name check ignores case and skips the output's own ID, so re-saving an unchanged
			// name passes; if both checks fail, the address message below replaces this one.
			if (OutputsCache.Any(x => x.Name.ToLower() == output.Name.ToLower() && x.ID != output.ID))
				validationmessage = $"Output with name '{output.Name}' already exists";
			if (OutputsCache.Any(x => x.ControllerID == output.ControllerID &&
									x.MRModelID == output.MRModelID &&
									x.Channel == output.Channel &&
									x.Sio == output.Sio &&
									x.Number == output.Number && x.ID != output.ID))
				validationmessage =
					$"Output with address '{output.MRModelID}:{output.Channel}:{output.Sio}:{output.Number}' already exists";

			if (!string.IsNullOrEmpty(validationmessage))
			{
				ThemedMessageBox.Show(
					title: "Output validation",
					text: validationmessage,
					MessageBoxButton.OK,
					MessageBoxResult.OK,
					new ThemedMessageBoxParameters(MessageBoxImage.Error, showButtonGlyphs: false)
					{
						Owner = Window.GetWindow(form.ContentHolder),
						ShowActivated = true,
						AllowTextSelection = true,
						WindowStartupLocation = WindowStartupLocation.CenterOwner
					});
				return false;
			}

			form.LongTask.Start(LongTaskType.SaveOutput);

			try
			{
				// int.MaxValue marks an object not yet on the server; it gets the server-assigned
				// ID and joins the cache only after Add succeeds.
				if (output.ID == int.MaxValue)
				{
					output.ID = await outputs.Add(output);
					output.IsFullObject = true;
					OutputsCache.Add(output);
				}
				else
				{
					await outputs.Update(output);
				}

				// Ending and then restarting the edit leaves the saved output in edit mode again.
				output.EndEdit();
				output.BeginEdit();
			}
			catch (Exception e)
			{
				// The error path finishes the long task itself because the Finish after the try is
				// skipped by the return.
				form.LongTask.Finish(LongTaskType.SaveOutput);
				HttpExceptionParcer.RequestErrorParce(form.ContentHolder, e);
				return false;
			}

			form.LongTask.Finish(LongTaskType.SaveOutput);
			return true;
		}
		internal async Task<bool> CheckEnableDelete(ITreeForm form, IBaseClass data)
		{
			if (ThemedMessageBox.Show(
					title: "Output deleting...",
					text: "Do you really want to delete current output?",
					MessageBoxButton.YesNo,
					MessageBoxResult.Yes,
					new ThemedMessageBoxParameters(MessageBoxImage.Warning, showButtonGlyphs: false)
					{
						Owner = Window.GetWindow(form.ContentHolder),
						ShowActivated = true,
						AllowTextSelection = true,
						WindowStartupLocation = WindowStartupLocation.CenterOwner
					}) != MessageBoxResult.Yes)
				return false;

			form.LongTask.Start(LongTaskType.CheckDeleteOutput);

			try
			{
				// A non-blank result lists what still uses the output, and blank means it can be
				// deleted; the long task ends before any dialog opens.
				string check = await outputs.CheckForDelete(data.ID);

				form.LongTask.Finish(LongTaskType.CheckDeleteOutput);

				if (!string.IsNullOrWhiteSpace(check))
				{
					ThemedMessageBox.Show(title: "Output deleting...",
						text: $"Current output used by:{Environment.NewLine}{check}",
						MessageBoxButton.OK,
						MessageBoxResult.OK,
						new ThemedMessageBoxParameters(MessageBoxImage.Error, showButtonGlyphs: false)
						{
							Owner = Window.GetWindow(form.ContentHolder),
							ShowActivated = true,
							AllowTextSelection = true,
							WindowStartupLocation = WindowStartupLocation.CenterOwner
						});
					return false;
				}

				return true;
			}
			catch (Exception e)
			{
				form.LongTask.Finish(LongTaskType.CheckDeleteOutput);
				HttpExceptionParcer.RequestErrorParce(form.ContentHolder, e);
				return false;
			}
		}
		internal void InitNewObject(BaseClass baseClass)
		{
			if (baseClass is not MercuryOutput output) return;

			// The model is always set to ioNET, whatever the object held.
			output.MRModelID = Common.Mercury.MRModel.ioNET;

			// A missing controller defaults to the first cached controller, or to 0 when none are
			// cached.
			if (output.ControllerID == default)
				output.ControllerID = globalData.Cache.Get<MercuryController>()?.FirstOrDefault()?.ID ?? default;

			// Picks the lowest free number among outputs with the same controller, channel and
			// Sio: for [0,1,3], Range(0,3) gives 0..2, so the gap 2 is used; for [0,1,2],
			// Range(0,2) has no gap, so Length 3 is used; for [2], 0 is chosen.
			var numbers = globalData.Cache.Get<MercuryOutput>()?
							.Where(x => x.ControllerID == output.ControllerID && x.Channel == output.Channel && x.Sio == output.Sio)
							.OrderBy(x => x.Number).Select(x => (int)x.Number).ToArray() ?? [];
			if (numbers.Length == default)
				output.Number = default;
			else if (numbers.Length > default(int))
			{
				var mn = Enumerable.Range(default, numbers[^1]).Except(numbers).ToArray();
				if (mn.Length > default(int))
					output.Number = (byte)mn[default];
				else
					output.Number = (byte)numbers.Length;
			}

			if (output.Number > 255)
				output.Number = default;
		}
		internal async Task<bool> Delete(ITreeForm form, IBaseClass data)
		{
			form.LongTask.Start(LongTaskType.DeleteOutput);

			try
			{
				// First throws if the output is missing from the cache, and the catch handles
				// that. The item is found before the server delete and removed from the cache only
				// after the delete succeeds.
				var remove = globalData.Cache.Get<MercuryOutput>().First(x => x.ID == data.ID);
				await outputs.Delete(data.ID);
				globalData.Cache.Get<MercuryOutput>().Remove(remove);

				form.LongTask.Finish(LongTaskType.DeleteOutput);
			}
			catch (Exception e)
			{
				form.LongTask.Finish(LongTaskType.DeleteOutput);
				HttpExceptionParcer.RequestErrorParce(form.ContentHolder, e);
				return false;
			}

			return true;
		}
	}
}
