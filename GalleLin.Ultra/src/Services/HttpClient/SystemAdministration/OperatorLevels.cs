/*
 * Client-side wrapper that reads, lists, adds, updates and deletes operator levels and asks
 * whether one can be deleted, through the WebServices/OperatorLevels endpoints of the server in
 * globalData.Operator.ServerUrl. The methods share the injected logger, IHttpClient and global
 * data, and none calls another, so they can be used in any order. Only Get can pass a session ID
 * as a request argument. Cancellation caught in a method returns a default value; other exceptions
 * are logged with the call text and rethrown.
 */
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.Ultra.Interfaces.ServerClient.SystemAdministration;
using GalleLin.Ultra.Models;

namespace GalleLin.Ultra.Services.HttpClient.SystemAdministration
{
    public class OperatorLevels : IOperatorLevels
    {
        private readonly ILoggerAdapter<OperatorLevels> logger;
        private readonly IHttpClient client;
        private readonly GlobalData globalData;

        public OperatorLevels(ILoggerAdapter<OperatorLevels> logger, IHttpClient client, GlobalData globalData)
        {
            this.logger = logger;
            this.client = client;
            this.globalData = globalData;
        }

        /// <summary>
        /// SessionID comes after the cancellation token and defaults to null, so a caller supplying
        /// it must either name it or also pass a token.
        /// </summary>
        public async Task<OperatorLevel> Get(int OperatorLevelID, CancellationToken token = default, string SessionID = null)
        {
            try
            {
                logger.LogInformation($"{this.GetFullName()}({OperatorLevelID})");
                var args = new Dictionary<string, string>();
                // The pair is added only when SessionID has text. A null or empty value therefore
                // sends an empty dictionary rather than null, while SessionID "abc" sends the
                // single pair SessionID=abc.
                if (!string.IsNullOrEmpty(SessionID))
                {
                    args.Add("SessionID", SessionID);
                }
                // Because the call is awaited here, a cancellation during the request itself is
                // caught below and returns a new, empty OperatorLevel instead of throwing.
                return await client.Get<OperatorLevel>(globalData.Operator.ServerUrl, $"WebServices/OperatorLevels/{OperatorLevelID}", args, token).ConfigureAwait(false);
            }
            catch (OperationCanceledException) { return new OperatorLevel(); }
            catch (Exception err)
            {
                logger.LogError(err, $"{this.GetFullName()}({OperatorLevelID})");
                throw;
            }
        }

        public Task<IEnumerable<OperatorLevel>> GetList(CancellationToken token = default)
        {
            // This method is not async, so only exceptions thrown before the task is returned
            // reach these handlers; a cancelled start returns an empty array.
            try
            {
                logger.LogInformation($"{this.GetFullName()}");
                return client.Get<IEnumerable<OperatorLevel>>(globalData.Operator.ServerUrl, $"WebServices/OperatorLevels", null, token);
            }
            catch (OperationCanceledException) { return Task.FromResult(new OperatorLevel[0] as IEnumerable<OperatorLevel>); }
            catch (Exception err)
            {
                logger.LogError(err, $"{this.GetFullName()}");
                throw;
            }
        }

        public Task<int> Add(OperatorLevel level, CancellationToken token = default)
        {
            try
            {
                logger.LogInformation($"{this.GetFullName()}({level.ToJson()})");
                // If starting the post is cancelled, the level's existing ID is returned in place
                // of a server-assigned one.
                return client.Post<int>(globalData.Operator.ServerUrl, $"WebServices/OperatorLevels", level, null, token);
            }
            catch (OperationCanceledException) { return Task.FromResult(level.ID); }
            catch (Exception err)
            {
                logger.LogError(err, $"{this.GetFullName()}({level.ToJson()})");
                throw;
            }
        }

        public Task Update(OperatorLevel level, CancellationToken token = default)
        {
            try
            {
                logger.LogInformation($"{this.GetFullName()}({level.ToJson()})");
                // The whole level is sent to the collection path, with no ID in the URL.
                return client.Put(globalData.Operator.ServerUrl, $"WebServices/OperatorLevels", level, null, token);
            }
            catch (OperationCanceledException) { return Task.CompletedTask; }
            catch (Exception err)
            {
                logger.LogError(err, $"{this.GetFullName()}({level.ToJson()})");
                throw;
            }
        }

        public Task Delete(int ID, CancellationToken token = default)
        {
            try
            {
                logger.LogInformation($"{this.GetFullName()}({ID})");
                // The ID is embedded in the path, and a cancelled start completes without error.
                return client.Delete(globalData.Operator.ServerUrl, $"WebServices/OperatorLevels/{ID}", null, token);
            }
            catch (OperationCanceledException) { return Task.CompletedTask; }
            catch (Exception err)
            {
                logger.LogError(err, $"{this.GetFullName()}({ID})");
                throw;
            }
        }

        public async Task<string> CheckForDelete(int ID, CancellationToken token = default)
        {
            try
            {
                logger.LogInformation($"{this.GetFullName()}({ID})");
                string message = await client.Get<string>(globalData.Operator.ServerUrl, $"WebServices/OperatorLevels/{ID}/CheckForDelete", null, token).ConfigureAwait(false);
                // Literal backslash-r and backslash-n pairs become real line breaks. A null result
                // makes Replace throw, which is logged and rethrown below. On cancellation the
                // caller gets an empty string, the same value an empty server reply would give.
                return message.Replace("\\r", "\r").Replace("\\n", "\n");
            }
            catch (OperationCanceledException) { return string.Empty; }
            catch (Exception err)
            {
                logger.LogError(err, $"{this.GetFullName()}({ID})");
                throw;
            }
        }
    }
}
