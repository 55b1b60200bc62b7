/*
 * Loads the magnetic card field list through the injected IMagCardFields client and returns it as
 * an ObservableCollection for binding. GetList picks a progress tracker, starts the
 * LoadMagCardField task, awaits the client, sets IsFullObject and calls EndEdit on each item, then
 * wraps the items. On any exception it logs the error, finishes the task and passes the error to
 * the owner element. The caller gets an empty collection rather than null.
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
	/// للتعامل مع حقول بطاقات الممغنطة 
	/// </summary>

	public class MagCardFields : GalleLin.Ultra.Business.Interfaces.HardwareConfiguration.AssaAbloy.IMagCardFields
	{
		private readonly ILoggerAdapter<MagCardFields> logger;
		/// <summary>
		/// Client from the ServerClient interfaces whose GetList supplies the raw items; this class
		/// only adds progress tracking and error handling around it.
		/// </summary>
		private readonly IMagCardFields magCardFields;
		private readonly GlobalData globalData;

		public MagCardFields(ILoggerAdapter<MagCardFields> logger, IMagCardFields magCardFields, GlobalData globalData)
		{
			this.logger = logger;
			this.magCardFields = magCardFields;
			this.globalData = globalData;
		}

		#region LongTaskType

		private enum LongTaskType
		{
			LoadMagCardField
		}

		#endregion LongTaskType

		public async Task<ObservableCollection<AssaAbloyMagCardField>> GetList(UIElement owner, ILongTask LongTask = null)
		{
			ObservableCollection<AssaAbloyMagCardField> result = null;

			// An owner that implements ILongTask replaces whatever tracker was passed in, so the
			// argument only matters when the owner does not implement it.
			if (owner is ILongTask longTaskOnwer) LongTask = longTaskOnwer;

			LongTask?.LongTask?.Start(LongTaskType.LoadMagCardField);

			try
			{
				var items = await magCardFields.GetList().ConfigureAwait(false);

				foreach (var i in items)
				{
					(i as BaseClass).IsFullObject = true;
					(i as BaseClass).EndEdit();
				}

				result = new ObservableCollection<AssaAbloyMagCardField>(items);

				LongTask?.LongTask?.Finish(LongTaskType.LoadMagCardField);
			}
			catch (Exception error)
			{
				logger.LogError(error, Helpers.GetFullName(this, nameof(GetList)));

				LongTask?.LongTask?.Finish(LongTaskType.LoadMagCardField);

				owner.RequestErrorParce(error);
			}

			return result ?? new ObservableCollection<AssaAbloyMagCardField>();
		}
	}
}
