/*
 * Obtains and keeps an OAuth access token for the lock service's HTTP API, and offers a paging
 * helper over that API's list calls. Init reads the credentials through the injected data access,
 * builds the client, asks for a token by username and password, holds the access token, refresh
 * token and expiry in memory, saves them to the database and reports the communication status as
 * online. CheckToken is meant to be called again and again, and it refreshes through the refresh
 * token only once the expiry is within a day. Failures on either path log, send status events and
 * clear the in-memory token instead of throwing.
 */
using Newtonsoft.Json;
using System;
using System.Net.Http;
using System.Threading;
using GalleLin.Communicators.MobileLockOneCommunicator.Common;
using System.Threading.Tasks;
using System.Collections.Generic;
using Microsoft.Extensions.Configuration;
using GalleLin.DataProvider.Models.MillenniumNet;
using Serilog;
using static GalleLin.Common.EventStateValue;
using GalleLin.Communicators.MobileLockOneCommon.API;
using GalleLin.Communicators.MobileLockOneCommon.API.Models;
using GalleLin.Communicators.MobileLockOneCommon.API.Interfaces;

namespace GalleLin.Communicators.MobileLockOneCommunicator.API
{
    public class APIClientManager
    {
        /// <summary>
        /// Fixed regional endpoint; every client this manager builds uses it, unless the setting
        /// "ApiUrl" of MobileLockOneSettings.json names another.
        /// </summary>
        private const string ApiUrl = "https://euapi.ttlock.com/";
        private MLOMillenniumNet _SqlAccess;
        /// <summary>
        /// Stays null when Init returns early because a credential is empty; every token call goes
        /// through it.
        /// </summary>
        public IMobileLockOneClient Client { get; private set; }
        public string Token { get; private set; } = string.Empty;

        private string _RefreshToken = string.Empty;
        /// <summary>
        /// MaxValue means no known expiry, so IsTokenExpired stays false while it holds.
        /// </summary>
        private DateTime _TokenExpirationTime = DateTime.MaxValue;
        /// <summary>
        /// Static, so one semaphore puts the token saves of every instance in a single queue.
        /// </summary>
        private static readonly SemaphoreSlim _lock = new SemaphoreSlim(1);

        public APIClientManager(MLOMillenniumNet sqlAccess)
        {
            _SqlAccess = sqlAccess;
        }

        public async Task Init()
        {
            // Credentials that could not be read come back as an empty configuration, so they end
            // here as a warning rather than an exception.
            var cred = await _ReadCredentials();
            if (string.IsNullOrEmpty(cred.ClientID) || string.IsNullOrEmpty(cred.ClientSecret) || string.IsNullOrEmpty(cred.Username) || string.IsNullOrEmpty(cred.Password))
            {
                CommonLog.Instance.WriteWarning("MobileLockOne is not initialized - clientID, clientSecret, username or password are empty");
                return;
            }

            // A configured "ApiUrl" value wins; the constant is used only when the setting or the
            // whole configuration is null.
            Client = new MobileLockOneClient(MobileLockOneSettings.Default.Configuration?["ApiUrl"] ?? ApiUrl, cred.ClientID, cred.ClientSecret);

            var token = await _GetToken(cred.Username, cred.Password);
            if (token == null || string.IsNullOrEmpty(token.access_token))
            {
                _ResetToken();
                return;
            }

            Token = token.access_token;
            // expires_in is in seconds and is counted from when the response is handled, not from
            // when it was issued.
            _TokenExpirationTime = DateTime.UtcNow.AddSeconds(token.expires_in);
            _RefreshToken = token.refresh_token;

            // Runs after the in-memory state is set, so a failed save is only logged and the token
            // in memory stays usable.
            await _SaveToken(token);

            CompanyLog.Instance.Log.Information($"The API token received and will expire on {_TokenExpirationTime:f}");

            // Sent only after a token with a non-empty access token has been received.
            MobileLockOneCommunicator.Instance.EventSender.SendConfigCommunicationStatus(MobileLockOneConfig.CommunicationStatus.ValueIDs.Online, null);
        }

