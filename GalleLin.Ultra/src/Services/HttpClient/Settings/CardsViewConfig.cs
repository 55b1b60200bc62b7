/*
 * Client-side wrapper that sends card-view configuration records to the server's
 * WebServices/CardsView endpoint: POST creates a record, PUT updates one, DELETE removes one by ID
 * and GET returns the whole list. Each method logs the call with its arguments, reads the base
 * address from the shared GlobalData at call time and returns the HTTP client's task without
 * awaiting it. Because nothing is awaited, the catch blocks only see exceptions the client throws
 * before it returns its task. A cancellation or failure that happens during the request reaches
 * the caller through the task itself.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.Ultra.Interfaces.ServerClient.Settings;
using GalleLin.Ultra.Models;
using GalleLin.ClientCommon.WebServiceModels.Settings;

namespace GalleLin.Ultra.Services.HttpClient.Settings;

public class CardsViewConfig : ICardsViewConfig
{
    private readonly ILoggerAdapter<CardsViewConfig> logger;
    private readonly IHttpClient client;
    /// <summary>
    /// Shared application state, of which only Operator.ServerUrl is read; it is read on each
    /// request rather than cached, so a changed server address applies to the next call.
    /// </summary>
    private readonly GlobalData globalData;
    
    public CardsViewConfig(ILoggerAdapter<CardsViewConfig> logger, IHttpClient client, GlobalData globalData)
    {
        this.logger = logger;
        this.client = client;
        this.globalData = globalData;
    }

    /// <summary>
    /// Resolves to the integer the server returns for the new record. If the client throws
    /// OperationCanceledException synchronously, the caller gets the ID the config already carries
    /// instead.
    /// </summary>
    public Task<int> Add(ClientCommon.WebServiceModels.Settings.CardsViewConfig config, CancellationToken token = default)
    {
        try
        {
            logger.LogInformation(this.GetFullName() + "(" + config.ToJson() + ")");
            return client.Post<int>(
                globalData.Operator.ServerUrl,
                "WebServices/CardsView",
                config,
                cancellationToken: token);
        }
        catch (OperationCanceledException)
        {
            return Task.FromResult<int>(config.ID);
        }
        catch (Exception exception)
        {
            logger.LogError(exception, this.GetFullName() + "(" + config.ToJson() + ")");
            // A bare throw keeps the original stack trace after the failure has been logged with
            // the serialized config.
            throw;
        }
    }
    
    public Task Update(ClientCommon.WebServiceModels.Settings.CardsViewConfig config, CancellationToken token = default)
    {
        try
        {
            logger.LogInformation(this.GetFullName() + "(" + config.ToJson() + ")");
            return client.Put(
                globalData.Operator.ServerUrl,
                "WebServices/CardsView",
                config,
                cancellationToken: token);
        }
        catch (OperationCanceledException)
        {
            return Task.CompletedTask;
        }
        catch (Exception exception)
        {
            logger.LogError(exception, this.GetFullName() + "(" + config.ToJson() + ")");
            throw;
        }
    }

    public Task Delete(int ID, CancellationToken token = default)
    {
        try
        {
            logger.LogInformation($"{this.GetFullName()}({ID})");
            // The ID goes into the path and no body is sent, so deleting ID 7 requests
            // WebServices/CardsView/7.
            return client.Delete(
                globalData.Operator.ServerUrl,
                $"WebServices/CardsView/{ID}",
                cancellationToken: token);
        }
        catch (OperationCanceledException)
        {
            return Task.CompletedTask;
        }
        catch (Exception exception)
        {
            logger.LogError(exception, $"{this.GetFullName()}({ID})");
            throw;
        }
    }

    public Task<IEnumerable<ClientCommon.WebServiceModels.Settings.CardsViewConfig>> GetList(CancellationToken token = default)
    {
        try
        {
            logger.LogInformation(this.GetFullName());
            return client.Get<IEnumerable<ClientCommon.WebServiceModels.Settings.CardsViewConfig>>(
                globalData.Operator.ServerUrl,
                "WebServices/CardsView",
                cancellationToken: token);
        }
        catch (OperationCanceledException)
        {
            // On this cancellation path the caller gets an empty sequence rather than null, so the
            // result can be enumerated without a null check.
            return Task.FromResult<IEnumerable<ClientCommon.WebServiceModels.Settings.CardsViewConfig>>(Array.Empty<ClientCommon.WebServiceModels.Settings.CardsViewConfig>());
        }
        catch (Exception exception)
        {
            logger.LogError(exception, this.GetFullName());
            throw;
        }
    }
}
