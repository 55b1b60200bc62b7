/*
 * Registers or deletes a MobileLockOne cloud user for the cardholder that owns a card, and keeps
 * the cardholder's stored account in step. Both methods find the cardholder from cmd.ObjectID and
 * stop quietly when the ID is 0. RegisterUser acts only when the cardholder has no username yet,
 * and RemoveUser only when it has one, so a repeated call does nothing. A null response or a
 * nonzero errcode is logged and leaves the stored account unchanged.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using GalleLin.Common;
using GalleLin.Communicators.MobileLockOneCommunicator.Common;

namespace GalleLin.Communicators.MobileLockOneCommunicator
{
    /// <summary>
    /// Gives the cardholder of a FENRIVEX card (cmd.ObjectID) a MobileLockOne cloud account, or
    /// removes it. The cloud adds the company prefix to the registered name.
    /// </summary>
    internal class FENRIVEXCardRegistrator
    {
        public async Task RegisterUser(CommandMessage cmd)
        {
            var instance = MobileLockOneCommunicator.Instance;
            int cardholderID = await instance.CardholderService.GetCardholderId(cmd.ObjectID);
            if (cardholderID == 0)
                return;

            var user = await instance.CardholderService.GetUser(cardholderID);
            if (!string.IsNullOrEmpty(user?.Username))
                return;

            string login = instance.CardholderService.GetUsernameWithoutPrefix(cardholderID);
            // GetInt32(100000000) gives 0 to 99999999, and D8 pads it to eight digits, so 42
            // becomes "00000042".
            string password = RandomNumberGenerator.GetInt32(100000000).ToString("D8");
            // The cloud receives only the lower-case hex MD5 of the UTF-8 password. Update stores
            // the plain password.
            string passwordMD5 = Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(password))).ToLower();

            var response = await instance.ClientManager.Client.Users.UserRegister(login, passwordMD5);
            if (response == null || response.errcode != 0)
            {
                CommonLog.Instance.WriteError($"Registering user {login} failed: {response?.errcode} - {response?.errmsg}");
                return;
            }

            // The username the cloud returns is stored beside the login that was sent, since the
            // two can differ.
            await instance.CardholderService.Update(cardholderID, login, response.username, password);
        }

        public async Task RemoveUser(CommandMessage cmd)
        {
            var instance = MobileLockOneCommunicator.Instance;
            int cardholderID = await instance.CardholderService.GetCardholderId(cmd.ObjectID);
            if (cardholderID == 0)
                return;

            var user = await instance.CardholderService.GetUser(cardholderID);
            if (string.IsNullOrEmpty(user?.Username))
                return;

            // Deletion uses the stored cloud username, not a name rebuilt from the cardholder.
            var response = await instance.ClientManager.Client.Users.Delete(user.Username);
            if (response == null || response.errcode != 0)
            {
                CommonLog.Instance.WriteError($"Removing user {user.Username} failed: {response?.errcode} - {response?.errmsg}");
                return;
            }

            // The local account is cleared only after the cloud succeeds. After a failure the
            // username stays, so a later call tries again.
            await instance.CardholderService.Remove(cardholderID);
        }
    }
}
