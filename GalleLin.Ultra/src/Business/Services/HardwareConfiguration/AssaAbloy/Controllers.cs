/*
 * Fetches the AssaAbloy controller list from the server client, flags every item as a full object
 * and commits its edit state, then wraps the list in an ObservableCollection for binding. Progress
 * goes to the owner when it implements ILongTask, otherwise to the LongTask argument. A failure is
 * logged, reported on owner and turns into an empty collection.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Collections.ObjectModel;

using GalleLin.Common;
using GalleLin.Common.Interfaces;

using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.ClientCommon.WebServiceModels.AssaAbloy;

using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Extentions;

namespace GalleLin.Ultra.Business.Services.HardwareConfiguration.AssaAbloy
{
    using Helpers = GalleLin.Common.Helpers;
	/// <summary>
	/// Loads the AssaAbloy controllers for a screen, as Readers does for the readers.
	/// </summary>
	public class Controllers : GalleLin.Ultra.Business.Interfaces.HardwareConfiguration.AssaAbloy.IControllers
	{
		private readonly ILoggerAdapter<Controllers> logger;
		private readonly GalleLin.Ultra.Interfaces.ServerClient.HardwareConfiguration.AssaAbloy.IControllers client;

		public Controllers(ILoggerAdapter<Controllers> logger, GalleLin.Ultra.Interfaces.ServerClient.HardwareConfiguration.AssaAbloy.IControllers client)
		{
			this.logger = logger;
			this.client = client;
		}

		private enum LongTaskType
		{
			LoadControllers
		}

		public async Task<ObservableCollection<AssaAbloyController>> GetList(UIElement owner, ILongTask LongTask = null)
		{
			ObservableCollection<AssaAbloyController> result = null;

			// An owner that implements ILongTask replaces the LongTask argument.
			if (owner is ILongTask longTaskOnwer) LongTask = longTaskOnwer;

			LongTask?.LongTask?.Start(LongTaskType.LoadControllers);

			try
			{
				var items = await client.GetList().ConfigureAwait(false);

				// IsFullObject and EndEdit leave each freshly loaded controller unmodified. An
				// item not derived from BaseClass makes the cast null and throws, which fails the
				// whole load through the catch.
				foreach (var i in items) { (i as BaseClass).IsFullObject = true; (i as BaseClass).EndEdit(); }

				result = new ObservableCollection<AssaAbloyController>(items);

				LongTask?.LongTask?.Finish(LongTaskType.LoadControllers);
			}
			catch (Exception error)
			{
				logger.LogError(error, Helpers.GetFullName(this, nameof(GetList)));
				LongTask?.LongTask?.Finish(LongTaskType.LoadControllers);
				owner.RequestErrorParce(error);
			}

			return result ?? new ObservableCollection<AssaAbloyController>();
		}
	}
}
