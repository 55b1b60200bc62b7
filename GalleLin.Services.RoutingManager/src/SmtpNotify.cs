/*
 * Queues email notifications and sends them one at a time on a thread-pool worker. Notify builds
 * an SmtpItem and adds it to the queue under a lock. Only the first item put into an empty queue
 * starts ProcessSend, which loads the SMTP settings and then sends the queued items in order, each
 * read by Peek and removed only after its send ends. Because the item being sent stays in the
 * queue, Count is zero only when all work is done; WaitNotifyCompleted relies on this, and so does
 * the start rule in Notify. The constructor replays the routing rows stored in the log database.
 */
using GalleLin.Common;
using GalleLin.DataProvider.Models.MillenniumNet;
using Microsoft.Extensions.Logging;

using System.Collections.Generic;
using GalleLin.DataProvider.Models.MillenniumLog;

using CustomerOption = GalleLin.Common.CustomerOption;

namespace GalleLin.Services.RoutingManager
{
    using System;
    using System.Linq;
    using System.Threading;

    internal class SmtpNotify
    {
        private ILogger logger;
        private ILoggerFactory loggerFactory;
        /// <summary>
        /// The queue is both the work list and the lock object shared by Notify, ProcessSend and
        /// WaitNotifyCompleted.
        /// </summary>
        private Queue<SmtpItem> Items = new Queue<SmtpItem>();
        private ICustomerEventProcessor eventProcessor;
        private RMMillenniumNet sqlAccess;
        private RMMillenniumLog sqlHisLog;

        internal SmtpNotify(ILoggerFactory loggerFactory, ICustomerEventProcessor eventProcessor)
        {
            this.eventProcessor = eventProcessor;
            this.sqlAccess = eventProcessor.MillenniumNet;
            this.sqlHisLog = eventProcessor.MillenniumLog;
            this.loggerFactory = loggerFactory;
            logger = loggerFactory.CreateLogger(this.GetType().Name);
            // Must come after the fields above are assigned, because Init calls Notify, which
            // needs loggerFactory and eventProcessor.
            Init();
        }

        internal void Notify(int operatorID, AlarmObject Message)
        {
            try
            {
                SmtpItem item = new SmtpItem(loggerFactory, eventProcessor);
                item.Init(operatorID, Message);
                lock (Items)
                {
                    Items.Enqueue(item);
                    // A count of 1 means the queue was empty. The worker only exits after seeing
                    // Count == 0 under this same lock, so no worker is running and exactly one is
                    // started.
                    if (Items.Count == 1)
                    {
                        ThreadPool.QueueUserWorkItem(this.ProcessSend);
                    }
                }
            }
            catch (Exception e)
            {
                logger.LogError(e, "Unexpected exception in SmtpNotify.Notify()");
            }
        }

        internal void WaitNotifyCompleted()
        {
            // Polls every 500 ms with no timeout. The lock covers only the count check, so it is
            // released during the sleep.
            while (true)
            {
                lock (Items)
                if (Items.Count == 0)
                {
                    break;
                }
                Thread.Sleep(500);
            }
        }

        private void ProcessSend(object obj)
        {
            try
            {
                SmtpItem currentItem = null;
                // Settings are read once for each worker run, so changed options apply to the next
                // batch after the queue has emptied.
                LoadEmailConfig();
                // False on the first pass so the first item is sent before anything is removed.
                bool doDequeue = false;
                while (true)
                {
                    try
                    {
                        lock (Items)
                        {
                            if (doDequeue)
                            {
                                // Removes the item sent on the previous pass, whether its send
                                // succeeded or threw.
                                Items.Dequeue();
                            }

                            if (Items.Count == 0)
                            {
                                break;
                            }

                            currentItem = Items.Peek();
                        }

                        // Sent outside the lock, so Notify can queue more items while a send is
                        // running.
                        currentItem.Send(this);
                    }
                    catch (Exception e)
                    {
                        logger.LogError(e, "Unexpected exception into SmtpNotify.ProcessSend()");
                    }

                    // Also set after an exception, so a failing item is dropped rather than
                    // retried forever.
                    doDequeue = true;
                }
            }
            catch (Exception e)
            {
                logger.LogError(e, "Unexpected exception into init SmtpNotify.ProcessSend()");
            }
        }

        private string GetEmailConfigString(CustomerOption Name)
        {
            // A missing option or a null value gives an empty string.
            return (sqlAccess.CustomerOptions_GetList(Name).FirstOrDefault()?.Value) ?? "";
        }

        private void LoadEmailConfig()
        {
            try
            {
                smtpServer = GetEmailConfigString(CustomerOption.SmtpServer);
                // 25 is passed as the fallback port value.
                smtpPort = Converter.ToInt32(
                    GetEmailConfigString(CustomerOption.SMTPPort), 25);
                smtpRequiredAuth = Converter.ToBoolean(
                    GetEmailConfigString(CustomerOption.SmtpRequiredAuthentication));
                smtpUseSsl = Converter.ToBoolean(
                    GetEmailConfigString(CustomerOption.UseSecureSocketLayer));
                smtpLogin = GetEmailConfigString(CustomerOption.SmtpLogin);
                smtpPassword = GetEmailConfigString(CustomerOption.SmtpPassword);
                systemEmail = GetEmailConfigString(CustomerOption.SystemEmail);
            }
            catch (Exception e)
            {
                // If one read throws, the settings after it keep their earlier values.
                logger.LogError(e, "Unexpected exception in SmptNotify.LoadEmailConfig()");
            }
        }

        private void Init()
        {
            try
            {
                // Each stored routing row is queued again as an alarm for its operator.
                foreach (Routing routing in sqlHisLog.Routing_GetList())
                {
                    int operatorID = routing.OperatorID;
                    AlarmObject message = ReadAlarmObject(routing);
                    Notify(operatorID, message);
                }
            }
            catch (Exception e)
            {
                logger.LogError(e, "Unexpected exception in SmptNotify.Init()");
            }
        }

        internal AlarmObject ReadAlarmObject(Routing routing)
        {
            // Replayed messages are always marked as alarms, so their subject reads "Alarm".
            return new AlarmObject
            {
                OriginName = routing.Origin,
                AlarmMessageFlag = true,
                Time = routing.Time,
                TimeOffset = routing.TimeOffset,
                ObjectTypeName = routing.ObjectTypeName,
                ObjectName = routing.ObjectName,
                StateValueName = routing.DisplayStatus,
                CustomText = routing.CustomText,
                AlarmID = routing.AlarmID,
                AdditionalInfo = routing.AdditionalInfo
            };
        }

        /// <summary>
        /// These settings are written only by LoadEmailConfig and read by SmtpItem during Send.
        /// </summary>
        internal string smtpServer
        {
            get; private set;
        }

        internal int smtpPort
        {
            get; private set;
        }

        internal string smtpLogin
        {
            get; private set;
        }

        internal string smtpPassword
        {
            get; private set;
        }

        internal string systemEmail
        {
            get; private set;
        }

        internal bool smtpRequiredAuth
        {
            get; private set;
        }

        internal bool smtpUseSsl
        {
            get; private set;
        }
    }
}
