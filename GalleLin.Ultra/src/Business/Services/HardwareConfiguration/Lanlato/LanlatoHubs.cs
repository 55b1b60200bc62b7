/*
 * Loads the Lanlato hub list through the injected ILanlatoHubs client and returns it as an
 * ObservableCollection for binding. GetList starts the LoadHubs task on the chosen tracker, marks
 * each item with IsFullObject and EndEdit, and finishes the task on both the success and error
 * paths. Any exception is logged and forwarded to the owner.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Collections.ObjectModel;

using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.Ultra.Models;

using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.ClientCommon.WebServiceModels.Lanlato;

using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Interfaces.ServerClient.HardwareConfiguration.Lanlato;

using GalleLin.Ultra.Extentions;


namespace GalleLin.Ultra.Business.Services.HardwareConfiguration.Lanlato
{
    using Helpers = GalleLin.Common.Helpers;
	/// <summary>
	/// للتعامل مع أجهزة الأبواب
	/// </summary>
	/// 
	public class LanlatoHubs : GalleLin.Ultra.Business.Interfaces.HardwareConfiguration.Lanlato.ILanlatoHubs
	{
		private readonly ILoggerAdapter<LanlatoHubs> logger;
		private readonly ILanlatoHubs _Hubs;

		public LanlatoHubs(ILoggerAdapter<LanlatoHubs> logger, ILanlatoHubs hubs)
		{
			this.logger = logger;
			this._Hubs = hubs;
		}

		#region LongTaskType
		private enum LongTaskType
		{
			LoadHubs
		}
		#endregion LongTaskType

		public async Task<ObservableCollection<LanlatoHub>> GetList(UIElement owner, ILongTask LongTask = null)
		{
			ObservableCollection<LanlatoHub> result = null;

			if (owner is ILongTask longTaskOnwer) LongTask = longTaskOnwer;

			LongTask?.LongTask?.Start(LongTaskType.LoadHubs);

			try
			{
				var items = await _Hubs.GetList().ConfigureAwait(false);
				// Unlike the AssaAbloy list services, a null list is checked here rather than
				// caught. result stays null, and the method returns an empty collection without
				// logging or reporting an error.
				if (items != null)
				{
					foreach (var i in items)
					{
						(i as BaseClass).IsFullObject = true;
						(i as BaseClass).EndEdit();
					}

					result = new ObservableCollection<LanlatoHub>(items);
				}
				LongTask?.LongTask?.Finish(LongTaskType.LoadHubs);
			}
			catch (Exception error)
			{
				logger.LogError(error, Helpers.GetFullName(this, nameof(GetList)));

				LongTask?.LongTask?.Finish(LongTaskType.LoadHubs);

				owner.RequestErrorParce(error);
			}

			return result ?? new ObservableCollection<LanlatoHub>();
		}
	}
}
