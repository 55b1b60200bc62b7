/*
 * Sends one email for one operator and one alarm through SMTP, using the settings held by the
 * SmtpNotify that calls Send. The public Init only stores the alarm and operator id; Send then
 * reads the operator's name, addresses and tenants, builds the subject and body, and tries the
 * primary address first and the secondary second. Each success or reported failure is written as
 * an event through the event processor, tagged with the operator's tenants. Afterwards the routing
 * row for this alarm and operator is deleted.
 */
using GalleLin.Common;
using static GalleLin.Common.EventStateValue;
using GalleLin.DataProvider.Models.MillenniumLog;
using ObjectType = GalleLin.Common.ObjectType;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Mail;
using GalleLin.DataProvider.Models.MillenniumNet;

namespace GalleLin.Services.RoutingManager
{
    internal class SmtpItem
    {
        private ILogger<SmtpItem> logger;
        private string userName;
        private string msgType;
        private string primaryEmail;
        private string secondaryEmail;
        private List<int> Tenants;
        private SmtpNotify smtpNotify;
        /// <summary>
        /// One MailMessage is reused for both attempts, so its recipient list is cleared before
        /// each one.
        /// </summary>
        private MailMessage mail = new MailMessage();
        private AlarmObject message;
        private int operatorID;
        private ICustomerEventProcessor eventProcessor;
        private RMMillenniumNet sqlAccess;
        private RMMillenniumLog sqlHisLog;

        internal SmtpItem(ILoggerFactory loggerFactory, ICustomerEventProcessor eventProcessor)
        {
            this.eventProcessor = eventProcessor;
            this.sqlAccess = eventProcessor.MillenniumNet;
            this.sqlHisLog = eventProcessor.MillenniumLog;
            logger = loggerFactory.CreateLogger<SmtpItem>();
        }

        internal void Init(int operatorID, AlarmObject Message)
        {
            // Nothing is read from the database here; that waits until Send runs.
            message = Helpers.CreateShallowCopy(Message);
            this.operatorID = operatorID;
        }

        private void Init()
        {
            // Operator data is read at send time, so changes to the operator made after queuing
            // still apply.
            ReadOperatorInfo(operatorID);
            msgType = message.AlarmMessageFlag ? "Alarm" : "Event";
            // TimeOffset is in minutes. For -330, Hours is -5 and Duration().Minutes is 30, which
            // prints "GMT -05:30". For 120 it prints "GMT +02:00". For 0 there is no sign: "GMT
            // 00:00".
            var offset = TimeSpan.FromMinutes(message.TimeOffset);
            string info = string.Format("{0} Message Received\n\n" +
                "Type Name: {1}\n" +
                "Instance Name: {2}\n" +
                "Display Status: {3}\n" +
                "Origin: {4}\n" +
                "Additional Info: {5}\n" +
                "Time: {6} GMT {7:}{8:00}:{9:00}\n",
                msgType, message.ObjectTypeName, message.ObjectName,
                string.IsNullOrEmpty(message.CustomText) ? message.StateValueName :
                    message.CustomText,
                message.OriginName, message.AdditionalInfo, message.Time,
                (message.TimeOffset > 0) ? "+" : "", offset.Hours, offset.Duration().Minutes);
            mail.Body = info;
            mail.Subject = "Millennium Ultra " + msgType + " Message";
        }

        internal string GetEmailType()
        {
            return "Email";
        }

        /// <summary>
        /// Needs smtpNotify to be set, so it only works after Send has assigned it.
        /// </summary>
        internal string GetDetailInfo(string currentAddress)
        {
            return string.Format("{0} message for {1} \"{2}-{3}\" to user {4}, address {5}, " +
                                 "mail server {6}:{7}",
                GetEmailType(), msgType, message.ObjectName, message.StateValueName,
                userName, currentAddress, smtpNotify.smtpServer, smtpNotify.smtpPort);
        }

        /// <summary>
        /// Returns the stored address as it is, which may be null or empty.
        /// </summary>
        internal string GetEmailAddress(bool usePrimaryAddress, out string EmailType)
        {
            if (usePrimaryAddress)
            {
                EmailType = "Primary";
                return primaryEmail;
            }

            EmailType = "Secondary";
            return secondaryEmail;
        }