        public async Task CheckToken()
        {
            // Returns while more than a day of validity is left; the refresh happens inside that
            // last day.
            if (!IsTokenExpired)
            {
                return;
            }

            var token = await _UpdateToken();
            if (token == null || string.IsNullOrEmpty(token.access_token))
            {
                // The reset sets the expiry back to MaxValue, so IsTokenExpired then stays false
                // and later CheckToken calls return at once until Init gets a new token.
                _ResetToken();
                return; // error -> try next time
            }

            Token = token.access_token;
            _TokenExpirationTime = DateTime.UtcNow.AddSeconds(token.expires_in);
            _RefreshToken = token.refresh_token;

            await _SaveToken(token);

            CompanyLog.Instance.Log.Information($"New API token received and will expire on {_TokenExpirationTime:f}");
        }

        private async Task<MobileLockOneConfiguration> _ReadCredentials()
        {
            try
            {
                return await _SqlAccess.MobileLockOne_GetConfigurationAsync(CancellationToken.None);
            }
            catch (Exception ex)
            {
                CommonLog.Instance.WriteError("MobileLockOne is not initialized - unable to read clientID, clientSecret, username or password", ex);
                // An empty configuration has all four credentials empty, which makes Init stop
                // before a client is built.
                return new MobileLockOneConfiguration();
            }
        }

        private async Task _SaveToken(GalleLin.Communicators.MobileLockOneCommon.API.Models.OAuth.GetTokenResponse token)
        {
            await _lock.WaitAsync();

            try
            {
                // The user id is written only when it is positive; otherwise the stored value is
                // left as it was.
                if (token.uid > 0)
                {
                    await MobileLockOneCommunicator.Instance.SqlAccess.MobileLockOne_SaveConfigurationOptionAsync(GalleLin.Common.MobileLockOne.ConfigurationOption.UID, token.uid.ToString(), CancellationToken.None);
                }
                await MobileLockOneCommunicator.Instance.SqlAccess.MobileLockOne_SaveConfigurationOptionAsync(GalleLin.Common.MobileLockOne.ConfigurationOption.Token, token.access_token, CancellationToken.None);
                // The expiry is computed again from the current time, so it can differ by a moment
                // from _TokenExpirationTime; "u" is the universal sortable format.
                await MobileLockOneCommunicator.Instance.SqlAccess.MobileLockOne_SaveConfigurationOptionAsync(GalleLin.Common.MobileLockOne.ConfigurationOption.TokenExpirationTime, DateTime.UtcNow.AddSeconds(token.expires_in).ToString("u"), CancellationToken.None);
                await MobileLockOneCommunicator.Instance.SqlAccess.MobileLockOne_SaveConfigurationOptionAsync(GalleLin.Common.MobileLockOne.ConfigurationOption.RefreshToken, token.refresh_token, CancellationToken.None);
                // Records when this token was saved.
                await MobileLockOneCommunicator.Instance.SqlAccess.MobileLockOne_SaveConfigurationOptionAsync(GalleLin.Common.MobileLockOne.ConfigurationOption.TokenTime, DateTimeOffset.UtcNow.ToString("u"), CancellationToken.None);
            }
            catch (Exception ex)
            {
                CommonLog.Instance.WriteError("Unable to save the token", ex);
            }
            finally
            {
                // Released in finally so that a failing write does not block every later save.
                _lock.Release();
            }
        }

        private void _ResetToken()
        {
            Token = string.Empty;
            _RefreshToken = string.Empty;
            _TokenExpirationTime = DateTime.MaxValue;
        }

        private async Task<GalleLin.Communicators.MobileLockOneCommon.API.Models.OAuth.GetTokenResponse> _GetToken(string username, string password)
        {
            try
            {
                var resultToken = await Client.OAuth.GetToken(username, password.ToLower());
                if (resultToken == null)
                {
                    return null;
                }

                // A nonzero errcode or any errmsg counts as failure, even when a token is present.
                if (resultToken.errcode != 0 || !string.IsNullOrEmpty(resultToken.errmsg))
                {
                    CommonLog.Instance.WriteError($"GetToken failed: {resultToken.errcode} - {resultToken.errmsg}", null);

                    // Failed is sent first with the service's message, then InProgress.
                    MobileLockOneCommunicator.Instance.EventSender.SendConfigCommunicationStatus(MobileLockOneConfig.CommunicationStatus.ValueIDs.Failed, resultToken.errmsg);
                    MobileLockOneCommunicator.Instance.EventSender.SendConfigCommunicationStatus(MobileLockOneConfig.CommunicationStatus.ValueIDs.InProgress, null);

                    return null;
                }

                return resultToken;
            }
            catch (Exception ex)
            {
                CommonLog.Instance.WriteError($"GetToken failed", ex);

                // An exception reports only InProgress, without a Failed event.
                MobileLockOneCommunicator.Instance.EventSender.SendConfigCommunicationStatus(MobileLockOneConfig.CommunicationStatus.ValueIDs.InProgress, null);
            }

            return null;
        }

