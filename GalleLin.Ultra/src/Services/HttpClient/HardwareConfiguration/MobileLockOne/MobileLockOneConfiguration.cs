/*
 * Reads and writes the server's single MobileLockOne configuration record at
 * WebServices/Hardware/MLO/Configuration, and asks the server to run a synchronization. The server
 * URL comes from the shared GlobalData on every call. Each method returns the IHttpClient task
 * without awaiting it, so its try block only covers starting the request. Get turns a cancellation
 * caught there into a default configuration object. Update and Synchronize have no cancellation
 * branch: a synchronous cancellation falls into the general handler, is logged as an error and is
 * rethrown.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.ClientCommon.WebServiceModels.MobileLockOne;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.Ultra.Interfaces.ServerClient.HardwareConfiguration.MobileLockOne;
using GalleLin.Ultra.Models;

namespace GalleLin.Ultra.Services.HttpClient.HardwareConfiguration.MobileLockOne
{
    /// <summary>
    /// Reads and saves the server's single configuration record for these locks, and starts the
    /// synchronization.
    /// </summary>
    public class MobileLockOneConfiguration : IMobileLockOneConfiguration
    {
        #region Constructors

        /// <summary>
        /// The dependencies are stored once here and never reassigned.
        /// </summary>
        public MobileLockOneConfiguration(ILoggerAdapter<MobileLockOneConfiguration> logger, IHttpClient client,
            GlobalData globalData)
        {
            this.logger = logger;
            this.client = client;
            this.globalData = globalData;
        }

        #endregion Constructor

        #region Public Methods

        /// <summary>
        /// The fully qualified return type separates the configuration model from this class, which
        /// has the same name.
        /// </summary>
        public Task<ClientCommon.WebServiceModels.MobileLockOne.MobileLockOneConfiguration>
            Get(CancellationToken token = default)
        {
            try
            {
                logger.LogInformation($"{this.GetFullName()}");
                return client.Get<ClientCommon.WebServiceModels.MobileLockOne.MobileLockOneConfiguration>(
                    globalData.Operator.ServerUrl, "WebServices/Hardware/MLO/Configuration",
                    cancellationToken: token);
            }
            catch (OperationCanceledException)
            {
                // A cancellation caught here yields a newly constructed configuration with its
                // default values, not the server's record.
                return Task.FromResult(new ClientCommon.WebServiceModels.MobileLockOne.MobileLockOneConfiguration());
            }
            catch (Exception e)
            {
                logger.LogError(e, $"{this.GetFullName()}");
                throw;
            }
        }


        /// <summary>
        /// PUTs the whole item.
        /// </summary>
        public Task Update(ClientCommon.WebServiceModels.MobileLockOne.MobileLockOneConfiguration config, CancellationToken token = default)
        {
            try
            {
                logger.LogInformation($"{this.GetFullName()}({config.ToJson()})");
                // The whole configuration is sent in one PUT to the same route that Get reads
                // from.
                return client.Put(globalData.Operator.ServerUrl, "WebServices/Hardware/MLO/Configuration", config, cancellationToken: token);
            }
            catch (Exception e)
            {
                // Unlike the start of the method, this error log leaves out the configuration JSON
                // and records only the method name.
                logger.LogError(e, $"{this.GetFullName()}");
                throw;
            }
        }

        /// <summary>
        /// Asks the server to synchronize the locks with the saved configuration (POST, no body).
        /// </summary>
        public Task Synchronize(CancellationToken token = default)
        {
            try
            {
                logger.LogInformation($"{this.GetFullName()}");
                // The body argument is null, so the request carries no content and the route alone
                // starts the operation.
                return client.Post(globalData.Operator.ServerUrl, "WebServices/Hardware/MLO/Synchronize", null, cancellationToken: token);
            }
            catch (Exception e)
            {
                logger.LogError(e, $"{this.GetFullName()}");
                throw;
            }
        }

        #endregion

        #region Fields

        private readonly IHttpClient client;
        private readonly GlobalData globalData;
        private readonly ILoggerAdapter<MobileLockOneConfiguration> logger;

        #endregion
    }
}