        internal void Send(SmtpNotify smtpNotify)
        {
            this.smtpNotify = smtpNotify;
            Init();
            string currentAddress = "";
            string currentEmailType = "System";
            // Stays false only while the sender address is being built. If the configured system
            // address is bad, the loop ends without trying the secondary address.
            bool isFomat = true;
            // There are at most two attempts: i = 0 uses the primary address and i = 1 the
            // secondary. Success breaks out after the first one that works.
            for (int i = 0; (i < 2) && isFomat; i++)
            {
                try
                {
                    isFomat = false;
                    mail.From = new MailAddress(smtpNotify.systemEmail);
                    currentAddress = GetEmailAddress(i == 0, out currentEmailType);
                    isFomat = true;
                    mail.To.Clear();
                    mail.To.Add(new MailAddress(currentAddress, userName));
                    using (SmtpClient client =
                        new SmtpClient(smtpNotify.smtpServer, smtpNotify.smtpPort))
                    {
                        if (smtpNotify.smtpRequiredAuth)
                        {
                            client.Credentials = new System.Net.NetworkCredential(
                                smtpNotify.smtpLogin, smtpNotify.smtpPassword);
                        }

                        client.EnableSsl = smtpNotify.smtpUseSsl;
                        // Wait makes the send blocking, and a send failure arrives wrapped in an
                        // AggregateException, which is why the handler reports InnerException's
                        // message.
                        client.SendMailAsync(mail).Wait();
                    }

                    WriteToHisLog(new EmailSendStatus(EmailSendStatus.ValueIDs.OK),
                        string.Format("E-Mail Sent to {0} address", currentEmailType),
                        GetDetailInfo(currentAddress));
                }
                catch (Exception e)
                {
                    string state = string.Format("E-Mail Send to {0} address failed",
                        currentEmailType);
                    string info = "Send " + this.GetDetailInfo(currentAddress) + " failed:\n" +
                        ((e.InnerException != null) ? e.InnerException : e).Message;
                    // MailAddress throws ArgumentException for a null or empty address. An empty
                    // primary address is not reported when a secondary one exists, because the
                    // secondary is tried next. An empty sender, or an empty primary with no
                    // secondary, is reported as an empty address. An empty secondary address is
                    // never reported.
                    if (e is ArgumentException)
                    {
                        state = string.Empty;
                        if (!isFomat || ((i == 0) && string.IsNullOrEmpty(secondaryEmail)))
                        {
                            state = string.Format(
                                "E-Mail send failed: {0} E-mail address is empty",
                                currentEmailType);
                            info = "";
                        }
                    }
                    else if (e is FormatException)
                    {
                        state =
                            string.Format("E-Mail send failed: Invalid {0} E-mail",
                                currentEmailType);
                    }

                    // An empty state means this failure is deliberately not logged.
                    if (state != string.Empty)
                    {
                        logger.LogError("{0}\n{1}", state, info);
                        this.WriteToHisLog(
                            new EmailSendStatus(EmailSendStatus.ValueIDs.SendError), state, info);
                    }

                    // The loop goes on to the secondary address only if isFomat is still true.
                    continue;
                }

                break;
            }

            // Runs whatever the outcome of the attempts, so a failed email is not retried from the
            // stored routing rows.
            RoutingDelete();
        }

        private void ReadOperatorInfo(int OperatorID)
        {
            // First throws when no operator row exists. This runs before Send's try block, so the
            // exception leaves Send and the routing row is not deleted.
            Operator operatorRow = sqlAccess.Operators_GetList(OperatorID).First();
            userName = operatorRow.FirstName;
            // Falls back to the login when there is no first name.
            if (string.IsNullOrEmpty(userName))
            {
                userName = operatorRow.Login;
            }
            primaryEmail = operatorRow.PrimaryEmail;
            secondaryEmail = operatorRow.SecondaryEmail;
            var tenant = sqlAccess.OperatorTenants_GetList(OperatorID);
            Tenants = new List<int>();
            foreach (var item in tenant)
            {
                Tenants.Add(item.TenantID);
            }
        }

        private void RoutingDelete()
        {
            try
            {
                sqlHisLog.Routing_Delete(message.AlarmID, operatorID);
            }
            catch (Exception e)
            {
                logger.LogError(e, "Unexpected exception into SmtpItem.Send()");
            }
        }

        /// <summary>
        /// Records the send outcome as an event named "Mail Service", with the operator's name as
        /// its origin and the operator's tenants attached.
        /// </summary>
        private void WriteToHisLog(EmailSendStatus status, string state, string additionalInfo)
        {
            EventObject fullMessage = new EventObject();
            fullMessage.ObjectTypeID = ObjectType.Version;
            fullMessage.ObjectID = 1;
            fullMessage.ObjectName = "Mail Service";
            fullMessage.CustomText = state;
            fullMessage.OriginName = userName;
            fullMessage.Time = DateTime.Now;
            fullMessage.AdditionalInfo = additionalInfo;
            fullMessage.StateValueID = status;
            fullMessage.Tenants = Tenants;
            eventProcessor.RegistryEvent(sqlAccess, sqlHisLog, fullMessage);
        }
    }
}
