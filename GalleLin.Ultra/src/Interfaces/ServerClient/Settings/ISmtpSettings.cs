/*
 * Asynchronous contract to load and save SMTP settings, and to send a test email to one address
 * whose outcome comes back as a string.
 */
using System.Threading.Tasks;
using System.Threading;
using GalleLin.ClientCommon.WebServiceModels.Settings;

namespace GalleLin.Ultra.Interfaces.ServerClient.Settings
{

    public interface ISmtpSettings
    {
        Task<string> SendTestEmail(string EMail, CancellationToken token = default);

        Task<SmtpSettings> Get(CancellationToken token = default);

        Task Save(SmtpSettings settings, CancellationToken token = default);
    }

}
