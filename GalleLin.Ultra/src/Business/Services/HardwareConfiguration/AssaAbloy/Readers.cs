/*
 * Loads the door reader list through the injected IReaders client, held in the field named
 * controllers, and returns it as an ObservableCollection. The flow matches the other list
 * services: choose the tracker, start LoadReaders, await the client, mark each item with
 * IsFullObject and EndEdit, then wrap the items. On failure the error is logged, the task is
 * finished and the error is shown through the owner, and an empty collection is returned.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Collections.ObjectModel;

using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.Ultra.Models;

using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.ClientCommon.WebServiceModels.AssaAbloy;

using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Interfaces.ServerClient.HardwareConfiguration.AssaAbloy;
using GalleLin.Ultra.Extentions;

namespace GalleLin.Ultra.Business.Services.HardwareConfiguration.AssaAbloy
{
    using Helpers = GalleLin.Common.Helpers;
	/// <summary>
	/// للتعامل مع قارئات الأبواب
	/// </summary>
	/// 
	public class Readers : GalleLin.Ultra.Business.Interfaces.HardwareConfiguration.AssaAbloy.IReaders
	{
		private readonly ILoggerAdapter<Readers> logger;
		private readonly IReaders controllers;
		private readonly GlobalData globalData;

		public Readers(ILoggerAdapter<Readers> logger, IReaders controllers, GlobalData globalData)
		{
			this.logger = logger;
			this.controllers = controllers;
			this.globalData = globalData;
		}

		#region LongTaskType

		private enum LongTaskType
		{
			LoadReaders
		}

		#endregion LongTaskType

		public async Task<ObservableCollection<AssaAbloyReader>> GetList(UIElement owner, ILongTask LongTask = null)
		{
			ObservableCollection<AssaAbloyReader> result = null;

			if (owner is ILongTask longTaskOnwer) LongTask = longTaskOnwer;

			LongTask?.LongTask?.Start(LongTaskType.LoadReaders);

			try
			{
				var items = await controllers.GetList().ConfigureAwait(false);

				// Each item is cast to BaseClass so the flag and the EndEdit call can be applied
				// to it; a null list from the client throws here and takes the catch path.
				foreach (var i in items) { (i as BaseClass).IsFullObject = true; (i as BaseClass).EndEdit(); }

				result = new ObservableCollection<AssaAbloyReader>(items);

				LongTask?.LongTask?.Finish(LongTaskType.LoadReaders);
			}
			catch (Exception error)
			{
				logger.LogError(error, Helpers.GetFullName(this, nameof(GetList)));

				LongTask?.LongTask?.Finish(LongTaskType.LoadReaders);

				owner.RequestErrorParce(error);
			}

			return result ?? new ObservableCollection<AssaAbloyReader>();
		}
	}
}
