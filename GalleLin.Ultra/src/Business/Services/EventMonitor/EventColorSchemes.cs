/*
 * Loads event color schemes from the server-side IEventColorSchemes client and turns each one into
 * an EventGridColorViewModel. The long task is started before the request and finished on both
 * success and failure. Errors are logged and handed to the owner rather than thrown.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.Ultra.Business.Interfaces.EventMonitor;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.ViewModels.Settings.EventColors;

namespace GalleLin.Ultra.Business.Services.EventMonitor
{
    using Helpers = GalleLin.Common.Helpers;
	/// <inheritdoc />
	public class EventColorSchemes : IEventColorSchemes
	{
		private readonly ILoggerAdapter<EventColorSchemes> logger;
		private readonly GalleLin.Ultra.Interfaces.ServerClient.Common.IEventColorSchemes colorSchemes;


		/// <summary>
		/// Type operation to Long task
		/// </summary>
		private enum LongTaskType
		{
			LoadEventColors = 0,
		}

		/// <summary>
		/// Конструктор
		/// </summary>
		public EventColorSchemes(
			ILoggerAdapter<EventColorSchemes> logger,
			GalleLin.Ultra.Interfaces.ServerClient.Common.IEventColorSchemes colorSchemes)
		{
			this.logger = logger;
			this.colorSchemes = colorSchemes;
		}

		/// <inheritdoc />
		public async Task<ObservableCollection<EventGridColorViewModel>> Get(UIElement owner, ILongTask LongTask = null)
		{
			ObservableCollection<EventGridColorViewModel> list = null;

			if (owner is ILongTask task) LongTask = task;
			LongTask?.LongTask?.Start(LongTaskType.LoadEventColors);

			try
			{
				var data = await colorSchemes.GetList().ConfigureAwait(false);
				// The collection is created before the loop. If a later item fails, list already
				// holds the earlier view models, and that partial list is returned.
				list = new ObservableCollection<EventGridColorViewModel>();
				foreach (var item in data)
				{
					// Only ID, Name and Description are copied from each server item; its other
					// fields do not reach the view model.
					var model = new EventGridColorViewModel
					{
						ID = item.ID,
						Name = item.Name,
						Description = item.Description
					};
					// EndEdit is called on each view model after its properties are set and before
					// it is added.
					model.EndEdit();
					list.Add(model);
				}

				LongTask?.LongTask?.Finish(LongTaskType.LoadEventColors);
			}
			catch (Exception e)
			{
				logger.LogError(e, Helpers.GetFullName(this));
				LongTask?.LongTask?.Finish(LongTaskType.LoadEventColors);
				owner.RequestErrorParce(e);
			}

			// Returns an empty collection when the request failed before list was assigned.
			return list ?? new ObservableCollection<EventGridColorViewModel>();
		}
	}
}
