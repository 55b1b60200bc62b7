/*
 * Handles HTTP calls for Mercury region records at WebServices/Hardware/Mercury/Regions: add,
 * delete, list and update. Unlike the other Mercury clients, it has no delete-check call, and a
 * cancelled add returns the region's own ID instead of int.MaxValue. Each method logs, reads the
 * server base address from GlobalData at call time, and hands the request to IHttpClient. Other
 * caught exceptions are logged and rethrown. No state is kept between calls.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

using GalleLin.ClientCommon.WebServiceModels.Mercury;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.Ultra.Interfaces.ServerClient.HardwareConfiguration.Mercury;
using GalleLin.Ultra.Models;

namespace GalleLin.Ultra.Services.HttpClient.HardwareConfiguration.Mercury
{
    //+:cnd:noEmit
    //+:cnd:noProcess
    public class Regions : IRegions
    {
        #region Declarations

        private readonly ILoggerAdapter<Regions> logger;
        private readonly IHttpClient             client;
        /// <summary>
        /// The server address is taken from here on each request, so a change of operator or server
        /// applies to the next call.
        /// </summary>
        private readonly GlobalData              globalData;

        #endregion

        #region Constructors

        public Regions(ILoggerAdapter<Regions> logger, IHttpClient client, GlobalData globalData)
        {
            this.logger = logger;
            this.client = client;
            this.globalData = globalData;
        }

        #endregion

        #region Interface implementations

        #region IRegions implementations

        /// <summary>
        /// Posts the region and returns the int from the server. The task is returned rather than
        /// awaited, so only exceptions thrown while the call is starting reach these handlers.
        /// </summary>
        public Task<int> Add(MercuryRegion Region, CancellationToken token = default)
        {
            try
            {
                logger.LogInformation("this.GetFullName(" + Region.ToJson() + ")");
                return client.Post<int>(globalData.Operator.ServerUrl, "WebServices/Hardware/Mercury/Regions", Region, cancellationToken: token);
            }
            catch (OperationCanceledException)
            {
                // A cancellation caught here returns the ID already set on the passed region; a
                // region whose ID is still 0 gives back 0.
                return Task.FromResult(Region.ID);
            }
            catch (Exception exception)
            {
                logger.LogError(exception, "this.GetFullName(" + Region.ToJson() + ")");
                throw;
            }
        }

        /// <summary>
        /// Deletes through the item route; ID 9 targets WebServices/Hardware/Mercury/Regions/9.
        /// </summary>
        public Task Delete(int ID, CancellationToken token = default)
        {
            try
            {
                logger.LogInformation($"{this.GetFullName("Delete")}({ID})");
                return client.Delete(globalData.Operator.ServerUrl, $"WebServices/Hardware/Mercury/Regions/{ID}", cancellationToken: token);
            }
            catch (OperationCanceledException)
            {
                return Task.CompletedTask;
            }
            catch (Exception exception)
            {
                logger.LogError(exception, $"{this.GetFullName("Delete")}({ID})");
                throw;
            }
        }

        /// <summary>
        /// Lists the regions from the collection route. A cancellation caught here yields an empty
        /// array, so callers never receive null from this path.
        /// </summary>
        public Task<IEnumerable<MercuryRegion>> GetList(CancellationToken token = default)
        {
            try
            {
                logger.LogInformation(this.GetFullName("GetList"));
                return client.Get<IEnumerable<MercuryRegion>>(globalData.Operator.ServerUrl, $"WebServices/Hardware/Mercury/Regions", cancellationToken: token);
            }
            catch (OperationCanceledException)
            {
                // Casting to IEnumerable<MercuryRegion> lets Task.FromResult produce the declared
                // task type instead of a task of an array.
                return Task.FromResult(Array.Empty<MercuryRegion>() as IEnumerable<MercuryRegion>);
            }
            catch (Exception exception)
            {
                logger.LogError(exception, this.GetFullName("GetList"));
                throw;
            }
        }

        /// <summary>
        /// Sends the whole region by PUT to the collection route, with no ID in the URL, so the
        /// server relies on the body.
        /// </summary>
        public Task Update(MercuryRegion Region, CancellationToken token = default)
        {
            try
            {
                logger.LogInformation("this.GetFullName(" + Region.ToJson() + ")");
                return client.Put(globalData.Operator.ServerUrl, "WebServices/Hardware/Mercury/Regions", Region, cancellationToken: token);
            }
            catch (OperationCanceledException)
            {
                // Cancellation ends in an ordinary completed task and raises nothing to the
                // caller.
                return Task.CompletedTask;
            }
            catch (Exception exception)
            {
                logger.LogError(exception, "this.GetFullName(" + Region.ToJson() + ")");
                throw;
            }
        }

        #endregion
        #endregion
    }
}
