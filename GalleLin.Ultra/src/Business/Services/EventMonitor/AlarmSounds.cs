/*
 * Retrieves the alarm sounds from the server-side IAlarmSounds client and returns them in an
 * ObservableCollection. Each item is marked IsFullObject and has EndEdit called before the
 * collection is built. The long task brackets the request, and errors are logged and passed to the
 * owner instead of being thrown.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.Ultra.Business.Interfaces.EventMonitor;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Extentions;
using GalleLin.ClientCommon.WebServiceModels.AlarmEventDefinition;

namespace GalleLin.Ultra.Business.Services.EventMonitor
{
    using Helpers = GalleLin.Common.Helpers;
	/// <inheritdoc />
	public class AlarmSounds : IAlarmSounds
	{
		private readonly ILoggerAdapter<AlarmSounds> logger;
		private readonly GalleLin.Ultra.Interfaces.ServerClient.AlarmEventDefinition.IAlarmSounds alarmSounds;


		/// <summary>
		/// Type operation to Long task
		/// </summary>
		private enum LongTaskType
		{
			LoadAlarmAckMessage = 0,
		}

		/// <summary>
		/// Конструктор
		/// </summary>
		public AlarmSounds(
			ILoggerAdapter<AlarmSounds> logger,
			GalleLin.Ultra.Interfaces.ServerClient.AlarmEventDefinition.IAlarmSounds alarmSounds)
		{
			this.logger = logger;
			this.alarmSounds = alarmSounds;
		}

		/// <inheritdoc />
		public async Task<ObservableCollection<AlarmSound>> Get(UIElement owner, ILongTask LongTask = null)
		{
			ObservableCollection<AlarmSound> list = null;

			// The owner, if it implements ILongTask, overrides the LongTask argument.
			if (owner is ILongTask task) LongTask = task;
			LongTask?.LongTask?.Start(LongTaskType.LoadAlarmAckMessage);

			try
			{
				var data = await alarmSounds.GetList().ConfigureAwait(false);
                // The server-returned objects are changed in place, and the collection is then
                // built from these same objects. An exception here leaves list null, so no partial
                // collection is returned.
                foreach (var item in data)
                {
					item.IsFullObject = true;
					item.EndEdit();
                }
				list = new ObservableCollection<AlarmSound>(data);
				
				LongTask?.LongTask?.Finish(LongTaskType.LoadAlarmAckMessage);
			}
			catch (Exception e)
			{
				// The error is logged, Finish pairs the earlier Start, and the owner receives the
				// exception; nothing is rethrown.
				logger.LogError(e, Helpers.GetFullName(this));
				LongTask?.LongTask?.Finish(LongTaskType.LoadAlarmAckMessage);
				owner.RequestErrorParce(e);
			}

			// A failed load yields an empty collection rather than null.
			return list ?? new ObservableCollection<AlarmSound>();
		}
	}
}
