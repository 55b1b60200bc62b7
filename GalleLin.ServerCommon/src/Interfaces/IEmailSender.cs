/*
 * Sends a mail message for a named database and returns a string result.
 */
using System.Net.Mail;
using System.Threading.Tasks;

namespace GalleLin.ServerCommon.Interfaces
{
    public interface IEmailSender
    {
        Task<string> SendMailAsync(string DatabaseName, MailMessage message);
    }
}
