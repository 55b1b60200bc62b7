/*
 * Fetches the AssaAbloy door list from the server client and returns it as an
 * ObservableCollection, with each door flagged as a full object and its edits committed. Progress
 * is started and finished under LoadDoors, on the owner if it implements ILongTask. Any exception
 * is logged, reported on owner and yields an empty collection instead of an error.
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
	/// Loads the AssaAbloy doors for a screen, as Readers does for the readers.
	/// </summary>
	public class Doors : GalleLin.Ultra.Business.Interfaces.HardwareConfiguration.AssaAbloy.IDoors
	{
		private readonly ILoggerAdapter<Doors> logger;
		private readonly GalleLin.Ultra.Interfaces.ServerClient.HardwareConfiguration.AssaAbloy.IDoors client;

		public Doors(ILoggerAdapter<Doors> logger, GalleLin.Ultra.Interfaces.ServerClient.HardwareConfiguration.AssaAbloy.IDoors client)
		{
			this.logger = logger;
			this.client = client;
		}

		private enum LongTaskType
		{
			LoadDoors
		}

		public async Task<ObservableCollection<AssaAbloyDoor>> GetList(UIElement owner, ILongTask LongTask = null)
		{
			ObservableCollection<AssaAbloyDoor> result = null;

			if (owner is ILongTask longTaskOnwer) LongTask = longTaskOnwer;

			LongTask?.LongTask?.Start(LongTaskType.LoadDoors);

			try
			{
				var items = await client.GetList().ConfigureAwait(false);

				// A null list, or an item not derived from BaseClass, throws here and is handled
				// like a request error.
				foreach (var i in items) { (i as BaseClass).IsFullObject = true; (i as BaseClass).EndEdit(); }

				result = new ObservableCollection<AssaAbloyDoor>(items);

				LongTask?.LongTask?.Finish(LongTaskType.LoadDoors);
			}
			catch (Exception error)
			{
				logger.LogError(error, Helpers.GetFullName(this, nameof(GetList)));
				LongTask?.LongTask?.Finish(LongTaskType.LoadDoors);
				owner.RequestErrorParce(error);
			}

			// Never null, so a caller cannot tell a failed load from an empty list by the result
			// alone.
			return result ?? new ObservableCollection<AssaAbloyDoor>();
		}
	}
}
