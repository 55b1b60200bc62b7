/*
 * Loads the schedule list through the injected ISchedules client and returns it as an
 * ObservableCollection of AssaAbloySchedule. GetList reports progress on the LoadSchedules task of
 * the tracker it picks, marks every loaded item with IsFullObject and EndEdit, and wraps the
 * items. Errors are logged, the task is finished and the error is forwarded to the owner, leaving
 * the caller an empty collection.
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
	/// للتعامل مع جداول عمل قارئات الأبواب
	/// </summary>
	/// 
	public class Schedules : GalleLin.Ultra.Business.Interfaces.HardwareConfiguration.AssaAbloy.ISchedules
	{
		private readonly ILoggerAdapter<Schedules> logger;
		private readonly ISchedules controllers;
		private readonly GlobalData globalData;

		public Schedules(ILoggerAdapter<Schedules> logger, ISchedules controllers, GlobalData globalData)
		{
			this.logger = logger;
			this.controllers = controllers;
			this.globalData = globalData;
		}

		#region LongTaskType

		private enum LongTaskType
		{
			LoadSchedules
		}

		#endregion LongTaskType

		public async Task<ObservableCollection<AssaAbloySchedule>> GetList(UIElement owner, ILongTask LongTask = null)
		{
			ObservableCollection<AssaAbloySchedule> result = null;

			if (owner is ILongTask longTaskOnwer) LongTask = longTaskOnwer;

			LongTask?.LongTask?.Start(LongTaskType.LoadSchedules);

			try
			{
				// ConfigureAwait(false) lets the rest of the method, including the Finish call and
				// the owner's error request, run off the caller's context when the call does not
				// complete at once.
				var items = await controllers.GetList().ConfigureAwait(false);

				foreach (var i in items) { (i as BaseClass).IsFullObject = true; (i as BaseClass).EndEdit(); }

				result = new ObservableCollection<AssaAbloySchedule>(items);

				LongTask?.LongTask?.Finish(LongTaskType.LoadSchedules);
			}
			catch (Exception error)
			{
				logger.LogError(error, Helpers.GetFullName(this, nameof(GetList)));

				LongTask?.LongTask?.Finish(LongTaskType.LoadSchedules);

				owner.RequestErrorParce(error);
			}

			// result is still null after the catch has run, so a failed load gives the caller zero
			// items instead of null.
			return result ?? new ObservableCollection<AssaAbloySchedule>();
		}
	}
}