        /// <summary>
        /// Due one day before expiry: with expires_in 864000 (ten days) received at noon on day 0,
        /// this turns true at noon on day 9.
        /// </summary>
        public bool IsTokenExpired { get { return DateTime.UtcNow >= _TokenExpirationTime.AddDays(-1); } }
        private async Task<GalleLin.Communicators.MobileLockOneCommon.API.Models.OAuth.GetTokenResponse> _UpdateToken()
        {
            // Empty when no token was ever received or after a reset, so no request is made.
            if (string.IsNullOrEmpty(_RefreshToken))
            {
                CommonLog.Instance.WriteWarning("RefreshToken is empty");
                return null;
            }

            try
            {
                var resultToken = await Client.OAuth.RefreshToken(_RefreshToken);
                if (resultToken == null)
                {
                    return null;
                }

                if (resultToken.errcode != 0 || !string.IsNullOrEmpty(resultToken.errmsg))
                {
                    CommonLog.Instance.WriteError($"RefreshToken failed: {resultToken.errcode} - {resultToken.errmsg}", null);

                    MobileLockOneCommunicator.Instance.EventSender.SendConfigCommunicationStatus(MobileLockOneConfig.CommunicationStatus.ValueIDs.Failed, resultToken.errmsg);
                    MobileLockOneCommunicator.Instance.EventSender.SendConfigCommunicationStatus(MobileLockOneConfig.CommunicationStatus.ValueIDs.InProgress, null);

                    return null;
                }

                return resultToken;
            }
            catch (Exception ex)
            {
                CommonLog.Instance.WriteError($"RefreshToken failed", ex);

                MobileLockOneCommunicator.Instance.EventSender.SendConfigCommunicationStatus(MobileLockOneConfig.CommunicationStatus.ValueIDs.InProgress, null);
            }

            return null;
        }

        /// <summary>
        /// Read all items from API by paging
        /// </summary>
        public async Task<List<T>> ReadAllPages<T>(Func<APIClientManager, int, int, Task<ListResponseModel<T>>> getListMethod, Func<ErrorModel, Task> onError = null)
        {
            // Used only as a prefix in the log lines.
            string type = typeof(T).FullName;

            CompanyLog.Instance.Log.Information($"{type} - Getting items...");

            var results = new List<T>();

            int page = 1;
            bool isMore = false;

            do
            {
                isMore = false;

                // Pages are asked for from 1, with a fixed size of 100 items.
                ListResponseModel<T> resultModel = await getListMethod(this, page, 100);

                if (resultModel == null)
                {
                    CompanyLog.Instance.Log.Warning($"{type} - Empty response");
                    return results;
                }

                // service error => quit
                if (resultModel.errcode != 0 || !string.IsNullOrEmpty(resultModel.errmsg))
                {
                    // The handler is optional; whatever pages were already gathered are still
                    // returned.
                    if (onError != null)
                    {
                        await onError(resultModel);
                    }

                    return results;
                }

                // A zero total or an empty list ends the loop even when the reported page count
                // says more.
                if (resultModel.total == 0 || resultModel.list == null || resultModel.list.Length == 0)
                {
                    CompanyLog.Instance.Log.Information($"{type} - No items");
                    return results;
                }

                CompanyLog.Instance.Log.Information($"{type} - Items: {resultModel.list.Length} / {resultModel.total}; Page {resultModel.pageNo} / {resultModel.pages}");

                // got items
                results.AddRange(resultModel.list);

                // paging?
                if (resultModel.pages > resultModel.pageNo)
                {
                    // Driven by the pageNo the service reports: with pages 3, responses with
                    // pageNo 1 and 2 ask for the next page, and pageNo 3 ends the loop.
                    isMore = true;
                    page++;
                }

                // paging threshold (= 10.000 items) - should never happen
                if (page > 100)
                {
                    // page passes 100 only after the 100th page asks for more, so at most 10,000
                    // items are gathered.
                    CompanyLog.Instance.Log.Error($"{type} - More than 100 pages. Pages threshold exceeded.");
                    return results;
                }
            } while (isMore);

            return results;
        }
    }
}
