/*
 * Keeps one CustomerEventProcessor per company listed in the master database and routes each call
 * to it by company ID. Init fills the map under the writer lock. While filling it, Init also turns
 * on forwarding to the external task manager as soon as any company has an allowed external task.
 * Send, the wait and count calls and Stop read the map under the reader lock. Forwarding runs on a
 * background task with a short retry loop, and a failure that reports the service as unavailable
 * becomes a licence alarm sent to the company's own processor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.DependencyInjection;
using GalleLin.Common;
using GalleLin.DataProvider.Interfaces.MillenniumMaster;
using GalleLin.DataProvider.Interfaces;
using GalleLin.DataProvider.Models.MillenniumNet;
using GalleLin.ServerCommon;
using GalleLin.ServerCommon.Interfaces;

namespace GalleLin.Services.RoutingManager
{
	/// <summary>
	/// Routes each hardware event to the processor of its company, and to the external task service
	/// when any company is licensed for it. The processor map is guarded by rwLock; Init and
	/// CompanyDeleted take the writer lock.
	/// </summary>
	public class EventProcessor : IEventProcessor, IHardwareEventMessage
	{

		private readonly IServiceProvider serviceProvider;
		private readonly ILogger<EventProcessor> logger;
		private readonly ILicense license;

		private bool initialized = false;

		private bool enableExTask = false;
		private IExTaskManagerServer exTaskManagerClient;

		/// <summary>
		/// Keyed by company ID. Entries are added only by Init, for IDs not yet present, and
		/// removed only by CompanyDeleted.
		/// </summary>
		private readonly Dictionary<int, CustomerEventProcessor> customersEventProcessor = new Dictionary<int, CustomerEventProcessor>();

		/// <summary>
		/// ReaderWriterLock lets a thread take the reader lock again while it already holds it,
		/// which GetCustomerEventProcessor relies on when the other readers call it.
		/// </summary>
		protected ReaderWriterLock rwLock = new ReaderWriterLock();

		/// <summary>
		/// Counts attempts, not extra retries: with 2, SentToExTask calls the service at most
		/// twice.
		/// </summary>
		private readonly int maxRetry = 2;

		public EventProcessor(IServiceProvider serviceProvider, ILogger<EventProcessor> logger, ILicense license)
		{
			this.serviceProvider = serviceProvider;
			this.logger = logger;
			this.license = license;

			// Init runs before Instance is assigned, so code reading Instance finds the map
			// already loaded.
			Init();

			Instance = this;
		}

		public Task Send(HardwareEventMessage Message)
		{
			try
			{
				rwLock.AcquireReaderLock(-1);

				// An unknown company yields null from the lookup, after it is logged, so the event
				// skips that company but may still be forwarded to the external task service.
				GetCustomerEventProcessor(Message.CompanyID)?.Send(Message);
				// Events stating that the company database is not found are not forwarded to the
				// external task service.
				if ((Message.StateValueID.StateID != EventStateIDs.Database_is_not_found) && (enableExTask))
				{
					SentToExTask(Message);
				}
			}
			catch (Exception e)
			{
				logger.LogError(e, $"{Helpers.GetFullName(this, "Send")}({Message.CompanyID}). Unexpected exception");
			}
			finally
			{
				rwLock.ReleaseReaderLock();
			}

			return Task.CompletedTask;
		}

		internal int GetCountMessages(int CompanyID)
		{
			try
			{
				rwLock.AcquireReaderLock(-1);

				CustomerEventProcessor customerEventProcessor = GetCustomerEventProcessor(CompanyID);
				if (customerEventProcessor != null)
				{
					return customerEventProcessor.GetCountMessages();
				}
			}
			catch (Exception e)
			{
				logger.LogError(e, $"{Helpers.GetFullName(this, "GetCountMessages")}({CompanyID}). Unexpected exception");
			}
			finally
			{
				rwLock.ReleaseReaderLock();
			}
			// Yields 0 when the company is unknown or the call threw.
			return default;
		}

		public Task<LastAlarmEvent> WaitMessage(int CustomerID, int EventID, int AlarmHistoryID, TimeSpan timeout)
		{
			try
			{
				rwLock.AcquireReaderLock(-1);

				CustomerEventProcessor customerEventProcessor = GetCustomerEventProcessor(CustomerID);
				if (customerEventProcessor != null)
				{
					return Task.FromResult(customerEventProcessor.WaitMessage(EventID, AlarmHistoryID, timeout));
				}
			}
			catch (Exception e)
			{
				logger.LogError(e, $"{Helpers.GetFullName(this, "WaitMessage")}({CustomerID}). Unexpected exception");
			}
			finally
			{
				rwLock.ReleaseReaderLock();
			}
			// Fallback for an unknown company or an exception: returns at once with the requested
			// IDs echoed back, without waiting for the timeout.
			return Task.FromResult(new LastAlarmEvent() { EventID = EventID, AlarmHistoryID = AlarmHistoryID});
		}

		public Task CancelWaitMessage(int companyID)
		{
			try
			{
				// There is no catch here, so an exception from the processor reaches the caller
				// after the finally releases the lock.
				rwLock.AcquireReaderLock(Timeout.Infinite);

				CustomerEventProcessor customerEventProcessor = GetCustomerEventProcessor(companyID);
				customerEventProcessor?.CancelWaitMessage();
			}
			finally
			{
				rwLock.ReleaseReaderLock();
			}

			return Task.CompletedTask;
		}

		internal CustomerEventProcessor GetCustomerEventProcessor(int CompanyID)
		{
			try
			{
				rwLock.AcquireReaderLock(-1);

				// The indexer throws KeyNotFoundException for a missing ID. Only that exception is
				// turned into null; any other exception propagates.
				return customersEventProcessor[CompanyID];
			}
			catch (KeyNotFoundException)
			{
				logger.LogError($"{Helpers.GetFullName(this, "GetCustomerEventProcessor")}({CompanyID}). Unknown CompanyID");
				return null;
			}
			finally
			{
				rwLock.ReleaseReaderLock();
			}
		}

		public void Stop()
		{
			try
			{
				rwLock.AcquireReaderLock(-1);

				// Processors are stopped concurrently. The reader lock keeps CompanyDeleted and
				// Init from changing the map until every Stop call has returned.
				Parallel.ForEach(customersEventProcessor, item => { item.Value.Stop(); });
			}
			catch (Exception e)
			{
				logger.LogError(e, Helpers.GetFullName(this, "Stop") + "(). Unexpected exception");
			}
			finally
			{
				rwLock.ReleaseReaderLock();
			}
		}

		internal void CompanyAdded(int CompanyID)
		{
			// Clearing the flag makes Init reload the company list. Processors already in the map
			// are kept, and only IDs not yet present get a new one.
			initialized = false;
			Init();
		}

		internal void CompanyDeleted(int CompanyID)
		{
			try
			{
				rwLock.AcquireWriterLock(-1);

				// An unknown ID is ignored. A known processor is stopped before its entry is
				// removed.
				if (customersEventProcessor.TryGetValue(CompanyID, out var customerEventProcessor))
				{
					customerEventProcessor.Stop();
					customersEventProcessor.Remove(CompanyID);
				}
			}
			catch (Exception e)
			{
				logger.LogError(e, Helpers.GetFullName(this, "CompanyDeleted") + "(). Unexpected exception");
			}
			finally
			{
				rwLock.ReleaseWriterLock();
			}
		}

		internal void Init()
		{
			if (!initialized)
			{
				try
				{
					// The writer lock blocks all readers while the map is filled. An exception
					// from the database or a processor's Init reaches the caller with initialized
					// still false, so a later call tries again.
					rwLock.AcquireWriterLock(-1);

					IList<GalleLin.DataProvider.Models.MillenniumMaster.Company> companies;
					using (var scope = serviceProvider.CreateScope())
					{
						var db = scope.ServiceProvider.GetRequiredService<IMillenniumMaster>();
						db.Open();
						companies = db.Companies_GetList();
						db.Close();
					}

					var exTaskLicenseHelper = serviceProvider.GetService<IExTaskLicenseHelper>();
					foreach (var company in companies)
					{
						int companyID = company.ID;
						if (!customersEventProcessor.ContainsKey(companyID))
						{
							string companyDbName = company.DatabaseName;
							string logDbName = company.HistoricalLog;
							CustomerEventProcessor eventProcessor = serviceProvider.GetService<CustomerEventProcessor>();
							eventProcessor.Init(companyID, companyDbName, logDbName);
							customersEventProcessor.Add(companyID, eventProcessor);

							if (!enableExTask)
							{
								// Checked only until the first company with an allowed external
								// task is found; once true, it stays true. .Result waits
								// synchronously while the writer lock is held.
								enableExTask = exTaskLicenseHelper.GetAllowedExTasks(company.ID, company.DatabaseName).Result.Any();
							}
						}
					}

					if (enableExTask)
					{
						// The client is resolved only when forwarding is enabled, which is also
						// the only case in which Send calls SentToExTask.
						exTaskManagerClient = serviceProvider.GetService<IExTaskManagerServer>();
					}

					initialized = true;
				}
				finally
				{
					rwLock.ReleaseWriterLock();
				}
			}
		}

		private void SentToExTask(HardwareEventMessage message)
		{
			// Fire-and-forget: Send returns without waiting, and its reader lock may already be
			// released while this task runs.
			Task.Run(async () =>
			{
				for (int retry = maxRetry; retry > 0; retry--)
				{
					try
					{
						await exTaskManagerClient.Send(message).ConfigureAwait(false);
						break;
					}
					catch (Exception e)
					{
						// Trace with maxRetry 2: a first unavailable failure at retry 2 is retried
						// silently, and a second at retry 1 raises the alarm. Any other exception
						// is logged and the call is retried, so one message can log twice.
						if ((e is ExecutionException exe) && (exe.IsVisibleToUser) &&
							(e.Message.EndsWith("service is not available.")))
						{
							// On the last attempt an alarm event for this company is sent to its
							// processor only, not to the external task service.
							if (retry == 1)
							{
								var alarmMessage = new HardwareEventMessage
								{
									CompanyID = message.CompanyID,
									ObjectTypeID = ObjectType.SoftwareConfiguration,
									ObjectID = 1,
									ObjectName = "Routing Manager",
									StateValueID = new EventStateValue.SoftwareConfiguration(EventStateValue.SoftwareConfiguration.ValueIDs.License_not_found),
									Tenants = new List<int>() { 0 }
								};
								// The lookup takes the reader lock itself, since this code runs
								// outside Send's lock.
								GetCustomerEventProcessor(alarmMessage.CompanyID)?.Send(alarmMessage);
							}
						}
						else
						{
							logger.LogError(e, Helpers.GetFullName(this, "SentToExTask") + "(" + message.ToJson() + ")");
						}
					}
				}
			});
		}

		public static EventProcessor Instance { get; private set; }

	}
}
