/*
 * Queues push notifications for one company and sends them one at a time on a thread-pool worker.
 * The constructor replays the routing rows stored in the history log as alarms. Notify queues an
 * item only while the company licence grants the push notification feature. Each item stays in the
 * queue until its send is over, so a non-empty queue means a worker is running, and Notify starts
 * a worker only when it adds the first item.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using GalleLin.Common;
using GalleLin.ServerCommon.Interfaces;
using PushNotifications.Grpc.PushNotificationsClient;

namespace GalleLin.Services.RoutingManager
{
	class PushNotify
	{
		private ILoggerFactory _LoggerFactory;
		private ILogger _Logger;
		private IServiceProvider _ServiceProvider;
		private ICustomerEventProcessor _EventProcessor;
		private RMMillenniumNet _SqlAccess;
		private RMMillenniumLog _SqlHisLog;
		private Queue<PushItem> _Items = new Queue<PushItem>();

		internal PushNotify(ILoggerFactory loggerFactory, ICustomerEventProcessor eventProcessor, IServiceProvider serviceProvider)
		{
			_EventProcessor = eventProcessor;
			_SqlAccess = eventProcessor.MillenniumNet;
			_SqlHisLog = eventProcessor.MillenniumLog;

			_LoggerFactory = loggerFactory;
			_Logger = loggerFactory.CreateLogger(this.GetType().Name);

			_ServiceProvider = serviceProvider;

			_Init();
		}

		private void _Init()
		{
			try
			{
				var rows = _SqlHisLog.Routing_GetList();
				foreach (var r in rows)
				{
					int operatorID = r.OperatorID;
					var mess = _ReadAlarmObject(r);
					Notify(operatorID, mess);
				}
			}
			catch (Exception ex)
			{
				_Logger.LogError(ex, "Unexpected exception in PushNotify.Init()");
			}
		}

		internal AlarmObject _ReadAlarmObject(GalleLin.DataProvider.Models.MillenniumLog.Routing routing)
		{
			AlarmObject alarm = new AlarmObject();
			alarm.OriginName = routing.Origin;
			// Every replayed row is treated as an alarm, so its push is titled Alarm.
			alarm.AlarmMessageFlag = true;
			alarm.Time = routing.Time;
			alarm.TimeOffset = routing.TimeOffset;
			alarm.ObjectTypeName = routing.ObjectTypeName;
			alarm.ObjectName = routing.ObjectName;
			alarm.StateValueName = routing.DisplayStatus;
			alarm.CustomText = routing.CustomText;
			alarm.AlarmID = routing.AlarmID;
			alarm.AdditionalInfo = routing.AdditionalInfo;

			return alarm;
		}
		
		internal void Notify(int operatorID, AlarmObject message)
		{
			try
			{
				var ldata = _ServiceProvider.GetRequiredService<ILicense>().GetLicense(_EventProcessor.CompanyID);
				// The licence is read on every call; without a positive push feature level, the
				// notification is dropped without a log entry.
				if (ldata.LicenseFeatureLevel.Any(x => x.Key == LicenseFeature.PushNotifications && x.Value > 0))
				{
					PushItem item = new PushItem(_LoggerFactory, _EventProcessor, _ServiceProvider);
					item.Init(operatorID, message);
					lock (_Items)
					{
						_Items.Enqueue(item);

						// Example: A is queued, count 1, and a worker starts. B is queued while A
						// is sending, count 2, so no second worker starts. The worker then
						// dequeues A and peeks at B.
						if (_Items.Count == 1)
						{
							System.Threading.ThreadPool.QueueUserWorkItem(async (object o) => { await _ProcessSend(o); }, null);
						}
					}
				}
			}
			catch (Exception ex)
			{
				_Logger.LogError(ex, "Unexpected exception in PushNotify.Notify()");
			}
		}

		private async Task _ProcessSend(object obj)
		{
			try
			{
				PushItem item = null;

				_LoadPushConfig();

				bool remove = false;
				while (true)
				{
					try
					{
						lock (_Items)
						{
							// The previous item is dequeued only now, under the same lock as
							// Notify's count check, so the worker's exit and a new enqueue cannot
							// interleave.
							if (remove)
								_Items.Dequeue();

							if (_Items.Count == 0)
								return;

							item = _Items.Peek();
						}

						await item.Send(this);
					}
					catch (Exception ex)
					{
						_Logger.LogError(ex, "Unexpected exception into PushNotify.ProcessSend()");
					}
					// Set even after an exception, so a failed item is dropped rather than
					// retried.
					remove = true;
				}
			}
			catch (Exception ex)
			{
				_Logger.LogError(ex, "Unexpected exception into init PushNotify.ProcessSend()");
			}
		}

		private void _LoadPushConfig()
		{
		}


	}
}
