/*
 * Sends a caller-built MailMessage using SMTP settings stored as customer options in the named
 * database, and reports the outcome as a string instead of throwing.
 */
using System;
using System.Net;
using System.Net.Mail;
using System.Threading.Tasks;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.DataProvider.Interfaces.MillenniumNet;
using GalleLin.DataProvider.Interfaces;
using GalleLin.ServerCommon.Interfaces;

namespace GalleLin.ServerCommon.Services
{
    public class EmailSender : IEmailSender
    {
        private readonly ILoggerAdapter<EmailSender> logger;
        private readonly IMillenniumNet millenniumNet;
        public EmailSender(ILoggerAdapter<EmailSender> logger, IMillenniumNet millenniumNet)
        {
            this.logger = logger;
            this.millenniumNet = millenniumNet;
        }
        /// <summary>
        /// Returns "Sent"; "SMTP settings is incorrect" when the server or sender address is blank;
        /// or "Sent mail failed" followed by the exception text. The message's From is overwritten
        /// with the configured sender address, replacing any sender the caller set.
        /// </summary>
        public async Task<string> SendMailAsync(string DatabaseName, MailMessage message)
        {
            try
            {
                // The database is switched before the options are read, so the SMTP values come
                // from the named database.
                millenniumNet.ChangeDatabase(DatabaseName);
                string SmtpServer = string.Empty;
                int SmtpServerPort = 25;
                string SmtpLogin = string.Empty;
                string SmtpPassword = string.Empty;
                string SmtpEmail = string.Empty;
                bool SmtpUseSsl = false;
                // Unrecognised options are ignored, and a later duplicate overwrites an earlier
                // one. Port and SSL values go through converters with 25 and false as fallbacks.
                foreach (var item in await millenniumNet.CustomerOptions_GetListAsync().ConfigureAwait(false))
                {
                    switch (item.Name)
                    {
                        case CustomerOption.SmtpServer: SmtpServer = item.Value; break;
                        case CustomerOption.SmtpServerPort: SmtpServerPort = Converter.ToInt32(item.Value, 25); break;
                        case CustomerOption.SmtpLogin: SmtpLogin = item.Value; break;
                        case CustomerOption.SmtpPassword: SmtpPassword = item.Value; break;
                        case CustomerOption.SmtpEmail: SmtpEmail = item.Value; break;
                        case CustomerOption.SmtpUseSsl: SmtpUseSsl = Converter.ToBoolean(item.Value, false); break;
                    }
                }

                if (string.IsNullOrEmpty(SmtpServer) || string.IsNullOrEmpty(SmtpEmail))
                {
                    return "SMTP settings is incorrect";
                }

                using (var mailClient = new SmtpClient(SmtpServer, SmtpServerPort))
                {
                    // Credentials are attached only when a login is configured; otherwise the
                    // client sends without setting any.
                    if (!string.IsNullOrEmpty(SmtpLogin))
                    {
                        mailClient.Credentials = new NetworkCredential(SmtpLogin, SmtpPassword);
                    }
                    if (SmtpUseSsl)
                    {
                        mailClient.EnableSsl = true;
                    }
                    message.From = new MailAddress(SmtpEmail);
                    // SmtpClient.Send blocks, so it runs on a thread-pool thread, and the client
                    // is disposed only after the awaited send finishes.
                    await Task.Run(() =>
                    {
                        mailClient.Send(message);
                    })
                    .ConfigureAwait(false);
                }

                return "Sent";
            }
            catch (Exception ex)
            {
                // The log entry includes the database name and the full message body.
                logger.LogError(ex, $"{Helpers.GetFullName(this, nameof(SendMailAsync))}({DatabaseName}){Environment.NewLine}Mail body:{Environment.NewLine}{message.Body})");
                return "Sent mail failed" + Environment.NewLine + ex.ToString();
            }
        }
    }
}
